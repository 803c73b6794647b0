/*
 * Describes character formatting (font face, size, bold, italic, underline, small caps, text and
 * background colour) and writes it out as an HTML font tag with inline CSS, as an RTF group of
 * control words, or as a style merged into an existing HTML tag. Each setting is null or empty
 * when unset, and its Effective counterpart asks InheritedPropertyHelper for the value that
 * applies rather than reading this instance's field. RTF output uses font and colour table indices
 * that UpdateDom stores, so UpdateDom should run against the target RTF document before RtfMarkup
 * or Render writes RTF. Owner, container and class links are held weakly, and the
 * ICustomTypeDescriptor members feed a property grid.
 */
namespace Melmeto.Data.Converters.FormatWriters
{
	using System;
	using System.Xml.Serialization;
	using System.Text;
	using Melmeto.Common;
	using System.ComponentModel.Design;
	using System.Globalization;
	using System.ComponentModel;
	using Melmeto.Data.DOM.Html;
	using Melmeto.Data.Converters.Attributes;
	using Melmeto.Common.Interfaces;

	/// <summary>
	/// ExpandableObjectConverter lets a property grid expand this object into its properties, and
	/// because ToString returns an empty string the collapsed row shows no summary text.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class CharacterFormatWriter : ChangeBase, ICloneable, IFormatWriter, IUpdateRtfDom, IHaveOwner, IHaveContainer, IHaveClass, IProvideDynamicProperties, ICustomTypeDescriptor
	{
		#region Fields

		/// <summary>
		/// An empty string means no face is set here; Reset stores null instead, and every reader
		/// tests with string.IsNullOrEmpty, so both count as unset.
		/// </summary>
		private string _fontFace = string.Empty;
		/// <summary>
		/// The three size fields are alternative ways to state one size: the UIFontSize setter
		/// keeps at most one of them set, and readers prefer the percentage, then the float size,
		/// then the integer size.
		/// </summary>
		private int?	_fontSize;
		private float?	_fontSizeFloat;
		private float?	_fontPercentage;
		/// <summary>
		/// For the four flags, null means not set on this instance, and no markup is written for a
		/// flag whose effective value is null.
		/// </summary>
		private bool?	_bold;
		private bool?	_italic;
		private bool?	_underline;
		private bool?	_smallCaps;

		/// <summary>
		/// Both colours start as empty ColorInfo instances; an empty ColorInfo or an empty Color
		/// string is treated as no colour.
		/// </summary>
		private ColorInfo	_foregroundColor	= new ColorInfo();
		private ColorInfo	_backgroundColor	= new ColorInfo();

		/// <summary>
		/// Held through WeakReference so this format does not keep its owner, container or class
		/// object alive; the getters return null once the target has been collected.
		/// </summary>
		private WeakReference _owner;
		private WeakReference _container;
		private WeakReference _class;
		[NonSerialized]
		private PropertyDescriptor _containerProperty;

		/// <summary>
		/// Indices into the current RTF document's colour and font tables; they are not serialized,
		/// start at 0, and are filled in by UpdateDom, Merge or the copy constructor.
		/// </summary>
		[NonSerialized]
		private int _rtfForegroundColorIndex;
		[NonSerialized]
		private int _rtfBackgroundColorIndex;
		[NonSerialized]
		private int _rtfFontIndex;

		#endregion

		#region Enum

		public enum RenderTypeEnum
		{
			Html, Rtf, PlainText
		}

		#endregion

		#region  Constructors

		public CharacterFormatWriter()
		{
		}

		/// <summary>
		/// Used by Clone; a null argument leaves a format with nothing set. Change notifications
		/// are suspended for the whole copy and resumed at the end.
		/// </summary>
		public CharacterFormatWriter (CharacterFormatWriter other)
		{
			if (other != null)
			{
				SuspendChangeNotifications();

				// Copy all members.
				FontFace = other.FontFace;
				FontSize = other.FontSize;
				FontSizeFloat = other.FontSizeFloat;
				FontPercentage = other.FontPercentage;

				Bold = other.Bold;
				Italic = other.Italic;
				Underline = other.Underline;
				SmallCaps = other.SmallCaps;

				ForegroundColor = other.ForegroundColor;
				BackgroundColor = other.BackgroundColor;

				// The setters wrap each value in a new WeakReference, so the copy points at the
				// same owner, container and class objects. ContainerProperty and RenderType stay
				// at their defaults.
				Owner = other.Owner;
				Container = other.Container;
				Class = other.Class;

				// The RTF indices are copied too, so the copy can write RTF against the same
				// tables without running UpdateDom again.
				RtfBackgroundColorIndex = other.RtfBackgroundColorIndex;
				RtfFontIndex = other.RtfFontIndex;
				RtfForegroundColorIndex = other.RtfForegroundColorIndex;

				ResumeChangeNotifications();
			}
		}

		#endregion
		#region  Public Properties

		#region Font Face

		[ LocalizedDisplayName(typeof(CharacterFormatWriter), "CharacterFormatWriter_FontFace_DisplayName") ]
		[ LocalizedCategory(typeof(CharacterFormatWriter), "CharacterFormatWriter_FontFace_Category") ]
		[ LocalizedDescription(typeof(CharacterFormatWriter), "CharacterFormatWriter_FontFace_Description") ]
		[ DefaultValue("") ]
		[Editor("Melmeto.Common.UI.HtmlEditor.UserInterface.TypeEditors.UITypeEditorFont, Melmeto.Common.UI.HtmlEditor, Culture=neutral, PublicKeyToken=1123eb20e0421193", typeof(System.Drawing.Design.UITypeEditor))]
		[WebEditorModel("Melmeto.WebConsole.Models.PropertyEditor.FontNamePropertyEditorModel")]
		[ TypeConverter(typeof(InheritedPropertyTypeConverter<StringConverter>)) ]
		[ FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html | FormatSpecificPropertyAttribute.FormatFlags.Rtf) ]
		public string FontFace
		{
			get { return _fontFace;	}
			set 
			{ 
				if (value != _fontFace)
				{
					_fontFace = value;
					FireChanged();
				}
			}
		}

