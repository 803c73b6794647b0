/*
 * The user's saved choices (window placement, image options, search root and controller, view),
 * kept between runs by the settings store; the defaults are those ADBrowser falls back to.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

namespace Melmeto.Products.OutlookPictures.Properties
{
    /// <summary>
    /// Each property reads and writes the base indexer under its own name, so a key must match the
    /// property name exactly; the attributes make every value per user, and a missing value takes
    /// its DefaultSettingValue text, converted to the property's type.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// One shared instance, wrapped by Synchronized so that reads and writes from more than one
        /// thread are serialised.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Starts true in a new settings store, so Program.UpgradeSettings calls Upgrade once and
        /// then sets it false.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool FirstRun { get { return (bool)this["FirstRun"]; } set { this["FirstRun"] = value; } }

        /// <summary>
        /// The 96 default matches the value the width and height boxes show when the window is
        /// built.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("96")]
        public int ImageWidth { get { return (int)this["ImageWidth"]; } set { this["ImageWidth"] = value; } }

        [UserScopedSetting, DefaultSettingValue("96")]
        public int ImageHeight { get { return (int)this["ImageHeight"]; } set { this["ImageHeight"] = value; } }

        /// <summary>
        /// Kept as text and read by name as a LandscapeMode value (Fit or Fill), so a renamed enum
        /// member no longer matches saved settings.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Fill")]
        public string LandscapeMode { get { return (string)this["LandscapeMode"]; } set { this["LandscapeMode"] = value; } }

        /// <summary>
        /// Read by name as a PortraitMode value, in the same way as LandscapeMode.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Fit")]
        public string PortraitMode { get { return (string)this["PortraitMode"]; } set { this["PortraitMode"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Greyscale { get { return (bool)this["Greyscale"]; } set { this["Greyscale"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool IncludeSubFolders { get { return (bool)this["IncludeSubFolders"]; } set { this["IncludeSubFolders"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ShowDisabled { get { return (bool)this["ShowDisabled"]; } set { this["ShowDisabled"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool KeepSize { get { return (bool)this["KeepSize"]; } set { this["KeepSize"] = value; } }

        /// <summary>
        /// The name of a DisplayUsersWithOrWithoutPhotoOptions value: WithPhoto, WithoutPhoto or
        /// Both.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Both")]
        public string DisplayUsersWithOrWithoutPhoto { get { return (string)this["DisplayUsersWithOrWithoutPhoto"]; } set { this["DisplayUsersWithOrWithoutPhoto"] = value; } }

        [UserScopedSetting, DefaultSettingValue("thumbnailPhoto")]
        public string ImportToAttribute { get { return (string)this["ImportToAttribute"]; } set { this["ImportToAttribute"] = value; } }

        [UserScopedSetting, DefaultSettingValue("OrganizationalUnit")]
        public string GroupBy { get { return (string)this["GroupBy"]; } set { this["GroupBy"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool DisableAllPreprocessing { get { return (bool)this["DisableAllPreprocessing"]; } set { this["DisableAllPreprocessing"] = value; } }

        /// <summary>
        /// The name of an ImageFormatsAvailiable value; the ribbon combo itself offers only PNG and
        /// JPG.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("PNG")]
        public string ImageFormat { get { return (string)this["ImageFormat"]; } set { this["ImageFormat"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ExtraMatchingAttribute { get { return (string)this["ExtraMatchingAttribute"]; } set { this["ExtraMatchingAttribute"] = value; } }

        [UserScopedSetting, DefaultSettingValue("00000000-0000-0000-0000-000000000000")]
        public Guid OU { get { return (Guid)this["OU"]; } set { this["OU"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DC { get { return (string)this["DC"]; } set { this["DC"] = value; } }

        /// <summary>
        /// Tile matches the view the user list is given when the window is built.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Tile")]
        public string View { get { return (string)this["View"]; } set { this["View"] = value; } }

        /// <summary>
        /// The left and top defaults of 40 place the window 40 pixels in from the screen's top-left
        /// corner.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("40")]
        public int AppLocationLeft { get { return (int)this["AppLocationLeft"]; } set { this["AppLocationLeft"] = value; } }

        [UserScopedSetting, DefaultSettingValue("40")]
        public int AppLocationTop { get { return (int)this["AppLocationTop"]; } set { this["AppLocationTop"] = value; } }

        /// <summary>
        /// The 1200 by 800 default is above the window's 800 by 756 minimum size.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("800")]
        public int AppSizeHeight { get { return (int)this["AppSizeHeight"]; } set { this["AppSizeHeight"] = value; } }

        [UserScopedSetting, DefaultSettingValue("1200")]
        public int AppSizeWidth { get { return (int)this["AppSizeWidth"]; } set { this["AppSizeWidth"] = value; } }

        /// <summary>
        /// Stores a FormWindowState and defaults to Normal, which is why this property, unlike the
        /// boolean settings, is typed as an enum.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Normal")]
        public FormWindowState AppSizeMaximixed { get { return (FormWindowState)this["AppSizeMaximixed"]; } set { this["AppSizeMaximixed"] = value; } }
    }
}
