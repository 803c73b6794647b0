using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions
{
  /// <summary>
  /// Defines the contract that must be adhered to for conditions to be compatible with the compoent.
  /// </summary>
  public abstract class MailRulesConditionConfiguration : ConditionConfiguration
  {
    public struct IntPropertyNames
    {
      public static readonly string ObjectChange = "Connectors.MailRules.Conditions.ObjectChange";
    }

    protected override void DefineProperties()
    {
      base.DefineProperties();
      // Only changes to this flag matter, not its value, so the starting value is arbitrary.
      DefineProperty(IntPropertyNames.ObjectChange, typeof(bool), true);
    }

    public override Control EditPanel
    {
      get { return new MailRulesConditionEditPanel(this); }
    }

    protected MailRulesConditionConfiguration()
    {
    }

    /// <summary>
    /// Inverts the flag so its value always differs from the previous one, which signals a change.
    /// </summary>
    public void FireObjectChange()
    {
      this.Properties[IntPropertyNames.ObjectChange].Value = !(bool)this.Properties[IntPropertyNames.ObjectChange].Value;
    }
  }
}
