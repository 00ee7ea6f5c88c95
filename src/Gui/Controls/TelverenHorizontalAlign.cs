namespace Telveren.Gui.Controls
{
    /// <summary>
    /// Enum used for defining horizontal alignment in an instance of <see cref="TelverenTextBox"/>.
    /// </summary>
    public enum TelverenHorizontalAlign
    {
        /// <summary>
        /// The value to align left.
        /// </summary>
        Left        = 0,
        /// <summary>
        /// The value to align center.
        /// </summary>
        Center      = 1,
        /// <summary>
        /// The value to align right.
        /// </summary>
        Right       = 2
    };
}
