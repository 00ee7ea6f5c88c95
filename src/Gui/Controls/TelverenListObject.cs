/*
 * Shows one typed object as a list row, with Value exposing that object as T. The three
 * constructors differ only in where the label text comes from: the object itself (or a named
 * property of it, or a translated placeholder when nullElement is set), an explicit string, or an
 * explicit string wrapped to parentSize. Each adds its label, calls AutoFit and attaches the click
 * handler to the label only.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Telveren.Gui.Controls;

namespace Telveren.Gui.Controls
{
    /// <summary>
    /// A list item that is meant to be put inside a gui list.
    /// </summary>
    public class TelverenListObject<T> : TelverenListItem
    {
        private T GenericObject { get; set; }
        public TelverenLabel NameLabel { get; set; }



        /// <summary>
        /// Stored by every constructor, but only the first one uses it, to choose the placeholder
        /// text.
        /// </summary>
        public bool NullElement { get; set; }

        private System.ComponentModel.IContainer components = null;

        public TelverenListObject(TelverenList owner, T genericObject, EventHandler clickHandler = null, bool nullElement = false, bool autoTranslate = false, string property = null) : base(owner, genericObject)
        {
            InitializeComponent();

            this.GenericObject = genericObject;
            NullElement = nullElement;

            // Text is chosen in this order: placeholder when NullElement is set, then the named
            // property read by reflection, then ToString. A missing property, a null property
            // value or a null object outside the placeholder case throws here.
            NameLabel = GenerateLabel(NullElement ? Globals.Translator._("Leer") : property != null ? GenericObject.GetType().GetProperty(property).GetValue(GenericObject, null).ToString() : GenericObject.ToString(), autoTranslate);

            this.Controls.Add(NameLabel);
            AutoFit();

            if (clickHandler != null)
            {
                NameLabel.Click += clickHandler;
            }
        }

        public TelverenListObject(TelverenList owner, T genericObject, string labelValue, EventHandler clickHandler = null, bool nullElement = false) : base(owner, genericObject)
        {
            InitializeComponent();

            this.GenericObject = genericObject;
            NullElement = nullElement;

            NameLabel = GenerateLabel(labelValue, false);

            this.Controls.Add(NameLabel);
            AutoFit();

            if (clickHandler != null)
            {
                NameLabel.Click += clickHandler;
            }
        }

        public TelverenListObject(TelverenList owner, T genericObject, string labelValue, System.Drawing.Size parentSize, EventHandler clickHandler = null, bool nullElement = false) : base(owner, genericObject)
        {
            InitializeComponent();

            this.GenericObject = genericObject;
            NullElement = nullElement;

            NameLabel = GenerateFittedLabel(labelValue, false, parentSize);

            this.Controls.Add(NameLabel);
            AutoFit();

            if (clickHandler != null)
            {
                NameLabel.Click += clickHandler;
            }
        }

        public override object Value
        {
            get
            {
                return GenericObject;
            }
            set
            {
                // Throws InvalidCastException for a value that is not a T; it replaces the stored
                // object but does not update the label text.
                GenericObject = (T)value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion

    }
}
