using System;

namespace Melmeto.Compression
{
	/// <summary>The handler of the Changed event of <see cref="INotifyChanges"/>.</summary>
	public delegate void ChangedEventHandler( object sender, EventArgs e );

	/// <summary>An object that tells when it changed.</summary>
	public interface INotifyChanges
	{
		event ChangedEventHandler Changed;
	}
}
