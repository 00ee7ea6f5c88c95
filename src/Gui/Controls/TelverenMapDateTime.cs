/*
 * Shows a mapped DateTime property as day.month.four-digit-year text and edits it through the
 * on-screen keyboard form. ValueStr converts between the stored value and that text; the keyboard
 * callback writes through it, pushes the result to Owner.SelectedItemsValue and refreshes the
 * label.
 */
using System;
using Telveren.Gui.Forms.Popup;
using System.Globalization;

using Telveren.Gui.Forms.Input;
using Telveren.Tools;

namespace Telveren.Gui.Controls
{
    public class TelverenMapDateTime : TelverenMapItem
    {
        public TelverenMapDateTime(TelverenList owner, string propertyName, string title)
            : base(owner, propertyName, title)
        {
            // Date text is shown as it is rather than passed through translation.
            ValueLabel.AutoTranslate = false;
            Refresh();
        }

        public string ValueStr
        {
            get
            {
                return Value == null ? "" :
                    ((DateTime)Value).ToString("dd.MM.yyyy");

            }
            set
            {
                try
                {
                    // An empty string clears the property to null.
                    if (string.IsNullOrEmpty(value))
                    {
                        Value = null;
                    }
                    else
                    {
                        // Parsing needs the exact pattern with two-digit day and month, so a
                        // one-digit day such as 5 fails; invariant culture keeps parsing
                        // independent of the device locale.
                        Value = DateTime.ParseExact(value, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                    }
                    
                }
                catch (Exception exc)
                {
                    // On bad input the property keeps its old value; the error is logged and the
                    // user sees a format warning, and any failure of that popup is logged too.
                    try
                    {
                        Globals.Logger.LogException(exc);
                        InformationPopup.Show(Globals.Translator._("Achtung"), Globals.Translator._("Die Eingabe weist kein gültiges Format auf."));
                    }
                    catch (Exception exc2)
                    {
                        Globals.Logger.LogException(exc2);
                    }
                }
            }
        }

        public override void Refresh()
        {
            base.Refresh();
            ValueLabel.Text = ValueStr;
        }

        protected override void ItemClick()
        {
            try
            {
                KeyboardForm.GetValue(delegate(string s)
                    {
                        try
                        {
                            // A null result from the keyboard is treated as empty and so clears
                            // the date.
                            ValueStr = s == null ? "" : s;
                            Owner.SelectedItemsValue = Value;
                            Refresh();
                        }
                        catch (Exception exc)
                        {
                            Globals.Logger.LogException(exc);
                        }
                    }, Title, Value == null ? null : ValueStr);
                    
            } catch (Exception exc)
            {
                Globals.Logger.LogException(exc);
            }
        }
    }
}
