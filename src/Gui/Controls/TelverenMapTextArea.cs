/*
 * Row for a multi-line text property that shows a one-line preview and edits the full text in the
 * keyboard form with line breaks allowed. Editing can be switched off through Enabled, in which
 * case clicks are ignored.
 */
using System;
using System.Text.RegularExpressions;
using System.Linq;

using Telveren.Gui.Forms.Input;
using Telveren.Tools;

namespace Telveren.Gui.Controls
{
    public class TelverenMapTextArea : TelverenMapItem
    {
        public bool Enabled { get; set; }

        public TelverenMapTextArea(TelverenList owner, string propertyName, string title, bool enabled = true)
            : base(owner, propertyName, title)
        {
            ValueLabel.AutoTranslate = false;
            Enabled = enabled;
            Refresh();
        }

        public override void Refresh()
        {

            #region Update Label Size

            // The key label is resized to its own text on each refresh, so the value label is laid
            // out again to take the width left over before the arrow image.
            KeyLabel.AdaptLabelSize();
            KeyLabel.Height = Image.Height;
            ValueLabel.Location = new System.Drawing.Point(KeyLabel.Width, 0);
            ValueLabel.Size = new System.Drawing.Size(this.Width - (KeyLabel.Width + Image.Width), Image.Height);

            #endregion
        
            string text = null;
            if (Value != null)
            {
                // The preview is the first line of the text, cut down further to the first wrapped
                // line that fits the label's width.
                string[] str = Regex.Split(Value.ToString(), System.Environment.NewLine);
                text = StringTools.Wrap(str.First(), ValueLabel.Font, ValueLabel.Width).First();                    
            }

            if (text != null)
            {
                ValueLabel.Text = text;
            }
            else
            {
                // With no value a translated placeholder is shown instead of an empty label.
                ValueLabel.Text = Globals.Translator.Translate("Ändern");
            }

            KeyLabel.Refresh();
            ValueLabel.Refresh();

            base.Refresh();
        }

        protected override void ItemClick()
        {
            try
            {
                if (Enabled)
                {
                    KeyboardForm.GetValue(delegate(string value)
                    {
                        try
                        {
                            // A null result leaves the property unchanged; any other string,
                            // including an empty one, is stored.
                            if (value != null)
                            {
                                Value = value;
                                Owner.SelectedItemsValue = Value;
                                Refresh();
                            }
                        }
                        catch (Exception exc)
                        {
                            Globals.Logger.LogException(exc);
                        }
                    }, Title, Value == null ? null : Value.ToString(), allowLinebreak: true);
                }
            }
            catch (Exception exc)
            {
                Globals.Logger.LogException(exc);
            }
        }
    }
}
