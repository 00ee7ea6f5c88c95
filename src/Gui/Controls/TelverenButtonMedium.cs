/*
 * Button drawn with the big-button resource image, as wide as that image and 80 pixels high.
 */
using System.Drawing;

namespace Telveren.Gui.Controls
{
    public class TelverenButtonMedium : TelverenButton
    {
        public TelverenButtonMedium()
        {
            ImagePath = "Resources.Buttons.bigButton.png";
            this.Size = new Size(BackgroundImage.Width, 80);
        }
    }
}
