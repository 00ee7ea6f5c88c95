/*
 * Builds a list row with a text label and three buttons, OK, F and N.V., that act as a mutually
 * exclusive choice between the ThreeState values. Each constructor lays the buttons out right to
 * left from a right edge, gives the label the space that remains, and wires button clicks to
 * handlers that set Value unless the row is in review mode. The Value setter is where the choice
 * is stored and where the buttons are recoloured, so the selected one is highlighted and the other
 * two turn white.
 */
using System;
using System.Windows.Forms;


using System.Drawing;
using Telveren.Tools;
using Telveren.Core.Language;

namespace Telveren.Gui.Controls
{
    public class TelverenListThreeState : TelverenListItem
    {
        public TelverenLabel Label { get; set; }
        public TelverenButton OkButton { get; set; }
        public TelverenButton ErrorButton { get; set; }
        public TelverenButton NotAvailButton { get; set; }

        public enum ThreeState
        {
            Ok,
            Error,
            NotAvailable
        }

        /// <summary>
        /// Starts as Error; both constructors also assign Error through Value so that the button
        /// colours match it.
        /// </summary>
        private ThreeState value = ThreeState.Error;

        public TelverenListThreeState(TelverenList owner, object obj, bool autoTranslate, bool isReview = false)
            : base(owner, obj)
        {
            int margin = 5;
            // alloc stuff
            Label = GenerateLabel(obj.ToString(), autoTranslate, 16);

            OkButton = GenerateButton("OK");
            ErrorButton = GenerateButton("F");
            NotAvailButton = GenerateButton("N.V.");

            // This must come after the three buttons exist, because the setter recolours them.
            Value = ThreeState.Error;

            // Buttons are packed from the right edge with a 5-pixel margin between them: in a
            // 400-wide row with 60-wide buttons, N.V. sits at 340, F at 275 and OK at 210, and the
            // label gets the 210 pixels to the left.
            int curpos = this.Width;
            curpos = curpos - NotAvailButton.Width;
            NotAvailButton.Location = new Point(curpos, 0);

            curpos = curpos - ErrorButton.Width - margin;
            ErrorButton.Location = new Point(curpos, 0);

            curpos = curpos - OkButton.Width - margin;
            OkButton.Location = new Point(curpos, 0);

            Label.Size = new Size(curpos, Label.LineHeight);
            Label.Location = new Point(0, 3);
            

            // In review mode no click handlers are attached, so the buttons show the current state
            // but clicking them changes nothing.
            if (!isReview)
            {
                OkButton.Click += new EventHandler(okButtonClick);
                ErrorButton.Click += new EventHandler(errorButtonClick);
                NotAvailButton.Click += new EventHandler(notAvailButtonClick);
            }
            
            Controls.Add(Label);
            Controls.Add(OkButton);
            Controls.Add(ErrorButton);
            Controls.Add(NotAvailButton);

            AutoFit();
        }

        /// <summary>
        /// Uses the same layout as the first constructor, but positions are measured from the given
        /// parentSize width instead of this row's own width, and the label is fitted into the space
        /// left of OK minus one margin.
        /// </summary>
        public TelverenListThreeState(TelverenList owner, object obj, Size parentSize, bool autoTranslate, bool isReview = false)
            : base(owner, obj)
        {
            int margin = 5;
            

            OkButton = GenerateButton("OK");
            ErrorButton = GenerateButton("F");
            NotAvailButton = GenerateButton("N.V.");

            Value = ThreeState.Error;

            int curpos = parentSize.Width;
            curpos = curpos - NotAvailButton.Width;
            NotAvailButton.Location = new Point(curpos, 0);

            curpos = curpos - ErrorButton.Width - margin;
            ErrorButton.Location = new Point(curpos, 0);

            curpos = curpos - OkButton.Width - margin;
            OkButton.Location = new Point(curpos, 0);


            // allocate stuff
            Label = GenerateFittedLabel(
                obj.ToString(), autoTranslate,
                new Size(curpos - margin, parentSize.Height), 16);

            if (!isReview)
            {
                OkButton.Click += new EventHandler(okButtonClick);
                ErrorButton.Click += new EventHandler(errorButtonClick);
                NotAvailButton.Click += new EventHandler(notAvailButtonClick);
            }

            Controls.Add(Label);
            Controls.Add(OkButton);
            Controls.Add(ErrorButton);
            Controls.Add(NotAvailButton);

            AutoFit();
        }

        public override object Value
        {
            get
            {
                return value;
            }
            set
            {
                // A value that is not a ThreeState throws InvalidCastException before any colour
                // is changed.
                this.value = (ThreeState)value;
                OkButton.BackColor = this.value == ThreeState.Ok ? Color.LightGreen : Color.White;
                ErrorButton.BackColor = this.value == ThreeState.Error ? Color.Red : Color.White;
                NotAvailButton.BackColor = this.value == ThreeState.NotAvailable ? Color.YellowGreen : Color.White;
            }
        }

        public void okButtonClick(object sender, EventArgs e)
        {
            // Exceptions from the setter are logged instead of propagating out of the click event.
            try
            {
                Value = ThreeState.Ok;
            }
            catch (Exception exc)
            {
                Globals.Logger.LogException(exc);
            }
        }

        public void errorButtonClick(object sender, EventArgs e)
        {
            try
            {
                Value = ThreeState.Error;
            }
            catch (Exception exc)
            {
                Globals.Logger.LogException(exc);
            }
        }

        public void notAvailButtonClick(object sender, EventArgs e)
        {
            try
            {
                Value = ThreeState.NotAvailable;
            }
            catch (Exception exc)
            {
                Globals.Logger.LogException(exc);
            }
        }
    }
}
