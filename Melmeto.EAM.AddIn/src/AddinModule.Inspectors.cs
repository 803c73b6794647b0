using System;
using Melmeto.IdentityManager.Core;

namespace Melmeto.EAM.AddIn
{
	public delegate void InlineResponseStartedHandler(object sender, EventArgs e);

	public delegate void InlineResponseClosedHandler(object sender, EventArgs e);

	public sealed partial class AddinModule
	{
		/// <summary>
		/// Has Outlook report each new inspector, so mail inspectors are known (KnownMailInspectors) when they close.
		/// </summary>
		private void HookNewInspector()
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn", "Hooking the NewInspector event");
			OutlookApp.Inspectors.NewInspector += InspectorsNewInspector;
		}
	}
}
