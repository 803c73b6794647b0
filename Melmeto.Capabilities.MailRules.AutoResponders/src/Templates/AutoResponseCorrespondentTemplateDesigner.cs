/*
 * Editor for correspondent templates that starts every HTML, RTF and plain-text part empty. It
 * prepares a code-behind that references four assemblies and derives from the type named by
 * CodeBehindBaseClass.
 */
using Melmeto.Data.Templates;
using System;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates
{
    public class AutoResponseCorrespondentTemplateDesigner : TemplateDesigner
    {
        public AutoResponseCorrespondentTemplateDesigner(AutoResponseCorrespondentTemplate template)
            : base(template)
        {
        }

        protected override PlainTextPart CreatePlainTextPart()
        {
            return new PlainTextPart();
        }

        protected override RtfPart CreateRtfPart()
        {
            return new RtfPart();
        }

        protected override HtmlPart CreateHtmlPart()
        {
            return new HtmlPart();
        }

        /// <summary>
        /// The FullName of CodeBehindBaseClass is what goes into Bases, so a subclass changes the
        /// generated base type by overriding that property alone.
        /// </summary>
        protected override CodeBehind CreateCodeBehind()
        {
            CodeBehind codeBehind = new CodeBehind();
            codeBehind.ReferencedAssemblies.Add("Melmeto.DirectoryServices.Dll");
            codeBehind.ReferencedAssemblies.Add("Melmeto.Connectors.MailRules.dll");
            codeBehind.ReferencedAssemblies.Add("Melmeto.Capabilities.MailRules.AutoResponders.dll");
            codeBehind.ReferencedAssemblies.Add("Melmeto.Messaging.TemplateIntegration.dll");

            codeBehind.Bases.Add(CodeBehindBaseClass.FullName);

            return codeBehind;
        }

        /// <summary>
        /// Virtual so a derived designer can swap the imprint type the code-behind extends; the
        /// default is AutoResponseCorrespondentImprint.
        /// </summary>
        protected virtual Type CodeBehindBaseClass
        {
            get { return typeof(AutoResponseCorrespondentImprint); }
        }
    }
}
