/*
 * Holds connector configuration as named PPEObject properties: an enabled flag, an admin contact,
 * a remote deployment folder and a backup count. DefineProperties registers each entry with a
 * default and a validator, and the typed accessors at the end read and write the same entries by
 * key. The folder's default comes from the local machine registry. Its validator checks that the
 * folder exists and accepts a new file. RemoteDeploymentFileName joins the machine name with a
 * declaration version that is loaded once per process.
 */
using System;
using System.IO;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine
{
	public class ConfigurationSettings : PPEObject
	{
		#region Private Static Fields

		/// <summary>
		/// Serializes the first load of s_DeclarationVersion, so concurrent first callers create
		/// the declaration only once.
		/// </summary>
		private static readonly object s_Padlock = new object();

		private static int? s_DeclarationVersion;

		#endregion

		public struct PropertyNames
		{
			public static string Enabled = "Connector.ConfigurationSettings.Enabled";
			public static string AdminContact = "Connector.ConfigurationSettings.AdminContact";
			public static string RemoteDeploymentFolder = "Connector.ConfigurationSettings.RemoteDeploymentFolder";
			public static string MaxBackups = "Connector.ConfigurationSettings.MaxBackups";
		}

		protected override void DefineProperties()
		{
			DefineProperty(PropertyNames.Enabled, typeof(bool), true,
				new Validator(ValidateEnabled));
			DefineProperty(PropertyNames.AdminContact, typeof(AdminContact), new AdminContact());
			// The default is read from the registry each time properties are defined; an
			// unreadable key yields an empty folder, which validates as Warn.
			DefineProperty(PropertyNames.RemoteDeploymentFolder, typeof(string), GetRemoteDeploymentFolder(),
				new Validator(ValidateRemoteDeploymentFolder));
			DefineProperty(PropertyNames.MaxBackups, typeof(int), 10,
				new Validator(ValidateMaxBackups));
		}

		#region Public Methods

		/// <summary>
		/// True only when a folder is configured and a probe file can be created in it; an empty
		/// folder skips the probe.
		/// </summary>
		public bool CanRemoteDeploy()
		{
			bool fCanUse = false;
			if (!string.IsNullOrEmpty(this.RemoteDeploymentFolder))
			{
				if (CanWriteToFolder(this.RemoteDeploymentFolder))
				{
					fCanUse = true;
				}
			}
			return fCanUse;
		}

		private static bool CanWriteToFolder(string folderPath)
		{
			bool fCanWrite = false;

			// The GUID's N format gives a 32-character hex name, and CreateNew fails rather than
			// overwrite an existing file.
			string fileName = Guid.NewGuid().ToString("N");
			string tempFile = Path.Combine(folderPath, fileName);

			try
			{
				using (FileStream fileStream = new FileStream(tempFile, FileMode.CreateNew, FileAccess.Write))
				{}

				// A probe that was created but can't be deleted still counts as writable; the
				// leftover file is ignored.
				try
				{
					File.Delete(tempFile);
				}
				catch (UnauthorizedAccessException)
				{}
				catch (IOException)
				{ }

				fCanWrite = true;
			}
			catch (NotSupportedException)
			{ }
			catch (System.Security.SecurityException)
			{ }
			catch (DirectoryNotFoundException)
			{ }
			catch (UnauthorizedAccessException)
			{ }
			catch (IOException)
			{ }

			return fCanWrite;
		}
		#endregion

		public string RemoteDeploymentFileName
		{
			get
			{
				string machineName;
				try
				{
				machineName = Environment.MachineName;
				}
				catch (InvalidOperationException)
				{
					machineName = "UNKNOWN";
				}
				// For machine name PC01 and declaration version 3 this yields PC01_3.MD2.
				return string.Format("{0}_{1}.MD2", machineName, GetDeclarationVersion());
			}
		}

		#region Private Static Methods

		private static int GetDeclarationVersion()
		{
			lock (s_Padlock)
			{
				if (!s_DeclarationVersion.HasValue)
				{
					MelmetoDeclaration declaration = MelmetoDeclaration.Create();

					s_DeclarationVersion = declaration.Version;
				}

				return s_DeclarationVersion.Value;
			}
		}

		#endregion

		#region Private Validators

		private ValidationResult ValidateEnabled(PPEProperty property)
		{
			if (this.Enabled)
				return property.CreateValidationResult(Validity.Valid);
			else
				return property.CreateValidationResult(Validity.Warn);
		}

		private ValidationResult ValidateMaxBackups(PPEProperty property)
		{
			// Range is 0 to 99 inclusive: 10 is Valid, while 100 and -1 are Invalid.
			if (this.MaxBackups < 100 && this.MaxBackups >= 0)
				return property.CreateValidationResult(Validity.Valid);
			else
				return property.CreateValidationResult(Validity.Invalid);
		}

		private ValidationResult ValidateRemoteDeploymentFolder(PPEProperty property)
		{
			// Empty gives Warn and a missing folder gives Invalid; an existing one is Valid or
			// Warn depending on whether CanRemoteDeploy can write a probe file there.
			string deploymentFolder = (string)property.Value;

			try
			{
				if (string.IsNullOrEmpty(deploymentFolder))
				{
					return property.CreateValidationResult(Validity.Warn);
				}
				else if (Directory.Exists(deploymentFolder))
				{
					if (this.CanRemoteDeploy())
					{
						return property.CreateValidationResult(Validity.Valid);
					}
					else
					{
						return property.CreateValidationResult(Validity.Warn, "Unable to write to the configured folder.  Please check the folder's permissions");
					}
				}
				else
				{
					return property.CreateValidationResult(Validity.Invalid);
				}
			}
			catch (ArgumentException)
			{
				return property.CreateValidationResult(Validity.Invalid);
			}
		}
		#endregion

		private static string GetRemoteDeploymentFolder()
		{
			string deploymentFolder = string.Empty;
			try
			{
				// A null key or a missing value both leave the empty-string result; registry
				// access errors are swallowed the same way.
				using (Microsoft.Win32.RegistryKey key = Information.ReadOnlyLocalMachineRegistryCommon)
				{
					if (key != null)
					{
						deploymentFolder = (string)key.GetValue("RemoteDeploymentFolder", string.Empty);
					}
				}
			}
			catch (IOException)
			{ }
			catch (UnauthorizedAccessException)
			{ }
			catch (System.Security.SecurityException)
			{ }

			return deploymentFolder;
		}

		#region Public Properties

		public AdminContact AdminContact
		{
			get { return this.Properties[PropertyNames.AdminContact].Value as AdminContact; }
			set { this.Properties[PropertyNames.AdminContact].Value = value; }
		}
		
		public int MaxBackups
		{
			get { return (int)this.Properties[PropertyNames.MaxBackups].Value; }
			set { this.Properties[PropertyNames.MaxBackups].Value = value; }
		}

		public bool Enabled
		{
			get { return (bool)this.Properties[PropertyNames.Enabled].Value; }
			set { this.Properties[PropertyNames.Enabled].Value = value; }
		}

		public string RemoteDeploymentFolder
		{
			get { return (string)this.Properties[PropertyNames.RemoteDeploymentFolder].Value; }
			set { this.Properties[PropertyNames.RemoteDeploymentFolder].Value = value; }
		}

		#endregion
	}
}
