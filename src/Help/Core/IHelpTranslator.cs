using System;

namespace Telveren.Help.Core
{
    /// <summary>
    /// Interface for providing help text translation services.
    /// </summary>
    public interface IHelpTranslator
    {
        #region Public Methods

        /// <summary>
        /// Translates a keyword into the corresponding help text.
        /// </summary>
        /// <param name="key">Help keyword.</param>
        /// <returns>A <see cref="String"/> containing the corresponding help text, or an empty <see cref="String"/> in case the resource is not available.</returns>
        string Translate(string key);

        #endregion Public Methods
    }
}
