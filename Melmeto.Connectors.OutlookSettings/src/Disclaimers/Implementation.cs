/*
 * Applies the configured disclaimer to one Outlook user and reports which directory fields the
 * disclaimer needs. ApplyPolicy makes a single imprint of the gallery template and fills it with
 * the user's entry, operation date and sequence number. It then writes that same imprint into each
 * Outlook signature and the Outlook Web Access signature, as the DeploymentMode flags allow,
 * creating a signature where none exists. Each write is logged through user.Operation and recorded
 * as a flow element. GetRequiredProperties maps every property the imprint uses to its directory
 * field name.
 */
using System;
using System.Reflection;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Console;
using Melmeto.Console.Host.Interfaces;
using Melmeto.Console.Host.Engine;
using Melmeto.Data.Templates;
using Melmeto.DirectoryServices;
using Melmeto.Data.Templates.Specialized;
using Melmeto.Data.Converters;
using Melmeto.DirectoryServices.UI;
using System.Collections.Specialized;
using Melmeto.Connectors.OutlookSettings.Signatures;
using Melmeto.Common;

namespace Melmeto.Connectors.OutlookSettings.Disclaimers
{
  public class Implementation:OutlookSettingsCapabilityImplementation
  {
    #region Properties

    public static Guid DisclaimerCapabilityId
    {
      get
      {
        return new Guid("D9C0EA5C-B4BD-496b-97FA-23A53BE5A113");
      }
    }
    /// <summary>
    /// Both methods below depend on the policy configuration being a Configuration1 whose
    /// Template.GalleryEntry is a Template.
    /// </summary>
    private Configuration1 Configuration
    {
      get
      {
        return Policy.Configuration as Configuration1;
      }
    }

    #endregion

    #region Methods
    public override void ApplyPolicy(OutlookUser user)
    {
      Template template=Configuration.Template.GalleryEntry as Template;
      Data.Templates.Specialized.Signature imprint=template.CreateImprint() as Data.Templates.Specialized.Signature;
      imprint.User=user.DirectoryEntry;
      imprint.Now=user.OperationDate;
      imprint.UserSequential=user.SequentialNumber;

      // The flags are tested bit by bit: with Outlook|OWA both blocks run, with OWA alone only the
      // second.
      if((Configuration.DeploymentMode&Signatures.DeploymentMode.Outlook)==Signatures.DeploymentMode.Outlook)
      {
        bool createSignature=false;
        // A user with no Outlook signatures gets one named after the template, so the disclaimer
        // has a target. The list then holds only that signature, so createSignature selects the
        // 'new signature' wording for exactly one pass of the loop.
        if(user.Signatures.Count==0)
        {
          Signature outlookSignature=new Signature(Configuration.Template.Name,template.TemplateManifest.DisplayName,user);
          user.Signatures.Add(outlookSignature);
          createSignature=true;
        }
        foreach(Signature outlookSignature in user.Signatures)
        {
          // A signature whose AddDisclaimers is false is not written; only an information message
          // is logged for it.
          if(outlookSignature.AddDisclaimers)
          { 
            outlookSignature.Writer.Write(imprint);
            string info;
            if(createSignature)
              info=string.Format("A new Outlook signature has been created. The disclaimer '{0}' will be appended to it.",outlookSignature.Options.Name);
            else
              info=string.Format("The disclaimer '{0}' will be appended to the Outlook signature '{1}'.",Configuration.Template.Name,outlookSignature.Options.Name);
            user.Operation.Info(info);
            user.RecordFlow(
              new Features.TestPolicy.UI.FlowDiagram.ApplyDisclaimerElement(outlookSignature,Configuration.Template.Name,info)
              );
          }
          else{
            user.Operation.Info(string.Format("You have specified that disclaimers should not be added to this Outlook Signature ({0}).",outlookSignature.Options.Name));
          }
        }
      }
      if((Configuration.DeploymentMode&Signatures.DeploymentMode.OWA)==Signatures.DeploymentMode.OWA)
      {
        bool createSignature=false;
        // The same rule applies to the single OWA signature: it is created only when none exists.
        if(user.OWASignature==null)
        {
          user.OWASignature=new OWASignature(Configuration.Template.Name,template.TemplateManifest.DisplayName,user);
          createSignature=true;
        }
        if(user.OWASignature.AddDisclaimers)
        { 
          user.OWASignature.Writer.Write(imprint);
          string info;
          if(createSignature)
            info=string.Format("A new Outlook Web Access signature has been created. The disclaimer '{0}' will be appended to it.",user.OWASignature.Options.Name);
          else
            info=string.Format("The disclaimer '{0}' will be appended to the Outlook Web Access signature '{1}'.",Configuration.Template.Name,user.OWASignature.Options.Name);
          user.Operation.Info(info);
          user.RecordFlow(
            new Features.TestPolicy.UI.FlowDiagram.ApplyOWADisclaimerElement(user.OWASignature,Configuration.Template.Name,info)
            );
        }
        else{
          user.Operation.Info(string.Format("You have specified that disclaimers should not be added to this Outlook Web Access signature ({0}).",user.OWASignature.Options.Name));
        }
      }
    }

    public override void GetRequiredProperties(StringCollection requiredProperties)
    {
      Template template=Configuration.Template.GalleryEntry as Template;
      Data.Templates.Specialized.Signature imprint=template.CreateImprint() as Data.Templates.Specialized.Signature;
      // GetADFieldFrom turns each property the imprint reports as used into the directory field to
      // load; base.GetRequiredProperties then adds its own entries to the same collection.
      foreach(PropertyInfo property in imprint.UsedProperties)
      {
        requiredProperties.Add(imprint.GetADFieldFrom(property));
      }
      base.GetRequiredProperties(requiredProperties);
    }

    #endregion

  }
}
