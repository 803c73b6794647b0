/*
 * Stores the mail-rules connector's configuration as typed entries in the inherited property bag
 * and acts as the template gallery host for mail-rules templates. DefineProperties registers each
 * key with its type and default, and attaches range validators to the two categorizer cache
 * values. Each typed property reads or writes its entry by the matching key and casts the stored
 * object. Most gallery operations pass this instance and the MailRulesTemplate type to
 * GalleryHelper. EditGalleryEntry reopens the holder's entry before editing and serializes it only
 * after OK, and GetPreview renders a template's HTML preview into a bitmap.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Melmeto.Common.Gallery;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Common.Gallery.UI;

using Melmeto.Common.UI;
using Melmeto.Common.UI.HtmlEditor;
using Melmeto.Data.Templates;
using Melmeto.Data.Converters;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine.Export;

namespace Melmeto.Connectors.MailRules
{
    public class Settings : ConnectorSettings, ITemplateGalleryHost2
    {
        /// <summary>
        /// Each read builds a new SettingsEditPanel, so callers receive a separate control every
        /// time.
        /// </summary>
        public override Control  EditPanel
        {
	        get { return new SettingsEditPanel();  }
        }

        #region Enums

        /// <summary>
        /// These are the keys under which each setting lives in Properties. DefineProperties and
        /// the accessors below must use the same string for a value to be found.
        /// </summary>
        public static class PropertyNames
        {
            public static readonly String FaultTolerance = "Connectors.MailRules.Setttings.FaultTolerance";
            public static readonly String DiagnosticsOptions = "Connectors.MailRules.Settings.DiagnosticsOptions";
            public static readonly String CategorizerCacheSize = "Connectors.MailRules.Settings.Categorizer.Cache.Size";
            public static readonly String CategorizerCacheDuration = "Connectors.MailRules.Settings.Categorizer.Cache.Duration";
            public static readonly String HandledMessageClasses = "Connectors.MailRules.Settings.HandledMessageClasses";
            public static readonly String ShowUnhandledMessageClasses = "Connectors.MailRules.Settings.ShowUnhandledMessageClasses";
        }

        #endregion

        /// <summary>
        /// ItemType returns this to identify gallery items that belong to this host.
        /// </summary>
        private Guid _itemType = new Guid("{B5A015C7-6B6A-4ce9-9156-1449472C2831}");

        public Settings()
        { }

        public Settings(ConnectorSettings other) : base(other)
        {}

        /// <summary>
        /// The base call comes first so that inherited entries exist before this connector's
        /// entries are added. The cache defaults of 10000 entries and 240 fall inside the ranges
        /// their validators accept.
        /// </summary>
        protected override void DefineProperties()
        {
            base.DefineProperties();
            DefineProperty(PropertyNames.FaultTolerance, typeof(FaultToleranceOptions), new FaultToleranceOptions());
			DefineProperty(PropertyNames.DiagnosticsOptions, typeof(DiagnosticsOptions), new DiagnosticsOptions());
            DefineProperty(PropertyNames.CategorizerCacheSize, typeof(int), 10000, new Validator(ValidateCacheSize));
            DefineProperty(PropertyNames.CategorizerCacheDuration, typeof(int), 240, new Validator(ValidateCacheDuration));
            DefineProperty(PropertyNames.ShowUnhandledMessageClasses, typeof(bool), true);
            DefineProperty(PropertyNames.HandledMessageClasses, typeof(StringCollection), new StringCollection());
        }

        /// <summary>
        /// The getter casts the stored object straight to bool, so an entry holding another type
        /// throws InvalidCastException on read.
        /// </summary>
        public bool ShowUnhandledMessageClasses
        {
            get
            {
                return (bool)Properties[PropertyNames.ShowUnhandledMessageClasses].Value;
            }

            set
            {
                Properties[PropertyNames.ShowUnhandledMessageClasses].Value = value;
            }
        }

        /// <summary>
        /// Settings1 calls Add on the collection this getter returns to fill in converted class
        /// names.
        /// </summary>
        public StringCollection HandledMessageClasses
        {
            get
            {
                return (StringCollection)Properties[PropertyNames.HandledMessageClasses].Value;
            }

            set
            {
                Properties[PropertyNames.HandledMessageClasses].Value = value;
            }
        }


        /// <summary>
        /// The check reads the current value through CategorizerCacheDuration and uses the argument
        /// only to build the result. The inclusive valid range is 15 to 1440: for example, 240 and
        /// 1440 pass, while 14 and 1441 fail.
        /// </summary>
        public ValidationResult ValidateCacheDuration(PPEProperty property)
        {
            if ((CategorizerCacheDuration > 1440) || (CategorizerCacheDuration < 15))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            return property.CreateValidationResult(Validity.Valid);
        }

        /// <summary>
        /// The inclusive valid range is 50 to 100000: for example, the default 10000 passes, while
        /// 49 and 100001 fail.
        /// </summary>
        public ValidationResult ValidateCacheSize(PPEProperty property)
        {
            if ((CategorizerCacheSize > 100000) || (CategorizerCacheSize < 50))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            return property.CreateValidationResult(Validity.Valid);
        }


        /// <summary>
        /// The value is stored boxed and unboxed with an int cast, so the entry must hold an int.
        /// </summary>
        public int CategorizerCacheSize
        {
            set
            {
                Properties[PropertyNames.CategorizerCacheSize].Value = value;
            }

            get
            {
                return (int)Properties[PropertyNames.CategorizerCacheSize].Value;
            }
        }

        public int CategorizerCacheDuration
        {
            set
            {
                Properties[PropertyNames.CategorizerCacheDuration].Value = value;
            }

            get
            {
                return (int)Properties[PropertyNames.CategorizerCacheDuration].Value;
            }
        }

        public FaultToleranceOptions FaultTolerance
        {
            set
            {
                Properties[PropertyNames.FaultTolerance].Value = value;
            }

            get
            {
                return (FaultToleranceOptions)Properties[PropertyNames.FaultTolerance].Value;
            }
        }

        public DiagnosticsOptions DiagnosticsOptions
        {
            set
            {
                Properties[PropertyNames.DiagnosticsOptions].Value = value;
            }

            get
            {
                return (DiagnosticsOptions)Properties[PropertyNames.DiagnosticsOptions].Value;
            }
        }

        #region ITemplateGalleryHost Members

        public IGalleryEntry CreateNewGalleryEntry(ITemplateMonikerProvider provider)
        {
            return GalleryHelper.CreateNewGalleryEntry(provider, this, typeof(MailRulesTemplate));
        }

        /// <summary>
        /// The result starts as Abort and is overwritten by whatever the editor returns.
        /// </summary>
        public DialogResult EditGalleryEntry(TemplateHolder templateHolder, IWin32Window parentWindow)
        {
            DialogResult result = System.Windows.Forms.DialogResult.Abort;
            using (Templates.UI.Editor editor = new Templates.UI.Editor())
            {
                // When the entry has a moniker, it is reloaded with the holder as provider and a
                // null moniker, and the reloaded entry replaces the holder's entry before editing.
                if ((templateHolder.GalleryEntry.Moniker != null))
                {
								    templateHolder.GalleryEntry = OpenGalleryEntry(templateHolder, null);
                }
               
                // The as-cast passes null to the editor for an entry that is not a
                // MailRulesTemplate.
                result = editor.EditGalleryEntry(templateHolder.GalleryEntry as MailRulesTemplate, parentWindow);  

                // Only OK leads to Serialize(true); every other result returns without
                // serializing.
                if (result == DialogResult.OK)
                {
                    using (new WaitCursor())
                    {
                        templateHolder.Serialize(true);
                    }
                }
            }
            return result;
        }

        public void Serialize(TemplateHolder templateHolder, bool fUpdateIcon)
        {
            GalleryHelper.Serialize(templateHolder, this, fUpdateIcon);
        }


        public Guid ItemType
        {
            get { return this._itemType; }
        }

        public string ItemDescription
        {
            get { return "Mail Rules Template"; }
        }

        /// <summary>
        /// The folder is virtual so that a subclass can keep its templates elsewhere. It is looked
        /// up through ConnectorDeclaration on every read.
        /// </summary>
        public virtual string GalleryFolder
        {
            get
            {
                return this.ConnectorDeclaration.RootDeclaration.GetFunctionFolder("Template Library");
            }
        }

        public IGalleryEntry OpenGalleryEntry(ITemplateMonikerProvider provider, ItemMoniker moniker)
        {
            return GalleryHelper.OpenGalleryEntry(provider, moniker, this,typeof(MailRulesTemplate));
        }


        /// <summary>
        /// This overload passes a null payload handler factory to the full overload; the
        /// two-argument Import below does the same.
        /// </summary>
        public void Export(TemplateHolder holder, string fileName)
        {
            Export(holder, fileName, null);
        }

        public void Export(TemplateHolder holder, string fileName, IPayloadHandlerFactory payloadHandlerFactory)
        {
            GalleryHelper.Export(holder, fileName, payloadHandlerFactory);
        }

        public Boolean Import(TemplateHolder holder, string importLocation)
        {
            return Import(holder, importLocation, null);
        }
        
        public Boolean Import(TemplateHolder holder, string importLocation, IPayloadHandlerFactory payloadHandlerFactory)
        {
            return GalleryHelper.Import(holder, importLocation, payloadHandlerFactory);
        }

        /// <summary>
        /// The template's HTML preview is loaded into a read-only editor, sized with the arguments
        /// 210 and 297, and captured as a bitmap.
        /// </summary>
        public System.Drawing.Bitmap GetPreview(Melmeto.Common.Gallery.Feature.TemplateHolder holder)
        {
            using (HtmlEditor editor = new HtmlEditor(true, false, false))
            {
                Template tempTemplate = holder.GalleryEntry as Template;
                editor.DesignModeEnabled = false;
                using (HtmlTextWriter html = tempTemplate.Designer.HtmlPreview)
                {
                    editor.LoadHtml(html.ToString());
                    editor.AdjustToOptimumSize(210, 297);
                    editor.SetBodyForIcon();
                    // Windows messages are pumped until the editor reports ready, so the bitmap is
                    // captured only after loading finishes. Returning inside both using blocks
                    // disposes the writer and the editor after the capture.
                    while (!editor.IsReady)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }

                    return editor.GetBodyBitmap2();
                }
            }
        }

        #endregion
    }
}
