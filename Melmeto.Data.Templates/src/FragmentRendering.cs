using System.Collections.Generic;
using System.Reflection;
using Melmeto.Data.Converters;

namespace Melmeto.Data.Templates
{
    // The interpretive path (RenderedImprint): before rendering each fragment registers the
    // fields it reads (PreRenderFinal), then writes itself with the values the imprint looked up
    // (RenderFinal).

    public abstract partial class Fragment
    {
        /// <summary>Registers the fields the fragment reads with the imprint.</summary>
        public virtual void PreRenderFinal(RenderedImprint imprint)
        {
        }

        /// <summary>Writes the fragment with the imprint's values.</summary>
        public virtual void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
        }
    }

    public partial class ConstantFragment
    {
        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            if (!string.IsNullOrEmpty(Text))
                writer.BaseWriter.Write(Text);
        }
    }

    public partial class FormatableStringFragment
    {
        /// <summary>
        /// The field's value, formatted, in the fragment's style between its prefix and suffix;
        /// an empty value gives the fallback value, or nothing at all when the field hides if blank.
        /// </summary>
        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            PropertyInfo property = Field == null ? null : Field.PropInfo;
            if (property == null)
                return;
            string value = FormatValue(imprint.GetStringValue(property), Format, Trim, Case, LineBreakReplacement);
            if (string.IsNullOrEmpty(value))
            {
                if (!OutputIfEmpty)
                    return;
                value = DefaultValue;
            }
            RenderPrePostFix(imprint, writer, TreatAsMarkup, Prefix, PrefixStyle);
            RenderValue(writer, value, TreatAsMarkup, CharacterStyle);
            RenderPrePostFix(imprint, writer, TreatAsMarkup, Suffix, SuffixStyle);
            if (SmartSeparator != null)
                ConstantFragment.RenderTextWithStyle(writer, SmartSeparatorStyle, SmartSeparator);
        }

        /// <summary>A prefix or suffix in its style: text, or markup written as it is.</summary>
        public static void RenderPrePostFix(RenderedImprint imprint, IMelmetoTextWriter writer, bool treatAsMarkup, string text, FragmentStyle style)
        {
            if (string.IsNullOrEmpty(text))
                return;
            RenderValue(writer, text, treatAsMarkup, style);
        }

        /// <summary>A value in its style: text (escaped by the writer), or markup written as it is.</summary>
        public static void RenderValue(IMelmetoTextWriter writer, string value, bool treatAsMarkup, FragmentStyle style)
        {
            if (string.IsNullOrEmpty(value))
                return;
            if (style != null)
                style.Render(writer);
            if (treatAsMarkup)
                writer.BaseWriter.Write(value);
            else
                writer.Write(value);
            if (style != null)
                style.Unrender(writer);
        }
    }

    public partial class FormatableDateFragment
    {
        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            PropertyInfo property = Field == null ? null : Field.PropInfo;
            if (property == null)
                return;
            CharacterStyle.Render(writer);
            writer.Write(FormatValue(imprint.GetDateTime(property), Format, CustomFormat));
            CharacterStyle.Unrender(writer);
        }
    }

    public partial class ExpandableField
    {
        public override void PreRenderFinal(RenderedImprint imprint)
        {
            EnsureLayout();
            foreach (Fragment fragment in Content.Fragments)
                fragment.PreRenderFinal(imprint);
        }

        /// <summary>The content in the field's style; constants as text unless TreatConstantsAsMarkup.</summary>
        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            CharacterStyle.Render(writer);
            RenderFinal(writer, imprint, TreatConstantsAsMarkup);
            CharacterStyle.Unrender(writer);
        }

        /// <summary>The content alone; constants as text, or as markup when treatConstantsAsMarkup.</summary>
        public void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint, bool treatConstantsAsMarkup)
        {
            EnsureLayout();
            foreach (Fragment fragment in Content.Fragments)
            {
                ConstantFragment constant = fragment as ConstantFragment;
                if (constant != null && !treatConstantsAsMarkup)
                    writer.Write(constant.Text);
                else
                    fragment.RenderFinal(writer, imprint);
            }
        }
    }

    public abstract partial class PartBase
    {
        public virtual void PreRenderFinal(RenderedImprint imprint)
        {
        }

        public virtual void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
        }
    }

    public abstract partial class FormatPartBase
    {
        public override void PreRenderFinal(RenderedImprint imprint)
        {
            foreach (ReplaceableFragment fragment in Fragments)
                fragment.PreRenderFinal(imprint);
        }

        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            foreach (ReplaceableFragment fragment in Fragments)
                fragment.RenderFinal(writer, imprint);
        }
    }

    public partial class ExpandableFieldPart
    {
        public override void PreRenderFinal(RenderedImprint imprint)
        {
            foreach (Fragment fragment in Fragments)
                fragment.PreRenderFinal(imprint);
        }

        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            foreach (Fragment fragment in Fragments)
                fragment.RenderFinal(writer, imprint);
        }
    }
}
