/*
 * Declares a mapper with a property name, a read-only flag, Init from a panel and persistent
 * object, and Apply.
 */
using Telveren.Core.Data;
using Telveren.Gui.Controls;

namespace Telveren.Gui
{
    public interface IDataMapper
    {        
        string PropertyName { get; set; }
        bool ReadOnly { get; set; }

        void Init(TelverenPanel owner, IPersistent obj);

        void Apply(IPersistent obj);
    }
}
