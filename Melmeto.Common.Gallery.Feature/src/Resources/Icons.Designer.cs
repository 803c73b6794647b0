namespace Melmeto.Common.Gallery.Resources {
    using System;

    /// <summary>
    /// Icons of the template gallery (blank placeholders). The resources are embedded under the
    /// part's root namespace, Melmeto.Common.Gallery.Feature.
    /// </summary>
    public class Icons {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Icons() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Melmeto.Common.Gallery.Feature.Resources.Icons", typeof(Icons).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static System.Drawing.Icon Properties {
            get {
                object obj = ResourceManager.GetObject("Properties", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Icon Template {
            get {
                object obj = ResourceManager.GetObject("Template", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Icon TemplateLibrary {
            get {
                object obj = ResourceManager.GetObject("TemplateLibrary", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
