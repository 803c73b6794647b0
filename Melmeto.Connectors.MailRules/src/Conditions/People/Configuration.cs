/*
 * Serves as the shared configuration for people conditions. It keeps the validate, bifurcate,
 * all-users, expand-groups and logic settings as named properties and exposes them through typed
 * accessors. The Logic property is the saved copy of how the child list is combined: OnDeserialize
 * pushes it onto Condition.Conditions, and a confirmed editor dialog reads it back. ShowEditor
 * opens a modal form over the child condition list, shows only the options each derived class
 * exposes, and stores the checkbox states only on OK. Validation fails while the condition has no
 * children.
 */
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.People
{
  public abstract class Configuration : MailRulesConditionConfiguration
  {
    public struct PropertyNames
    {
      /// <summary>
      /// These strings key both the DefineProperty calls and the accessors below, so a key change
      /// must stay consistent across both.
      /// </summary>
      public static string Validate          = "Connectors.MailRules.Conditions.People.Validate",
                           Bifurcate         = "Connectors.MailRules.Conditions.People.Bifurcate",
                           ApplyOnlyAllUsers = "Connectors.MailRules.Conditions.People.ApplyOnlyAllUsers",
                           ExpandGroups      = "Connectors.MailRules.Conditions.People.ExpandGroups",
                           Logic             = "Connectors.MailRules.Conditions.People.Logic";
    }

    protected override void DefineProperties()
    {
      base.DefineProperties();

      // Validate is tied to ValidateCondition. The defaults are bifurcate on, all-users off,
      // expand groups on and Or logic.
      DefineProperty(PropertyNames.Validate, typeof(bool), false, ValidateCondition);
      DefineProperty(PropertyNames.Bifurcate, typeof(bool), true);
      DefineProperty(PropertyNames.ApplyOnlyAllUsers, typeof(bool), false);
      DefineProperty(PropertyNames.ExpandGroups, typeof(bool), true);
      DefineProperty(PropertyNames.Logic, typeof(Logic), Logic.Or);
    }

    public override void OnDeserialize()
    {
      base.OnDeserialize();
      // Runs after base deserialization so the child list takes on the stored combine mode;
      // Condition must already be set here.
      Condition.Conditions.Logic = this.Logic;
    }

    public ValidationResult ValidateCondition(PPEProperty property)
    {
      // For example, a people condition with no people added yet validates as Invalid.
      return property.CreateValidationResult((Condition.Conditions.Count == 0) ? Validity.Invalid : Validity.Valid);
    }

    #region User_Interface

    /// <summary>
    /// Derived classes decide which of the three checkboxes the editor form shows.
    /// </summary>
    protected abstract bool ShowBifurcationOption { get; }
    protected abstract bool ShowAllUsersOption { get; }
    protected abstract bool ShowExpandGroupsOption { get; }

    public bool Bifurcate
    {
      get { return (bool)this.Properties[PropertyNames.Bifurcate].Value; }
      set { this.Properties[PropertyNames.Bifurcate].Value = value; }
    }

    public bool ApplyOnlyAllUsers
    {
      get { return (bool)this.Properties[PropertyNames.ApplyOnlyAllUsers].Value; }
      set { this.Properties[PropertyNames.ApplyOnlyAllUsers].Value = value; }
    }

    public bool ExpandGroups
    {
      get { return (bool)this.Properties[PropertyNames.ExpandGroups].Value; }
      set { this.Properties[PropertyNames.ExpandGroups].Value = value; }
    }

    public Logic Logic
    {
      get { return (Logic)this.Properties[PropertyNames.Logic].Value; }
      set { this.Properties[PropertyNames.Logic].Value = value; }
    }

    public override System.Windows.Forms.DialogResult ShowEditor(string id)
    {
      using (WaitCursor cursor = new WaitCursor())
      using (MelmetoConsoleForm<ConditionList> form = new MelmetoConsoleForm<ConditionList>())
      {
        // The form is given the live child list as its owner, and the list's Logic is read back
        // from it after OK.
        form.Owner = this.Condition.Conditions;

        UI.SenderConditionForm page = new UI.SenderConditionForm();
        page.ShowBifurcationOption = this.ShowBifurcationOption;
        page.ShowAllUsersOption = this.ShowAllUsersOption;
        page.ShowExpandGroupsOption = this.ShowExpandGroupsOption;

        // The checkboxes start from the stored values so the dialog shows the current settings.
        page.cbBifurcate.Checked = this.Bifurcate;
        page.cbAllRecipients.Checked = this.ApplyOnlyAllUsers;
        page.cbExpandGroups.Checked = this.ExpandGroups;

        form.Text = page.TabCaption;
        form.Width = page.Width;
        form.Height = page.Height;

        form.PagePanel = page;
        form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
        form.MaximizeBox = form.MinimizeBox = form.ShowInTaskbar = false;

        if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
          // Stores the child list's Logic, which may have changed in the form, so OnDeserialize
          // can restore it later.
          this.Logic = this.Condition.Conditions.Logic;

          this.Bifurcate = page.cbBifurcate.Checked;
          this.ApplyOnlyAllUsers = page.cbAllRecipients.Checked;
          this.ExpandGroups = page.cbExpandGroups.Checked;

          return System.Windows.Forms.DialogResult.OK;
        }

        // Any result other than OK, including closing the form, reports Cancel and leaves the four
        // stored options unchanged.
        return System.Windows.Forms.DialogResult.Cancel;
      }
    }

    #endregion
  }
}
