/*
 * A FileSystemEvents that never reports anything: every Wants property returns false, and every
 * raise and sub-operation method does nothing, so sessions built on it skip all event work.
 */
namespace Melmeto.Compression.FileSystem
{
	/// <summary>
	/// Represents an immutable FileSystemEvents with no events.
	/// </summary>
	internal class EmptyFileSystemEvents : FileSystemEvents
	{
		public EmptyFileSystemEvents() : base()
		{
		}

		#region Overridden methods

		public override FileSystemEventsSession CreateSession( object sender, object userData )
		{
			// No event ever hands user data to a handler here, so any non-null user data is
			// rejected as an internal failure.
			if( userData != null )
				throw new FileSystemInternalException( "An EmptyFileSystemEvents cannot be matched with user data." );

			// The two-argument session constructor leaves the progression counters and
			// event-argument objects null. The session reaches those fields only behind Wants
			// checks, and all of them are false here.
			return new FileSystemEventsSession( this, sender );
		}

    public override void BeginSubOperation()
    {
    }

    public override void EndSubOperation()
    {
    }

		protected internal override bool WantsScanningFolder
		{
			get{ return false; }
		}

    protected internal override bool WantsItemProgression
		{
			get{ return false; }
		}

    protected internal override bool WantsByteProgression
		{
			get{ return false; }
		}

    protected internal override bool WantsItemException
		{
			get{ return false; }
		}

    protected internal override void OnByteProgression( object sender, ByteProgressionEventArgs e )
		{
		}

    protected internal override void OnItemProgression( object sender, ItemProgressionEventArgs e )
		{
		}

    protected internal override void OnScanningFolder( object sender, ScanningFolderEventArgs e )
		{
		}

    protected internal override void OnItemException( object sender, ItemExceptionEventArgs e )
		{
		}

		#endregion
	}
}
