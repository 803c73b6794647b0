/*
 * Turns a zone into one of eight preset business-card designs and keeps its look in step with the
 * chosen style. Setting Type flags a new layout and calls InitializeAssets, which creates the
 * assets and runs that style's Initialize method. That method sets the swatch, fonts, border and
 * field lists, then calls the style's PostSerializeSwatch method to tie derived swatch colours to
 * the logo. OnLayout clears grid positions and runs the style's Layout method, which puts the
 * logo, personal, address and contact blocks in rows and columns and paints them with swatch
 * colours by index. The design-variant properties build one variant per style, expand them with
 * logo-colour tweaks, and AdoptVariant copies a picked variant back in.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Common.UI.Editors;
using Melmeto.Common.Imaging;

using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Components.Fields;
using Melmeto.Data.Templates.Components.IconSet;
using Melmeto.Data.Templates.Components.ListOfFields;
using Melmeto.Data.Templates.Components.StaticImages;
using Melmeto.Data.Templates.Components.StructuredLayout;
using Melmeto.Data.Templates.Components.VHCards;
using Melmeto.Data.Templates.Interfaces;

namespace Melmeto.Data.Templates.Specialized.BaseComponents
{
	#region BusinessCardBase

	/// <summary>
	/// Every per-style behaviour is chosen by switching on Type, and what each swatch index means
	/// depends on the style that built the swatch. Subclasses must supply InternalCopyFrom and
	/// EmailPropName.
	/// </summary>
	[Serializable]
	public abstract class BusinessCardBase : ZoneBase, ICopy<BusinessCardBase>, IProvideClassDesignVariants, IProvidePermutedDesignVariants, ICanAdoptDesignVariant
	{
		/// <summary>
		/// The Description attributes supply the labels shown for each style in the variant lists,
		/// and the declaration order is the order those variants appear. A new value needs a case
		/// in every switch below: OnLayout throws NotImplementedException for an unknown style,
		/// InitializeAssets and PostSerializeSwatch skip it, and LogoTweaks returns null.
		/// </summary>
		public enum BusinessCardType
		{
			[DescriptionAttribute("Plain")] Plain,
			[DescriptionAttribute("Two bars")] TwoBar,
			[DescriptionAttribute("Two bars (Vertical)")] TwoBarVertical,
			[DescriptionAttribute("Three bars")] ThreeBar,
			[DescriptionAttribute("Vertical 1")] Vertical1,
			[DescriptionAttribute("Vertical 2")] Vertical2,
			[DescriptionAttribute("Four corner")] FourCorner,
			[DescriptionAttribute("Tee")] Tee
		}

		/// <summary>
		/// Holds the style behind Type. CopyFrom writes it directly, which skips the setter's
		/// re-initialisation.
		/// </summary>
		private BusinessCardType _businessCardType;

		#region Colour layouts

		#region Plain

		/// <summary>
		/// Plain uses only the two BlackAndWhite colours: LayoutPlain takes index 0 as text colour
		/// and index 1 as background.
		/// </summary>
		private void InitializePlain()
		{
			Swatch = ColorSwatch.BlackAndWhite;
			PostSerializeSwatchPlain();
			TableFormatting.Border.All = new BorderFormat(1, BorderFormat.BorderStyle.Make, Color.Black);
			CharacterStyle.FontSize = 9;
		}

		private void PostSerializeSwatchPlain()
		{
		}

		/// <summary>
		/// Rows stack from the top in one column, and the logo and strapline take a row only when
		/// present. With no logo but a strapline, the strapline lands in row 0, personal in 1,
		/// address in 2 and contact in 3. With both shown, the rows run from 0 to 4.
		/// </summary>
		private void LayoutPlain()
		{
			CharacterStyle.ForegroundColor = Swatch[0];
			CharacterStyle.BackgroundColor = Swatch[1];
			var row = 0;
			if (ShowLogo)
			{
				Assets[AssetIndex.Logo].Row = row++;
				Assets[AssetIndex.Logo].Column = 0;
			}
			if (!string.IsNullOrEmpty(StrapLine.Content))
			{
				Assets[AssetIndex.Strapline].Row = row++;
				Assets[AssetIndex.Strapline].Column = 0;
			}
			Assets[AssetIndex.PersonalBlock].Row = row++;
			Assets[AssetIndex.PersonalBlock].Column = 0;
			Assets[AssetIndex.AddressBlock].Row = row++;
			Assets[AssetIndex.AddressBlock].Column = 0;
			Assets[AssetIndex.ContactBlock].Row = row++;
			Assets[AssetIndex.ContactBlock].Column = 0;
		}

		#endregion

		#region TwoBar

		/// <summary>
		/// Builds a five-colour swatch: indices 0 and 1 from BlackAndWhite, 2 for the top bar
		/// background, 3 for the display name and 4 for labels and job title, grey to start.
		/// PostSerializeSwatchTwoBar and LayoutTwoBar rely on these positions.
		/// </summary>
		private void InitializeTwoBar()
		{
			Swatch = ColorSwatch.BlackAndWhite;
			Swatch.AddColor(new ColorSwatch.NamedColor {Name = @"Top bar background"});
			Swatch.AddColor(new ColorSwatch.NamedColor {Name = @"DisplayName Colour"});
			Swatch.AddColor(new ColorSwatch.NamedColor {Name = @"Label and Title Colour", Color = Color.Gray});
			PostSerializeSwatchTwoBar();
			TableFormatting.Border.All = new BorderFormat(1, BorderFormat.BorderStyle.Make, Color.Black);
			CharacterStyle.FontFace = "Arial";
			CharacterStyle.FontSize = 9;
			// The block changes are grouped between SuspendChangeNotifications and
			// ResumeChangeNotifications, so each Suspend here needs its matching Resume even when
			// lines are added or removed.
			PersonalBlock.SuspendChangeNotifications();
			PersonalBlock.DisplayNameField.CharacterStyle.FontPercentage = 120;
			PersonalBlock.DisplayNameField.CharacterStyle.Bold = true;
			PersonalBlock.SingleLine = false;
			PersonalBlock.ShowCompanyName = false;
			PersonalBlock.ShowEmailAddress = true;
			// Two line breaks after the job title leave a blank line before the email line, which
			// is shown in the personal block in this style.
			PersonalBlock.JobTitleField.Suffix = "\r\n\r\n";
			PersonalBlock.EmailField.Prefix = "Email: ";
			PersonalBlock.EmailField.CharacterStyle.Underline = false;
			PersonalBlock.EmailField.CharacterStyle.FontPercentage = 80;
			PersonalBlock.ResumeChangeNotifications();

			// Each cell format is replaced as a whole, so padding or alignment the asset had
			// before is dropped. LayoutTwoBar later sets spans and backgrounds on these same
			// objects.
			Assets[AssetIndex.PersonalBlock].CellFormat =
				new CellFormat
				{
					Padding = {Left = new SizedFormat(5), Top = new SizedFormat(5), Bottom = new SizedFormat(5)},
					Alignment = {Vertical = Align.VerticalAlignment.Middle}
				};

			Assets[AssetIndex.AddressBlock].CellFormat =
				new CellFormat
				{
					Padding = {Left = new SizedFormat(5), Top = new SizedFormat(5), Right = new SizedFormat(5)},
					Alignment = {Horizontal = Align.HorizontalAlignment.Right, Vertical = Align.VerticalAlignment.Top}
				};

			AddressBlock.CharacterStyle.FontPercentage = 80;

			// Clear drops the block's existing fields, and the Add calls set both the fields and
			// their order in the grid. No email is added here because this style shows it in the
			// personal block.
			ContactBlock.SuspendChangeNotifications();
			ContactBlock.Layout = FieldLayout.Grid;
			ContactBlock.CharacterStyle.FontPercentage = 80;
			ContactBlock.Clear();
			ContactBlock.AddTelephoneField("Tel: ");
			ContactBlock.AddFaxField("Fax: ");
			ContactBlock.AddWebField("Web: ");
			ContactBlock.ResumeChangeNotifications();

			Assets[AssetIndex.ContactBlock].CellFormat =
				new CellFormat
				{
					Padding = {Left = new SizedFormat(5), Bottom = new SizedFormat(5), Right = new SizedFormat(5)},
					Alignment = {Vertical = Align.VerticalAlignment.Middle, Horizontal = Align.HorizontalAlignment.Right}
				};
		}

		/// <summary>
		/// Links the style's derived colours to the logo so the card follows its colours.
		/// </summary>
		private void PostSerializeSwatchTwoBar()
		{
			ColorSwatch.NamedColor.GetColor logoBrightness = null;

			// The links are made only when the swatch holds exactly the five colours
			// InitializeTwoBar adds; with any other count the colours stay as they are. Index 2
			// follows the logo's background colour. Index 3 is worked out on demand from the
			// logo's first swatch colour contrasted against this swatch's colour 0.
			if (Swatch.Colors.Count == 5) //This check is a little ghetto, but since name of colour swatch color appeared to be ignorable anyway... #culture
			{
				Swatch.Colors[2].BasedOn = new DesignProperty(Logo, DesignPropertyCollection.NamedProperty(Logo, "BackgroundColor"));
				Swatch.Colors[3].ColorGetter = logoBrightness ?? delegate(ColorSwatch.NamedColor getColor) { return ColorSwatch.SuitableContrast(Logo.ColorSwatch[0], getColor.Swatch[0]); };
			}
		}

		/// <summary>
		/// Grid: the logo sits in row 0 across two columns on the top-bar colour (index 2) with
		/// index 0 text. The personal block spans rows 1 and 2 in column 0. The address block sits
		/// at row 1, column 1, and the contact block at row 2, column 1. The blocks use index 0 as
		/// background and index 1 as text; the display name uses index 3, and labels and job title
		/// use index 4.
		/// </summary>
		private void LayoutTwoBar()
		{
			if (ShowLogo)
			{
				Assets[AssetIndex.Logo].Row = 0;
				Assets[AssetIndex.Logo].Column = 0;
				Assets[AssetIndex.Logo].CellFormat.ColSpan = 2;
				Assets[AssetIndex.Logo].CellFormat.Padding.All = new SizedFormat(5);
				Assets[AssetIndex.Logo].CellFormat.BackgroundColor = Swatch[2];
				Logo.CharacterStyle.ForegroundColor = Swatch[0];
			}

			Assets[AssetIndex.PersonalBlock].Row = 1;
			Assets[AssetIndex.PersonalBlock].Column = 0;
			Assets[AssetIndex.PersonalBlock].CellFormat.RowSpan = 2;

			PersonalBlock.SuspendChangeNotifications();
			PersonalBlock.CharacterStyle.ForegroundColor = Swatch[1];
			PersonalBlock.CharacterStyle.BackgroundColor = Swatch[0];
			PersonalBlock.DisplayNameField.CharacterStyle.ForegroundColor = Swatch[3];
			PersonalBlock.JobTitleField.CharacterStyle.ForegroundColor = Swatch[4];
			if (PersonalBlock.ShowEmailAddress)
			{
				PersonalBlock.EmailField.CharacterStyle.ForegroundColor = Swatch[1];
				PersonalBlock.EmailField.PrefixStyle.ForegroundColor = Swatch[4];
			}

			Assets[AssetIndex.PersonalBlock].CellFormat.BackgroundColor = Swatch[0];
			PersonalBlock.CharacterStyle.ForegroundColor = Swatch[1];
			PersonalBlock.ResumeChangeNotifications();
			
			Assets[AssetIndex.AddressBlock].Row = 1;
			Assets[AssetIndex.AddressBlock].Column = 1;
			AddressBlock.SuspendChangeNotifications();
			AddressBlock.CharacterStyle.ForegroundColor = Swatch[1];
			AddressBlock.CharacterStyle.BackgroundColor = Swatch[0];
			Assets[AssetIndex.AddressBlock].CellFormat.BackgroundColor = Swatch[0];
			AddressBlock.ResumeChangeNotifications();

			Assets[AssetIndex.ContactBlock].Row = 2;
			Assets[AssetIndex.ContactBlock].Column = 1;
			ContactBlock.SuspendChangeNotifications();
			ContactBlock.CharacterStyle.ForegroundColor = Swatch[1];
			ContactBlock.CharacterStyle.BackgroundColor = Swatch[0];
			ContactBlock.ConstantStyle.ForegroundColor = Swatch[4];
			// The email and web fields are restyled only when the contact block holds them.
			// InitializeTwoBar adds a web field but no email field, for example.
			if (ContactBlock.EmailField != null)
			{
				ContactBlock.EmailField.CharacterStyle.ForegroundColor = ContactBlock.CharacterStyle.ForegroundColor;
				ContactBlock.EmailField.CharacterStyle.Underline = false;
			}
			if (ContactBlock.WebField != null)
			{
				ContactBlock.WebField.CharacterStyle.ForegroundColor = ContactBlock.CharacterStyle.ForegroundColor;
				ContactBlock.WebField.CharacterStyle.Underline = false;
			}
			Assets[AssetIndex.ContactBlock].CellFormat.BackgroundColor = Swatch[0];
			ContactBlock.CharacterStyle.ForegroundColor = Swatch[1];
			ContactBlock.ResumeChangeNotifications();
		}

		#endregion

		#region TwoBarVertical

		/// <summary>
		/// Uses the same five-colour swatch layout as TwoBar, so the same indices hold. It sets no
		/// cell padding, and the job title ends with a single line break.
		/// </summary>
		private void InitializeTwoBarVertical()
		{
			Swatch = ColorSwatch.BlackAndWhite;
			Swatch.AddColor(new ColorSwatch.NamedColor {Name = @"Top bar background"});
			Swatch.AddColor(new ColorSwatch.NamedColor {Name = @"DisplayName Colour"});
			Swatch.AddColor(new ColorSwatch.NamedColor {Name = @"Label and Title Colour", Color = Color.Gray});
			PostSerializeSwatchTwoBarVertical();
			TableFormatting.Border.All = new BorderFormat(1, BorderFormat.BorderStyle.Make, Color.Black);
			CharacterStyle.FontFace = "Arial";
			CharacterStyle.FontSize = 9;
			PersonalBlock.SuspendChangeNotifications();
			PersonalBlock.DisplayNameField.CharacterStyle.FontPercentage = 120;
			PersonalBlock.DisplayNameField.CharacterStyle.Bold = true;
			PersonalBlock.SingleLine = false;
			PersonalBlock.ShowCompanyName = false;
			PersonalBlock.ShowEmailAddress = true;
			PersonalBlock.JobTitleField.Suffix = "\r\n";
			PersonalBlock.EmailField.Prefix = "Email: ";
			PersonalBlock.EmailField.CharacterStyle.Underline = false;
			PersonalBlock.EmailField.CharacterStyle.FontPercentage = 80;
			PersonalBlock.ResumeChangeNotifications();
			AddressBlock.CharacterStyle.FontPercentage = 80;

			ContactBlock.SuspendChangeNotifications();
			ContactBlock.Layout = FieldLayout.Grid;
			ContactBlock.CharacterStyle.FontPercentage = 80;
			ContactBlock.Clear();
			ContactBlock.AddTelephoneField("Tel: ");
			ContactBlock.AddFaxField("Fax: ");
			ContactBlock.AddWebField("Web: ");
			ContactBlock.ResumeChangeNotifications();
		}

		/// <summary>
		/// Same links and the same five-colour guard as PostSerializeSwatchTwoBar: index 2 follows
		/// the logo background and index 3 is a contrast colour against the logo.
		/// </summary>
		private void PostSerializeSwatchTwoBarVertical()
		{
			ColorSwatch.NamedColor.GetColor logoBrightness = null;

			if (Swatch.Colors.Count == 5) //This check is a little ghetto, but since name of colour swatch color appeared to be ignorable anyway... #culture
			{
				Swatch.Colors[2].BasedOn = new DesignProperty(Logo, DesignPropertyCollection.NamedProperty(Logo, "BackgroundColor"));
				Swatch.Colors[3].ColorGetter = logoBrightness ?? delegate(ColorSwatch.NamedColor getColor) { return ColorSwatch.SuitableContrast(Logo.ColorSwatch[0], getColor.Swatch[0]); };
			}
		}

		/// <summary>
		/// With the logo shown, it takes column 0 across rows 0 to 2 and col moves to 1, so the
		/// three blocks stack in column 1 beside it. Without the logo, they stack in column 0.
		/// </summary>
		private void LayoutTwoBarVertical()
		{
			var col = 0;
			if (ShowLogo)
			{
				Assets[AssetIndex.Logo].Row = 0;
				Assets[AssetIndex.Logo].CellFormat.RowSpan = 3;
				Assets[AssetIndex.Logo].Column = 0;
				col++;
			}

			Assets[AssetIndex.PersonalBlock].Row = 0;
			Assets[AssetIndex.PersonalBlock].Column = col;
			PersonalBlock.SuspendChangeNotifications();
			PersonalBlock.CharacterStyle.ForegroundColor = Swatch[1];
			PersonalBlock.CharacterStyle.BackgroundColor = Swatch[0];
			PersonalBlock.DisplayNameField.CharacterStyle.ForegroundColor = Swatch[3];
			PersonalBlock.JobTitleField.CharacterStyle.ForegroundColor = Swatch[4];
			if (PersonalBlock.ShowEmailAddress)
			{
				PersonalBlock.EmailField.CharacterStyle.ForegroundColor = Swatch[1];
				PersonalBlock.EmailField.PrefixStyle.ForegroundColor = Swatch[4];
			}
			PersonalBlock.ResumeChangeNotifications();

			Assets[AssetIndex.AddressBlock].Row = 1;
			Assets[AssetIndex.AddressBlock].Column = col;
			AddressBlock.SuspendChangeNotifications();
			AddressBlock.CharacterStyle.ForegroundColor = Swatch[1];
			AddressBlock.CharacterStyle.BackgroundColor = Swatch[0];
			AddressBlock.ResumeChangeNotifications();

			Assets[AssetIndex.ContactBlock].Row = 2;
			Assets[AssetIndex.ContactBlock].Column = col;
			ContactBlock.SuspendChangeNotifications();
			ContactBlock.CharacterStyle.ForegroundColor = Swatch[1];
			ContactBlock.CharacterStyle.BackgroundColor = Swatch[0];
			// ConstantStyle colours the fixed label text such as "Tel: " with the label colour at
			// index 4. The email and web values take the block's text colour instead.
			ContactBlock.ConstantStyle.ForegroundColor = Swatch[4];
			if (ContactBlock.EmailField != null)
			{
				ContactBlock.EmailField.CharacterStyle.ForegroundColor = ContactBlock.CharacterStyle.ForegroundColor;
				ContactBlock.EmailField.CharacterStyle.Underline = false;
			}
			if (ContactBlock.WebField != null)
			{
				ContactBlock.WebField.CharacterStyle.ForegroundColor = ContactBlock.CharacterStyle.ForegroundColor;
				ContactBlock.WebField.CharacterStyle.Underline = false;
			}
			ContactBlock.ResumeChangeNotifications();
		}

		#endregion

		#region ThreeBar

		/// <summary>
		/// Builds a seven-colour swatch in a fixed order: 0 and 1 from BlackAndWhite, then top bar
		/// background (2), middle bar background (3), middle bar text (4), bottom bar background
		/// (5) and bottom bar text (6). PostSerializeSwatchThreeBar checks for exactly seven
		/// colours and uses these indices.
		/// </summary>
		private void InitializeThreeBar()
		{
			CharacterStyle.FontFace = "Tahoma";
			CharacterStyle.FontSize = 9;
			TableFormatting.Border.All = new BorderFormat { Value = 1, Unit = SizedFormat.ValueUnit.Points, Style = BorderFormat.BorderStyle.Make, Color = Color.Black };
			Swatch = ColorSwatch.BlackAndWhite;
			Swatch.AddColor(new ColorSwatch.NamedColor { Name = "Top bar background" });
			Swatch.AddColor(new ColorSwatch.NamedColor { Name = "Middle bar background" });
			Swatch.AddColor(new ColorSwatch.NamedColor { Name = "Middle bar text colour" });
			Swatch.AddColor(new ColorSwatch.NamedColor { Name = "Bottom bar background" });
			Swatch.AddColor(new ColorSwatch.NamedColor { Name = "Bottom bar text colour" });
			PostSerializeSwatchThreeBar();

			PersonalBlock.SuspendChangeNotifications();
			PersonalBlock.ShowCompanyName = false;
			PersonalBlock.DisplayNameField.CharacterStyle.FontPercentage = 120;
			PersonalBlock.JobTitleField.CharacterStyle.FontPercentage = 80;
			// The name and job title go on one line joined by " - ", with the job title
			// capitalised and shown smaller.
			PersonalBlock.JobTitleField.Case = FormatableStringFragment.enumChangeCase.Capitalized;
			PersonalBlock.SingleLine = true;
			PersonalBlock.SinglelineFieldSeparator = @" - ";
			PersonalBlock.ResumeChangeNotifications();

			AddressBlock.SuspendChangeNotifications();
			AddressBlock.Multiline = false;
			AddressBlock.ResumeChangeNotifications();

			// The fields are replaced with office, fax, email and web, in that order, each with
			// its lower-case label.
			ContactBlock.SuspendChangeNotifications();
			ContactBlock.CharacterStyle.FontPercentage = 100;
			ContactBlock.Layout = FieldLayout.Inline;
			ContactBlock.GridColumns = 2;
			ContactBlock.Clear();
			ContactBlock.AddTelephoneField("office ");
			ContactBlock.AddFaxField("fax ");
			ContactBlock.AddEmailField("email ");
			ContactBlock.AddWebField("web ");
			ContactBlock.ResumeChangeNotifications();
		}

		private void PostSerializeSwatchThreeBar()
		{
			// Each bar's text colour is derived from its background, so the text stays readable
			// when the logo colours change. Index 2 follows the logo background, 3 and 5 take the
			// logo's swatch colours 0 and 1, and 4 and 6 are black or white chosen against 3 and
			// 5. The guard leaves any swatch without exactly seven colours unlinked.
			if (Swatch.Colors.Count == 7) //This check is a little ghetto, but since name of colour swatch color appeared to be ignorable anyway... #culture
			{
				Swatch.Colors[2].BasedOn = new DesignProperty(Logo, DesignPropertyCollection.NamedProperty(Logo, "BackgroundColor"));
				Swatch.Colors[3].BasedOn = Logo.SwatchProperty(0, "Middle bar background");
				Swatch.Colors[4].ColorGetter = getColor => ColorSwatch.AppropriateBlackOrWhite(getColor.Swatch[3]);
				Swatch.Colors[5].BasedOn = Logo.SwatchProperty(1, "Bottom bar background");
				Swatch.Colors[6].ColorGetter = getColor => ColorSwatch.AppropriateBlackOrWhite(getColor.Swatch[5]);
			}
		}

		/// <summary>
		/// The logo sits at row 0, column 0. Each block takes its own row from 1 to 3, spanning two
		/// columns. The personal block uses the middle-bar text colour (index 4); the address and
		/// contact blocks use the bottom-bar text colour (index 6). Background colours on the
		/// blocks are cleared to Color.Empty.
		/// </summary>
		private void LayoutThreeBar()
		{
			if (ShowLogo)
			{
				Assets[AssetIndex.Logo].Row = 0;
				Assets[AssetIndex.Logo].Column = 0;
			}

			Assets[AssetIndex.PersonalBlock].Row = 1;
			Assets[AssetIndex.PersonalBlock].Column = 0;
			Assets[AssetIndex.PersonalBlock].CellFormat.ColSpan = 2;
			PersonalBlock.SuspendChangeNotifications();
			PersonalBlock.CharacterStyle.ForegroundColor = Swatch[4];
			PersonalBlock.CharacterStyle.BackgroundColor = Color.Empty;
			// Clearing the display name colour removes any colour given to it directly, such as
			// index 3 from the TwoBar layouts.
			PersonalBlock.DisplayNameField.CharacterStyle.ForegroundColor = Color.Empty;
			PersonalBlock.ResumeChangeNotifications();

			Assets[AssetIndex.AddressBlock].Row = 2;
			Assets[AssetIndex.AddressBlock].Column = 0;
			Assets[AssetIndex.AddressBlock].CellFormat.ColSpan = 2;
			AddressBlock.SuspendChangeNotifications();
			AddressBlock.CharacterStyle.ForegroundColor = Swatch[6];
			AddressBlock.CharacterStyle.BackgroundColor = Color.Empty;
			AddressBlock.ResumeChangeNotifications();

			Assets[AssetIndex.ContactBlock].Row = 3;
			Assets[AssetIndex.ContactBlock].Column = 0;
			Assets[AssetIndex.ContactBlock].CellFormat.ColSpan = 2;
			ContactBlock.SuspendChangeNotifications();
			ContactBlock.CharacterStyle.ForegroundColor = Swatch[6];
			ContactBlock.CharacterStyle.BackgroundColor = Color.Empty;
			ContactBlock.ConstantStyle.ForegroundColor = Swatch[6];
			if (ContactBlock.EmailField != null)
			{
				ContactBlock.EmailField.CharacterStyle.ForegroundColor = Swatch[6];
				ContactBlock.EmailField.CharacterStyle.Underline = false;
			}
			if (ContactBlock.WebField != null)
			{
				ContactBlock.WebField.CharacterStyle.ForegroundColor = Swatch[6];
				ContactBlock.WebField.CharacterStyle.Underline = false;
			}
			ContactBlock.ResumeChangeNotifications();
		}

		#endregion

		#region Vertical1

		/// <summary>
		/// Starts from the Navy swatch and empties colour 1, which PostSerializeSwatchVertical1
		/// then gives a getter so the background is worked out from colour 0.
		/// </summary>
		private void InitializeVertical1()
		{
			Swatch = ColorSwatch.Navy;
			Swatch.Colors[1].Color = Color.Empty;
			PostSerializeSwatchVertical1();
			CharacterStyle.FontFace = "Verdana";
			CharacterStyle.FontSize = 8;
			TableFormatting.Border.All = new BorderFormat { Value = 1, Unit = SizedFormat.ValueUnit.Points, Style = BorderFormat.BorderStyle.Make, Color = Color.Black };

			PersonalBlock.SuspendChangeNotifications();
			PersonalBlock.DisplayNameField.CharacterStyle.FontPercentage = 120;
			PersonalBlock.DisplayNameField.CharacterStyle.Bold = true;
			PersonalBlock.ShowCompanyName = false;
			PersonalBlock.JobTitleField.CharacterStyle.Italic = true;
			PersonalBlock.ResumeChangeNotifications();

			AddressBlock.SuspendChangeNotifications();
			AddressBlock.CharacterStyle.Italic = true;
			AddressBlock.ResumeChangeNotifications();

			ContactBlock.SuspendChangeNotifications();
			// EnsureLayout runs before the search so the contact block's fragments exist. When no
			// Tabulator is found, the padding and spacing are left as they are.
			ContactBlock.EnsureLayout();
			var tabulator = (Tabulator) ContactBlock.FindFragmentOfType(typeof(Tabulator));
			if (tabulator != null)
			{
				tabulator.HtmlTableProperties.CellPadding = 1;
				tabulator.HtmlTableProperties.CellSpacing = 1;
			}
			ContactBlock.ResumeChangeNotifications();
		}

		private void PostSerializeSwatchVertical1()
		{
			// The hue is turned half-way round the colour wheel and scaled to a 0–1 fraction. For
			// example, a hue of 270 gives (270 + 180) % 360 = 90, and 90 / 360 = 0.25.
			Swatch.Colors[0].ColorGetter = getColor => ColorModel.SetHue(Logo.ColorSwatch[0], (Logo.ColorSwatch[0].GetHue() + 180d) % 360d / 360d);
			// The background (index 1) is the text colour (index 0) at brightness 0.98, a very
			// light tint of it.
			Swatch.Colors[1].ColorGetter = getColor => ColorModel.SetBrightness(getColor.Swatch[0], 0.98);
		}

		/// <summary>
		/// The zone's own text and background come from swatch indices 0 and 1. The logo and the
		/// three blocks then stack in one column, with the blocks in rows 1 to 3 whether or not the
		/// logo is shown.
		/// </summary>
		private void LayoutVertical1()
		{
			CharacterStyle.BackgroundColor = Swatch[1];
			CharacterStyle.ForegroundColor = Swatch[0];

			if (ShowLogo)
			{
				Assets[AssetIndex.Logo].Row = 0;
				Assets[AssetIndex.Logo].Column = 0;
			}

			Assets[AssetIndex.PersonalBlock].Row = 1;
			Assets[AssetIndex.PersonalBlock].Column = 0;

			Assets[AssetIndex.AddressBlock].Row = 2;
			Assets[AssetIndex.AddressBlock].Column = 0;

			Assets[AssetIndex.ContactBlock].Row = 3;
			Assets[AssetIndex.ContactBlock].Column = 0;
		}

		#endregion

		#region Vertical2

		/// <summary>
		/// Moves the mobile number into the personal block with an "m: " prefix and no underline,
		/// so the contact block keeps only telephone and fax.
		/// </summary>
		private void InitializeVertical2()
		{
			Swatch = ColorSwatch.ForegroundAndBackground;
			PostSerializeSwatchVertical2();
			CharacterStyle.FontFace = "Arial";
			CharacterStyle.FontSize = 8;
			TableFormatting.Border.All = new BorderFormat { Value = 1, Unit = SizedFormat.ValueUnit.Points, Style = BorderFormat.BorderStyle.Make, Color = Color.Black };

			PersonalBlock.SuspendChangeNotifications();
			PersonalBlock.ShowCompanyName = false;
			PersonalBlock.ShowEmailAddress = true;
			PersonalBlock.ShowMobile = true;
			PersonalBlock.EmailField.CharacterStyle.Underline = false;
			PersonalBlock.MobileField.CharacterStyle.Underline = false;
			PersonalBlock.MobileField.Prefix = "m: ";
			PersonalBlock.ResumeChangeNotifications();

			AddressBlock.SuspendChangeNotifications();
			AddressBlock.ResumeChangeNotifications();

			ContactBlock.SuspendChangeNotifications();
			ContactBlock.Layout = FieldLayout.Grid;
			ContactBlock.Clear();
			ContactBlock.AddTelephoneField("t: ");
			ContactBlock.AddFaxField("f: ");
			ContactBlock.ResumeChangeNotifications();
		}

		/// <summary>
		/// The background (index 1) follows the logo's background colour, and the text (index 0) is
		/// black or white chosen against that background.
		/// </summary>
		private void PostSerializeSwatchVertical2()
		{
			Swatch.Colors[0].ColorGetter = getColor => ColorSwatch.AppropriateBlackOrWhite(getColor.Swatch[1]);
			Swatch.Colors[1].BasedOn = new DesignProperty(Logo, DesignPropertyCollection.NamedProperty(Logo, "BackgroundColor"));
		}

		private void LayoutVertical2()
		{
			CharacterStyle.BackgroundColor = Swatch[1];
			CharacterStyle.ForegroundColor = Swatch[0];

			if (ShowLogo)
			{
				Assets[AssetIndex.Logo].Row = 0;
				Assets[AssetIndex.Logo].Column = 0;
			}

			Assets[AssetIndex.PersonalBlock].Row = 1;
			Assets[AssetIndex.PersonalBlock].Column = 0;

			Assets[AssetIndex.AddressBlock].Row = 2;
			Assets[AssetIndex.AddressBlock].Column = 0;

			Assets[AssetIndex.ContactBlock].Row = 3;
			Assets[AssetIndex.ContactBlock].Column = 0;
		}

		#endregion

		#region FourCorner

		/// <summary>
		/// Spreads the contact details over three blocks: email in the personal block, telephone,
		/// fax and mobile in the contact block, and the web address in the address block.
		/// </summary>
		private void InitializeFourCorner()
		{
			Swatch = ColorSwatch.BlackAndWhite;
			PostSerializeSwatchFourCorner();
			CharacterStyle.FontFace = "Tahoma";
			CharacterStyle.FontSize = 8;
			TableFormatting.Border.All = new BorderFormat { Value = 1, Unit = SizedFormat.ValueUnit.Points, Style = BorderFormat.BorderStyle.Make, Color = Color.Black };

			PersonalBlock.SuspendChangeNotifications();
			PersonalBlock.DisplayNameField.CharacterStyle.FontPercentage = 150;
			PersonalBlock.ShowCompanyName = false;
			PersonalBlock.ShowEmailAddress = true;
			PersonalBlock.ResumeChangeNotifications();

			ContactBlock.SuspendChangeNotifications();
			ContactBlock.Clear();
			ContactBlock.AddTelephoneField("T: ");
			ContactBlock.AddFaxField("F: ");
			ContactBlock.AddMobileField("M: ");
			ContactBlock.ResumeChangeNotifications();

			AddressBlock.SuspendChangeNotifications();
			AddressBlock.IncludeWebAddress = true;
			AddressBlock.ResumeChangeNotifications();
		}

		private void PostSerializeSwatchFourCorner()
		{
		}

		/// <summary>
		/// A two-by-two grid: personal details at top left, logo at top right, contact at bottom
		/// left and address at bottom right. When the logo is hidden, the top-right cell is left
		/// empty.
		/// </summary>
		private void LayoutFourCorner()
		{
			Assets[AssetIndex.PersonalBlock].Row = 0;
			Assets[AssetIndex.PersonalBlock].Column = 0;

			if (ShowLogo)
			{
				Assets[AssetIndex.Logo].Row = 0;
				Assets[AssetIndex.Logo].Column = 1;
			}

			Assets[AssetIndex.ContactBlock].Row = 1;
			Assets[AssetIndex.ContactBlock].Column = 0;

			Assets[AssetIndex.AddressBlock].Row = 1;
			Assets[AssetIndex.AddressBlock].Column = 1;
		}

		#endregion

		#region Tee

		private void InitializeTee()
		{
			Swatch = ColorSwatch.BlackAndWhite;
			PostSerializeSwatchTee();
			// The font face and size are set to null here, where the other styles set a named font
			// and a size.
			CharacterStyle.FontFace = null;
			CharacterStyle.FontSize = null;
			TableFormatting.Border.All = new BorderFormat { Value = 1, Unit = SizedFormat.ValueUnit.Points, Style = BorderFormat.BorderStyle.Make, Color = Color.Black };

			PersonalBlock.SuspendChangeNotifications();
			PersonalBlock.DisplayNameField.CharacterStyle.FontPercentage = 120;
			PersonalBlock.ShowCompanyName = false;
			// The email goes to the contact block with an "e: " label, so the personal block does
			// not show it again.
			PersonalBlock.ShowEmailAddress = false;
			PersonalBlock.ResumeChangeNotifications();

			ContactBlock.SuspendChangeNotifications();
			ContactBlock.Clear();
			ContactBlock.AddTelephoneField("t: ");
			ContactBlock.AddFaxField("f: ");
			ContactBlock.AddMobileField("m: ");
			ContactBlock.AddEmailField("e: ");
			ContactBlock.AddWebField("w: ");
			ContactBlock.ResumeChangeNotifications();
		}

		private void PostSerializeSwatchTee()
		{
		}

		/// <summary>
		/// The logo runs across three columns in row 0, and the personal and contact blocks stack
		/// in the middle column in rows 1 and 2. The address block is given no cell in this style.
		/// </summary>
		private void LayoutTee()
		{
			if (ShowLogo)
			{
				Assets[AssetIndex.Logo].Row = 0;
				Assets[AssetIndex.Logo].Column = 0;
				Assets[AssetIndex.Logo].CellFormat.ColSpan = 3;
			}

			Assets[AssetIndex.PersonalBlock].Row = 1;
			Assets[AssetIndex.PersonalBlock].Column = 1;

			Assets[AssetIndex.ContactBlock].Row = 2;
			Assets[AssetIndex.ContactBlock].Column = 1;
		}

		#endregion

		#endregion

		/// <summary>
		/// Does nothing until the zone has a part with a designer, or when the user has set a
		/// custom layout.
		/// </summary>
		protected override void OnLayout()
		{
			if (Part == null) return;
			if (Part.Designer == null) return;
			if (CustomLayout) return;

			SuspendChangeNotifications();
			try
			{
				// Clearing the old positions first stops cells set by a previous style from
				// staying in the grid.
				DisconnectAssetsFromGrid();
				switch (Type)
				{
					case BusinessCardType.Plain: LayoutPlain(); break;
					case BusinessCardType.TwoBar: LayoutTwoBar(); break;
					case BusinessCardType.TwoBarVertical: LayoutTwoBarVertical(); break;
					case BusinessCardType.ThreeBar: LayoutThreeBar(); break;
					case BusinessCardType.Vertical1: LayoutVertical1(); break;
					case BusinessCardType.Vertical2: LayoutVertical2(); break;
					case BusinessCardType.FourCorner: LayoutFourCorner(); break;
					case BusinessCardType.Tee: LayoutTee(); break;
					default: throw new NotImplementedException();
				}
			}
			finally
			{
				ResumeChangeNotifications();
				// Runs in the finally block, so the grid is grown to fit the new rows and columns,
				// and notifications resume, even when a style's layout throws.
				EnsureGridIsLargeEnough();
			}
		}

		/// <summary>
		/// Re-runs only the current style's swatch links, such as index 2 following the logo
		/// background. Styles with no links, and unknown values, do nothing.
		/// </summary>
		protected override void PostSerializeSwatch()
		{
			SuspendChangeNotifications();
			switch (Type)
			{
				case BusinessCardType.Plain: PostSerializeSwatchPlain(); break;
				case BusinessCardType.TwoBar: PostSerializeSwatchTwoBar(); break;
				case BusinessCardType.TwoBarVertical: PostSerializeSwatchTwoBarVertical(); break;
				case BusinessCardType.ThreeBar: PostSerializeSwatchThreeBar(); break;
				case BusinessCardType.Vertical1: PostSerializeSwatchVertical1(); break;
				case BusinessCardType.Vertical2: PostSerializeSwatchVertical2(); break;
				case BusinessCardType.FourCorner: PostSerializeSwatchFourCorner(); break;
				case BusinessCardType.Tee: PostSerializeSwatchTee(); break;
			}
			ResumeChangeNotifications();
		}

		/// <summary>
		/// Uses the same guards as OnLayout. CreateAssets runs first because every style's
		/// Initialize method writes to the personal, address and contact blocks. Because the Type
		/// setter calls this, changing the style resets the swatch, fonts and field lists to that
		/// style's preset.
		/// </summary>
		protected override void InitializeAssets()
		{
			if (Part == null) return;
			if (Part.Designer == null) return;
			if (CustomLayout) return;

			CreateAssets(Part);
			SuspendChangeNotifications();
			switch (Type)
			{
				case BusinessCardType.Plain: InitializePlain(); break;
				case BusinessCardType.TwoBar: InitializeTwoBar(); break;
				case BusinessCardType.TwoBarVertical: InitializeTwoBarVertical(); break;
				case BusinessCardType.ThreeBar: InitializeThreeBar(); break;
				case BusinessCardType.Vertical1: InitializeVertical1(); break;
				case BusinessCardType.Vertical2: InitializeVertical2(); break;
				case BusinessCardType.FourCorner: InitializeFourCorner(); break;
				case BusinessCardType.Tee: InitializeTee(); break;
			}
			ResumeChangeNotifications();
		}

		protected override string DefaultDisplayName
		{
			get { return "Business Card"; }
		}

		#region Constructors

		public BusinessCardBase()
		{
		}

		public BusinessCardBase(IInsertableObject insertableObject, PartBase part)
			: base(insertableObject, part)
		{
		}

		public BusinessCardBase(BusinessCardBase other)
			: base(other)
		{
		}

		#endregion

		#region ICopy<BusinessCardBase> Members

		/// <summary>
		/// Copies the base state, then the style straight into the field. This avoids the Type
		/// setter, so the copied assets are not reset to the style's preset.
		/// </summary>
		public void CopyFrom(BusinessCardBase other)
		{
			base.CopyFrom(other);
			_businessCardType = other._businessCardType;
		}

		/// <summary>
		/// Redeclared abstract so each concrete card must supply its own copy logic.
		/// </summary>
		protected abstract override void InternalCopyFrom(object other);

		#endregion

		#region Properties

		/// <summary>
		/// Only a real change has any effect. The field is set before InitializeAssets because that
		/// method switches on Type, and FireChanged runs last so listeners see the re-initialised
		/// card.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(BusinessCardType.Plain)]
		[TypeConverter(typeof (EnumConverter<BusinessCardType>))]
		[DisplayName("Business Card Type")]
		[Description("Type of business card")]
		[Category("Appearance")]
		public BusinessCardType Type
		{
			get { return _businessCardType; }
			set
			{
				if (value != _businessCardType)
				{
					_businessCardType = value;
					NeedsLayout = true;
					InitializeAssets();
					FireChanged();
				}
			}
		}

		#endregion

		#region IProvideClassDesignVariants Members

		/// <summary>
		/// Builds one variant per card style on a new fragment from CreateFragment(Part), so each
		/// variant starts from that style's preset instead of this card's current settings. The
		/// labels come from the enum's Description attributes.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public DesignVariantCollection ClassDesignVariants
		{
			get
			{
				var designVariants = new DesignVariantCollection();

				designVariants.IterateProperty<BusinessCardBase>(
					delegate { return (BusinessCardBase)CreateFragment(Part); },
					Part.Designer,
					"Type",
					Enum.GetValues(typeof(BusinessCardType)),
					EnumDescriptionAttribute.GetDescriptions(typeof(BusinessCardType)),
					"Business Card");

				return designVariants;
			}
		}

		#endregion

		#region IProvidePermutedDesignVariants

		/// <summary>
		/// The second argument to TweakedDesignVariants matches the swatch colours linked to the
		/// logo: TwoBar's top bar follows one logo colour, and ThreeBar's middle and bottom bars
		/// follow logo swatch colours 0 and 1. Styles with no logo link get an empty collection,
		/// and an unknown style gives null.
		/// </summary>
		private DesignVariantCollection LogoTweaks(int significantColours)
		{
			switch (Type)
			{
				case BusinessCardType.Plain: return new DesignVariantCollection();
				case BusinessCardType.TwoBar: return Logo.TweakedDesignVariants(significantColours, 1);
				case BusinessCardType.TwoBarVertical: return Logo.TweakedDesignVariants(significantColours, 1);
				case BusinessCardType.ThreeBar: return Logo.TweakedDesignVariants(significantColours, 2);
				case BusinessCardType.Vertical1: return new DesignVariantCollection();
				case BusinessCardType.Vertical2: return new DesignVariantCollection();
				case BusinessCardType.FourCorner: return new DesignVariantCollection();
				case BusinessCardType.Tee: return new DesignVariantCollection();
				default: return null;
			}
		}

		/// <summary>
		/// Unlike ClassDesignVariants, the style variants are built from this card, so its current
		/// settings carry into each one. Each variant is then expanded with logo tweaks taken from
		/// its own clone, so a ThreeBar variant gets tweaks for two colours and a Plain one gets
		/// none.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public DesignVariantCollection PermutedDesignVariants
		{
			get
			{
				var designVariants = new DesignVariantCollection();
				designVariants.IterateProperty<BusinessCardBase>(
					this, Part.Designer,
					"Type",
					Enum.GetValues(typeof (BusinessCardType)),
					EnumDescriptionAttribute.GetDescriptions(typeof (BusinessCardType)),
					"Business Card");
				designVariants = designVariants.PermuteWithRespectTo<BusinessCardBase>(
					"Logo",
					thisVariant => ((BusinessCardBase)thisVariant.DesignClone).LogoTweaks(3));

				return designVariants;
			}
		}

		#endregion

		#region ICanAdoptDesignVariant Members

		/// <summary>
		/// Variants of any other type are ignored, but FireChanged still runs.
		/// </summary>
		public void AdoptVariant(IDesignVariant variantToAdopt)
		{
			var template = variantToAdopt as DesignVariant<BusinessCardBase>;
			if (template != null)
				CopyFrom(template.TypedDesignClone);
			
			FireChanged();
		}

		protected abstract string EmailPropName { get; }

		#endregion
	}

	#endregion
}
