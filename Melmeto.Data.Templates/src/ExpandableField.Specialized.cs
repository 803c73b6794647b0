namespace Melmeto.Data.Templates
{
    public partial class ExpandableField
    {
        /// <summary>
        /// Hands the company details to the fields and components of the content that take them;
        /// text blocks linked to a detail take its value. A field that uses the
        /// details itself adds its own handling on top.
        /// </summary>
        public virtual void ImportAssets(CorporateAssets theAssets)
        {
            foreach (Fragment fragment in Content.Fragments)
            {
                // A text block linked to a company detail shows that detail once it is known
                Components.TextBlock textBlock = fragment as Components.TextBlock;
                if (textBlock != null && !string.IsNullOrEmpty(textBlock.LinkToCorporateAsset))
                {
                    string value = theAssets.GetValue(textBlock.LinkToCorporateAsset);
                    if (!string.IsNullOrEmpty(value))
                        textBlock.Content = value;
                }

                ICanHandleCorporateAssets handler = fragment as ICanHandleCorporateAssets;
                if (handler != null)
                    handler.ImportAssets(theAssets);
            }
        }

        /// <summary>The first fragment of the given type in the content (searched inside contained fragments too).</summary>
        public IFragment FindFragmentOfType(System.Type typeOfFragment)
        {
            return Content.FindFragmentOfType(typeOfFragment);
        }

        /// <summary>
        /// The fragment of type T among the container's fragments whose field is the named
        /// property of the imprint type.
        /// </summary>
        public static T FindFragmentWithTemplateField<T>(IProvideContainedFragments container, System.Type imprintType, string propertyName) where T : class
        {
            if (container == null || container.ContainedFragments == null)
                return null;
            System.Reflection.PropertyInfo property = imprintType.GetProperty(propertyName);
            foreach (Fragment fragment in container.ContainedFragments)
            {
                IHaveTemplateField withField = fragment as IHaveTemplateField;
                if (withField == null || withField.TemplateField == null || withField.TemplateField.Name != propertyName)
                    continue;
                System.Reflection.PropertyInfo fieldProperty = withField.TemplateField.PropertyInfo;
                if ((fieldProperty == null || property == null || fieldProperty.DeclaringType == property.DeclaringType) && fragment is T)
                    return fragment as T;
            }
            return null;
        }
    }
}
