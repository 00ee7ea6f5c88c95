using Telveren.Gui.Controls;

namespace Telveren.Gui.Controls
{
    /// <summary>
    /// List of all implemented mapTypes
    /// </summary>
    public enum LinkType
    {
        TextBox,
        PasswordTextBox
    }
}
