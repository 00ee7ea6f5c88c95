/*
 * Provides a list row holding a single label, in three variants: a plain label, a label with a
 * status image button chosen from a BtecState, and a label wrapped to a given size. Each variant
 * hooks Label_MouseDown so LastXPos keeps the x of the last press on the label. Each also attaches
 * the caller's click handler to the label if one is given, then adds its controls and calls
 * AutoFit.
 */
using System;
using System.Windows.Forms;
using Telveren.Gui.Controls;
using System.Drawing;

namespace Telveren.Gui.Controls
{
    public class TelverenListLabel : TelverenListItem
    {
        public TelverenButton btecbutton;
        public TelverenLabel Label { get; set; }
        public int LastXPos { get; set; }

        public BtecState btecState = BtecState.btecStateUnknown;

        public TelverenListLabel(TelverenList owner, string text, bool autoTranslate, EventHandler clickEvent = null, int fontSize = 16, bool wordWrap = true) : base(owner, text)
        {
            Label = GenerateLabel(text, autoTranslate, fontSize);
            Label.WordWrap = wordWrap;
            Label.Location = new Point(0, 0);
            // Spans the whole row and is one line plus 2 pixels high, whatever wordWrap is.
            Label.Size = new Size(this.Width, Label.LineHeight + 2);
            Label.MouseDown += Label_MouseDown;

            if (clickEvent != null)
            {
                // Runs in addition to OnItemClick, which GenerateLabel already attached.
                Label.Click += clickEvent;
            }

            this.Controls.Add(Label);

            AutoFit();
        }
        public TelverenListLabel(TelverenList owner,BtecState btecstate, EventHandler btecButtonClickEvent, string text, bool autoTranslate, EventHandler clickEvent = null, int fontSize = 16, bool wordWrap = true) : base(owner, text)
        {
            Label = GenerateLabel(text, autoTranslate, fontSize);
            Label.WordWrap = wordWrap;
            Label.Location = new Point(0, 0);
            Label.Size = new Size(this.Width, Label.LineHeight + 2);
            Label.MouseDown += Label_MouseDown;

            if (clickEvent != null)
            {
                Label.Click += clickEvent;
            }
            // Each of the four listed states gets a 32x32 button with its own icon. Any other
            // value leaves btecbutton null, so no button is added.
            switch (btecstate)
            {
                case BtecState.btecStateUnknown:
                    btecbutton = GenerateButton("");
                    btecbutton.ImagePath = "Resources.Icons.btecunknown.png";
                    break;

                case BtecState.btecStateChanged:
                    btecbutton = GenerateButton("");
                    btecbutton.ImagePath = "Resources.Icons.btecmodified.png";
                    break;

                case BtecState.btecStateDownloaded:
                    btecbutton = GenerateButton("");
                    btecbutton.ImagePath = "Resources.Icons.btecdownload.png";
                    break;

                case BtecState.btecStateUploaded:
                    btecbutton = GenerateButton("");
                    btecbutton.ImagePath = "Resources.Icons.btecupload.png";
                    break;
            }

            if (btecbutton != null)
            {
                btecbutton.ButtonStyle = TelverenButtonStyle.Image;
                if (btecButtonClickEvent != null) btecbutton.Click += btecButtonClickEvent;
                int picturewidth = this.Width;
                // Right-aligns the button with a 5-pixel gap: a row 380 wide gives Left = 380 - 32
                // - 5 = 343.
                btecbutton.Left = picturewidth - btecbutton.Width - 5;
                this.Controls.Add(btecbutton);
            }



            // Added after the button, so the button stays above the full-width label in z-order.
            this.Controls.Add(Label);

            AutoFit();
        }

        void Label_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Records the press x relative to the label.
                LastXPos = e.X;
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        public TelverenListLabel(TelverenList owner, string text, bool autoTranslate, Size parentSize, EventHandler clickEvent = null, int fontSize = 16, bool wordWrap = true) : base(owner, text)
        {
            // The fitted label sets its own size, so no size is set here; the wordWrap argument is
            // not applied in this variant.
            Label = GenerateFittedLabel(text, autoTranslate, parentSize, fontSize);
            Label.Location = new Point(0, 0);
            Label.MouseDown += Label_MouseDown;

            if (clickEvent != null)
            {
                Label.Click += clickEvent;
            }

            this.Controls.Add(Label);

            AutoFit();
        }
    }
}
