// Stand-in for DevExpress look and feel: the application-wide skin choice. A skin must be registered
// (as OfficeSkins.Register does) before a look and feel can use it.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DevExpress.Skins
{
    /// <summary>The registered skins, by name.</summary>
    public sealed class SkinManager
    {
        private static readonly SkinManager defaultManager = new SkinManager();
        private readonly List<string> skins = new List<string> { "DevExpress Style", "Blue" };

        public static SkinManager Default { get { return defaultManager; } }

        public IList<string> Skins { get { return skins.AsReadOnly(); } }

        public void RegisterSkin(string name)
        {
            if (!skins.Contains(name)) skins.Add(name);
        }

        public bool IsRegistered(string name)
        {
            return skins.Contains(name);
        }
    }
}

namespace DevExpress.LookAndFeel
{
    using DevExpress.Skins;

    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, WindowsXP, Skin }

    /// <summary>A control's look and feel: its own skin, or the default one.</summary>
    public class UserLookAndFeel
    {
        private static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel { UseDefaultLookAndFeel = false };
        private string skinName = "DevExpress Style";

        public static UserLookAndFeel Default { get { return defaultLookAndFeel; } }

        public bool UseDefaultLookAndFeel { get; set; } = true;
        public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;

        /// <summary>The skin in use; only a registered skin can be chosen.</summary>
        public string SkinName
        {
            get { return UseDefaultLookAndFeel && this != defaultLookAndFeel ? defaultLookAndFeel.SkinName : skinName; }
            set
            {
                if (!SkinManager.Default.IsRegistered(value))
                    throw new ArgumentException("The skin '" + value + "' is not registered", "value");
                skinName = value;
                if (this != defaultLookAndFeel) UseDefaultLookAndFeel = false;
            }
        }

        public void SetSkinStyle(string skinName) { SkinName = skinName; }
    }

    /// <summary>The component that sets the application's default look and feel.</summary>
    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer container) { if (container != null) container.Add(this); }

        public UserLookAndFeel LookAndFeel { get { return UserLookAndFeel.Default; } }
    }
}
