/*
 * Holds the per-user state carried through the policy pipeline for Outlook processing: the
 * directory entry or bare object GUID, mail format options, Outlook and OWA signatures, and flags
 * for which targets to update. Each constructor gives the instance a fresh GUID-string signature
 * folder, and the GUID-taking constructors also draw a per-GUID sequential number from a static,
 * locked counter table. Clone deep-copies the signatures, the OWA signature and the options while
 * sharing pipeline references. Dispose releases the signatures, and SaveToZip writes an XML
 * snapshot plus image bytes into a zip archive.
 */
using System;
using System.Collections.Generic;
using Melmeto.DirectoryServices;
using System.Collections.Specialized;
using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices.UI;
using System.Xml.Serialization;
using Melmeto.Compression.Zip;
using Melmeto.Compression.FileSystem;
using Melmeto.Common.Extensions;

namespace Melmeto.Connectors.OutlookSettings
{
	/// <summary>
	/// Outlook User data
	/// </summary>
	[Serializable]
	public class OutlookUser : PipelineOperand, IDisposable, ICloneable
	{
		private LocalDirectoryEntry _directoryEntry;
		private Guid _objectGuid;
		private OutlookUserOptions _options;
		private List<Signature> _signatures = new List<Signature>();
		private OutlookVersion _outlookVersion = OutlookVersion.Outlook2007;
		private string _signatureFolder;
		private string _machineName;
		private bool _updateOutlook;
		private bool _updateOWA;
		private int _maxOWALength;
		private OWASignature _owaSignature;
		private int _sequentialNumber;
		/// <summary>
		/// Shared by all instances and threads. It maps each object GUID to the next sequential
		/// number to hand out, and InitSequentialNumber is the only code that touches it.
		/// </summary>
		private static Dictionary<Guid, int> _userSequentialNumbers = new Dictionary<Guid, int>();

