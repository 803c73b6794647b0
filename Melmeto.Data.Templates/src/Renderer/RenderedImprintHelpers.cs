/*
 * Turns insertable objects into template fragments and reads naming metadata from inserter
 * properties. CreateFragment dispatches on the object type, may open the fragment's smart-tag
 * editor, and attaches the result to a format part when both types allow it. The extract helpers
 * wrap RenderPropertiesHelpers lookups and return null when the attribute is missing.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.RenderProperties;
using Melmeto.Common.UI;
using Melmeto.Diagnostics;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Melmeto.Data.Templates.Renderer
{
    public static class RenderedImprintHelpers
    {
        /// <summary>
        /// Creates the new contextual fragment of defined type.
        /// </summary>
        /// <param name="insertableObject">IInsertableObject.</param>
        /// <param name="part">PartBase.</param>
        /// <param name="showUI">if set to <c>true</c> [show UI].</param>
        public static IFragment CreateFragment(IInsertableObject insertableObject, PartBase part, bool showUI)
        {
            if (insertableObject == null)
            {
                throw new ArgumentNullException("insertableObject");
            }

            IFragment fragment;
            if ((object)insertableObject is TemplateField)
            {
                // This path can return null for an empty field, and a null fragment skips the
                // editor and is not attached.
                fragment = CreateFragment(insertableObject as TemplateField, part);
            }
            else if ((object)insertableObject is InsertableComponent)
            {
                fragment = (insertableObject as InsertableComponent).CreateFragment(part);
            }
            else
            {
                throw new NotImplementedException(string.Format("Unknown insertable object type {0}", insertableObject.GetType().Name));
            }

            if (showUI)
            {
                IFragmentEditor editor = fragment as IFragmentEditor;
                // The editor opens only when the caller asks for UI and the fragment asks to show
                // its smart tag on creation.
                if (editor != null && editor.ShowSmartTagOnNew)
                {
                    try
                    {
                        if (editor.ShowSmartTag() == DialogResult.Cancel)
                        {
                            // A cancelled editor returns null before the fragment is added to the
                            // part, so nothing is attached.
                            return null;
                        }
                    }
                    catch (TargetInvocationException tiEx)
                    {
                        // Only the inner exception is shown, and creation then goes on as if the
                        // editor had closed normally.
                        ExceptionMessageBox.Show(tiEx.InnerException);
                    }
                }
            }

            // The fragment is attached only when it is a Fragment and the part is a
            // FormatPartBase; otherwise the caller gets it unattached.
            if ((object)fragment is Fragment && (object)part is FormatPartBase)
            {
                (part as FormatPartBase).AddFragment(fragment as Fragment);
            }
            return fragment;
        }

        public static IFragment CreateFragment(TemplateField templateField, PartBase part)
        {
            if (templateField == null)
            {
                return null;
            }
            if (templateField.IsEmpty)
            {
                return null;
            }
            // The field's fragment type needs a constructor taking the field and the part and must
            // be a ReplaceableFragment; otherwise an ArgumentException is thrown.
            var frag = Activator.CreateInstance(templateField.FragmentType, new object[] { templateField, part })
                            as ReplaceableFragment;
            if (frag == null)
            {
                throw new ArgumentException(string.Format("Unable to create fragment from field {0} of type {1}",
                                    templateField.DisplayName, templateField.PropInfo.PropertyType));
            }
            // The fragment keeps a link back to the field it was made from.
            frag.InsertableObject = templateField;
            return frag;
        }

        /// <summary>
        /// Extracts the key.
        /// </summary>
        /// <param name="propertyInfo">The property info.</param>
        public static RenderSourceKeyPair ExtractKey(PropertyInfo propertyInfo)
        {
            // The lookup goes through the cached user-property-name attribute, and null means the
            // property is not a field.
            UserPropertyNameAttribute attr = RenderPropertiesHelpers.GetUserPropertyName(propertyInfo);
            if (attr != null)
            {
                return new RenderSourceKeyPair(attr.Source, attr.Key, attr.Syntax);
            }
            return null;
        }
        /// <summary>
        /// Extracts the legacy names.
        /// </summary>
        /// <param name="propertyInfo">The property info.</param>
        public static string[] ExtractLegacyNames(PropertyInfo propertyInfo)
        {
            // Returns null when the property has no legacy name attribute.
            var attr = RenderPropertiesHelpers.GetLegacyPropertyName(propertyInfo);
            if (attr != null)
            {
                return attr.AltNames;
            }
            return null;
        }

        /// <summary>
        /// Extracts the display name from the specified inserter property field.
        /// </summary>
        public static string ExtractDisplayName(PropertyInfo propertyInfo)
        {
            // Null means the property has no DisplayName attribute.
            DisplayNameAttribute attr = RenderPropertiesHelpers.GetDisplayName(propertyInfo);
            if (attr != null)
            {
                return attr.DisplayName;
            }
            return null;
        }
    }
}
