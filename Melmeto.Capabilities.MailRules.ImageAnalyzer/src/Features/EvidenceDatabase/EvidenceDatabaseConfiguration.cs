/*
 * Registers the evidence-database feature as a console tree node under the connector, with a
 * general tab and an about tab. It offers three input panels: the message list, thumbnails and top
 * offenders. It has no configuration or output panels, and no feature input or output. Installing
 * the feature also secures the suspicious-mail database. It adds one context-insensitive
 * "Monitored Image Report" action that turns the snap-in to this feature.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase.UI;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.Common.Gallery;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Connectors.MailRules;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Action = Melmeto.Console.Elements.Action;
using PropertyTabAttribute = Melmeto.Console.PropertyTabAttribute;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase
{
    // Inside the namespace, so it wins over this assembly's own Action enum.
    using Action = Melmeto.Console.Elements.Action;
  [TreeNode("{EEF7A527-DE4C-4D08-9419-158B058E89A1}", "IA-EvidenceConfiguration", ParentId = ConnectorGuid)]
  [PropertyTab(typeof(FeatureEnabledDisabledPropertyTab), PropertyTab.GeneralTab)]
  [PropertyTab(typeof(AboutPropertyTab), PropertyTab.AboutTab)]
  public class EvidenceDatabaseConfiguration : FeatureConfigurationBase, IConsoleActionClient
  {
    // The mail-rules connector's node id (Melmeto.Connectors.MailRules.Implementation.MRDefaultGuid).
    const string ConnectorGuid = "{67F3E891-BC84-4B7B-819F-4EF468B8F1A7}";

    #region IPPEFeatureProperty Members

    protected override IPPEFeatureResource CreateResources()
    {
      return new EvidenceDatabaseResources();
    }

    protected override void DefineProperties()
    {
      base.DefineProperties();
    }

    #endregion

    public override IList<Control> ConfigurationPanels
    {
      get { return null; }
    }

    public override IList<Control> InputPanels
    {
      // A new array of new panel instances is built on every read, so each caller gets its own
      // controls.
      get { return new Control[] { new EvidenceMessagesPanel(), new ThumbnailViewPanel(), new TopOffendersPanel() }; }
    }

    public override IList<Control> OutputPanels
    {
      get { return null; }
    }

    public override IPPEFeatureInput Input
    {
      get { return null; }
    }

    public override IPPEFeatureOutput Output
    {
      get { return null; }
    }

    public override void DoInstall()
    {
      base.DoInstall();
      // The database is secured only after the base install steps have run.
      SuspiciousMailDataLayer.SecureDatabase();
    }

    #region IConsoleActionClient Members

    /// <summary>
    /// No context-sensitive actions are added; the only action comes from
    /// AddContextInsensitiveActions.
    /// </summary>
    public void AddActions(ConsoleActionList actionList, PPEObject viewOwner)
    {
    }

    /// <summary>
    /// The sender is expected to be the Action built in AddContextInsensitiveActions; it asks its
    /// snap-in to turn to this feature with this configuration object.
    /// </summary>
    void OnGoToStatusAction(object sender, EventArgs e)
    {
      (sender as Action).SnapIn.TurnTo(Feature, this);
    }

    public void AddContextInsensitiveActions(ConsoleActionList actionList)
    {
      // The GroupId puts the report action in the connector's action group.
      Action statusAction = new Action(
        "Monitored Image Report", "Monitored Image Report",
        Icons.Report, ConsoleActionType.Pane, OnGoToStatusAction)
                            {
                              GroupId = Connectors.MailRules.Implementation.MRDefaultGuid
                            };

      actionList.Add(statusAction);
    }

    #endregion

    /// <summary>
    /// Nested resources created by CreateResources give the tree node its monitoring icon and
    /// localized node name.
    /// </summary>
    class EvidenceDatabaseResources : FeatureResourcesBase<EvidenceDatabaseResources>
    {
      public override Icon Icon
      {
        get { return Icons.Monitoring; }
      }

      public override string NodeName
      {
        get { return Strings.captionEvidenceDatabaseNodeName; }
      }
    }
  }
}
