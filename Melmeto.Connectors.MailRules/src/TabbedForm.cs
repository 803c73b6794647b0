/*
 * A generic dialog that shows one tab per PagePanel inside a TabbedContentDetail and validates
 * every panel's owning object when OK is pressed. The m_Panels BindingList drives the tabs. Its
 * ListChanged events are mirrored into m_Detail by adding, removing or moving tab panels. The
 * handler is attached in the constructor and detached during Dispose. On OK, errors are reported
 * first and keep the dialog open. Warnings are reported only when there are no errors, and keep it
 * open only if the user picks Cancel. Panels scrape their UI only when neither case stops the
 * close. Closing with DialogResult Cancel while any panel is modified asks for confirmation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Melmeto.Common.Extensions;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules
{
	public class TabbedForm<T> : MelmetoForm where T : PPEObject
	{
		/// <summary>
		/// Exposed through Panels, so callers edit this list directly and the tabs follow through
		/// panels_ListChanged.
		/// </summary>
		BindingList<PagePanel<T>> m_Panels;

		/// <summary>
		/// Each panel's PanelOwner is validated into a fresh dictionary keyed by property.
		/// Dictionary.Add throws if the same panel instance appears twice in m_Panels.
		/// </summary>
		private IDictionary<PagePanel<T>, Dictionary<PPEProperty, ValidationResult>> ValidateForm()
		{
			IDictionary<PagePanel<T>, Dictionary<PPEProperty, ValidationResult>> results = new Dictionary<PagePanel<T>, Dictionary<PPEProperty, ValidationResult>>();

			foreach (PagePanel<T> panel in m_Panels)
			{
				PPEObject owner = panel.PanelOwner;
				Dictionary<PPEProperty, ValidationResult> ownerResults = new Dictionary<PPEProperty, ValidationResult>();
				owner.StrongValidate(ownerResults, false);
				results.Add(panel, ownerResults);
			}

			return results;
		}

		private enum ValidationFailureType
		{
			None,
			Warning,
			Error
		}

		/// <summary>
		/// Errors take precedence. Warnings are shown only when no error dialog appeared, and
		/// Warning is returned only if the user cancelled that dialog.
		/// </summary>
		private ValidationFailureType ShowIssues(IDictionary<PagePanel<T>, Dictionary<PPEProperty, ValidationResult>> validationResults)
		{
			ValidationFailureType failureType = ValidationFailureType.None;

			if (ShowErrors(validationResults))
			{
				failureType = ValidationFailureType.Error;
			}
			else if (ShowWarnings(validationResults))
			{
				failureType = ValidationFailureType.Warning;
			}

			return failureType;
		}

		private bool ShowErrors(IDictionary<PagePanel<T>, Dictionary<PPEProperty, ValidationResult>> validationResults)
		{
			bool failedValidation = false;

			IEnumerable<ValidationEntry> results = GetValidationEntries(validationResults, Validity.Invalid);

			IEnumerable<string> errors = results.Select(entry => entry.Result.Description);

			string errorString = errors.Join(Environment.NewLine + Environment.NewLine);

			if (!String.IsNullOrEmpty(errorString))
			{
				failedValidation = true;
				string message = "You have entered some invalid values:\r\n\r\n" + errorString;

				// The dialog is parented on the first panel. First() cannot fail here, because an
				// empty panel list yields no entries and so never reaches this line.
				PagePanelHelper.ShowMessage<T>(m_Panels.First(), message, String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			return failedValidation;
		}

		private bool ShowWarnings(IDictionary<PagePanel<T>, Dictionary<PPEProperty, ValidationResult>> validationResults)
		{
			bool cancelValidation = false;

			IEnumerable<ValidationEntry> results = GetValidationEntries(validationResults, Validity.Warn);

			IEnumerable<string> warnings = results.Select(entry => entry.Result.Description);

			string warningString = warnings.Join(Environment.NewLine + Environment.NewLine);

			if (!String.IsNullOrEmpty(warningString))
			{
				cancelValidation = true;
				string header = "The following warnings have been generated:\r\n\r\n";
				string footer = "\r\nClick OK to continue or Cancel to edit your changes";

				string message = header + warningString + footer;

				// Clicking OK returns false, so ShowIssues reports None and btnOK_Click proceeds
				// to scrape the panels despite the warnings.
				cancelValidation = PagePanelHelper.ShowMessage<T>(m_Panels.First(), message, String.Empty, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel;
			}

			return cancelValidation;
		}

		/// <summary>
		/// Switches to the tab holding the entry's owner. It then focuses the control mapped to the
		/// property's name. A null property, or one with no mapped control, only switches the tab.
		/// </summary>
		private void ActivateValidationTab(ValidationEntry entry)
		{
			var panel = entry.Panel;

			m_Detail.ShowTab(panel.PanelOwner);

			var property = entry.Property;
			if (property != null && panel.PropertyControlMap.ContainsKey(property.Name))
			{
				panel.PropertyControlMap[property.Name].Focus();
			}
		}

		private class ValidationEntry
		{
			public PagePanel<T> Panel { get; private set; }

			public PPEProperty Property { get; private set; }

			public ValidationResult Result { get; private set; }

			public ValidationEntry(PagePanel<T> panel, PPEProperty property, ValidationResult result)
			{
				Panel = panel;
				Property = property;
				Result = result;
			}
		}

		/// <summary>
		/// Lazily flattens the nested results into entries of the requested validity, in dictionary
		/// enumeration order. btnOK_Click's First() therefore picks the first match in that order.
		/// </summary>
		private static IEnumerable<ValidationEntry> GetValidationEntries(IDictionary<PagePanel<T>, Dictionary<PPEProperty, ValidationResult>> validationResults, Validity validationType)
		{
			foreach (PagePanel<T> owner in validationResults.Keys)
			{
				var ownerResults = validationResults[owner];

				foreach (var ownerResult in ownerResults.Keys.Where(ownerResult => ownerResults[ownerResult].Validity == validationType).Select(ownerResult => new ValidationEntry(owner, ownerResult, ownerResults[ownerResult])))
				{
					yield return ownerResult;
				}
			}
		}

		/// <summary>
		/// btnOK carries DialogResult.OK from the designer, so the form closes after this handler
		/// unless DialogResult is reset to None.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			var validationResults = ValidateForm();

			var failureType = ShowIssues(validationResults);
			switch (failureType)
			{
				case ValidationFailureType.None:
					{
						foreach (var panel in m_Panels)
						{
							panel.ScrapeUI();
						}
						break;
					}

				case ValidationFailureType.Error:
					{
						// Resetting DialogResult keeps the dialog open so the user can correct the
						// first invalid value.
						DialogResult = DialogResult.None;

						var entry = GetValidationEntries(validationResults, Validity.Invalid).First();
						ActivateValidationTab(entry);
						break;
					}

				case ValidationFailureType.Warning:
					{
						DialogResult = DialogResult.None;

						var entry = GetValidationEntries(validationResults, Validity.Warn).First();
						ActivateValidationTab(entry);
						break;
					}
			}
		}

		/// <summary>
		/// Assumes tab positions in m_Detail match list indices. For ItemDeleted, BindingList
		/// reports the removed position in NewIndex.
		/// </summary>
		private void panels_ListChanged(object sender, ListChangedEventArgs e)
		{
			var panels = (IList<PagePanel<T>>)sender;

			switch (e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					{
						m_Detail.AddPanel(panels[e.NewIndex]);
						break;
					}

				case ListChangedType.ItemDeleted:
					{
						var panel = m_Detail.GetTabPanel(e.NewIndex);
						m_Detail.RemovePanel(panel);
						break;
					}

				case ListChangedType.ItemMoved:
					{
						// A move is replayed as removing the tab at the old position and
						// reinserting the same panel at the new one.
						var panel = m_Detail.GetTabPanel(e.OldIndex);
						m_Detail.RemovePanel(panel);
						m_Detail.AddPanel(panel, e.NewIndex);
						break;
					}

				case ListChangedType.Reset:
					{
						// ToArray snapshots the tabs, so removing them does not alter the
						// collection being enumerated. Reset removes every tab and re-adds none.
						foreach (TabItem tabItem in m_Detail.Tabs.Tabs.ToArray<TabItem>())
						{
							var panel = m_Detail.GetTabItemPanel(tabItem);
							m_Detail.RemovePanel(panel);
						}
						break;
					}
			}
		}

		TabbedContentDetail<T> m_Detail;

		private bool ConfirmCancel()
		{
			// Returns true only for Yes, meaning the user agrees to discard changes.
			return MessageBox.Show(this, Strings.messageConfirmCancel, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		private void DisposeForm(bool disposing)
		{
			HookPanels(m_Panels, false);
		}

		private void HookPanels(IBindingList panels, bool hookEvents)
		{
			if (hookEvents)
			{
				panels.ListChanged += panels_ListChanged;
			}
			else
			{
				panels.ListChanged -= panels_ListChanged;
			}
		}

		private bool IsModified()
		{
			foreach (var panel in m_Panels)
			{
				if (panel.Modified)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Both the Cancel button and the window's close box leave DialogResult as Cancel. When a
		/// panel is modified, answering No cancels the close.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);

			if (DialogResult == DialogResult.Cancel && IsModified())
			{
				e.Cancel = !ConfirmCancel();
			}
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			if (m_Panels.Count > 0)
			{
				m_Detail.SelectTab(0);
			}
		}

		public TabbedForm()
		{
			m_Panels = new BindingList<PagePanel<T>>();
			// m_Detail is created before InitializeComponent. The ListChanged hook is attached
			// only after the list exists, so no panel events can arrive before m_Detail is ready.
			m_Detail = new TabbedContentDetail<T>(this);

			InitializeComponent();

			HookPanels(m_Panels, true);
		}

		/// <summary>
		/// Forwards to m_Detail, which holds the owning object.
		/// </summary>
		public T FormOwner
		{
			get
			{
				return m_Detail.Owner;
			}

			set
			{
				m_Detail.Owner = value;
			}
		}

		/// <summary>
		/// Returns the live BindingList rather than a copy, so Add, Remove and Clear on it update
		/// the tabs.
		/// </summary>
		public IList<PagePanel<T>> Panels { get { return m_Panels; } }

		#region Dispose

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The ListChanged handler is detached before the components and the base form are
			// disposed.
			DisposeForm(disposing);

			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion Dispose

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel pnlButtons;
		private ButtonX btnCancel;
		private ButtonX btnOK;
		private System.Windows.Forms.Panel pnlDetail;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.btnOK = new ButtonX();
			this.btnCancel = new ButtonX();
			this.pnlDetail = new System.Windows.Forms.Panel();
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlButtons
			// 
			this.pnlButtons.Controls.Add(this.btnOK);
			this.pnlButtons.Controls.Add(this.btnCancel);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Location = new System.Drawing.Point(0, 411);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(524, 37);
			this.pnlButtons.TabIndex = 2;
			// 
			// btnOK
			// 
			this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.ColorTable = eButtonColor.OrangeWithBackground;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(356, 7);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.ColorTable = eButtonColor.OrangeWithBackground;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(437, 7);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// pnlDetail
			// 
			this.pnlDetail.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlDetail.Location = new System.Drawing.Point(0, 0);
			this.pnlDetail.Name = "pnlDetail";
			this.pnlDetail.Size = new System.Drawing.Size(524, 411);
			this.pnlDetail.TabIndex = 3;
			// 
			// TabbedForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(524, 448);
			this.Controls.Add(this.pnlDetail);
			this.Controls.Add(this.pnlButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TabbedForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "TabbedForm";
			this.pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
