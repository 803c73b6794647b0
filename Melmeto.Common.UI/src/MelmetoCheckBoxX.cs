/*
 * The product's check box (and, in radio style, radio button): a DotNetBar check box with
 * anti-aliasing and named radio groups. Radio-style boxes with the same RadioGroup in one parent exclude
 * each other; a null or empty group is one shared group.
 */
namespace Melmeto.Common.UI
{
    using System.ComponentModel;
    using System.Drawing;
    using Melmeto.Common.UI.DotNetBar.Controls;

    public class MelmetoCheckBoxX : CheckBoxX
    {
        /// <summary>
        /// Whether the text is drawn anti-aliased.
        /// </summary>
        [DefaultValue(false)]
        public bool AntiAlias { get; set; }

        /// <summary>
        /// Name of the group of radio-style boxes that exclude each other.
        /// </summary>
        [DefaultValue(null)]
        public string RadioGroup { get; set; }

        protected override bool IsInRadioGroupWith(CheckBoxX other)
        {
            MelmetoCheckBoxX box = other as MelmetoCheckBoxX;
            string otherGroup = box != null ? box.RadioGroup : null;
            return (string.IsNullOrEmpty(RadioGroup) ? string.Empty : RadioGroup) == (string.IsNullOrEmpty(otherGroup) ? string.Empty : otherGroup);
        }
    }
}
