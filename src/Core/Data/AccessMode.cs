/*
 * Declares an access mode enumeration holding one value.
 */
namespace Telveren.Core.Data
{
    public enum AccessMode
    {
        ParentHasAccess
    }
}
