using System.Windows.Forms;

namespace Telveren.Gui.Styles
{
    /// <summary>
    /// Base interface for instances that provides styling provider for applications using the <see cref="TelverenForm"/> and <see cref="TelverenControl"/> API.
    /// </summary>
    public interface IStyleProvider
    {
        #region Public Methods

        /// <summary>
        /// Initializes the style provider for a control.
        /// </summary>
        /// <param name="c">The control to initialize.</param>
        void Apply(Control c);

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Gets or sets the font name to use in all controls styled by the default style provider.
        /// </summary>
        /// <value>
        /// The font name to use in all controls styled by the default style provider.
        /// </value>
        string FontName { get; set; }

        /// <summary>
        /// Gets or sets the OEM value used by the style provider.
        /// </summary>
        /// <value>
        /// The OEM value used by the style provider.
        /// </value>
        string OEM { get; set; }

        #endregion Public Properties
    }
}
