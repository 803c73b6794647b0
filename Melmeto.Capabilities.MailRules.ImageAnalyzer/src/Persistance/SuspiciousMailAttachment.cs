/*
 * Maps one stored attachment row with its file name, content type, score, illicit level and size.
 * The row links back to its owning message through the SuspiciousMailID column. The image contents
 * are not part of the row; the data layer fetches them by ID the first time FileData is read, and
 * the result is cached on the instance.
 */
using System.Drawing;
using DevExpress.Xpo;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance
{
	public class SuspiciousMailAttachment : XPLiteObject
	{
		public SuspiciousMailAttachment(Session session) : base(session) { }

		int fID;
		[Key]
		public int ID
		{
			get { return fID; }
			set { SetPropertyValue<int>("ID", ref fID, value); }
		}

		/// <summary>
		/// Size limits the mapped column to 260 characters and the content type below to 50.
		/// </summary>
		[Size(260)]
		public string OriginalFilename
		{
			get { return fOriginalFilename; }
			set { SetPropertyValue<string>("OriginalFilename", ref fOriginalFilename, value); }
		}
		string fOriginalFilename;

		[Size(50)]
		public string ContentType
		{
			get { return fContentType; }
			set { SetPropertyValue<string>("ContentType", ref fContentType, value); }
		}
		string fContentType;

		short fScore;
		public short Score
		{
			get { return fScore; }
			set { SetPropertyValue<short>("Score", ref fScore, value); }
		}

		IllicitLevel fIllicitLevelID;
		public IllicitLevel IllicitLevelID
		{
			get { return fIllicitLevelID; }
			set { SetPropertyValue<IllicitLevel>("IllicitLevelID", ref fIllicitLevelID, value); }
		}

		long fSize;
		public long Size
		{
			get { return fSize; }
			set { SetPropertyValue<long>("Size", ref fSize, value); }
		}
		/// <summary>
		/// The association name must equal the one on SuspiciousMail.Attachments, and Persistent
		/// maps this public field to the SuspiciousMailID column.
		/// </summary>
		[Association("SuspiciousMail-SuspiciousMailAttachment")]
		[Persistent("SuspiciousMailID")]
		public SuspiciousMail SuspiciousMail;

		static Image GetFileData(long attachmentId)
		{
			return SuspiciousMailDataLayer.GetMailAttachmentContents(attachmentId);
		}

		Image m_FileData;
		[NonPersistent]
		public Image FileData
		{
			// The fetched image is cached in m_FileData. If the data layer returns null, the ??
			// test fails again on the next read, so the lookup is repeated.
			get { return m_FileData ?? (m_FileData = GetFileData(ID)); }
		}
	}
}
