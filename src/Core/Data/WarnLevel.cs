/*
 * Warning levels; Okay is the only member, with value zero.
 */
namespace Telveren.Core.Data
{
    public enum WarnLevel
    {
        Okay
    }
}
