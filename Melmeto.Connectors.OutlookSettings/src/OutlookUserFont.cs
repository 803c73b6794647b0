using System;

namespace Melmeto.Connectors.OutlookSettings
{
	/// <summary>
	/// Font definition for the Compose/Reply/Plain text fonts in Outlook
	/// </summary>
	[Serializable]
	public class OutlookUserFont : ICloneable
	{
		private string _name;
		/// <summary>
		/// The size is in points, so fractional sizes such as 10.5 are allowed.
		/// </summary>
		private float _size;
		private bool _bold;
		private bool _italic;
		private bool _underline;
		private bool _strikeout;
		/// <summary>
		/// The colour is held as an int, not as a Color, so the value stays a plain number when
		/// serialized.
		/// </summary>
		private int _colour;

		/// <summary>
		/// The font face name
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		
		/// <summary>
		/// Font size in Points
		/// </summary>
		public float Size
		{
			get { return _size; }
			set { _size = value; }
		}
		
		/// <summary>
		/// Is Bold
		/// </summary>
		public bool Bold
		{
			get { return _bold; }
			set { _bold = value; }
		}
		
		/// <summary>
		/// Is Italic
		/// </summary>
		public bool Italic
		{
			get { return _italic; }
			set { _italic = value; }
		}
		
		/// <summary>
		/// Is underlined
		/// </summary>
		public bool Underline
		{
			get { return _underline; }
			set { _underline = value; }
		}
		
		/// <summary>
		/// Is strikeout
		/// </summary>
		public bool Strikeout
		{
			get { return _strikeout; }
			set { _strikeout = value; }
		}

		/// <summary>
		/// Text font colour
		/// </summary>
		public int Colour
		{
			get { return _colour; }
			set { _colour = value; }
		}
 
		#region ICloneable Members

		/// <summary>
		/// Returns a field-by-field copy. All members are value types or strings, so the copy
		/// shares no mutable state with the original.
		/// </summary>
		public object Clone()
		{
			return new OutlookUserFont()
				{
					Bold = this.Bold,
					Colour = this.Colour,
					Italic = this.Italic,
					Name = this.Name,
					Size = this.Size,
					Strikeout = this.Strikeout,
					Underline = this.Underline
				};
		}

		#endregion
	}
}
