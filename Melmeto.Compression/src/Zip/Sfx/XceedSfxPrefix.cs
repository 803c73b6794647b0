using System;
using System.IO;
using System.Text;
using System.Drawing;
using Melmeto.Compression;
using Melmeto.Compression.Utils.Streams;
using Melmeto.Compression.FileSystem;

namespace Melmeto.Compression.Zip.Sfx
{
	/// <summary>
	/// Represents a prefix to an Xceed Sfx module, allowing to customize it before writing it.
	/// </summary>
	/// <remarks><seealso cref="SfxModule"/> for more information on SFX modules and self-extracting archives.</remarks>
	[CLSCompliant(false)]
	public class XceedSfxPrefix : SfxPrefix
	{
		private const int MinimumVersion = 66304;
		private const int MaximumVersion = 66304;
		private const int VersionMask = 0xffff00;
		private const int UnicodeVersion = 66304;

		private const int MaximumPasswordSize = 80;
		private const int MaximumFileNameSize = 255;
		private const int MaximumCaptionSize = 30;
		private const int MaximumStringSize = 256;
		private const int MaximumMessageSize = 2000;
		private const int MaximumLicenseSize = 8000;
		private const int MaximumTitleSize = 100;

		// Keep those in sync with Xceed ConfigurationStrings.cs and Settings.cs
		private const string ShareNameDialogString = "%s on '%c'";
		private const string NetworkDialogString = "Entire Network";
		private const string TrialTitle = "";
		private const string TrialMessage = "";
		private const string InvalidSfxConfigMessage = "Invalid SFX configuration.";

		static readonly private byte[] SfxSignature = new byte[]
		{ 0x14, 0xC9, 0x2B, 0x70, 0x5C, 0x45 };
		static readonly private byte[] ConfigSignature = new byte[]
		{ 0x9A, 0xAF, 0xB1, 0x8A, 0xAF, 0xAE };
		static readonly private byte[] ConfigSignatureV2 = new byte[]
		{ 0x9A, 0xAF, 0xB1, 0x9F, 0xFB, 0x8A, 0xAF, 0xAE };
		
		private MemoryFile			m_configuration;
		private bool				m_keepConfig;
		private int					m_configVersion;

		// Variables managed by object properties
		private string				m_defaultPassword		= String.Empty;
		private string				m_defaultDestinationFolder = String.Empty;
		private StringList			m_executeAfter			= new StringList();
		private ExistingFileBehavior m_existingFileBehavior;
		private ExtensionAssociationList m_extensionsToAssociate = new ExtensionAssociationList();
		private Icon				m_icon;
		private FileCopyList		m_filesToCopy			= new FileCopyList();
		private StringList			m_dllsToRegister		= new StringList();
		private bool				m_deleteUnzippedFiles;
		private ProgramGroup		m_programGroup			= new ProgramGroup("");
		private RegistryKeyList		m_registryKeys			= new RegistryKeyList();
		private ButtonCaptionList	m_buttonCaptions		= new ButtonCaptionList();
		private DialogMessageList	m_dialogMessages		= new DialogMessageList();
		private DialogStringList	m_dialogStrings			= new DialogStringList();
		private string				m_trialTitle			= String.Empty;
		private string				m_trialMessage			= String.Empty;
		private bool				m_writeUnicodeStrings;

		/// <overloads>
		/// Initializes a new instance of the <see cref="XceedSfxPrefix"/> class.
		/// </overloads>
		/// <summary>
		/// Initializes a new instance of the <see cref="XceedSfxPrefix"/> class.
		/// </summary>
		/// <param name="sourceModule">The file that will be used as an Xceed Sfx module.</param>
		/// <exception cref="ArgumentNullException"><paramref name="sourceModule"/> is null.</exception>
		/// <exception cref="InvalidSfxModuleException"><paramref name="sourceModule"/> is not a valid Xceed Sfx
		/// Module.</exception>
		/// <remarks>If the module is being used for writing, only the sfx headers will be taken from it.</remarks>
		public XceedSfxPrefix(AbstractFile sourceModule) : base(sourceModule)
		{
            Init();
		}

        internal XceedSfxPrefix(MemoryFile storageFile, int dummy)
            : base(storageFile, dummy)
        {
            Init();
        }

