using System;
using Melmeto.Connectors.OutlookSettings.Options;
using System.Xml.Serialization;

namespace Melmeto.Connectors.OutlookSettings
{
	/// <summary>
	/// Options for mail formatting in Outlook
	/// </summary>
	[Serializable]
	public class OutlookUserOptions : ICloneable
	{
		private MessageFormat _messageFormat;
		/// <summary>
		/// The Word editor is chosen separately for HTML and for RTF. The two flags are
		/// independent.
		/// </summary>
		private bool _defaultWordEditor;
		private bool _defaultWordRTFEditor;
		/// <summary>
		/// The three fonts start as empty instances, not null, so Clone can call Clone on them
		/// without a null check. This holds unless a setter assigns null.
		/// </summary>
		private OutlookUserFont _composeFont = new OutlookUserFont();
		private OutlookUserFont _replyFont = new OutlookUserFont();
		private OutlookUserFont _plainTextFont = new OutlookUserFont();
		private RemovalMode _signatureRemoval;
		private RemovalMode _stationeryRemoval;

		/// <summary>
		/// Outlook Message format
		/// </summary>
		public MessageFormat MessageFormat
		{
			get { return _messageFormat; }
			set { _messageFormat = value; }
		}

		/// <summary>
		/// Use Word as an editor - HTML
		/// </summary>
		public bool DefaultWordEditor
		{
			get { return _defaultWordEditor; }
			set { _defaultWordEditor = value; }
		}

		/// <summary>
		/// Use Word as an editor - RTF
		/// </summary>
		public bool DefaultWordRTFEditor
		{
			get { return _defaultWordRTFEditor; }
			set { _defaultWordRTFEditor = value; }
		}
 
		/// <summary>
		/// Compose message font details
		/// </summary>
		public OutlookUserFont ComposeFont
		{
			get { return _composeFont; }
			set { _composeFont = value; }
		}
		
		/// <summary>
		/// Reply message font details
		/// </summary>
		public OutlookUserFont ReplyFont
		{
			get { return _replyFont; }
			set { _replyFont = value; }
		}
		
		/// <summary>
		/// Plain text message font details
		/// </summary>
		public OutlookUserFont PlainTextFont
		{
			get { return _plainTextFont; }
			set { _plainTextFont = value; }
		}
		
		/// <summary>
		/// Signature removal rule
		/// </summary>
		public RemovalMode SignatureRemoval
		{
			get { return _signatureRemoval; }
			set { _signatureRemoval = value; }
		}
		
		/// <summary>
		/// Stationery removal rule
		/// </summary>
		public RemovalMode StationeryRemoval
		{
			get { return _stationeryRemoval; }
			set { _stationeryRemoval = value; }
		}

		/// <summary>
		/// Name is not written by XmlSerializer, so it is empty after deserialization. Clone does
		/// copy it.
		/// </summary>
		[XmlIgnore]
		public string Name
		{
		    get;
		    set;
		}

		#region ICloneable Members

		/// <summary>
		/// Produces a deep copy. Each font is cloned, so editing the copy's fonts leaves the
		/// original unchanged. Enums and flags are copied by value.
		/// </summary>
		public object Clone()
		{
			return new OutlookUserOptions()
				{
					ComposeFont = this.ComposeFont.Clone() as OutlookUserFont,
					DefaultWordEditor = this.DefaultWordEditor,
					DefaultWordRTFEditor = this.DefaultWordRTFEditor,
					MessageFormat = this.MessageFormat,
					PlainTextFont = this.PlainTextFont.Clone() as OutlookUserFont,
					ReplyFont = this.ReplyFont.Clone() as OutlookUserFont,
					SignatureRemoval = this.SignatureRemoval,
					StationeryRemoval = this.StationeryRemoval,
					Name = this.Name
				};
		}

		#endregion
	}
}
