/*
 * Panel that binds a persistent object to the data-mapping controls it contains. Setting
 * PersistentObject initializes every mapper with it, and Apply copies control values back into the
 * object. Save writes the object and the related objects reached through the mappers' property
 * paths. Mappers are found afresh on each access by walking the control tree, which stops at
 * nested data panels so each panel handles only its own fields. Save runs apply, save, refresh,
 * AfterSave and re-initialization in that order.
 */
using Telveren;
using Telveren.Core.Data;
using Telveren.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    public class TelverenDataPanel : TelverenPanel
    {
        private IPersistent _persistentObject;
        public IPersistent PersistentObject
        {
            get { return _persistentObject; }
            set
            {
                // Any assignment, including null, rebinds all mappers at once through Init.
                _persistentObject = value;
                Init();
            }
        }

        /// <summary>
        /// Rebuilt on every read, so mappers added or removed after binding are picked up. The cost
        /// is a full tree walk on each call.
        /// </summary>
        public List<IDataMapper> DataMappings
        {
            get
            {
                List<IDataMapper> dataMappings = new List<IDataMapper>();
                foreach (Control c in GetAllSubControls(this))
                {
                    if (c is IDataMapper)
                    {
                        dataMappings.Add((IDataMapper)c);
                    }

                }
                return dataMappings;
            }
        }

        public event EventHandler AfterSave;

        /// <summary>
        /// Collects the owner path of each mapper property. For "Customer.Address.City" the prefix
        /// is "Customer.Address", while a one-part name such as "Name" yields no prefix. Each
        /// distinct prefix is resolved against the bound object and kept only if the result is
        /// itself persistent.
        /// </summary>
        public System.Collections.Generic.List<IPersistent> References
        {
            get
            {
                List<string> refs = new List<string>();
                List<IPersistent> objs = new List<IPersistent>();
                foreach (IDataMapper m in DataMappings)
                {
                    if (!StringTools.IsEmpty(m.PropertyName))
                    {
                        string[] splitted = m.PropertyName.Split('.');
                        string prefix = "";
                        int i = 1;
                        foreach (string split in splitted)
                        {
                            if (i < splitted.Length) prefix += (prefix == "" ? "" : ".") + split;
                            i++;
                        }
                        if (prefix != "" && !refs.Contains(prefix)) refs.Add(prefix);
                    }
                }
                foreach (string r in refs)
                {
                    object o = ClassTools.Resolve(_persistentObject, r);
                    if (o is IPersistent) objs.Add((IPersistent)o);
                }
                return objs;
            }
        }

        public System.Collections.Generic.List<System.Collections.Generic.List<IPersistent>> Lists
        {
            get
            {
                List<string> refs = new List<string>();
                List<List<IPersistent>> lists = new List<List<IPersistent>>();
                foreach (IDataMapper m in DataMappings)
                {
                    if (!StringTools.IsEmpty(m.PropertyName))
                    {
                    }
                }
                foreach (string r in refs)
                {
                    List<IPersistent> objList = new List<IPersistent>();
                    lists.Add(objList);
                    object o = ClassTools.Resolve(_persistentObject, r);
                    if (o is IEnumerable)
                    {
                        foreach (object item in (IEnumerable)o)
                        {
                            if (item is IPersistent) objList.Add((IPersistent)item);
                        }
                    }
                }
                return lists;
            }
        }

        /// <summary>
        /// Mappers receive the current object even when it is null. ReadOnly is only pushed down
        /// when true and is never reset to false here.
        /// </summary>
        public void Init()
        {
            foreach (IDataMapper m in DataMappings)
            {
                m.Init(this, PersistentObject);
                if (ReadOnly) m.ReadOnly = true;
            }
        }

        /// <summary>
        /// Without a bound object nothing is written.
        /// </summary>
        public void Apply()
        {
            if (_persistentObject != null)
            {
                foreach (IDataMapper m in DataMappings)
                {
                    m.Apply(_persistentObject);
                }
            }
        }

        public void Save()
        {
            if (PersistentObject != null)
            {
                // Control values must be applied first so the saves below write what the user
                // entered.
                Apply();
                _persistentObject.Save();
                foreach (var obj in References)
                {
                    obj.Save();
                }
                foreach (List<IPersistent> list in Lists)
                {
                    foreach (var obj in list)
                    {
                        obj.Save();
                    }
                }

                // Reloads the object after saving. Every mapper is then re-initialized so the
                // controls show the stored values.
                _persistentObject.Refresh();

                if (AfterSave != null) AfterSave(this, new EventArgs());

                foreach (IDataMapper m in DataMappings)
                {
                    m.Init(this, PersistentObject);
                }
            }
        }

        #region GetAllSubControls
        /// <summary>
        /// Returns a depth-first list of descendants. A nested TelverenDataPanel is skipped
        /// together with its whole subtree, so its mappers belong to that panel alone.
        /// </summary>
        public List<Control> GetAllSubControls(Control control)
        {
            List<Control> controls = new List<Control>();
            foreach (Control c in control.Controls)
            {
                if (!(c is TelverenDataPanel))
                {
                    controls.Add(c);
                    if (c.Controls.Count > 0) controls.AddRange(GetAllSubControls(c));
                }
            }
            return controls;
        }
        #endregion
    }
}
