// Own engine code: the attributes that place a feature configuration in the console
// tree and name its property sheet's tabs, and the two standard tabs, written from the callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Console.Elements;
using Feature = Melmeto.PolicyProcessingEngine.Feature.Feature;

namespace Melmeto.Console
{
    /// <summary>
    /// Names the console tree node of a feature configuration class: its id, its name and the id
    /// of the node it hangs under.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class TreeNodeAttribute : Attribute
    {
        public TreeNodeAttribute(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }

        public string Name { get; }

        public string ParentId { get; set; }
    }

    /// <summary>
    /// The names of the standard tabs of a feature's property sheet.
    /// </summary>
    public static class PropertyTab
    {
        public const string GeneralTab = "General";
        public const string AboutTab = "About";
    }

    /// <summary>
    /// Adds a tab of the given panel type (a <see cref="PagePanel{Feature}"/>) to the property
    /// sheet of the feature whose configuration class carries it; the tabs come in the order
    /// given by <see cref="PropertyTab"/>: General first, About last.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class PropertyTabAttribute : Attribute
    {
        public PropertyTabAttribute(Type tabType, string name)
        {
            TabType = tabType;
            Name = name;
        }

        public Type TabType { get; }

        public string Name { get; }
    }

    /// <summary>
    /// The General tab of a feature: its name, description and whether it is enabled.
    /// </summary>
    public class FeatureEnabledDisabledPropertyTab : PagePanel<Feature>
    {
        private readonly Label m_Name = new Label { AutoSize = true, Location = new Point(12, 12), Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly Label m_Description = new Label { Location = new Point(12, 40), Size = new Size(440, 60) };
        private readonly Label m_State = new Label { AutoSize = true, Location = new Point(12, 108) };

        public FeatureEnabledDisabledPropertyTab()
        {
            Text = PropertyTab.GeneralTab;
            Controls.Add(m_Name);
            Controls.Add(m_Description);
            Controls.Add(m_State);
        }

        public override void Initialize()
        {
            if (Owner != null && Owner.Configuration != null)
                Owner.Configuration.EnabledChanged += delegate { UIFromConfiguration(UpdateHint.Load); };
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            if (Owner == null)
                return;
            m_Name.Text = Owner.Declaration != null ? Owner.Declaration.Name : string.Empty;
            m_Description.Text = Owner.Declaration != null ? Owner.Declaration.Description : string.Empty;
            m_State.Text = Owner.Configuration != null && Owner.Configuration.Enabled
                ? "This feature is enabled."
                : "This feature is disabled.";
        }
    }

    /// <summary>
    /// The About tab of a feature: its name, version and description.
    /// </summary>
    public class AboutPropertyTab : PagePanel<Feature>
    {
        private readonly Label m_Name = new Label { AutoSize = true, Location = new Point(12, 12), Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly Label m_Version = new Label { AutoSize = true, Location = new Point(12, 36) };
        private readonly Label m_Description = new Label { Location = new Point(12, 60), Size = new Size(440, 60) };

        public AboutPropertyTab()
        {
            Text = PropertyTab.AboutTab;
            Controls.Add(m_Name);
            Controls.Add(m_Version);
            Controls.Add(m_Description);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            if (Owner == null || Owner.Declaration == null)
                return;
            m_Name.Text = Owner.Declaration.Name;
            m_Version.Text = "Version " + Owner.Declaration.Version;
            m_Description.Text = Owner.Declaration.Description;
        }
    }
}
