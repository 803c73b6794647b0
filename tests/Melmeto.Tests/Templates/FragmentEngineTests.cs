/*
 * Checks how fragments compile and render: expandable fields that mix directory fields with text,
 * formatable fields with prefixes, blank hiding, defaults and case changes, text blocks rendered
 * without compiling, designer change notification, and a labelled field restored through the
 * template serializer. Compiled tests go through Render, which creates a Disclaimer imprint for
 * the fixture's Alice with displayName, title and mail loaded, then writes it.
 */
using System.IO;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized;
using Melmeto.DirectoryServices;
using Melmeto.Tests.DirectoryServices;
using Xunit;

namespace Melmeto.Tests.Templates
{
	public class FragmentEngineTests : IClassFixture<DirectoryFixture>
	{
		private static LocalDirectoryEntry Alice()
		{
			return LocalDirectoryEntry.Create(DirectoryFixture.Alice, "displayName", "title", "mail");
		}

		/// <summary>
		/// Sets the user before writing, since the compiled fields read their values from it.
		/// </summary>
		private static string Render(Template template, BaseTextWriter writer)
		{
			var imprint = (Disclaimer)template.CreateImprint();
			imprint.User = Alice();
			writer.Write(imprint);
			return writer.BaseWriter.ToString();
		}

		[Fact]
		public void ComponentMadeOfFieldsAndTextCompilesIntoTheTemplatesHtml()
		{
			var template = new DisclaimerTemplate { Name = "Name and title" };
			template.HtmlPart = new HtmlPart();
			template.HtmlPart.AddFragment(new ConstantFragment("<P>"));
			var block = new ExpandableField();
			// The block is added to the part before it is filled; the expected output wraps each
			// field and constant separately in the block's bold style.
			template.HtmlPart.AddFragment(block);
			block.AddField(typeof(Disclaimer), "DisplayName");
			// In the HTML output this constant is escaped, so " & " appears as " &amp; ".
			block.AddConstant(" & ");
			block.AddField(typeof(Disclaimer), "JobTitle");
			block.CharacterStyle.Bold = true;
			template.HtmlPart.AddFragment(new ConstantFragment("</P>"));

			string html = Render(template, new HtmlTextWriter(new StringWriter()));

			Assert.Equal("<P><font style='font-weight:bold;'>Alice Green</font><font style='font-weight:bold;'> &amp; </font>"
				+ "<font style='font-weight:bold;'>Account Manager</font></P>", html);
		}

		[Fact]
		public void EmptyFieldIsHiddenWithItsPrefixOrReplacedByItsFallback()
		{
			var template = new DisclaimerTemplate { Name = "Numbers" };
			template.PlainTextPart = new PlainTextPart();
			template.PlainTextPart.AddFragment(new ConstantFragment("["));
			// The entry has no fax loaded, so HideIfBlank drops the value together with its "Fax:
			// " prefix.
			var fax = new FormatableStringFragment(new TemplateField("AD", "Fax"), template.PlainTextPart) { Prefix = "Fax: ", HideIfBlank = true };
			template.PlainTextPart.AddFragment(fax);
			// With no mobile value, DefaultValue replaces it but the prefix stays, giving "Mob:
			// none".
			var mobile = new FormatableStringFragment(new TemplateField("AD", "Mobile"), template.PlainTextPart) { Prefix = "Mob: ", DefaultValue = "none" };
			template.PlainTextPart.AddFragment(mobile);
			var name = new FormatableStringFragment(new TemplateField("AD", "DisplayName"), template.PlainTextPart) { Prefix = " / ", Case = FormatableStringFragment.EnumChangeCase.MakeUpper };
			template.PlainTextPart.AddFragment(name);
			template.PlainTextPart.AddFragment(new ConstantFragment("]"));

			// Traced: "[" + nothing for fax + "Mob: none" + " / ALICE GREEN" + "]" gives the
			// expected string.
			Assert.Equal("[Mob: none / ALICE GREEN]", Render(template, new PlainTextWriter(new StringWriter())));
		}

		[Fact]
		public void RenderedImprintWritesAPartsComponentsInTheirStyle()
		{
			var html = new HtmlPart();
			html.AddFragment(new ConstantFragment("<P>"));
			var text = new Melmeto.Data.Templates.Components.TextBlock(html) { Content = "Terms & conditions" };
			text.CharacterStyle.Italic = true;
			html.AddFragment(text);
			html.AddFragment(new ConstantFragment("</P>"));
			// Builds an imprint straight from the part in Final mode, with no template or
			// directory entry involved.
			var imprint = Melmeto.Data.Templates.Renderer.ImprintCreator.CreateRenderedImprint(html, RenderedImprint.RenderModeEnum.Final);

			var writer = new HtmlTextWriter(new StringWriter());
			writer.Write(imprint);

			Assert.Equal("<P><font style='font-style:italic;'>Terms &amp; conditions</font></P>", writer.BaseWriter.ToString());
		}

		[Fact]
		public void DesignerReportsTheChangedFragmentAndMarksTheTemplateChanged()
		{
			var template = new DisclaimerTemplate { Name = "Edited" };
			template.HtmlPart = new HtmlPart();
			var field = new FormatableStringFragment(new TemplateField("AD", "DisplayName"), template.HtmlPart);
			template.HtmlPart.AddFragment(field);
			// Dirty is cleared after setup, so the final assertion shows that the prefix change
			// alone set it again.
			template.Dirty = false;
			TemplateDesigner designer = template.Designer;
			IFragment changed = null;
			designer.FragmentChanged += (sender, e) => changed = e.Fragment;

			field.Prefix = "Name: ";

			Assert.Same(field, changed);
			// The part's collection is indexed by fragment Id and still holds this same instance
			// after the change.
			Assert.Same(field, template.HtmlPart.Fragments[field.Id]);
			Assert.True(template.Dirty);
		}

		/// <summary>A labelled field read back from its saved part raises a change when its label's font changes.</summary>
		[Fact]
		public void LabeledFieldReadBackFromItsPartRaisesAChangeOfItsLabelFont()
		{
			var template = new DisclaimerTemplate { Name = "Labelled" };
			template.HtmlPart = new HtmlPart();
			var text = new Melmeto.Data.Templates.Components.TextBlock(template.HtmlPart) { Content = "Sales" };
			template.HtmlPart.AddFragment(new Melmeto.Data.Templates.Components.LabeledField(template.HtmlPart) { Fragment = text, Label = "Department" });
			var xml = new StringWriter();
			template.Serializer.Serialize(xml, template.HtmlPart.Fragments);
			// The serialized collection comes back as a FragmentCollection<ReplaceableFragment>
			// whose first item is the labelled field; the handler is attached to this read-back
			// copy, not to the original.
			var field = (Melmeto.Data.Templates.Components.LabeledField)((FragmentCollection<ReplaceableFragment>)template.Serializer.Deserialize(new StringReader(xml.ToString())))[0];
			bool changed = false;
			field.FragmentChanged += (sender, e) => changed = true;

			field.LabelStyle.Bold = true;

			Assert.True(changed);
		}
	}
}
