namespace Telveren.Gui.Controls
{
    /// <summary>
    /// The caller's rule for valid input, handed in by the calling program.
    /// </summary>
    public interface IMask
    {
        bool Match(string value);
    }
}