		/// <summary>
		/// The finalizer unsubscribes the Changed handlers that Init added to every owned
		/// collection.
		/// </summary>
		~XceedSfxPrefix()
		{
			((INotifyChanges)m_executeAfter).Changed			-= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_extensionsToAssociate).Changed -= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_filesToCopy).Changed			-= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_dllsToRegister).Changed		-= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_registryKeys).Changed			-= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_buttonCaptions).Changed		-= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_dialogMessages).Changed		-= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_dialogStrings).Changed			-= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_programGroup).Changed			-= new ChangedEventHandler(MemberChanged);
		}

        /// <summary>
        /// Each owned collection passes its Changed event to OnChanged, so an edit inside a list
        /// also drops the cached configuration.
        /// </summary>
        private void Init()
        {
			((INotifyChanges)m_executeAfter).Changed			+= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_extensionsToAssociate).Changed += new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_filesToCopy).Changed			+= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_dllsToRegister).Changed		+= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_registryKeys).Changed			+= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_buttonCaptions).Changed		+= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_dialogMessages).Changed		+= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_dialogStrings).Changed			+= new ChangedEventHandler(MemberChanged);
			((INotifyChanges)m_programGroup).Changed			+= new ChangedEventHandler(MemberChanged);
        }

		/// <summary>
		/// Gets or sets the default password that the SFX will suggest when extracting the archive.
		/// </summary>
		public string DefaultPassword
		// Required in config
		{
			get { return m_defaultPassword; }
			set
			{
				m_defaultPassword = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Gets or sets the default destination folder that the archive will be extracted to when the SFX is run.
		/// </summary>
		/// <remarks>The following variables are supported:
		/// <list type="bullet">
		///     <item><term>%d</term>
		///     <description>The destination folder the user specified.</description></item>
		///     <item><term>%v</term>
		///     <description>The drive that %s is on.</description></item>
		///     <item><term>%p</term>
		///     <description>The path to the Program Files folder.</description></item>
		///     <item><term>%s</term>
		///     <description>The path to the System directory. On Win98/WinME, this is the same as %w.</description></item>
		///     <item><term>%t</term>
		///     <description>The current user's temporary folder.</description></item>
		///     <item><term>%T</term>
		///     <description>All users' temporary folder</description></item>
		///     <item><term>%e</term>
		///     <description>The folder the self-extractor is running from—not to be confused with %E, which returns
		///     the extraction directory.</description></item>
		///     <item><term>%w</term>
		///     <description>The path to the Windows directory.</description></item>
		///     <item><term>%f</term>
		///     <description>The current extraction file name.</description></item>
		///     <item><term>%r</term>
		///     <description>A random temporary name in the temp directory assigned to variable %t. This
		///     variable must be used at the beginning of the argument.</description></item>
		/// </list></remarks>
		public string DefaultDestinationFolder
		// Required in config
		{
			get { return m_defaultDestinationFolder; }
			set
			{
				m_defaultDestinationFolder = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Gets a list of the programs that will be executed after extracting the archive, and the parameters
		/// to be given.
		/// </summary>
		/// <remarks>The following variables are supported:
		/// <list type="bullet">
		///     <item><term>%d</term>
		///     <description>The destination folder the user specified.</description></item>
		///     <item><term>%v</term>
		///     <description>The drive that %s is on.</description></item>
		///     <item><term>%p</term>
		///     <description>The path to the Program Files folder.</description></item>
		///     <item><term>%s</term>
		///     <description>The path to the System directory. On Win98/WinME, this is the same as %w.</description></item>
		///     <item><term>%t</term>
		///     <description>The current user's temporary folder.</description></item>
		///     <item><term>%e</term>
		///     <description>The folder the self-extractor is running from—not to be confused with %E, which returns
		///     the extraction directory.</description></item>
		///     <item><term>%w</term>
		///     <description>The path to the Windows directory.</description></item>
		///     <item><term>%f</term>
		///     <description>The current extraction file name.</description></item>
		///     <item><term>%r</term>
		///     <description>A random temporary name in the temp directory assigned to variable %t. This
		///     variable must be used at the beginning of the argument.</description></item>
		/// </list></remarks>
		public StringList ExecuteAfter
		// At least one item in config, but can be a blank line
		{
			get { return m_executeAfter; }
		}

		/// <summary>
		/// Gets or sets the behavior to apply when a file to extract already exists on the file system.
		/// </summary>
		public ExistingFileBehavior ExistingFileBehavior
		// Required in config
		{
			get { return m_existingFileBehavior; }
			set
			{
				if (!Enum.IsDefined(typeof(ExistingFileBehavior), value))
				{
					throw new ArgumentException("Unknown enumeration value.", "value");
				}
				m_existingFileBehavior = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Gets a list of the extensions that will be associated with a program.
		/// </summary>
		public ExtensionAssociationList ExtensionsToAssociate
		// There must be at least one blank line in the file if the list is empty
		{
			get { return m_extensionsToAssociate; }
		}

		/// <summary>
		/// Gets a list of the <see cref="FileCopy">FileCopies</see> that will be executed after
		/// extracting the archive.
		/// </summary>
		/// <remarks>The following variables are supported:
		/// <list type="bullet">
		///     <item><term>%d</term>
		///     <description>The destination folder the user specified.</description></item>
		///     <item><term>%v</term>
		///     <description>The drive that %s is on.</description></item>
		///     <item><term>%p</term>
		///     <description>The path to the Program Files folder.</description></item>
		///     <item><term>%s</term>
		///     <description>The path to the System directory. On Win98/WinME, this is the same as %w.</description></item>
		///     <item><term>%t</term>
		///     <description>The current user's temporary folder.</description></item>
		///     <item><term>%e</term>
		///     <description>The folder the self-extractor is running from—not to be confused with %E, which returns
		///     the extraction directory.</description></item>
		///     <item><term>%w</term>
		///     <description>The path to the Windows directory.</description></item>
		///     <item><term>%f</term>
		///     <description>The current extraction file name.</description></item>
		///     <item><term>%r</term>
		///     <description>A random temporary name in the temp directory assigned to variable %t. This
		///     variable must be used at the beginning of the argument.</description></item>
		/// </list></remarks>
		public FileCopyList FilesToCopy
		// There must be at least one blank line in the file if the list is empty
		{
			get { return m_filesToCopy; }
		}

		/// <summary>
		/// Gets a list of the DLLs that must be registered after extracting the archive.
		/// </summary>
		/// <remarks>The following variables are supported:
		/// <list type="bullet">
		///     <item><term>%d</term>
		///     <description>The destination folder the user specified.</description></item>
		///     <item><term>%v</term>
		///     <description>The drive that %s is on.</description></item>
		///     <item><term>%p</term>
		///     <description>The path to the Program Files folder.</description></item>
		///     <item><term>%s</term>
		///     <description>The path to the System directory. On Win98/WinME, this is the same as %w.</description></item>
		///     <item><term>%t</term>
		///     <description>The current user's temporary folder.</description></item>
		///     <item><term>%e</term>
		///     <description>The folder the self-extractor is running from—not to be confused with %E, which returns
		///     the extraction directory.</description></item>
		///     <item><term>%w</term>
		///     <description>The path to the Windows directory.</description></item>
		///     <item><term>%f</term>
		///     <description>The current extraction file name.</description></item>
		///     <item><term>%r</term>
		///     <description>A random temporary name in the temp directory assigned to variable %t. This
		///     variable must be used at the beginning of the argument.</description></item>
		/// </list></remarks>
		public StringList DllsToRegister
		// There must be at least one blank line in the file if the list is empty
		{
			get { return m_dllsToRegister; }
		}

		/// <summary>
		/// Gets or sets the icon to be used for the SFX.
		/// </summary>
		/// <exception cref="ArgumentException">The specified icon size is not 32 by 32.</exception>
		public Icon Icon
		{
			get { return m_icon; }
			set
			{
				// The previous icon is disposed before the new value is checked. If an icon with
				// the wrong size then throws, the property is left null.
				if (m_icon != null)
				{
					m_icon.Dispose();
					m_icon = null;
				}

				if (value == null)
				{
					m_icon = null;
				}
				else
				{
					// Only 32x32 icons are accepted. The icon is saved and reloaded from a stream,
					// so the stored copy does not depend on the caller's instance.
					if (value.Width != 32 || value.Height != 32)
					{
						throw new ArgumentException("The icon size must be 32 by 32.", "Icon");
					}

					MemoryStream iconStream = new MemoryStream(1024);
					value.Save(iconStream);
					iconStream.Seek(0, SeekOrigin.Begin);
					m_icon = new Icon(iconStream);
                    iconStream.Close();
				}
				OnChanged();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the archived files must be deleted after having been
		/// unpacked.
		/// </summary>
		public bool DeleteUnzippedFiles
		// Required in config
		{
			get { return m_deleteUnzippedFiles; }
			set
			{
				m_deleteUnzippedFiles = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Gets the group of programs that will be added to the Start menu.
		/// </summary>
		/// <remarks>If the program group is empty, it will not be inserted in the configuration.</remarks>
		public ProgramGroup ProgramGroup
		// Optional in config, but there most be three empty lines to follow
		{
			get { return m_programGroup; }
		}

		/// <summary>
		/// Gets a list of the registry keys that will be added or modified after extracting the archive.
		/// </summary>
		/// <remarks>The following variables are supported in key names:
		/// <list type="bullet">
		///     <item><term>%d</term>
		///     <description>The destination folder the user specified.</description></item>
		///     <item><term>%v</term>
		///     <description>The drive that %s is on.</description></item>
		///     <item><term>%p</term>
		///     <description>The path to the Program Files folder.</description></item>
		///     <item><term>%s</term>
		///     <description>The path to the System directory. On Win98/WinME, this is the same as %w.</description></item>
		///     <item><term>%t</term>
		///     <description>The current user's temporary folder.</description></item>
		///     <item><term>%e</term>
		///     <description>The folder the self-extractor is running from—not to be confused with %E, which returns
		///     the extraction directory.</description></item>
		///     <item><term>%w</term>
		///     <description>The path to the Windows directory.</description></item>
		///     <item><term>%f</term>
		///     <description>The current extraction file name.</description></item>
		///     <item><term>%r</term>
		///     <description>A random temporary name in the temp directory assigned to variable %t. This
		///     variable must be used at the beginning of the argument.</description></item>
		/// </list></remarks>
		public RegistryKeyList RegistryKeys
		// There must be at least one blank line in the file if the list is empty
		{
			get { return m_registryKeys; }
		}

		/// <summary>
		/// Gets a list of the captions of the buttons displayed on the interface of the self-extractor.
		/// </summary>
		/// <remarks>If you are performing SFX operations with Spanned ZIPs, or custom volume files, you
		/// should not modify the captions of the buttons <see cref="Buttons.Ok"/> and <see cref="Buttons.Cancel"/>.
		/// </remarks>
		public ButtonCaptionList ButtonCaptions
		// 11 lines in config, may be blank
		{
			get { return m_buttonCaptions; }
		}

		/// <summary>
		/// Gets a list of the messages displayed by the self-extractor in several occasions .
		/// </summary>
		/// <remarks>Variables are supported in some messages. Variables supported in some strings (see below) can
		/// also be used in these messages. The list of the suppoted variables for each message is:
		/// <list type="bullet">
		///     <item><term><see cref="DialogMessages.AbortUnzip"/></term>
		///     <description>The variables supported in destination folders.</description></item>
		///     <item><term><see cref="DialogMessages.CreateFolder"/></term>
		///     <description>The variables supported in destination folders.</description></item>
		///     <item><term><see cref="DialogMessages.DestinationFolder"/></term>
		///     <description>The variables supported in destination folders. The <c>%t</c> variable has a special
		///     meaning here.</description></item>
		///     <item><term><see cref="DialogMessages.Error"/></term>
		///     <description>Supports the <c>%f</c> variable, as well as the variables supported in destination
		///     folders.</description></item>
		///     <item><term><see cref="DialogMessages.ErrorCreatingFolder"/></term>
		///     <description>The variables supported in destination folders.</description></item>
		///     <item><term><see cref="DialogMessages.InsertDisk"/></term>
		///     <description>Supports the <c>%n</c> variable.</description></item>
		///     <item><term><see cref="DialogMessages.InsertLastDisk"/></term>
		///     <description>Supports None.</description></item>
		///     <item><term><see cref="DialogMessages.Introduction"/></term>
		///     <description>Supports None.</description></item>
		///     <item><term><see cref="DialogMessages.License"/></term>
		///     <description>Supports None.</description></item>
		///     <item><term><see cref="DialogMessages.Overwrite"/></term>
		///     <description>Supports the <c>%f</c> variable, as well as the variables supported in destination
		///     folders.</description></item>
		///     <item><term><see cref="DialogMessages.Password"/></term>
		///     <description>The variables supported in destination folders.</description></item>
		///     <item><term><see cref="DialogMessages.Progress"/></term>
		///     <description>Supports the <c>%f</c> variable, as well as the variables supported in destination
		///     folders.</description></item>
		///     <item><term><see cref="DialogMessages.Success"/></term>
		///     <description>The variables supported in destination folders.</description></item>
		/// </list></remarks>
		public DialogMessageList DialogMessages
		// 11 lines in config, may be blank
		{
			get { return m_dialogMessages; }
		}

		/// <summary>
		/// Gets a list of the strings displayed by the self-extractor in several occasions .
		/// </summary>
		/// <remarks>The following variables are supported in some messages:
		/// <list type="bullet">
		///     <item><term>%d</term>
		///     <description>The destination folder the user specified.</description></item>
		///     <item><term>%v</term>
		///     <description>The drive that %s is on.</description></item>
		///     <item><term>%p</term>
		///     <description>The path to the Program Files folder.</description></item>
		///     <item><term>%s</term>
		///     <description>The path to the System directory. On Win98/WinME, this is the same as %w.</description></item>
		///     <item><term>%t</term>
		///     <description>The current user's temporary folder.</description></item>
		///     <item><term>%e</term>
		///     <description>The folder the self-extractor is running from—not to be confused with %E, which returns
		///     the extraction directory.</description></item>
		///     <item><term>%w</term>
		///     <description>The path to the Windows directory.</description></item>
		///     <item><term>%f</term>
		///     <description>The current extraction file name.</description></item>
		///     <item><term>%r</term>
		///     <description>A random temporary name in the temp directory assigned to variable %t. This
		///     variable must be used at the beginning of the argument.</description></item>
		/// </list></remarks>
		public DialogStringList DialogStrings
		// Range of 7 lines in config, may be blank
		{
			get { return m_dialogStrings; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the string values, including messages, captions and file names
		/// will be written as Unicode, if possible, when embedding the configuration in the SFX module.
		/// </summary>
		/// <remarks>Only Xceed SFX modules beginning at version 6.5.1 support Unicode. Trying to write strings
		/// as Unicode with old Xceed SFX modules will have no effect.</remarks>
        public bool WriteConfigurationStringsAsUnicode
        {
            get
            {
                return m_writeUnicodeStrings;
            }
            set
            {
				m_writeUnicodeStrings = value;
			}
        }
		
		/// <summary>
		/// When overriden in a derived class, sets the module that will be dealt with by the SFX prefix.
		/// </summary>
        /// <param name="sourceModule">The file that will be used as an SFX module.</param>
		/// <exception cref="ArgumentNullException"><paramref name="sourceModule"/> is null.</exception>
		/// <exception cref="InvalidSfxModuleException"><paramref name="sourceModule"/> is not a valid SFX module.
		/// </exception>
		protected override void SetInternalSourceModule(MemoryFile sourceModule)
		{
			try
			{
				// Validate the source module as an Xceed Sfx Module

				using (Stream moduleStream = sourceModule.OpenRead())
				{
					// IsXceedSfx leaves moduleStream just past the signature, and the 4 version
					// bytes are read from there. The configuration begins right after them.
					if (!IsXceedSfx(moduleStream, sourceModule.Size))
					{
						throw new InvalidSfxModuleException("This module is not recognized as an Xceed Sfx Module.");
					}

					int version = GetXceedSfxVersion(moduleStream);

					// The top byte must be 0x10 or 0x20. Only the middle 16 bits, selected by
					// VersionMask, are compared with the supported range.
					if ((version & 0xFF000000) != 0x10000000 && (version & 0xFF000000) != 0x20000000)
					{
						throw new InvalidSfxModuleException("This module is not recognized as an Xceed Sfx Module.");
					}

					version &= VersionMask;
					if (version < MinimumVersion || version > MaximumVersion)
					{
						throw new InvalidSfxModuleException("The version of this Xceed Sfx Module is not supported.");
					}

					m_configVersion = version;

					// Everything after the signature and version is taken as the existing
					// configuration block.
					long configStart = moduleStream.Position;
					if (configStart < sourceModule.Size)
					{
						// m_keepConfig stops OnChanged from clearing the raw block that
						// ReadConfiguration is filling while it assigns the parsed values. The
						// finally block resets it.
						m_keepConfig = true;
						ReadConfiguration(moduleStream, sourceModule.Size - configStart);
					}
					// The module is cut at the start of the configuration, so writing never copies
					// the old block and only the newly written or kept one follows.
					moduleStream.SetLength(configStart);
				}

				base.SetInternalSourceModule(sourceModule);
			}
			finally
			{
				m_keepConfig = false;
			}
		}

		/// <summary>
		/// Writes the SFX prefix to the specified stream.
		/// </summary>
		/// <param name="stream">The destination stream.</param>
		/// <exception cref="ArgumentNullException"><paramref name="stream"/> is null.</exception>
		/// <exception cref="IOException">There was an I/O error writing the prefix.</exception>
		/// <exception cref="ObjectDisposedException">The current object was disposed.</exception>
		protected internal override void WriteSfxPrefix(System.IO.Stream stream)
		{
			// Edit icon
            MemoryFile original = null;
			if (m_icon != null)
			{
                // Patching is done on a copy, so the source module stays untouched, and the
                // original is restored after base.WriteSfxPrefix.
                original = m_sourceModule;
                m_sourceModule = new MemoryFile();
                original.CopyTo(m_sourceModule, true);
				// Save icon to a byte array
				MemoryStream iconSaver = new MemoryStream();
				try
				{
					m_icon.Save(iconSaver);
				}
				finally
				{
					iconSaver.Close();
				}

				byte[] iconBytes = iconSaver.ToArray();

				// The icon is patched only when its saved form is exactly 766 bytes. Any other
				// size leaves the module's icon unchanged.
				if (iconBytes.Length == 766)
				{
					// This is really a crappy hack, as this is were the Icon is stored in the PE Header.
					// It works for headers generated by the icon converter and for valid default icons
					// (which apparently are well-formed).

					iconBytes[0x2A] = 0x80;

					// Search and replace the old icon image
					byte[] toFind = new byte[24];
					// The 24 bytes after the 22-byte icon file header serve as a search key to
					// find the existing image in the module. The bytes after that key overwrite
					// the module from the position where the match ends.
					Array.Copy(iconBytes, 22, toFind, 0, 24);
					long where = -1;

					using (Stream sourceStream = m_sourceModule.OpenRead())
					{
						StreamSearcher searcher = new StreamSearcher(sourceStream);
						if (searcher.Find(toFind))
						{
							where = sourceStream.Position;
						}
					}

					if (where != -1)
					{
						using (Stream sourceStream = m_sourceModule.OpenWrite(false))
						{
							sourceStream.Seek(where, SeekOrigin.Begin);
							sourceStream.Write(iconBytes, 22 + toFind.Length, iconBytes.Length - 22 - toFind.Length);
						}
					}
				}
			}

			// Write the default SFX prefix
			base.WriteSfxPrefix(stream);
            if (original != null)
            {
                m_sourceModule.Delete();
                m_sourceModule = original;
            }


			// Write config
			if (m_configuration == null)
			{
				BinaryWriter writer = new BinaryWriter(new TransientStream(stream));
				try
				{
					WriteConfigSignature(writer, m_writeUnicodeStrings);

					// Reading starts from this same seed, and the key then changes after every
					// field.
					ushort key = 0x3C96;
					// These eight flags show which dialogs are on: a dialog counts as enabled when
					// its message is non-empty.
					WriteEncodedBoolean(writer, (m_dialogMessages[Sfx.DialogMessages.DestinationFolder].Length > 0), ref key);
					WriteEncodedBoolean(writer, (m_dialogMessages[Sfx.DialogMessages.Progress].Length > 0), ref key);
					WriteEncodedBoolean(writer, (m_dialogMessages[Sfx.DialogMessages.Password].Length > 0), ref key);
					WriteEncodedBoolean(writer, (m_dialogMessages[Sfx.DialogMessages.CreateFolder].Length > 0), ref key);
					WriteEncodedBoolean(writer, (m_dialogMessages[Sfx.DialogMessages.Success].Length > 0), ref key);
					WriteEncodedBoolean(writer, (m_dialogMessages[Sfx.DialogMessages.Error].Length > 0), ref key);
					WriteEncodedBoolean(writer, (m_dialogMessages[Sfx.DialogMessages.ErrorCreatingFolder].Length > 0), ref key);
					WriteEncodedBoolean(writer, (m_dialogMessages[Sfx.DialogMessages.Introduction].Length > 0), ref key);

					// This relies on the Buttons values from Ok through I_DoNotAgree being
					// consecutive. Reading iterates over the same range.
					for (int captionIndex = (int)Buttons.Ok; captionIndex <= (int)Buttons.I_DoNotAgree;
						captionIndex++)
					{
						WriteEncodedString(writer, m_buttonCaptions[(Buttons)captionIndex],
							m_writeUnicodeStrings, ref key);
					}

					WriteEncodedString(writer, m_defaultPassword, m_writeUnicodeStrings, ref key);
					WriteEncodedWord(writer, (ushort)m_existingFileBehavior, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_defaultDestinationFolder),
						m_writeUnicodeStrings, ref key);
					// This empty placeholder holds the slot that the reader takes as a single
					// command line. That field is always written empty, and all commands go in the
					// next combined field.
					WriteEncodedString(writer, String.Empty/*copy to local*/, m_writeUnicodeStrings, ref key);

					// Commands are joined with CRLF and tagged by prefix: "#C" for copy, "#R" for
					// register, "#K" for a registry key, and untagged lines are run. Reading
					// splits them back out by the same prefixes.
					string allCommands = String.Empty;
					foreach (FileCopy copy in m_filesToCopy)
					{
						if (allCommands.Length > 0)
						{
							allCommands += "\r\n";
						}
						allCommands += "#C" + copy.SourceFileName + "|" + copy.DestinationFileName;
					}
					foreach (string dll in m_dllsToRegister)
					{
						if (allCommands.Length > 0)
						{
							allCommands += "\r\n";
						}
						allCommands += "#R" + dll;
					}
					// key2 is named this way to avoid clashing with the encoding key above.
					foreach (RegistryKey key2 in m_registryKeys)
					{
						// No CRLF is written before the first key if nothing came before it, so
						// the value is appended directly. Each key record ends in a quoted string,
						// a number or an X"..." byte string.
						if (allCommands.Length > 0)
						{
							allCommands += "\r\n";
						}
						string key2value = "#K" + key2.KeyName + "|" + key2.ValueName + "|";
						if (key2.Value is int)
						{
							key2value += ((int) key2.Value).ToString();
						}
						else if (key2.Value is byte[])
						{
							key2value += "X\"";
							foreach (byte v in (byte[]) key2.Value)
							{
								// Each byte is formatted as three hex digits, so 0x0A becomes
								// "\x00A".
								key2value += "\\x" + v.ToString("X3");
							}
							key2value += "\"";
						}
						else
						{
							key2value += "\"" + key2.Value.ToString() + "\"";
						}
						allCommands += key2value;
					}
					foreach (string execute in m_executeAfter)
					{
						if (allCommands.Length > 0)
						{
							allCommands += "\r\n";
						}
						allCommands += execute;
					}
					WriteEncodedString(writer, ReplaceNewVariables(allCommands), m_writeUnicodeStrings,
						ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogMessages[Sfx.DialogMessages.DestinationFolder]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogMessages[Sfx.DialogMessages.Password]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogMessages[Sfx.DialogMessages.InsertLastDisk]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogMessages[Sfx.DialogMessages.InsertDisk]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogMessages[Sfx.DialogMessages.AbortUnzip]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogMessages[Sfx.DialogMessages.CreateFolder]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogMessages[Sfx.DialogMessages.Overwrite]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogMessages[Sfx.DialogMessages.Progress]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogStrings[Sfx.DialogStrings.ProgressBar]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogStrings[Sfx.DialogStrings.Title]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogStrings[Sfx.DialogStrings.CurrentFolder]),
						m_writeUnicodeStrings, ref key);

					// The share and network strings are fixed values. On read they are thrown
					// away, and on write they are always replaced with these values.
					WriteEncodedString(writer, ShareNameDialogString, m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, NetworkDialogString, m_writeUnicodeStrings, ref key);

					// The trial title and message are read into fields, but on write they are
					// always replaced with the empty constants.
					WriteEncodedString(writer, TrialTitle, m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogMessages[Sfx.DialogMessages.Success]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogMessages[Sfx.DialogMessages.Error]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogMessages[Sfx.DialogMessages.ErrorCreatingFolder]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogMessages[Sfx.DialogMessages.Introduction]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, TrialMessage, m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_programGroup.Title), m_writeUnicodeStrings, ref key);

					string allDescriptions = String.Empty;
					foreach (ProgramGroupItem item in m_programGroup.Items)
					{
						if (allDescriptions.Length > 0)
						{
							allDescriptions += "\r\n";
						}
						allDescriptions += item.FileToOpen + "|" + item.Description;
					}
					WriteEncodedString(writer, ReplaceNewVariables(allDescriptions), m_writeUnicodeStrings, ref key);

					string allExtensions = String.Empty;
					foreach (ExtensionAssociation association in m_extensionsToAssociate)
					{
						if (allExtensions.Length > 0)
						{
							allExtensions += "\r\n";
						}
						allExtensions += association.Extension + "|" + association.Application + "|" + association.Description;
					}
					WriteEncodedString(writer, ReplaceNewVariables(allExtensions), m_writeUnicodeStrings, ref key);
					WriteEncodedBoolean(writer, m_deleteUnzippedFiles, ref key);
					WriteEncodedString(writer, ReplaceNewVariables(m_dialogMessages[Sfx.DialogMessages.License]),
						m_writeUnicodeStrings, ref key);
					WriteEncodedBoolean(writer, (m_dialogMessages[Sfx.DialogMessages.License].Length > 0), ref key);
					WriteEncodedString(writer, m_buttonCaptions[Buttons.Agree], m_writeUnicodeStrings, ref key);
					WriteEncodedString(writer, m_buttonCaptions[Buttons.Refuse], m_writeUnicodeStrings, ref key);
					// These four words and the final flag keep their place in the layout. They are
					// written as zero or false, and their read values are discarded.
					WriteEncodedWord(writer, 0, ref key); // license read ?
					WriteEncodedWord(writer, 0, ref key); // was in command line ?
					WriteEncodedWord(writer, 0, ref key); // timed out ?
					WriteEncodedWord(writer, 0, ref key); // not used.
					WriteEncodedBoolean(writer,false, ref key); // copy to local, ignored.
				}
				finally
				{
					writer.Close();
				}
			}
			else
			{
				Stream source = m_configuration.OpenRead();
				try
				{
					Melmeto.Compression.Utils.Streams.StreamCopy.Copy(source, stream, m_configuration.Size);
				}
				finally
				{
					if (source != null)
					{
						((IDisposable)source).Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Called when the Changed event is raised. Overrides the default implementation.
		/// </summary>
		protected override void OnChanged()
		{
			if (!m_keepConfig)
			{
				// Any edit drops the raw block, which makes WriteSfxPrefix encode a fresh
				// configuration from the properties. Without an edit, the bytes that were read are
				// copied back unchanged.
				m_configuration = null;
			}
			base.OnChanged();
		}

		internal static bool IsXceedSfx(Stream prefix, long maxSize)
		{
			// The search is limited to maxSize bytes. TransientStream lets the window be disposed
			// without closing the module stream.
			using (Stream windowedStream = new WindowStream(new TransientStream(prefix), 0, maxSize))
			{
				StreamSearcher searcher = new StreamSearcher(windowedStream);
				return searcher.Find(SfxSignature);
			}
		}

		internal static int GetXceedSfxVersion(Stream prefix)
		{
			byte[] versionBytes = new byte[4];
			int read = 0;
			while (read < 4)
			{
				// The loop repeats until all 4 bytes arrive, because Stream.Read may return fewer
				// bytes than asked for. A zero return means the stream ended first.
				int actualRead = prefix.Read(versionBytes, read, versionBytes.Length - read);
				if (actualRead == 0)
				{
					throw new EndOfStreamException("Premature end of stream reached.");
				}
				read += actualRead;
			}

			// The four bytes are read big-endian, so bytes 01 02 03 04 give 0x01020304.
			return versionBytes[3] + (versionBytes[2] << 8) + (versionBytes[1] << 16) + (versionBytes[0] << 24);
		}

		private void ReadConfiguration(Stream moduleStream, long size)
		{
			// The whole configuration is held in a MemoryFile, so sizes above Int32.MaxValue are
			// rejected.
			if (size > Int32.MaxValue)
			{
				throw new OverflowException("Cannot handle configurations bigger than 2 gigs.");
			}

			MemoryFile memFile = new MemoryFile();
			if (!memFile.Exists)
			{
				memFile.Create();
			}

			using (Stream configStream = memFile.OpenWrite(true))
			{
				StreamCopy.Copy(moduleStream, configStream, size);
			}
			// The raw block is kept so it can be written back byte for byte until something
			// changes.
			this.m_configuration = memFile;

			BinaryReader reader = new BinaryReader(m_configuration.OpenRead());

			try
			{
				bool readStringsAsUnicode;
				ReadConfigSignature(reader, out readStringsAsUnicode);
				this.m_writeUnicodeStrings = readStringsAsUnicode;

				ushort key = 0x3C96;
				ReadEncodedBoolean(reader, ref key);
				ReadEncodedBoolean(reader, ref key);
				ReadEncodedBoolean(reader, ref key);
				ReadEncodedBoolean(reader, ref key);
				ReadEncodedBoolean(reader, ref key);
				ReadEncodedBoolean(reader, ref key);
				ReadEncodedBoolean(reader, ref key);
				ReadEncodedBoolean(reader, ref key);

				for (int captionIndex = (int)Buttons.Ok; captionIndex <= (int)Buttons.I_DoNotAgree; captionIndex++)
				{
					this.m_buttonCaptions[(Buttons)captionIndex] = ReadEncodedString(reader, MaximumCaptionSize,
						readStringsAsUnicode, ref key);
				}

				m_defaultPassword = ReadEncodedString(reader, MaximumPasswordSize, readStringsAsUnicode, ref key);
				ushort behavior = ReadEncodedWord(reader, ref key);
				// Only the values 0 to 3 are accepted. The ushort is never below zero, so only the
				// upper bound matters.
				if (behavior < 0 || behavior > 3)
				{
					throw new InvalidSfxModuleException(InvalidSfxConfigMessage);
				}
				m_existingFileBehavior = (ExistingFileBehavior)behavior;
				string okDirectory = ReadEncodedString(reader, MaximumFileNameSize, readStringsAsUnicode, ref key);
				m_defaultDestinationFolder = ReplaceOldVariables(okDirectory, false);

				this.m_executeAfter.Clear();
				this.m_filesToCopy.Clear();
				this.m_dllsToRegister.Clear();
				this.m_registryKeys.Clear();

				string okCommands = ReadEncodedString(reader, MaximumFileNameSize, readStringsAsUnicode, ref key);
				// A single command field that is not empty becomes the first ExecuteAfter entry.
				// The combined commands follow it.
				if (okCommands.Length > 0)
				{
					this.m_executeAfter.Add(ReplaceOldVariables(okCommands, false));
				}

				string specialCommands = ReadEncodedString(reader, MaximumMessageSize, readStringsAsUnicode, ref key);
				StringList commands = new StringList(ReplaceOldVariables(specialCommands, false));

				foreach (string command in commands)
				{
					if (command.Length > 0)
					{
						bool addToExecuteAfter = true;
						if (command[0] == '#' && command.Length > 1)
						{
							// Substring(2) takes everything after the two-character tag. A tag
							// with no payload, or an unknown letter, falls through and is kept as
							// a command to execute.
							string trimmedCommand = command.Substring(2, command.Length - 2);
							if (trimmedCommand != null && trimmedCommand.Length > 0)
							{
								switch (command[1])
								{
									case 'C':
									case 'c':
										string[] files = trimmedCommand.Split('|');
										if (files.Length != 2)
										{
											throw new InvalidSfxModuleException(InvalidSfxConfigMessage);
										}
										m_filesToCopy.Add(files[0], files[1]);
										addToExecuteAfter = false;
										break;
									case 'R':
									case 'r':
										m_dllsToRegister.Add(trimmedCommand);
										addToExecuteAfter = false;
										break;
									case 'K':
									case 'k':
										string[] keys = trimmedCommand.Split('|');
										object value = null;
										if (keys.Length != 3)
										{
											throw new InvalidSfxModuleException(InvalidSfxConfigMessage);
										}
										// An empty value or one starting with a quote is read as a
										// string and must end with a quote. A lone quote character
										// meets both tests, and the Substring that follows then
										// throws ArgumentOutOfRangeException.
										if (keys[2].Length == 0 || keys[2].StartsWith("\""))
										{
											if (!keys[2].EndsWith("\""))
											{
												throw new InvalidSfxModuleException(InvalidSfxConfigMessage);
											}
											value = keys[2].Substring(1, keys[2].Length - 2);
										}
										else
										{
											try
											{
												// Anything that is not quoted must parse as Int32. A
												// value that fails to parse makes the configuration
												// invalid.
												value = Int32.Parse(keys[2]);
											}
											catch
											{
												throw new InvalidSfxModuleException(InvalidSfxConfigMessage);
											}
										}
										m_registryKeys.Add(keys[0], keys[1], value);
										addToExecuteAfter = false;
										break;
								}
							}
						}

						if (addToExecuteAfter)
						{
							m_executeAfter.Add(command);
						}
					}
				}
				
				string okMessage = ReadEncodedString(reader, MaximumStringSize, readStringsAsUnicode, ref key);
				m_dialogMessages[Sfx.DialogMessages.DestinationFolder] = ReplaceOldVariables(okMessage, false);
				okMessage = ReadEncodedString(reader, MaximumStringSize, readStringsAsUnicode, ref key);
				m_dialogMessages[Sfx.DialogMessages.Password] = ReplaceOldVariables(okMessage, false);
				okMessage = ReadEncodedString(reader, MaximumStringSize, readStringsAsUnicode, ref key);
				m_dialogMessages[Sfx.DialogMessages.InsertLastDisk] = ReplaceOldVariables(okMessage, false);
				okMessage = ReadEncodedString(reader, MaximumStringSize, readStringsAsUnicode, ref key);
				// Only the InsertDisk and Error messages map %e and %n to number placeholders.
				// Elsewhere %e means the sfx folder.
				m_dialogMessages[Sfx.DialogMessages.InsertDisk] = ReplaceOldVariables(okMessage, true);
				okMessage = ReadEncodedString(reader, MaximumStringSize, readStringsAsUnicode, ref key);
				m_dialogMessages[Sfx.DialogMessages.AbortUnzip] = ReplaceOldVariables(okMessage, false);
				okMessage = ReadEncodedString(reader, MaximumStringSize, readStringsAsUnicode, ref key);
				m_dialogMessages[Sfx.DialogMessages.CreateFolder] = ReplaceOldVariables(okMessage, false);
				okMessage = ReadEncodedString(reader, MaximumStringSize, readStringsAsUnicode, ref key);
				m_dialogMessages[Sfx.DialogMessages.Overwrite] = ReplaceOldVariables(okMessage, false);
				okMessage = ReadEncodedString(reader, MaximumStringSize, readStringsAsUnicode, ref key);
				m_dialogMessages[Sfx.DialogMessages.Progress] = ReplaceOldVariables(okMessage, false);
				string okString = ReadEncodedString(reader, MaximumStringSize, readStringsAsUnicode, ref key);
				m_dialogStrings[Sfx.DialogStrings.ProgressBar] = ReplaceOldVariables(okString, false);
				string okTitle = ReadEncodedString(reader, MaximumTitleSize, readStringsAsUnicode, ref key);
				m_dialogStrings[Sfx.DialogStrings.Title] = ReplaceOldVariables(okTitle, false);
				string okString2 = ReadEncodedString(reader, MaximumStringSize, readStringsAsUnicode, ref key);
				m_dialogStrings[Sfx.DialogStrings.CurrentFolder] = ReplaceOldVariables(okString2, false);

				// Discard the network strings
				ReadEncodedString(reader, MaximumStringSize, readStringsAsUnicode, ref key);
				ReadEncodedString(reader, MaximumStringSize, readStringsAsUnicode, ref key);

				m_trialTitle = ReadEncodedString(reader, MaximumTitleSize, readStringsAsUnicode, ref key);
				string termination = ReadEncodedString(reader, MaximumMessageSize, readStringsAsUnicode, ref key);
				m_dialogMessages[Sfx.DialogMessages.Success] = ReplaceOldVariables(termination, false);
				termination = ReadEncodedString(reader, MaximumMessageSize, readStringsAsUnicode, ref key);
				m_dialogMessages[Sfx.DialogMessages.Error] = ReplaceOldVariables(termination, true);
				termination = ReadEncodedString(reader, MaximumMessageSize, readStringsAsUnicode, ref key);
				m_dialogMessages[Sfx.DialogMessages.ErrorCreatingFolder] = ReplaceOldVariables(termination, false);
				termination = ReadEncodedString(reader, MaximumMessageSize, readStringsAsUnicode, ref key);
				m_dialogMessages[Sfx.DialogMessages.Introduction] = ReplaceOldVariables(termination, false);
				m_trialMessage = ReadEncodedString(reader, MaximumMessageSize, readStringsAsUnicode, ref key);

				this.m_programGroup.Items.Clear();
				string okTitle2 = ReadEncodedString(reader, MaximumTitleSize, readStringsAsUnicode, ref key);
				m_programGroup.Title = ReplaceOldVariables(okTitle2, false);
				string okMessage2 = ReadEncodedString(reader, MaximumMessageSize, readStringsAsUnicode, ref key);
				commands = new StringList(ReplaceOldVariables(okMessage2, false));
				foreach (string skipItem in commands)
				{
					string[] skipFields = skipItem.Split('|');
					if (skipFields == null || skipFields.Length != 2)
					{
						throw new InvalidSfxModuleException(InvalidSfxConfigMessage);
					}
					// A stored item has the form FileToOpen|Description. Items.Add takes the
					// description first, so the fields are swapped here.
					m_programGroup.Items.Add(skipFields[1], skipFields[0]);
				}

				this.m_extensionsToAssociate.Clear();
				string okMessage3 = ReadEncodedString(reader, MaximumMessageSize, readStringsAsUnicode, ref key);
				commands = new StringList(ReplaceOldVariables(okMessage3, false));
				foreach (string skipExt in commands)
				{
					string[] skipExts = skipExt.Split('|');
					if (skipExts == null || skipExts.Length != 3)
					{
						throw new InvalidSfxModuleException(InvalidSfxConfigMessage);
					}
					m_extensionsToAssociate.Add(skipExts[0], skipExts[1], skipExts[2]);
				}

				this.m_deleteUnzippedFiles = ReadEncodedBoolean(reader, ref key);
				string licenseText = ReadEncodedString(reader, MaximumLicenseSize, readStringsAsUnicode, ref key);
				this.m_dialogMessages[Sfx.DialogMessages.License] = ReplaceOldVariables(licenseText, false);
				ReadEncodedBoolean(reader, ref key);		// license flag
				this.m_buttonCaptions[Buttons.Agree] = ReadEncodedString(reader, MaximumCaptionSize,
					readStringsAsUnicode, ref key);
				this.m_buttonCaptions[Buttons.Refuse] = ReadEncodedString(reader, MaximumCaptionSize,
					readStringsAsUnicode, ref key);
				ReadEncodedWord(reader, ref key);	// licence read, was ok'ed
				ReadEncodedWord(reader, ref key);	// was in command line
				ReadEncodedWord(reader, ref key);	// not set (?)
				ReadEncodedWord(reader, ref key);	// not used
				ReadEncodedBoolean(reader, ref key);	// copy to local
			}
			finally
			{
				reader.Close();
			}
		}

		private void MemberChanged(object sender, EventArgs e)
		{
			OnChanged();
		}

		private static void ReadConfigSignature(BinaryReader reader, out bool readUnicodeStrings)
		{
			bool checkStandardSignature = true;
			bool checkAlternateSignature = true;

			int countStandard = ConfigSignature.Length;
			int countAlternate = ConfigSignatureV2.Length;

			for (int signatureIndex = 0; signatureIndex < countAlternate; signatureIndex++)
			{
				// At the end of the 6-byte standard signature, reading stops if that signature
				// matched and the longer one did not. The 7th and 8th bytes are then left for the
				// first encoded field.
				if (signatureIndex == countStandard)
				{
					if (checkStandardSignature && !checkAlternateSignature)
						break;
				}

				// Both candidate signatures are compared byte by byte at the same time. The two
				// share their first 3 bytes and differ after that.
				byte read = reader.ReadByte();

				if (read != ConfigSignatureV2[signatureIndex])
				{
					checkAlternateSignature = false;
				}
				if (signatureIndex < countStandard &&
					read != ConfigSignature[signatureIndex])
				{
					checkStandardSignature = false;
				}

				if (!checkStandardSignature && !checkAlternateSignature)
				{
					// The check fails as soon as neither signature can still match, without
					// reading the remaining bytes.
					throw new InvalidSfxModuleException(InvalidSfxConfigMessage);
				}
			}
			// Matching the 8-byte signature means the strings are in Unicode, so Unicode modules
			// round-trip in the same encoding.
			readUnicodeStrings = checkAlternateSignature;
		}

		private static void WriteConfigSignature(BinaryWriter writer, bool writeUnicodeStrings)
		{
			byte[] signature;
			// The signature picks the string encoding for the whole block, so it must agree with
			// the flag passed to every WriteEncodedString call that follows.
			if (!writeUnicodeStrings)
			{
				signature = ConfigSignature;
			}
			else
			{
				signature = ConfigSignatureV2;
			}
			writer.Write(signature, 0, signature.Length);
		}

		private static string ReadEncodedString(BinaryReader reader, int maxLength, bool readAsUnicode, ref ushort key)
		{
			ushort realLength = reader.ReadUInt16();
			realLength = ShiftAndEncode(realLength, 11, key);
			// The key moves on in lockstep on both sides: rotate by 1 after each length, by 2
			// after each character pair, by 3 after each word. The reader and writer must apply
			// the same steps in the same field order, or every later field decodes as garbage.
			key = ShiftAndEncode(key, 1, 0);

			// This bounds the allocation and catches a wrong key or signature early. An oversized
			// length means the stream is out of step.
			if (realLength > maxLength)
			{
				throw new InvalidSfxModuleException(InvalidSfxConfigMessage);
			}

			// Data is stored as 16-bit words, so an odd byte length is rounded up to a whole word.
			// For example, a length of 5 reads 6 bytes as 3 words, and only the first 5 bytes are
			// decoded.
			int lengthWords = ((realLength + 1) / 2) * 2;
			byte[] encodedBytes = new byte[lengthWords];
			for (int index = 0; index < lengthWords; index += 2)
			{
				ushort thisValue = reader.ReadUInt16();
				thisValue = ShiftAndEncode(thisValue, 9, key);
				encodedBytes[index] = (byte)(thisValue & 0xFF);
				encodedBytes[index + 1] = (byte)(thisValue >> 8);
				key = ShiftAndEncode(key, 2, 0);
			}

			if (!readAsUnicode)
			{
				return Encoding.Default.GetString(encodedBytes, 0, realLength);
			}
			return Encoding.Unicode.GetString(encodedBytes, 0, realLength);
		}

		private static void WriteEncodedString(BinaryWriter writer, string value, bool writeAsUnicode, ref ushort key)
		{
			byte[] encodedBytes;
			ushort length;
			if (!writeAsUnicode)
			{
				// The length is a byte count and is cast to ushort. It is taken from the encoded
				// byte count, which the reader decodes.
				length = (ushort)Encoding.Default.GetByteCount(value);
			}
			else
			{
				// In Unicode mode each character takes two bytes, so "OK" is written with a length
				// of 4.
				length = (ushort)(value.Length * 2);
			}

			writer.Write(EncodeAndShift(length, 5, key));
			key = ShiftAndEncode(key, 1, 0);

			if (!writeAsUnicode)
			{
				encodedBytes = Encoding.Default.GetBytes(value);
			}
			else
			{
				encodedBytes = Encoding.Unicode.GetBytes(value);
			}
			for (int index = 0; index < length; index += 2)
			{
				ushort tempValue = encodedBytes[index];
				// When the length is odd, the last word carries only the low byte and the high
				// byte stays zero, which matches the reader's rounding up.
				if (index + 1 < length)
				{
					tempValue |= (ushort)(encodedBytes[index + 1] << 8);
				}
				writer.Write(EncodeAndShift(tempValue, 7, key));
				key = ShiftAndEncode(key, 2, 0);
			}
		}

		private static ushort ReadEncodedWord(BinaryReader reader, ref ushort key)
		{
			ushort encodedValue = reader.ReadUInt16();
			encodedValue = ShiftAndEncode(encodedValue, 11, key);
			key = ShiftAndEncode(key, 3, 0);
			return encodedValue;
		}

		private static void WriteEncodedWord(BinaryWriter writer, ushort value, ref ushort key)
		{
			writer.Write(EncodeAndShift(value, 5, key));
			key = ShiftAndEncode(key, 3, 0);
		}

		private static bool ReadEncodedBoolean(BinaryReader reader, ref ushort key)
		{
			ushort value = ReadEncodedWord(reader, ref key);
			return !(value == 0);
		}

		private static void WriteEncodedBoolean(BinaryWriter writer, bool value, ref ushort key)
		{
			WriteEncodedWord(writer, value ? (ushort)1 : (ushort)0, ref key);
		}

		private static ushort ShiftAndEncode(ushort value, int leftShift, ushort key)
		{
			uint uiValue = value;
			// Rotates the 16-bit value left by leftShift bits (a right rotate by 16 - leftShift),
			// then XORs with key. Reading uses rotate 11 to undo a write rotate of 5, and 9 to
			// undo 7, since 5 + 11 = 7 + 9 = 16. The XOR comes after the rotate here and before it
			// in EncodeAndShift, so each function inverts the other.
			uiValue = ((uiValue << leftShift) | (uiValue >> (16 - leftShift))) & 0xffff;
			uiValue ^= key;
			return (ushort)uiValue;
		}

		private static ushort EncodeAndShift(ushort value, int leftShift, ushort key)
		{
			uint uiValue = value;
			// XOR with the key first, then rotate left. A write that rotates by n is undone by a
			// read that rotates by 16 - n with the same key.
			uiValue ^= key;
			uiValue = ((uiValue << leftShift) | (uiValue >> (16 - leftShift))) & 0xffff;
			return (ushort)uiValue;
		}

		private static string ReplaceOldVariables(string oldString, bool allowNumbers)
		{
			if (allowNumbers)
			{
				// In number mode %e becomes the error number before the general %e rule runs, so
				// the sfx-folder mapping never applies to it.
				oldString = oldString.Replace("%e", "<ErrorNumber>");
				oldString = oldString.Replace("%n", "<DiskNumber>");
			}
			oldString = oldString.Replace("%f", "<DestinationFile>");
			oldString = oldString.Replace("%d", "<DestinationFolder>");
			oldString = oldString.Replace("%p", "<ProgramFilesFolder>");
			oldString = oldString.Replace("%r", "<RandomFolder>");
			oldString = oldString.Replace("%e", "<SfxFolder>");
			oldString = oldString.Replace("%v", "<SystemDrive>");
			oldString = oldString.Replace("%s", "<SystemFolder>");
			oldString = oldString.Replace("%t", "<TempFolder>");
			oldString = oldString.Replace("%w", "<WindowsFolder>");

			return oldString;
		}

		private static string ReplaceNewVariables(string oldString)
		{
			oldString = oldString.Replace("<ErrorNumber>", "%e");
			oldString = oldString.Replace("<DiskNumber>", "%n");
			oldString = oldString.Replace("<DestinationFile>", "%f");
			oldString = oldString.Replace("<DestinationFolder>", "%d");
			oldString = oldString.Replace("<ProgramFilesFolder>", "%p");
			oldString = oldString.Replace("<RandomFolder>", "%r");
			// Both <ErrorNumber> and <SfxFolder> map back to %e, so the reverse mapping works in
			// every string.
			oldString = oldString.Replace("<SfxFolder>", "%e");
			oldString = oldString.Replace("<SystemDrive>", "%v");
			oldString = oldString.Replace("<SystemFolder>", "%s");
			oldString = oldString.Replace("<TempFolder>", "%t");
			oldString = oldString.Replace("<WindowsFolder>", "%w");

			return oldString;
		}
	}
}
