// Stand-in for DevExpress.UserSkins.OfficeSkins: makes the Office skins available by name.
using DevExpress.Skins;

namespace DevExpress.UserSkins
{
    public static class OfficeSkins
    {
        public static void Register()
        {
            foreach (string name in new[] { "Office 2007 Blue", "Office 2007 Black", "Office 2007 Silver", "Office 2007 Green", "Office 2007 Pink" })
                SkinManager.Default.RegisterSkin(name);
        }
    }
}
