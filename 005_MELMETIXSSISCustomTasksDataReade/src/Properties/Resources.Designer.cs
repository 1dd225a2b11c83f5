namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO.Properties {
    /// <summary>
    ///   Strongly-typed access to the images in Resources.resx.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap SSIS64 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SSIS64", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Minus {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Minus", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap plus {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("plus", resourceCulture)));
            }
        }
    }
}
