using System.Collections.Generic;

using System.Reflection;
using System.Drawing;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    /// <summary>
    /// Provides a base implementation of the IPPEFeatureResource instance for a Feature. Resources are late-bound so any property which is declared will be available via the property IPPEFeatureResource.Item.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class FeatureResourcesBase<T> : IPPEFeatureResource
        where T : FeatureResourcesBase<T>
    {
        #region Static

        /// <summary>
        /// Built once per closed generic type T, so every instance of one resource class shares the
        /// same map.
        /// </summary>
        private static IDictionary<string, PropertyInfo> s_Resources = CreateResourcesDictionary();

        private static IDictionary<string, PropertyInfo> CreateResourcesDictionary()
        {
            // Only public readable instance properties of T are exposed, unlike the late-bound
            // features, which include private ones.
            return Common.ReflectionHelper.GetProperties(typeof(T), 
                Common.PropertyOptions.Public | 
                Common.PropertyOptions.Instance |
                Common.PropertyOptions.Get);
        }

        #endregion

        #region Fields
        #endregion

        #region Methods

        /// <summary>
        /// Class constructor
        /// </summary>
        protected FeatureResourcesBase()
        {

        }
        #endregion


        #region Properties

        private IDictionary<string, PropertyInfo> Resources
        {
            get
            {
                return s_Resources;
            }
        }

        #endregion

        #region IPPEFeatureResource

        /// <summary>
        /// Gets a resource object by name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public object this[string name]
        {
            get
            {
                var properties = Resources;

                object returnValue = null;

                PropertyInfo info;

                // An unknown name returns null instead of throwing, which is the opposite of
                // FeatureLateBoundBase.
                if (properties.TryGetValue(name, out info))
                {
                    // The getter is invoked on this instance, which the T constraint makes the
                    // declared subclass.
                    returnValue = info.GetValue(this, null);
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Gets an icon which will be displayed in the user interface alongside the feature.
        /// </summary>
        public abstract Icon Icon { get; }

        #endregion

        /// <summary>
        /// Gets the node name in the policy configuration xnl
        /// </summary>
        public abstract string NodeName
        {
            get;
        }
    }
}
