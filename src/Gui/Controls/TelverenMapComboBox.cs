/*
 * Shows a mapped property's current value as text and, on click, lets the user pick a replacement
 * from a fixed list of T values in an options form. The chosen value is written to the property,
 * passed to Owner.SelectedItemsValue and shown again.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using Telveren.Tools;
using Telveren.Core.Data;
using Telveren.Gui.Forms.Input;

namespace Telveren.Gui.Controls
{
    public class TelverenMapComboBox<T> : TelverenMapItem
    {
        public List<T> Dictionary { get; set; }
        public bool AutoTranslate { get; set; }

        public TelverenMapComboBox(TelverenList owner, string propertyName, string title, List<T> dictionary = null, bool autoTranslate = false)
            : base(owner, propertyName, title, autoTranslate)
        {
            Dictionary = dictionary;
            AutoTranslate = autoTranslate;

            Refresh();
        }

        public override void Refresh()
        {
            try
            {
                base.Refresh();
                // A null value shows as an empty string.
                ValueLabel.Text = Value == null ? "" :
                    Value.ToString();

            } catch (Exception exc)
            {
                Globals.Logger.LogException(exc);
            }
        }

        protected override void ItemClick()
        {
            try
            {
                // With no Dictionary a click does nothing; the current value is cast to T, so a
                // null value with a value-type T throws and is only logged.
                if (Dictionary != null)
                {
                    Value = TelverenComboBoxOptionsForm.GetValue(
                        Title,
                        Dictionary,
                        (T)Value,
                        false,
                        AutoTranslate
                        );
                    Owner.SelectedItemsValue = Value;
                    Refresh();
                }
            } catch (Exception exc)
            {
                Globals.Logger.LogException(exc);
            }
        }
    }
}
