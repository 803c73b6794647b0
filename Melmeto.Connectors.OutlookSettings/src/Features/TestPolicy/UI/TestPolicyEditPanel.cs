using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI.DotNetBar.Editors.DateTimeAdv;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Actions;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI
{
	/// <summary>
	/// A <see cref="PagePanel" /> for hooking editing the TestPolicy feature.
	/// </summary>
	public partial class TestPolicyEditPanel : PagePanel<PolicyProcessingEngine.Feature.Feature>
	{
		private Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Actions.TestPolicyAction runPolicyTesterAction;

		/// <summary>
		/// Initializes a new instance of the <see cref="TestPolicyEditPanel" /> class.
		/// </summary>
		public TestPolicyEditPanel()
		{
		}
		private void InitActions()
		{
			
			Actions.Add(new ActionSeparator(ConsoleActionType.Other));
			Actions.Add(new ResetTestPolicyAction(Owner));

			// The test action is kept in a field rather than added to Actions, so it runs only
			// from the Run Test button.
			runPolicyTesterAction = new TestPolicyAction(Owner, Owner.Configuration.Input);

		}
		private TestOutlookUser TypedPanelOwner
		{
			get { return Owner.Configuration.Input.Instance as TestOutlookUser; }
		}
		/// <summary>
		/// Initializes the TabCaption for a Tab representing a PagePanel of this
		/// type in the Console.
		/// </summary>
		public override string TabCaption
		{
			get { return Strings.captionTestPolicyTestTab; }
		}
		/// <summary>
		/// Initializes the Icon for a Tab representing a PagePanel of this
		/// type in the Console.
		/// </summary>
		public override Icon Icon
		{
			get { return Icons.PolicyTester; }
		}
		/// <summary>
		/// Initializes the <see cref="TestPolicyEditPanel" />.
		/// </summary>
		public override void Initialize()
		{
			// Components are created here rather than in the constructor, so no control may be
			// touched before Initialize runs.
			InitializeComponent();
			InitActions();
			PropertyControlMap[TestOutlookUser.PropertyNames.OutlookUser] = drOutlookUser;

			// The event is wired after the filter is set, so setting it cannot raise a status
			// change before the handler is attached.
			drOutlookUser.DirectoryEntryResolution.Filter = StandardQueries.SignatureManagerUser;
			drOutlookUser.DirectoryEntryResolution.ResolutionStatusChange += drOutlookUser_ResolutionStatusChange;
			PropertyControlMap[TestOutlookUser.PropertyNames.MessageDate] = dtTestDate;
			DateTimeFormatInfo culture = DateTimeInput.GetActiveCulture().DateTimeFormat;
			// Replaces the designer's fixed day-first format with the active culture's short date
			// and long time, such as "M/d/yyyy h:mm:ss tt".
			dtTestDate.CustomFormat = string.Format("{0} {1}", culture.ShortDatePattern, culture.LongTimePattern);
			btnRunTest.Image = IconLibrary.ToMediumBitmap(Icons.User);
		}
		/// <summary>
		/// Loads the UI controls with the data from the Console ResultsToConfigure.
		/// </summary>
		/// <param name="hint">Information on the change to the Feature.</param>
		public override void UIFromConfiguration(UpdateHint hint)
		{
			drOutlookUser.DirectoryEntryResolution.SelectedItem = TypedPanelOwner.DirectoryEntry;
			dtTestDate.Value = TypedPanelOwner.OperationDate;
		}
		private void drOutlookUser_ResolutionStatusChange(object sender, EventArgs args)
		{
			// Only a resolved or valid entry is kept; any other status clears the user, so a
			// half-typed name is never tested.
			switch (drOutlookUser.DirectoryEntryResolution.ResolutionStatus)
			{
				case ResolutionStatus.Resolved:
				TypedPanelOwner.DirectoryEntry = drOutlookUser.DirectoryEntryResolution.SelectedItem;
				break;
				default:
				TypedPanelOwner.DirectoryEntry = null;
				break;
			}
		}
		private void dtTestDate_ValueChanged(object sender, EventArgs e)
		{
			// Writes straight through to the input, so the test always uses the date currently
			// shown.
			TypedPanelOwner.OperationDate = dtTestDate.Value;
		}

		private void btnRunTest_Click(object sender, EventArgs e)
		{
			runPolicyTesterAction.Fire();
		}
	}
}
