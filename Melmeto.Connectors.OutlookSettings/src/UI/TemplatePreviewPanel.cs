/*
 * Shows a policy's signature template as a rendered preview above a bottom command bar, whose
 * label shows the template's category and name as two links. Configuration is read through Owner
 * on each access, and setting Owner moves the three template property-change subscriptions from
 * the old template to the new one. Owner must be set before Initialize, because Initialize builds
 * the child controls and the action list, which reads Owner's capability icons. Name or category
 * changes rewrite the label and a Modified change re-renders the preview. The gallery dialogs work
 * on a cloned Policy and copy its settings back only on OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.ManagementConsole;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.OutlookSettings.Resources;
using Action = Melmeto.Console.Elements.Action;
using ActionSeparator = Melmeto.Console.Elements.ActionSeparator;
using View = Melmeto.ManagementConsole.View;

namespace Melmeto.Connectors.OutlookSettings.UI
{
	public partial class TemplatePreviewPanel : UserControl,  IMelmetoConsolePanel<Policy>
	{
		/// <summary>
		/// Null until Initialize calls AddActions.
		/// </summary>
		private ConsoleActionList actions;
		private readonly Dictionary<string, Control> _propertyControlMap = new Dictionary<string, Control>();
		private Policy _policy;
		/// <summary>
		/// Counts clicks on the preview toward the next pulse of the Edit button.
		/// </summary>
		private int singleMouseClickCount;

		public TemplatePreviewPanel()
		{
		}

		#region IMelmetoConsolePanel Members

		public ConsoleActionList Actions
		{
			get { return actions; }
		}

		public string TabCaption
		{
			get { return "Template"; }
		}

		public Icon Icon
		{
			get { return Icons.Library; }
		}

		/// <summary>
		/// The as-cast yields null when the owner's configuration is of another type.
		/// </summary>
		private ConfigurationBase1 Configuration
		{
			get { return PanelOwner as ConfigurationBase1; }
		}
		public PPEObject PanelOwner
		{
			get { return Owner.Configuration; }
		}

		public string WizardTitle
		{
			get { return string.Empty; }
		}

		public string WizardDescription
		{
			get { return string.Empty; }
		}

		public void Initialize()
		{
			InitializeComponent();
			templateNameLabel.MarkupLinkClick += templateNameLabel_MarkupLinkClick;
			AddActions();
		}

		/// <summary>
		/// The hint is ignored, and reassigning Template always re-renders the preview, even for
		/// the same template.
		/// </summary>
		public void UIFromConfiguration(UpdateHint hint)
		{
			SetLinkText();
			previewControl.Template = Configuration.Template;
		}

		/// <summary>
		/// The panel edits nothing itself, because the dialogs copy their settings into
		/// Configuration directly.
		/// </summary>
		public void ConfigurationFromUI()
		{
		}

		public void LoadUI()
		{
			buttonEdit.Image = IconLibrary.ToSmallBitmap(Owner.Capability.Settings.Resources.EditPolicyIcon);
			buttonGallery.Image = IconLibrary.ToSmallBitmap(Owner.Capability.Settings.Resources.DesignPolicyIcon);
		}

		/// <summary>
		/// Detaching must happen before _policy is replaced, because Configuration is derived from
		/// the current Owner. Dispose sets Owner to null so that this detach path runs.
		/// </summary>
		public Policy Owner
		{
			get { return _policy; }
			set 
			{
				if (_policy != null && Configuration != null && Configuration.Template != null)
				{
					Configuration.Template.Properties["Gallery.Template.Name"].PPEPropertyChanged -= TemplateName_PPEPropertyChanged;
					Configuration.Template.Properties["Gallery.Template.Category"].PPEPropertyChanged -=TemplateCategory_PPEPropertyChanged;
					Configuration.Template.Properties["Gallery.Template.Modified"].PPEPropertyChanged -= Template_PPEPropertyChanged;
				}

				_policy = value; 

				if (_policy != null)
				{
					Configuration.Template.Properties["Gallery.Template.Name"].PPEPropertyChanged += TemplateName_PPEPropertyChanged;
					Configuration.Template.Properties["Gallery.Template.Category"].PPEPropertyChanged +=TemplateCategory_PPEPropertyChanged;
					Configuration.Template.Properties["Gallery.Template.Modified"].PPEPropertyChanged += Template_PPEPropertyChanged;
				}
				
			}
		}

		public Dictionary<string, Control> PropertyControlMap
		{
			get { return _propertyControlMap; }
		}

		#endregion

		#region Event Handlers

		private void TemplateName_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
		{
			SetLinkText();
		}

		private void TemplateCategory_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
		{
			SetLinkText();
		}

		/// <summary>
		/// Owner can be assigned before Initialize creates the controls, so previewControl may
		/// still be null here.
		/// </summary>
		private void Template_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
		{
			if (previewControl != null) previewControl.Template = Configuration.Template;
		}

		/// <summary>
		/// The link names match the Name attributes written by SetLinkText. Clicking Category opens
		/// the selection dialog in category view. Nothing happens unless an ancestor sheet supplies
		/// a View.
		/// </summary>
		private void templateNameLabel_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
		{
			View rootView = FindRootView();
			if (rootView != null)
			{
				if (e.Name == "Category")
					ChangeGalleryItem(true);
				else if (e.Name == "Template")
					ChangeGalleryItem(false);
			}
		}

		private void buttonEdit_Click(object sender, EventArgs e)
		{
			TemplateLibraryHelper.Edit(Configuration.Template, this);
		}

		/// <summary>
		/// The dialog edits a clone of Owner, so cancelling leaves this policy untouched. On OK the
		/// clone's settings are copied into Configuration and the panel reloads.
		/// </summary>
		private void buttonGallery_Click(object sender, EventArgs e)
		{
			using (new WaitCursor())
			{
				using (MelmetoConsoleForm<Policy> form = new MelmetoConsoleForm<Policy>())
				{
					// Need to clone the owning policy clone otherwise this policy will get changed when it shouldn't until they
					// click ok. Other settings will not be available to the engines either - which would happen as the policy
					// processor loads the policy manifest externally.

					((ConfigurationBase1) Configuration).Clone();

					Policy p = Owner.Clone() as Policy;

					form.Owner = p;
					MelmetoConsolePanelHost<Policy> ecph = new MelmetoConsolePanelHost<Policy>(new TemplateSelectionPanel());
					form.PagePanel = ecph;
					form.Width = 650;
					form.Height = 550;

					// Show the form
					if (form.ShowDialog(FindForm()) == DialogResult.OK)
					{
						((ConfigurationBase1) p.Configuration).CopyPropsTo(Configuration);
						UIFromConfiguration(UpdateHint.Load);
					}
				}
			}
		}

		/// <summary>
		/// Double clicks are emulated by counting: the first click sets the count to 1, and the
		/// second raises it to 2, pulses Edit three times and resets it to 0. Clicks are ignored
		/// while Edit is hidden.
		/// </summary>
		private void previewControl_Click(object sender, EventArgs e)
		{
			if (!buttonEdit.Visible)
				return; 

			//This code is needed because double click doesn't work for this control!
			singleMouseClickCount++;
			if (singleMouseClickCount > 1)
			{
				buttonEdit.Pulse(3);
				singleMouseClickCount = 0;
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// The action-pane entries reuse the button handlers, so they behave exactly like the bar
		/// buttons.
		/// </summary>
		private void AddActions()
		{
			actions = new ConsoleActionList();

			actions.Add(new ActionSeparator(ConsoleActionType.ActionPane));
			actions.Add(new Action("Edit",
				 "Edit the selected template.",
				 Owner.Capability.Settings.Resources.EditPolicyIcon,
				 ConsoleActionType.ActionPane,
				 buttonEdit_Click));
			actions.Add(new Action("Template Library",
				 "Select another template.",
				 Owner.Capability.Settings.Resources.DesignPolicyIcon,
				 ConsoleActionType.ActionPane,
				 buttonGallery_Click));
		}

		/// <summary>
		/// Walks up the parent chain from the immediate parent. The first ISheet with a non-null
		/// View wins, and the result is null if no ancestor has one.
		/// </summary>
		private View FindRootView()
		{
			View view = null;
			for (Control control = Parent; control != null; control = control.Parent)
			{
				ISheet sheet = control as ISheet;
				if (sheet != null && sheet.View != null)
				{
					view = sheet.View;
					break;
				}
			}
			return view;
		}

		/// <summary>
		/// Property-change events may arrive before Initialize has created the label, hence the
		/// null check. RecalcLayout is called because the label's width changes with its text.
		/// </summary>
		private void SetLinkText()
		{
			if (templateNameLabel != null)
			{
				templateNameLabel.Text = string.Format("<a Name='Category'>{0}</a> : <a Name='Template'>{1}</a>",
				                                       ((ConfigurationBase1) Configuration).Template.Category,
				                                       ((ConfigurationBase1) Configuration).Template.Name);
				commandBar.RecalcLayout();
			}
		}

		/// <summary>
		/// Works like the Gallery button, but it opens in category or template view. MinimumSize
		/// pins the dialog to at least its initial 650x550 size.
		/// </summary>
		private void ChangeGalleryItem(bool categoryView)
		{
			using (new WaitCursor())
			{
				using (MelmetoConsoleForm<Policy> form = new MelmetoConsoleForm<Policy>())
				{
					// Need to clone the owning policy clone otherwise this policy will get changed when it shouldn't until they
					// click ok. Other settings will not be available to the engines either - which would happen as the policy
					// processor loads the policy manifest externally.
					Policy p = Owner.Clone() as Policy;

					form.Owner = p;
					MelmetoConsolePanelHost<Policy> ecph =
						 new MelmetoConsolePanelHost<Policy>(new TemplateSelectionPanel() {DefaultToCategoryView = categoryView});

					form.PagePanel = ecph;
					form.Width = 650;
					form.Height = 550;
					form.MinimumSize = new Size(form.Width, form.Height);

					// Show the form
					if (form.ShowDialog(FindForm()) == DialogResult.OK)
					{
					    ((ConfigurationBase1) p.Configuration).CopyPropsTo(Configuration);
						UIFromConfiguration(UpdateHint.Load);
					}
				}
			}
		}

		#endregion
	}
}
