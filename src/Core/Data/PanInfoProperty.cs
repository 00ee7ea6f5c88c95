using System;

namespace Telveren.Core.Data
{
    /// <summary>
    /// Override various behaviors in PanInfo data structure
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PanInfoProperty : Attribute
    {
        private Boolean _DisableCache;
        private Boolean _AllowExchange;

        /// <summary>
        /// Indicate whether cached values should be evaluated
        /// </summary>
        public Boolean DisableCache
        {
            get { return _DisableCache; }
            set { _DisableCache = value; }
        }
        /// <summary>
        /// Indicate whether exchange will be used on the property
        /// </summary>
        public Boolean AllowExchange
        {
            get { return _AllowExchange; }
            set { _AllowExchange = value; }
        }

        public PanInfoProperty()
        {
            AllowExchange = true;
            DisableCache = false;
        }
    }
}
