namespace Telveren.Gui.Controls
{
    /// <summary>
    /// Enum containing various button styling options.
    /// </summary>
    public enum TelverenButtonStyle
    {
        /// <summary>
        /// The default option (same as text) makes the button displays the set text.
        /// Any text icons are ignored.
        /// </summary>
        Default         = 0,
        /// <summary>
        /// The image style makes the button ignore any text and icons.
        /// </summary>
        Image           = 1,
        /// <summary>
        /// The text style makes the button ignore any icons and display the text.
        /// </summary>
        Text            = 2,
        /// <summary>
        /// The image and text style makes the button
        /// display image and text horizontally centered.
        /// The image is left to the text.
        /// </summary>
        ImageAndText    = 3,
        /// <summary>
        /// The text and image style makes the button
        /// display image and text horizontally centered.
        /// The text is left to the image.
        /// </summary>
        TextAndImage     = 4
    }
}