		[ Browsable(false) ]
		[ XmlIgnore ]
		public string EffectiveFontFace
		{
			get
			{
				// The face that applies to this format, resolved by InheritedPropertyHelper from
				// the FontFace property instead of read from _fontFace.
				return InheritedPropertyHelper.GetEffectiveValue<string>(this, "FontFace");
			}
		}

		[ Browsable(false) ]
		[ XmlIgnore ]
		public int EffectiveRtfFontIndex
		{
			get
			{
				// Returns the font index stored on whichever instance supplies the effective
				// FontFace, not this instance's own index, and 0 when no instance is found; the
				// index is only meaningful if UpdateDom ran on that supplying instance.
				CharacterFormatWriter formatWriter = InheritedPropertyHelper.FindEffectiveValue(this, DesignPropertyCollection.NamedProperty(this, "FontFace")).ActualInstance as CharacterFormatWriter;
				if (formatWriter == null) return 0;
				return formatWriter.RtfFontIndex;
			}
		}

		#endregion
		#region UI Font Size

		[ LocalizedDisplayName(typeof(CharacterFormatWriter), "CharacterFormatWriter_UIFontSize_DisplayName") ]
		[ LocalizedCategory(typeof(CharacterFormatWriter), "CharacterFormatWriter_UIFontSize_Category") ]
		[ LocalizedDescription(typeof(CharacterFormatWriter), "CharacterFormatWriter_UIFontSize_Description") ]
		[ DefaultValue("") ]
		[ XmlIgnore ]
		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
		[ TypeConverter(typeof(InheritedPropertyTypeConverter<StringConverter>)) ]
		[ FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html | FormatSpecificPropertyAttribute.FormatFlags.Rtf) ]
		public string UIFontSize
		{
			get
			{
				// The getter shows the preferred stored size: FontPercentage 150 gives "150%",
				// FontSizeFloat 10.5 gives "10.5pt" (in the current culture's number format),
				// FontSize 12 gives "12pt", and nothing set gives an empty string.
				if (FontPercentage.HasValue)
					return string.Format("{0}%", FontPercentage.Value);
				
				if (FontSizeFloat.HasValue)
					return string.Format("{0:#.#}pt", FontSizeFloat);

				if (FontSize.HasValue)
					return string.Format("{0}pt", FontSize);

				return string.Empty;
			}
			set
			{
				// Null or empty text clears all three size fields, leaving no size set on this
				// instance.
				if (string.IsNullOrEmpty(value))
				{
					FontSize		= null;
					FontSizeFloat	= null;
					FontPercentage	= null;
					return;
				}

				// Lower-casing lets "PT" and "Pt" match the suffix test below.
				string temp = value.ToLower().Trim();

				if (temp.EndsWith("%"))
				{
					temp			= temp.Substring(0, temp.Length - 1);
					FontSize		= null;
					FontSizeFloat	= null;
					FontPercentage	= (float) Convert.ToDouble(temp);
					return;
				}

				// The "pt" suffix is optional, so "12" and "12pt" give the same result.
				if (temp.EndsWith("pt"))
				{
					temp = temp.Substring(0, temp.Length - 2);
				}

				// The current culture's decimal separator chooses the field: with "." as
				// separator, "10.5" sets FontSizeFloat to 10.5 and "12" sets FontSize to 12, each
				// branch clearing the other field.
				if (temp.Contains(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
				{
					FontSize      = null;
					FontSizeFloat = (float) Convert.ToDouble(temp);
				}
				else
				{
					FontSize      = Convert.ToInt32(temp);
					FontSizeFloat = null;
				}

				// Any point size replaces a percentage.
				FontPercentage = null;
			}
		}

		#endregion
		#region Bold

		[ LocalizedDisplayName(typeof(CharacterFormatWriter), "CharacterFormatWriter_Bold_DisplayName") ]
		[ LocalizedCategory(typeof(CharacterFormatWriter), "CharacterFormatWriter_Bold_Category") ]
		[ LocalizedDescription(typeof(CharacterFormatWriter), "CharacterFormatWriter_Bold_Description") ]
		[ DefaultValue(null) ]
		[ TypeConverter(typeof(InheritedPropertyTypeConverter<NullableConverter>)) ]
		[ FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html | FormatSpecificPropertyAttribute.FormatFlags.Rtf) ]
		public bool? Bold
		{
			get { return _bold; }
			set 
			{ 
				if (value != _bold)
				{
					_bold = value;
					FireChanged();
				}
			}
		}

		[ Browsable(false) ]
		[ XmlIgnore ]
		public bool? EffectiveBold
		{
			// Null when no value is found for Bold; HtmlStyle and RtfMarkup then write no weight
			// setting at all.
			get { return InheritedPropertyHelper.GetEffectiveValue<bool?>(this, "Bold"); }
		}

		#endregion
		#region Italic

		[ LocalizedDisplayName(typeof(CharacterFormatWriter), "CharacterFormatWriter_Italic_DisplayName") ]
		[ LocalizedCategory(typeof(CharacterFormatWriter), "CharacterFormatWriter_Italic_Category") ]
		[ LocalizedDescription(typeof(CharacterFormatWriter), "CharacterFormatWriter_Italic_Description") ]
		[ DefaultValue(null) ]
		[ TypeConverter(typeof(InheritedPropertyTypeConverter<NullableConverter>)) ]
		[ FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html | FormatSpecificPropertyAttribute.FormatFlags.Rtf) ]
		public bool? Italic
		{
			get { return _italic; }
			set 
			{ 
				if (value != _italic)
				{
					_italic = value;
					FireChanged();
				}
			}
		}

		[ Browsable(false) ]
		[ XmlIgnore ]
		public bool? EffectiveItalic
		{
			get { return InheritedPropertyHelper.GetEffectiveValue<bool?>(this, "Italic"); }
		}
		
		#endregion
		#region Underline

		[ LocalizedDisplayName(typeof(CharacterFormatWriter), "CharacterFormatWriter_Underline_DisplayName") ]
		[ LocalizedCategory(typeof(CharacterFormatWriter), "CharacterFormatWriter_Underline_Category") ]
		[ LocalizedDescription(typeof(CharacterFormatWriter), "CharacterFormatWriter_Underline_Description") ]
		[ DefaultValue(null) ]
		[ TypeConverter(typeof(InheritedPropertyTypeConverter<NullableConverter>)) ]
		[ FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html | FormatSpecificPropertyAttribute.FormatFlags.Rtf) ]
		public bool? Underline
		{
			get { return _underline; }
			set 
			{ 
				if (value != _underline)
				{
					_underline = value;
					FireChanged();
				}
			}
		}

		[ Browsable(false) ]
		[ XmlIgnore ]
		public bool? EffectiveUnderline
		{
			get { return InheritedPropertyHelper.GetEffectiveValue<bool?>(this, "Underline"); }
		}

		#endregion
		#region Small Caps

		/// <summary>
		/// Unlike the other flags, its FormatSpecificProperty flags name only HTML.
		/// </summary>
		[ LocalizedDisplayName(typeof(CharacterFormatWriter), "CharacterFormatWriter_SmallCaps_DisplayName") ]
		[ LocalizedCategory(typeof(CharacterFormatWriter), "CharacterFormatWriter_SmallCaps_Category") ]
		[ LocalizedDescription(typeof(CharacterFormatWriter), "CharacterFormatWriter_SmallCaps_Description") ]
		[ DefaultValue(null) ]
		[ TypeConverter(typeof(InheritedPropertyTypeConverter<NullableConverter>)) ]
		[ FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html) ]
		public bool? SmallCaps
		{
			get { return _smallCaps; }
			set 
			{ 
				if (value != _smallCaps)
				{
					_smallCaps = value;
					FireChanged();
				}
			}
		}
		[ Browsable(false) ]
		[ XmlIgnore ]
		public bool? EffectiveSmallCaps
		{
			get { return InheritedPropertyHelper.GetEffectiveValue<bool?>(this, "SmallCaps"); }
		}

		#endregion
		#region Foreground Color

		/// <summary>
		/// Follows the ShouldSerialize naming pattern that designers use to decide whether to
		/// persist ForegroundColor, so an empty ColorInfo is not persisted.
		/// </summary>
		public bool ShouldSerializeForegroundColor()
		{
			return !ForegroundColorInfo.IsEmpty;
		}

		[ XmlIgnore ]
		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ] 
		[ Editor(typeof (UITypeEditorInheritedColor), typeof (System.Drawing.Design.UITypeEditor)) ]
		[ LocalizedDisplayName(typeof(CharacterFormatWriter), "CharacterFormatWriter_ForegroundColor_DisplayName") ]
		[ LocalizedDescription(typeof(CharacterFormatWriter), "CharacterFormatWriter_ForegroundColor_Description") ]
		[ LocalizedCategory(typeof(CharacterFormatWriter), "CharacterFormatWriter_ForegroundColor_Category") ]
		[ TypeConverter(typeof(InheritedPropertyTypeConverter<System.Web.UI.WebControls.WebColorConverter>)) ]
		[ FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html | FormatSpecificPropertyAttribute.FormatFlags.Rtf) ]
		public System.Drawing.Color ForegroundColor
		{
			// ForegroundColor is a view over ForegroundColorInfo: reads convert with ToColor,
			// writes build a new ColorInfo with FromColor, and XML stores ForegroundColorInfo
			// instead of this property.
			get { return ForegroundColorInfo.ToColor(); }
			set 
			{ 
				// FireChanged can run twice here: once inside the ForegroundColorInfo setter when
				// the new ColorInfo is not equal to the old one, and once on the next line
				// unconditionally.
				ForegroundColorInfo = ColorInfo.FromColor(value);
				FireChanged();
			}
		}

		#endregion
		#region Background Color

		public bool ShouldSerializeBackgroundColor()
		{
			return !BackgroundColorInfo.IsEmpty;
		}

		[ XmlIgnore ]
		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ] 
		[ Editor(typeof (UITypeEditorInheritedColor), typeof (System.Drawing.Design.UITypeEditor)) ]
		[ LocalizedDisplayName(typeof(CharacterFormatWriter), "CharacterFormatWriter_BackgroundColor_DisplayName") ]
		[ LocalizedDescription(typeof(CharacterFormatWriter), "CharacterFormatWriter_BackgroundColor_Description") ]
		[ LocalizedCategory(typeof(CharacterFormatWriter), "CharacterFormatWriter_BackgroundColor_Category") ]
		[ TypeConverter(typeof(InheritedPropertyTypeConverter<System.Web.UI.WebControls.WebColorConverter>)) ]
		[ FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html | FormatSpecificPropertyAttribute.FormatFlags.Rtf) ]
		public System.Drawing.Color BackgroundColor
		{
			get { return BackgroundColorInfo.ToColor(); }
			set 
			{ 
				// Same pattern as ForegroundColor, including the possible second notification.
				BackgroundColorInfo = ColorInfo.FromColor(value);
				FireChanged();
			}
		}

		#endregion
		#region Misc Properties

		[ Browsable(false) ]
		[ XmlIgnore ]
		public bool HasEffect
		{
			get
			{
				// Tests effective values, so a format with nothing set itself can still have
				// effect through InheritedPropertyHelper; a percentage with no owner size resolves
				// to no effective size and does not count. Render, Unrender, HTML rendering and
				// ApplyStyle all do nothing when this is false.
				if (!string.IsNullOrEmpty(EffectiveFontFace))
					return true;

				if (EffectiveFontSize.HasValue)
					return true;

				if (EffectiveBold.HasValue)
					return true;

				if (EffectiveItalic.HasValue)
					return true;

				if (EffectiveUnderline.HasValue)
					return true;

				if (EffectiveSmallCaps.HasValue)
					return true;

				if (!string.IsNullOrEmpty(EffectiveForegroundColorInfo.Color))
					return true;

				if (!string.IsNullOrEmpty(EffectiveBackgroundColorInfo.Color))
					return true;

				return false;
			}
		}

		#endregion

		#endregion
		#region  Internal Properties

		#region Color Info

		/// <summary>
		/// Unlike ForegroundColor this property is not XmlIgnore, so it carries the colour in XML;
		/// the setter only notifies when the value differs.
		/// </summary>
		[ Browsable(false) ]
		public ColorInfo ForegroundColorInfo
		{
			get { return _foregroundColor; }
			set 
			{ 
				if (value != _foregroundColor)
				{
					_foregroundColor = value;
					FireChanged();
				}
			}
		}

		[ Browsable(false) ]
		[ XmlIgnore ]
		public ColorInfo EffectiveForegroundColorInfo
		{
			get 
			{
				return InheritedPropertyHelper.GetEffectiveValue<ColorInfo>(this, "ForegroundColorInfo");
			}
		}

		[ Browsable(false) ]
		[ XmlIgnore ]
		public int EffectiveRtfForegroundColorIndex
		{
			get
			{
				// Same lookup as EffectiveRtfFontIndex, keyed on ForegroundColorInfo, returning 0
				// when no supplying instance is found.
				CharacterFormatWriter formatWriter = InheritedPropertyHelper.FindEffectiveValue(this, DesignPropertyCollection.NamedProperty(this, "ForegroundColorInfo")).ActualInstance as CharacterFormatWriter;
				if (formatWriter == null) return 0;
				return formatWriter.RtfForegroundColorIndex;
			}
		}

		[ Browsable(false) ]
		public ColorInfo BackgroundColorInfo
		{
			get { return _backgroundColor; }
			set 
			{ 
				if (value != _backgroundColor)
				{
					_backgroundColor = value;
					FireChanged();
				}
			}
		}

		[ Browsable(false) ]
		[ XmlIgnore ]
		public int EffectiveRtfBackgroundColorIndex
		{
			get
			{
				// Same lookup as EffectiveRtfFontIndex, keyed on BackgroundColorInfo.
				CharacterFormatWriter formatWriter = InheritedPropertyHelper.FindEffectiveValue(this, DesignPropertyCollection.NamedProperty(this, "BackgroundColorInfo")).ActualInstance as CharacterFormatWriter;
				if (formatWriter == null) return 0;
				return formatWriter.RtfBackgroundColorIndex;
			}
		}

		[ Browsable(false) ]
		[ XmlIgnore ]
		public ColorInfo EffectiveBackgroundColorInfo
		{
			get 
			{
				return InheritedPropertyHelper.GetEffectiveValue<ColorInfo>(this, "BackgroundColorInfo");
			}
		}

		#endregion
		#region Font Sizes

		[ Browsable(false) ]
		[ XmlIgnore ]
		public bool? HasAnyFontSize
		{
			get
			{
				// Returns true or null, never false; EffectiveFontSize uses this property as the
				// key for finding the instance that defines a size.
				if (FontSize.HasValue || FontSizeFloat.HasValue || FontPercentage.HasValue)
					return true;
									
				return null;
			}
		}

		/// <summary>
		/// Hidden from the property grid; UIFontSize is the editable text form of this and the two
		/// fields below.
		/// </summary>
		[ Browsable(false) ]
		public int? FontSize
		{
			get { return _fontSize; }
			set 
			{ 
				if (value != _fontSize)
				{
					_fontSize = value;
					FireChanged();
				}
			}
		}

		[ Browsable(false) ]
		public float? FontSizeFloat
		{
			get { return _fontSizeFloat; }
			set 
			{ 
				if (value != _fontSizeFloat)
				{
					_fontSizeFloat = value;
					FireChanged();
				}
			}
		}

		[ Browsable(false) ]
		public float? FontPercentage
		{
		  get { return _fontPercentage; }
		  set 
		  { 
			if (value != _fontPercentage)
			{
			  _fontPercentage = value;
			  FireChanged();
			}
		  }
		}

		#endregion
		#region Misc Properties

		public override object Clone()
		{
			// The copy includes the RTF indices and the weak links.
			return new CharacterFormatWriter(this);
		}

		public void Reset()
		{
			// Reset writes the fields directly, so no FireChanged runs; colours become fresh empty
			// ColorInfo instances, RTF indices return to 0, and the owner, container and class
			// links are kept.
			_fontFace      = null;
			_fontSize      = null;
			_fontSizeFloat = null; 
			_fontPercentage= null;
            
			_bold          = null;
			_italic        = null;
			_underline     = null;
			_smallCaps	   = null;

			_foregroundColor = new ColorInfo();
			_backgroundColor = new ColorInfo();

			_rtfFontIndex = 0;
			_rtfForegroundColorIndex = 0;
			_rtfBackgroundColorIndex = 0; 
		}

		public void Merge(CharacterFormatWriter other)
		{
			// Overlays only the values that other sets on itself, leaving every other setting here
			// unchanged; other must not be null. The early exit tests other's effective values,
			// while the copies below read its own values.
			if (!other.HasEffect) return;

			SuspendChangeNotifications();

			if (!string.IsNullOrEmpty(other.FontFace ))
			{
				FontFace = other.FontFace;
				// The font index travels with the face so the pair stays consistent without
				// another UpdateDom.
				_rtfFontIndex = other._rtfFontIndex;
			}

			// Sizes merge independently, so this FontSize 12 plus other's FontPercentage 150
			// leaves both set, and EffectiveFontSize then prefers the percentage whenever an owner
			// size is available.
			if (other.FontSize.HasValue)
				FontSize = other.FontSize;

			if (other.FontSizeFloat.HasValue)
				FontSizeFloat = other.FontSizeFloat;

			if (other.FontPercentage.HasValue)
				FontPercentage = other.FontPercentage;

			if (other.Bold.HasValue)
				Bold = other.Bold;

			if (other.Italic.HasValue)
				Italic = other.Italic;

			if (other.Underline.HasValue)
				Underline = other.Underline;

			if (other.SmallCaps.HasValue)
				SmallCaps = other.SmallCaps;

			// A colour counts as set when its Color string is non-empty, and its RTF index is
			// copied with it, as for the face.
			if (!string.IsNullOrEmpty(other.ForegroundColorInfo.Color))
			{
				ForegroundColor = other.ForegroundColor;
				_rtfForegroundColorIndex = other._rtfForegroundColorIndex;
			}

			if (!string.IsNullOrEmpty(other.BackgroundColorInfo.Color))
			{
				BackgroundColor = other.BackgroundColor;
				_rtfBackgroundColorIndex = other._rtfBackgroundColorIndex;
			}

			ResumeChangeNotifications();
		}

		#endregion
		#region Rendering Methods

		public void Render(IMelmetoTextWriter writer)
		{
			// Dispatches to the overload for the writer's concrete type; a writer matching none of
			// the three checks gets no output, and a BitmapTextWriter reaches an overload that
			// throws NotSupportedException.
			if (!HasEffect)
				return;

			if (writer is RtfTextWriter)
			{
				Render(writer as RtfTextWriter);
			}
			else if (writer is HtmlTextWriter)
			{
				Render(writer as HtmlTextWriter);
			}
			else if (writer is BitmapTextWriter)
			{
				Render(writer as BitmapTextWriter);
			}
		}

		// Removes the effect of this format after rendering.
		public void Unrender(IMelmetoTextWriter writer)
		{
			// Uses the same HasEffect test and dispatch as Render, so the closing output matches
			// an earlier Render as long as the settings do not change between the two calls.
			if (!HasEffect)
				return;

			if (writer is RtfTextWriter)
			{
				Unrender(writer as RtfTextWriter);
			}
			else if (writer is HtmlTextWriter)
			{
				Unrender(writer as HtmlTextWriter);
			}
			else if (writer is BitmapTextWriter)
			{
				Unrender(writer as BitmapTextWriter);
			}
		}

		public void Render(PlainTextWriter textWriter)
		{
		}

		public void Unrender(PlainTextWriter textWriter)
		{
		}

		public void Render(RtfTextWriter rtfWriter)
		{
			// This writes the RTF control code once this format is in scope.
			rtfWriter.BaseWriter.Write("{");
			// The brace opens an RTF group, so the control words hold only until Unrender writes
			// the closing brace; calls must be paired. This overload does not test HasEffect, so
			// called directly it writes the braces even with no effect. Bold at 12pt with font
			// index 2 writes "{\f2\fs24\b ".
			rtfWriter.BaseWriter.Write(RtfMarkup);
		}

		public void Unrender(RtfTextWriter rtfWriter)
		{
			// This closes off the RTF code after rendering.
			rtfWriter.BaseWriter.Write("}");
		}

		/// <summary>
		/// Renders the character format for the Html editor.
		/// </summary>
		/// <param name="htmlWriter"></param>
		public void Render(HtmlTextWriter htmlWriter)
		{
			if (!HasEffect)
				return;
			
			// Bold only, for example, gives "<font style='font-weight:bold;'>".
			StringBuilder sb = new StringBuilder("<font style='");
			sb.Append(HtmlStyle);
			sb.Append("'>");

			htmlWriter.BaseWriter.Write(sb.ToString());
		}

		public void Unrender(HtmlTextWriter htmlWriter)
		{
			if (!HasEffect)
				return;
			
			// Closes the tag written by Render under the same HasEffect test.
			htmlWriter.BaseWriter.Write("</font>");
		}

		public void ApplyStyle(HtmlTag tag)
		{
			// Font sizes in percentages are left out because they have to be relative to the parent.
			if (!HasEffect)
				return;

			// The percentage is cleared only while HtmlStyle is computed and then put back, so the
			// style is built as if this format had no percentage size of its own.
			float? tempPercentage = _fontPercentage;

			_fontPercentage = null;

			HtmlStyle style = new HtmlStyle(this.HtmlStyle);

			_fontPercentage = tempPercentage;

			// tag must not be null; its attribute collection is created when missing so the style
			// can be read and written.
			if (tag.Attributes == null)
				tag.CreateAttributes();

			// Add existing styles if they exist.
			if (tag.Attributes.ContainsAttribute("style"))
			{
				// The tag's current style is parsed and merged into the new one, and the combined
				// text then replaces the style attribute.
				HtmlStyle existingStyle = new HtmlStyle(tag.Attributes["style"].Value);
				style.Merge(existingStyle, true);
			}
			
			tag.Attributes["style"] = new HtmlAttribute("style", style.InnerHTML);
		}

		public void Render(BitmapTextWriter bitmapWriter)
		{
			// Reached through Render(IMelmetoTextWriter) whenever HasEffect is true and the writer
			// is a BitmapTextWriter.
			throw new NotSupportedException();
		}

		public void Unrender(BitmapTextWriter bitmapWriter)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// A plain field accessor: setting it raises no change notification.
		/// </summary>
		[ Browsable(false) ]
		[ XmlIgnore ]
		public int RtfForegroundColorIndex
		{
			get { return _rtfForegroundColorIndex; }
			set { _rtfForegroundColorIndex = value; }
		}

		[ Browsable(false) ]
		[ XmlIgnore ]
		public int RtfBackgroundColorIndex
		{
			get { return _rtfBackgroundColorIndex; }
			set { _rtfBackgroundColorIndex = value; }
		}

		[ Browsable(false) ]
		[ XmlIgnore ]
		public int RtfFontIndex
		{
			get { return _rtfFontIndex;	}
			set { _rtfFontIndex = value; }
		}

		public void UpdateDom(Data.DOM.Rtf.RtfDocument doc)
		{
			// Looks up the effective colours and face in the document's colour and font tables and
			// stores the indices on this instance; a setting with no effective value leaves its
			// index as it was. RtfMarkup reads each index from the instance that supplies the
			// value, so that instance's UpdateDom is what the markup uses.
			if (EffectiveForegroundColorInfo.Color != string.Empty)
			{
				_rtfForegroundColorIndex = doc.ColorTable.FindIndex(EffectiveForegroundColorInfo.ToColor());
			}

			if (EffectiveBackgroundColorInfo.Color != string.Empty)
			{
				_rtfBackgroundColorIndex = doc.ColorTable.FindIndex(EffectiveBackgroundColorInfo.ToColor());
			}

			if (!string.IsNullOrEmpty(EffectiveFontFace))
			{
				_rtfFontIndex = doc.FontTable.IndexFromFont(new Data.DOM.Rtf.RtfFont(EffectiveFontFace));
			}
		}

		[ Browsable(false) ]
		public float? EffectiveFontSize
		{
			get 
			{ 
				// Finds the instance that defines a size and returns it in points. A percentage
				// scales the effective size read from that instance's Owner: owner 12pt with 150%
				// gives 12 / 100 * 150 = 18. With no owner size, the same instance's float size,
				// then integer size, is used; with neither, or no instance found, the result is
				// null.
				CharacterFormatWriter formatWriter = InheritedPropertyHelper.FindEffectiveValue(this, DesignPropertyCollection.NamedProperty(this, "HasAnyFontSize")).ActualInstance as CharacterFormatWriter;
				
				if (formatWriter != null)
				{
					if (formatWriter.FontPercentage != null)
					{
						float? parentFontSize = InheritedPropertyHelper.GetEffectiveValue<float?>(formatWriter.Owner, "EffectiveFontSize");

						if (parentFontSize != null)
						{
							float percentageToUse = formatWriter.FontPercentage.Value;

							return (parentFontSize.Value / 100) * percentageToUse;
						}
					}

					if (formatWriter.FontSizeFloat != null)
						return formatWriter.FontSizeFloat.Value;

					if (formatWriter.FontSize != null)
						return formatWriter.FontSize.Value;
				}

				return null;
			}
		}

		[ Browsable(false) ]
		public string HtmlStyle
		{
			get
			{
				// Builds CSS declarations from effective values in a fixed order: family, size,
				// colour, background, weight, style, decoration, variant. A false flag writes its
				// explicit value, such as "font-weight:normal;", rather than nothing.
				string faceName		        = EffectiveFontFace;
				float? fontSize		        = EffectiveFontSize;
				ColorInfo foreColorInfo		= EffectiveForegroundColorInfo;
				ColorInfo backColorInfo		= EffectiveBackgroundColorInfo;
				bool? bold			        = EffectiveBold;
				bool? italic		        = EffectiveItalic;
				bool? underline		        = EffectiveUnderline;
				bool? smallCaps				= EffectiveSmallCaps;

				StringBuilder sb = new StringBuilder();

				if (!string.IsNullOrEmpty(faceName))
					sb.Append(string.Format("font-family:{0};", faceName));

				if (fontSize != null)
				{
					// Fractional sizes use one decimal in the invariant culture, so the separator
					// is always "." and 10.5 gives "font-size:10.5pt;"; whole sizes are written as
					// integers, so 12 gives "font-size:12pt;".
					if ((fontSize.Value - (int) fontSize.Value) > 0)
						sb.Append(string.Format(CultureInfo.InvariantCulture, "font-size:{0:#.#}pt;", fontSize.Value));
					else
						sb.Append(string.Format("font-size:{0}pt;", (int) fontSize.Value));
				}

				// Colours are written as the ColorInfo's Color string.
				if (!foreColorInfo.IsEmpty)
					sb.Append(string.Format("color:{0};", foreColorInfo.Color));

				if (!backColorInfo.IsEmpty)
					sb.Append(string.Format("background-color:{0};", backColorInfo.Color));

				if (bold != null)
					sb.Append(string.Format("font-weight:{0};", bold.Value ? "bold" : "normal"));

				if (italic != null)
					sb.Append(string.Format("font-style:{0};", italic.Value ? "italic" : "normal"));

				if (underline != null)
					sb.Append(string.Format("text-decoration:{0};", underline.Value ? "underline" : "none"));

				if (smallCaps != null)
					sb.Append(string.Format("font-variant:{0};", smallCaps.Value ? "small-caps" : "normal"));

				return sb.ToString();
			}
		}

		[ Browsable(false) ]
		public string RtfMarkup
		{
			get
			{
				// Builds the control words that Render(RtfTextWriter) writes after the opening
				// brace, using effective values and the indices held by the supplying instances.
				string faceName		        = EffectiveFontFace;
				float? fontSize		 = EffectiveFontSize;
				bool? bold			        = EffectiveBold;
				bool? italic		        = EffectiveItalic;
				bool? underline		        = EffectiveUnderline;
				bool? smallCaps         = EffectiveSmallCaps;

				StringBuilder sb = new StringBuilder();

				if (!string.IsNullOrEmpty(faceName))
					sb.AppendFormat("\\f{0}", EffectiveRtfFontIndex);

				// RTF sizes are in half-points and truncated: 12pt gives \fs24, 10.5pt gives \fs21
				// and 10.3pt gives \fs20.
				if (fontSize != null)
					sb.AppendFormat("\\fs{0}", (int) (fontSize.Value * 2));

				if (!EffectiveForegroundColorInfo.IsEmpty)
					sb.AppendFormat("\\cf{0}", EffectiveRtfForegroundColorIndex);

				if (!EffectiveBackgroundColorInfo.IsEmpty)
					sb.AppendFormat("\\highlight{0}", EffectiveRtfBackgroundColorIndex);

				if (bold != null)
					sb.AppendFormat("\\b{0}", bold.Value ? string.Empty : "0");

				if (italic != null)
					sb.AppendFormat("\\i{0}", italic.Value ? string.Empty : "0");

				if (underline != null)
					sb.AppendFormat("\\ul{0}", underline.Value ? string.Empty : "none");

				if (smallCaps != null)
					sb.AppendFormat("\\scaps{0}", smallCaps.Value ? string.Empty : "0");

				// The trailing space ends the last control word so the following text is not read
				// as part of it; empty markup gets no space, so Render then writes only "{".
				if (sb.Length > 0)
					sb.AppendFormat(" ");

				return sb.ToString();
			}
		}

		#endregion
		#region Design-time Methods

		[ Browsable(false) ]
		[ XmlIgnore ]
		public object Owner
		{
			get 
			{ 
				if (_owner == null)
					return null;

				return _owner.Target;
			}
			set 
			{ 
				// Setting null still stores a WeakReference, whose Target is null.
				// EffectiveFontSize reads the owner's size when it resolves a percentage.
				_owner = new WeakReference(value);
			}
		}

		#endregion
		#region  Container Members

		[ Browsable(false) ]
		[ XmlIgnore ]
		public RenderTypeEnum RenderType
		{
			get; set;
		}

		[ Browsable(false) ]
		[ XmlIgnore ]
		public PropertyDescriptor ContainerProperty
		{
			// Not serialized and not copied by the copy constructor.
			get { return _containerProperty; }
			set { _containerProperty = value; }
		}

		#endregion

        [Browsable(false)]
        [XmlIgnore]
        public object Container
        {
            get
            {
                if (_container == null)
                    return null;

                return _container.Target;
            }
            set
            {
                _container = new WeakReference(value);
            }
        }

		[ Browsable(false)]
		[ XmlIgnore ]
		public object Class
		{
			get
			{
				if (_class == null)
					return null;
		
				return _class.Target;
			}
			set
			{
				_class = new WeakReference(value);
			}
		}

		#endregion

        #region Object
        
        public override string ToString()
		{
			return string.Empty;
		}

        #endregion
        #region TypeDescription

        public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// The property list comes from FormatSpecificPropertyAttribute.GetProperties, which
			// has access to the FormatSpecificProperty flags declared on the properties above; the
			// parameterless GetProperties calls this with an empty attribute array.
			return FormatSpecificPropertyAttribute.GetProperties(this, attributes, true);
		}

		[ Browsable(false) ]
		[ XmlIgnore ]
		public virtual DesignPropertyCollection DynamicProperties
		{
			get 
			{ 
				// Includes every design property of this instance; the Effective properties look
				// up single entries from the same collection by name.
				return DesignPropertyCollection.AllProperties(this, true);
			}
		}

		public AttributeCollection GetAttributes()
		{
			// The true argument tells TypeDescriptor to skip this type's own
			// ICustomTypeDescriptor, which keeps these calls from recursing back into these
			// methods.
			return TypeDescriptor.GetAttributes(this, true);
		}

		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(new Attribute[0]);
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			// For a DesignProperty the owner is its Component, so grid edits go to that object;
			// any other descriptor belongs to this instance.
			DesignProperty designProperty = pd as DesignProperty;
			if (designProperty != null)
				return designProperty.Component;

			return this;
		}

		#endregion
    }
}
