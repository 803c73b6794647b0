using System;

namespace Melmeto.Compression.Zip.Sfx
{
	/// <summary>The buttons of the self-extractor dialogs, in the order of their captions.</summary>
	public enum Buttons
	{
		Ok = 0,
		Cancel,
		Abort,
		Skip,
		AlwaysSkip,
		Yes,
		No,
		All,
		None,
		Continue,
		I_DoNotAgree,
		Agree,
		Refuse
	}

	/// <summary>The messages of the self-extractor, in the order of their default texts.</summary>
	public enum DialogMessages
	{
		Success = 0,
		Error,
		ErrorCreatingFolder,
		Introduction,
		License,
		DestinationFolder,
		Password,
		InsertLastDisk,
		InsertDisk,
		AbortUnzip,
		CreateFolder,
		Overwrite,
		Progress
	}

	/// <summary>The other strings of the self-extractor, in the order of their default texts.</summary>
	public enum DialogStrings
	{
		ProgressBar = 0,
		Title,
		CurrentFolder
	}

	/// <summary>What the self-extractor does with a file that already exists.</summary>
	public enum ExistingFileBehavior
	{
		Prompt = 0,
		Skip,
		Overwrite
	}
}
