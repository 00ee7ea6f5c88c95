/*
 * Keeps a form type and an identifier, and registers itself in TelverenForm.RegisteredForms under
 * that identifier as soon as it is constructed. The form itself is created only when Form is first
 * read: Load builds it with Activator.CreateInstance and calls Init on it. If building fails, the
 * error is logged and reported through Globals.HandleException, and Form stays null so that a
 * later read tries again.
 */
namespace Telveren.Gui.Forms
{
    using System;

    public class LazyForm
    {
        public string Ident;

        private System.Type type;
        public System.Type Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public TelverenForm Form
        {
            get
            {
                // A null field triggers Load, so the getter returns null only when loading failed.
                if (_form == null)
                {
                    Load();
                }
                return _form;
            }
            set
            {
                _form = value;
            }
        }

        public TelverenForm _form = null;

        public LazyForm(System.Type type, string ident)
        {
            Form = null;
            Type = type;
            Ident = ident;
            // Assigning through the indexer stores this wrapper under ident.
            TelverenForm.RegisteredForms[ident] = this;
        }


        public void Load()
        {
            if (_form == null)
            {
                try
                {
                    // Type needs a public parameterless constructor and must derive from
                    // TelverenForm. Otherwise this throws and falls into the catch.
                    _form = (TelverenForm)System.Activator.CreateInstance(Type);
                    if (_form != null)
                    {
                        _form.Init();
                    }
                }
                catch (Exception ex)
                {
                    Globals.Logger.LogException(ex);
                    // Resetting the field means a half-built form is never handed out.
                    _form = null;
                    Globals.HandleException(new System.Exception("Konnte " + Type.Name + " nicht laden.", ex));
                }
            }
        }
    }
}
