/*
 * Row for a text or number property that is edited through the keyboard form, with an optional
 * word list, keyboard layout, input mask and length limit passed in at construction. The label
 * shows the first wrapped line of the current value. The keyboard callback checks the entered
 * string against the mask, converts it for float or double properties, truncates overlong text and
 * then refreshes the label; input that does not match only produces a warning popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telveren.Gui.Forms.Input;
using Telveren.Gui.Forms.Popup;
using Telveren.Tools;
using Telveren.Core.Language;

namespace Telveren.Gui.Controls
{
    public class TelverenMapTextBox : TelverenMapItem
    {
        public List<string> Dictionary { get; set; }
        public bool ClearInput { get; set; }
        public string KeyboardLayout { get; set; }
        public IMask Mask { get; set; }
        /// <summary>
        /// Maximum number of characters stored for non-numeric values; null means no limit.
        /// </summary>
        public int? textlength { get; set; }

        public TelverenMapTextBox(TelverenList owner, string propertyName, string title, List<string> dictionary = null, bool clearInput = false, string keyboardLayout = null, IMask mask = null, int? textlength = null)
            : base(owner, propertyName, title)
        {
            Dictionary = dictionary;
            ClearInput = clearInput;
            KeyboardLayout = keyboardLayout;
            Mask = mask;
            this.textlength = textlength;
            ValueLabel.AutoTranslate = false;
            Refresh();
        }

        public override void Refresh()
        {
            try
            {
                base.Refresh();
                List<string> str = null;
                if (Value != null)
                {
                    string text = Value.ToString();
                    str = StringTools.Wrap(text, ValueLabel.Font, ValueLabel.Width);

                }

                // A null value or an empty wrap result leaves the label blank.
                if (str != null && str.Count > 0)
                {
                    ValueLabel.Text = str.First();
                }
                else
                {
                    ValueLabel.Text = "";
                }
            }
            catch (Exception exc)
            {
                Globals.Logger.LogException(exc);
            }
        }

        protected override void ItemClick()
        {
            try
            {
                // The keyboard opens empty when there is no value or ClearInput is set, and
                // otherwise opens with the current text.
                KeyboardForm.GetValue(delegate(string value)
                    {
                        try {
                        // A null result from the keyboard leaves everything, including the label,
                        // as it was.
                        if (value != null)
                        {
                            if (Mask == null || Mask.Match(value))
                            {
                                // The branch depends on the type currently stored, so a property
                                // that is still null takes the string path.
                                if (Value is float || Value is double)
                                {
                                    Value = StringTools.ScrubFloat(value);
                                }
                                else
                                {
                                    // E.g. a limit of 10 and a 14-character entry stores the first
                                    // 10 characters and shows a warning with 14 and 10.
                                    if (textlength != null && value.Length > textlength)
                                    {
                                        Value = value.Substring(0, (int)textlength);
                                        InformationPopup.Show(Globals.Translator._("Achtung"), Globals.Translator._("Der Text ist zu lang ( $1 Zeichen). Bitte max. $2 Zeichen verwenden.", new object[] { value.Length.ToString(), textlength.ToString() }));
                                    }
                                    else
                                    {
                                        Value = value;
                                    }
                                }
                            }
                            else
                            {
                                // A mask mismatch stores nothing and shows a format warning.
                                InformationPopup.Show(Globals.Translator._("Achtung"), Globals.Translator._("Die Eingabe weist kein gültiges Format auf."));
                            }
                            Refresh();   
                        }
                        } catch (Exception exc)
                        {
                            try
                            {
                                // Exceptions from conversion or from the property write are
                                // logged, reported as a format problem, and the label is reloaded;
                                // a failure in that handling is only logged.
                                Globals.Logger.LogException(exc);
                                InformationPopup.Show(Globals.Translator._("Achtung"), Globals.Translator._("Die Eingabe weist kein gültiges Format auf."));
                                Refresh();
                            }
                            catch (Exception exc2)
                            {
                                Globals.Logger.LogException(exc2);
                            }
                        }
                    },
                    Title,
                    (Value == null || ClearInput) ? null : Value.ToString(),
                    KeyboardLayout,
                    Mask,
                    Dictionary);
            }
            catch (Exception exc)
            {
                Globals.Logger.LogException(exc);
            }
        }
    }
}
