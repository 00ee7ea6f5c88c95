namespace Telveren.Gui.Controls
{
    /// <summary>
    /// Enum used for defining vertical alignment in an instance of <see cref="TelverenTextBox"/>.
    /// </summary>
    public enum TelverenTextVerticalAlign
    {
        /// <summary>
        /// The value to align top.
        /// </summary>
        Top         = 0,
        /// <summary>
        /// The value to align middle.
        /// </summary>
        Middle      = 1,
        /// <summary>
        /// The value to align bottom.
        /// </summary>
        Bottom      = 2
    };
}