		/// <summary>
		/// this ctor is only for deserialization. 
		/// </summary>
		public OutlookUser()
			: base()
		{
			// create a unique folder name for this user at this instance of application should cache
			SignatureFolder = Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Required for non-active directory users
		/// </summary>
		public OutlookUser(Guid objectGuid) : this()
		{
			// The parameterless constructor has already set SignatureFolder. The GUID must be
			// stored before InitSequentialNumber runs, because the counter is keyed on it.
			_objectGuid = objectGuid;
			InitSequentialNumber();
		}

		/// <summary>
		/// Impresonated MaxOWALength used for calculating OWA signature length restriction
		/// </summary>
		public int MaxOWALength
		{
			get { return _maxOWALength; }
			set { _maxOWALength = value; }
		}
 
		/// <summary>
		/// ctor
		/// </summary>
		public OutlookUser(LocalDirectoryEntry lde)
			: this()
		{
			// The GUID is copied from the entry before numbering, so the counter is keyed by the
			// same GUID that Initialize would later use.
			_objectGuid = lde.ObjectGuid;
			this.DirectoryEntry = lde;
			InitSequentialNumber();
		}

		/// <summary>
		/// Hands out 0, 1, 2 and so on per GUID: the first instance for a GUID gets 0, and the
		/// post-increment leaves 1 for the next. The lock stops two threads from taking the same
		/// number. The parameterless constructor never calls this, so instances built that way keep
		/// 0.
		/// </summary>
		private void InitSequentialNumber()
		{
			lock (_userSequentialNumbers)
			{
				if (!_userSequentialNumbers.ContainsKey(ObjectGuid))
					_userSequentialNumbers[ObjectGuid] = 0;

				_sequentialNumber = _userSequentialNumbers[ObjectGuid]++;
			}
		}

		/// <summary>
		/// SerailNumber for implicit operation indentification
		/// </summary>
		public int SequentialNumber
		{
			get { return _sequentialNumber; }
		}

		/// <summary>
		/// Outlook update
		/// </summary>
		public bool UpdateOutlook
		{
			get { return _updateOutlook; }
			set { _updateOutlook = value; }
		}

		/// <summary>
		/// Update OWA folder
		/// </summary>
		public bool UpdateOWA
		{
			get { return _updateOWA; }
			set { _updateOWA = value; }
		}

		/// <summary>
		/// Outlook Version
		/// </summary>
		public OutlookVersion OutlookVersion
		{
			get { return _outlookVersion; }
			set { _outlookVersion = value; }
		}
		
		/// <summary>
		/// Options object
		/// </summary>
		public OutlookUserOptions Options
		{
			get { return _options; }
			set { _options = value; }
		}

		/// <summary>
		/// Outlook user guid
		/// </summary>
		private Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		/// <summary>
		/// Initialize AD user
		/// </summary>
		/// <param name="requiredProperties"></param>
		public void Initialize(StringCollection requiredProperties)
		{
			// Loads the entry only when none is set, so repeated calls do not reload it. Going
			// through the setter also refreshes the pipeline operation message.
			if (DirectoryEntry == null)
				DirectoryEntry = LocalDirectoryEntry.Create(_objectGuid, requiredProperties);
		}

		/// <summary>
		/// Signature collection. <see cref="Signature"/>
		/// </summary>
		public List<Signature> Signatures
		{
			get { return _signatures; }
		}

		public OWASignature OWASignature
		{
			get { return _owaSignature; }
			set { _owaSignature = value; }
		}

		/// <summary>
		/// Excluded from XML output, so a deserialized instance has no entry until Initialize
		/// creates one from the stored GUID.
		/// </summary>
		[XmlIgnore]
		public LocalDirectoryEntry DirectoryEntry
		{
			get { return _directoryEntry; }
			private set
			{
				_directoryEntry = value;

				// Refreshes the operation's message so it shows the resolved display name once the
				// entry is known.
				if (Operation != null)
					Operation.Detail.Message = PipelineSubmissionOperationTitle;
			}
		}

		public override String DisplayName
		{
			get
			{
				if (DirectoryEntry != null)
				{
					if (String.IsNullOrEmpty(MachineName))
						return (new LocalDirectoryEntryPresentation(DirectoryEntry)).Name;
					else
						return String.Format("{0} on computer {1}", (new LocalDirectoryEntryPresentation(DirectoryEntry)).Name, MachineName);
				}
				else
				{
					// With no directory entry, the name falls back to the raw GUID, giving for
					// example "Unknown Outlook User ({guid}) on computer PC1" when MachineName is
					// PC1.
					if (String.IsNullOrEmpty(MachineName))
						return string.Format("Unknown Outlook User ({0})", ObjectGuid.ToString());
					else
						return String.Format("Unknown Outlook User ({0}) on computer {1}", ObjectGuid.ToString(), MachineName);
				}
			}
		}

		protected override string PipelineSubmissionOperationTitle
		{
			get { return "Processing Outlook User: " + DisplayName; }
		}

		/// <summary>
		/// Signature folder gything to make OWA and/or Outlook signatures for every user unique
		/// </summary>
		public string SignatureFolder
		{
			get { return _signatureFolder; }
			set { _signatureFolder = value; }
		}

		/// <summary>
		/// Machine name
		/// </summary>
		public string MachineName
		{
			get { return _machineName; }
			set { _machineName = value; }
		}

		#region IDisposable Members

		public override void Dispose()
		{
			// Each signature is disposed and the list cleared before base.Dispose, so no disposed
			// items remain reachable from this user.
			foreach (Signature s in Signatures)
			{
				s.Dispose();
			}

			Signatures.Clear();

			if (OWASignature != null)
			{
				OWASignature.Dispose();
			}

			OWASignature = null;

			base.Dispose();
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// The parameterless constructor assigns a new folder GUID, which SignatureFolder then
			// overwrites, so the clone uses the same folder. Setting _sequentialNumber directly
			// keeps the original number instead of drawing a new one. Pipeline, policy and
			// directory references are shared, not copied.
			OutlookUser oou = new OutlookUser()
				{
					_objectGuid = this._objectGuid,
					_sequentialNumber = this._sequentialNumber,
					ConditionDetail = this.ConditionDetail,
					ConfigurationVersion = this.ConfigurationVersion,
					CurrentPolicy = this.CurrentPolicy,
					DirectoryEntry = this.DirectoryEntry,
					FaultTolerator = this.FaultTolerator,
					MachineName = this.MachineName,
					MaxOWALength = this.MaxOWALength,
					OperationDate = this.OperationDate,
					OutlookVersion = this.OutlookVersion,
					Pipeline = this.Pipeline,
					PolicyDetail = this.PolicyDetail,
					PolicySig = this.PolicySig,
					SignatureFolder = this.SignatureFolder,
					UpdateOutlook = this.UpdateOutlook,
					UpdateOWA = this.UpdateOWA
				};

			// Signatures, OWASignature and Options each get their own copy, so disposing the clone
			// does not dispose the original's signatures.
			foreach (Signature os in Signatures)
			{
				oou.Signatures.Add(os.Clone() as Signature);
			}

			if (OWASignature != null)
			{
				oou.OWASignature = OWASignature.Clone() as OWASignature;
			}

			if (Options != null)
			{
				oou.Options = this.Options.Clone() as OutlookUserOptions;
			}

			return oou;
		}

		#endregion

		/// <summary>
		/// Save content to Zip file for debugging purpose
		/// </summary>
		/// <param name="fileName"></param>
		public void SaveToZip(string fileName)
		{
			// Any existing file is deleted first, so the archive starts empty rather than adding
			// to old content.
			if (System.IO.File.Exists(fileName))
				System.IO.File.Delete(fileName);

			// The serializable wrapper supplies both the XML written to OutlookUser.xml and the
			// image list written below.
			SerializableOutlookUser sou = new SerializableOutlookUser(this);

			ZipArchive za = new ZipArchive(new DiskFile(fileName));
			AbstractFile userFile = za.CreateFile("OutlookUser.xml", true);

			using (System.IO.Stream stm = userFile.OpenWrite(true))
			{
				XmlSerializer xs = new XmlSerializer(typeof(SerializableOutlookUser));
				xs.Serialize(stm, sou);
			}

			foreach (SerializableOutlookSignature os in sou.Signatures)
			{
				foreach (SerializableImage si in os.Images)
				{
					// Each image is stored as its own archive entry named by its Serial, alongside
					// OutlookUser.xml.
					AbstractFile imagesFile = za.CreateFile(si.Serial.ToString(), true);
					using (System.IO.Stream stm = imagesFile.OpenWrite(true))
					{
						StreamExtensions.CopyTo(si.Image.ImageBits, stm);
					}
				}
			}
		}
	}
}
