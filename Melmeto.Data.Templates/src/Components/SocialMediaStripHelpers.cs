/*
 * Adds social media icons to a labeled field collection. Each icon becomes a HyperlinkedImage
 * fragment inside a LabeledField that is centered, padded by 5 on the right and shows its fragment
 * name. DefaultImagePaths maps network names to PNG files in a SocialMediaIcons folder under the
 * application's base directory. The two AddSocialMediaIcon overloads differ only in how link and
 * alt text are filled: either from ready-made expandable parts, or from a constant URL with the
 * title reused as alt text.
 */
using Melmeto.Data.Converters;
using System;
using System.Collections.Generic;
using System.IO;

namespace Melmeto.Data.Templates.Components
{
    public static class SocialMediaStripHelpers
    {
        /// <summary>
        /// Computed on each read, so it can be used inside the static dictionary initializer below.
        /// </summary>
        private static string ImagePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SocialMediaIcons"); }
        }

        /// <summary>
        /// Keys use the default case-sensitive comparer, so lookups must match names such as Google
        /// Plus exactly.
        /// </summary>
        private static readonly Dictionary<string, string> InternalDefaultImagePaths = new Dictionary<string, string>
                                                                                           {
                                                                                               {"Bebo", Path.Combine(ImagePath, "Bebo_32x32.png")},
                                                                                               {"Blogster", Path.Combine(ImagePath, "Blogster_32x32.png")},
                                                                                               {"Delicious", Path.Combine(ImagePath, "Delicious_32x32.png")},
                                                                                               {"Digg", Path.Combine(ImagePath, "Digg_32x32.png")},
                                                                                               {"Facebook", Path.Combine(ImagePath, "Facebook_32x32.png")},
                                                                                               {"Flickr", Path.Combine(ImagePath, "Flickr_32x32.png")},
                                                                                               {"Google Plus", Path.Combine(ImagePath, "GooglePlus_32x32.png")},
                                                                                               {"LinkedIn", Path.Combine(ImagePath, "Linkedin_32x32.png")},
                                                                                               {"Myspace", Path.Combine(ImagePath, "Myspace_32x32.png")},
                                                                                               {"Pinterest", Path.Combine(ImagePath, "Pinterest_32x32.png")},
                                                                                               {"Reddit", Path.Combine(ImagePath, "Reddit_32x32.png")},
                                                                                               {"StumbleUpon", Path.Combine(ImagePath, "Stumbleupon_32x32.png")},
                                                                                               {"Tumblr", Path.Combine(ImagePath, "Tumblr_32x32.png")},
                                                                                               {"Twitter", Path.Combine(ImagePath, "Twitter_32x32.png")},
                                                                                               {"Xing", Path.Combine(ImagePath, "Xing_32x32.png")},
                                                                                               {"Yammer", Path.Combine(ImagePath, "Yammer_32x32.png")},
                                                                                               {"YouTube", Path.Combine(ImagePath, "Youtube_32x32.png")}
                                                                                           };
        /// <summary>
        /// Returns the shared dictionary itself, so changes made through it are seen by every
        /// caller.
        /// </summary>
        public static Dictionary<string, string> DefaultImagePaths
        {
            get { return InternalDefaultImagePaths; }
        }

        /// <summary>
        /// Link and alt text take the given parts as they are, so they can contain fields as well
        /// as fixed text; the image URL and title are added as constants.
        /// </summary>
        public static void AddSocialMediaIcon(string imageLocation, string imageTitle, ExpandableFieldPart url, ExpandableFieldPart altText, PartBase partBase, LabeledFieldCollection fields)
        {
            var lf = AddLabelledComponent(typeof(HyperlinkedImage), partBase, fields);
            lf.CellFormat.Alignment.Horizontal = Align.HorizontalAlignment.center;
            lf.CellFormat.Padding.Right = new SizedFormat(5);

            // The cast assumes the fragment created for the HyperlinkedImage type is a
            // HyperlinkedImage; otherwise it throws InvalidCastException.
            var inner = (HyperlinkedImage)lf.Fragment;
            inner.DisplayName = imageTitle;
            inner.ImageUrlContent.AddFragment(new ConstantFragment(imageLocation));
            inner.Title.AddConstant(imageTitle);
            inner.Link.Content = url;
            inner.AltText.Content = altText;
            lf.ShowFragmentName = true;
        }
        
        /// <summary>
        /// Fixed-text variant: the default URL becomes a constant link, and the title also serves
        /// as the alt text.
        /// </summary>
        public static void AddSocialMediaIcon(string imageLocation, string imageTitle, string defaultUrl, PartBase partBase, LabeledFieldCollection fields)
        {
            var lf = AddLabelledComponent(typeof(HyperlinkedImage), partBase, fields);
            lf.CellFormat.Alignment.Horizontal = Align.HorizontalAlignment.center;
            lf.CellFormat.Padding.Right = new SizedFormat(5);

            var inner = (HyperlinkedImage)lf.Fragment;
            inner.DisplayName = imageTitle;
            inner.ImageUrlContent.AddFragment(new ConstantFragment(imageLocation));
            inner.Title.AddConstant(imageTitle);
            inner.Link.AddConstant(defaultUrl);
            inner.AltText.AddConstant(imageTitle);
            lf.ShowFragmentName = true;
            
        }

        /// <summary>
        /// Creates an instance of the given type with its parameterless constructor, has the
        /// designer turn it into a fragment for the part, and wraps that fragment in a new
        /// LabeledField appended to the collection. The result has to be a ReplaceableFragment, or
        /// the cast throws.
        /// </summary>
        private static LabeledField AddLabelledComponent(Type type, PartBase part, LabeledFieldCollection fields)
        {
            var labeledField = new LabeledField(part)
            {
                Fragment = (ReplaceableFragment)TemplateDesigner.CreateFragment(Activator.CreateInstance(type) as IInsertableObject, part, false)
            };

            //hack to hide the fragment if we can
            if (labeledField.FragmentCanHideIfBlank)
            {
                ((ICanHideIfBlank)labeledField.Fragment).HideIfBlank = true;
            }

            fields.Add(labeledField);
            return labeledField;
        }
    }
}
