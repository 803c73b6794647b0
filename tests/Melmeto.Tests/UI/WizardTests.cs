/*
 * Tests the common wizard control directly. The tests step forward and back through two pages to
 * Finish, and let a page's Validate handler veto Next unless the wizard's validation is off. They
 * also check that a page with a custom size keeps that size when its form is shown again, and that
 * a sub-page is listed while its parent page is current. Most tests click the form's buttons
 * through UiScript once the form shows; the validation test calls Navigate directly with no
 * window.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;
using Xunit;

namespace Melmeto.Tests.UI
{
	public class WizardTests
	{
		[Fact]
		public void TwoPageWizard_StepsBackAndForth_AndFinishesWithOk()
		{
			using (var wizard = new Wizard())
			{
				var first = new WizardPage { Title = "First", PageMode = WizardPageMode.Title };
				var last = new FinishWizardPage { Title = "Last" };
				wizard.AddPage(first);
				wizard.AddPage(last);

				var shown = new List<string>();
				wizard.CurrentPageChanged += (s, e) => shown.Add(wizard.CurrentPage.Title);
				Form form = wizard.GetForm();
				DialogResult result = UiScript.ShowAndRun(form, wizard.Show, () =>
				{
					UiScript.Click(form, "&Next >");
					UiScript.Click(form, "< &Back");
					UiScript.Click(form, "&Next >");
					UiScript.Click(form, "&Finish");
				});

				Assert.Equal(DialogResult.OK, result);
				// The first entry comes from the wizard showing its first page. Next, Back and
				// Next add the other three, and Finish adds none.
				Assert.Equal(new[] { "First", "Last", "First", "Last" }, shown);
			}
		}

		[Fact]
		public void Next_IsVetoedByPageValidation_UnlessValidationIsOff()
		{
			// ShowForm is false, so the test moves between pages with Navigate and no form is
			// shown.
			using (var wizard = new Wizard { ShowForm = false })
			{
				var first = new WizardPage { Title = "First" };
				var second = new WizardPage { Title = "Second" };
				// Setting Cancel in the handler vetoes leaving First.
				first.Validate += (s, e) => e.Cancel = true;
				wizard.AddPage(first);
				wizard.AddPage(second);

				// Navigate reports the veto by returning false, and the wizard stays on First.
				Assert.False(wizard.Navigate(ControlActions.Next));
				Assert.Same(first, wizard.CurrentPage);

				wizard.Validate = false;
				Assert.True(wizard.Navigate(ControlActions.Next));
				Assert.Same(second, wizard.CurrentPage);
			}
		}

		class WidePage : WizardPage, ICustomWizardPageSize
		{
			/// <summary>
			/// A fixed 800 by 600 page size, which the form must keep each time it is shown.
			/// </summary>
			public Size CustomPageSize { get { return new Size(800, 600); } }
		}

		[Fact]
		public void WizardWithCustomPageSize_KeepsItsSize_WhenShownAgain()
		{
			using (var wizard = new Wizard())
			{
				wizard.AddPage(new WidePage { Title = "Wide" });
				Form form = wizard.GetForm();
				form.Show();
				// The size after the first showing is the reference, and hiding and showing again
				// must leave it unchanged.
				Size shown = form.Size;
				form.Hide();
				form.Show();
				Assert.Equal(shown, form.Size);
				form.Hide();
			}
		}

		[Fact]
		public void SubPage_IsListed_WhileItsParentPageIsCurrent()
		{
			using (var wizard = new Wizard())
			{
				var user = new WizardPage { Title = "User", Name = "user" };
				wizard.AddPage(new WizardPage { Title = "Welcome", Name = "welcome", PageMode = WizardPageMode.Title });
				wizard.AddPage(user);
				// ParentPage makes Create user a sub-page of User.
				wizard.AddPage(new WizardPage { Title = "Create user", Name = "create", ParentPage = user });
				wizard.AddPage(new FinishWizardPage { Title = "Last", Name = "last" });
				Form form = wizard.GetForm();
				bool listed = false;
				UiScript.ShowAndRun(form, wizard.Show, () =>
				{
					UiScript.Click(form, "&Next >");
					// Read after one Next, while User is current. The next two clicks pass through
					// Create user and reach Last before Finish.
					listed = UiScript.Find<Label>(form, "createLabel").Visible;
					UiScript.Click(form, "&Next >");
					UiScript.Click(form, "&Next >");
					UiScript.Click(form, "&Finish");
				});
				Assert.True(listed);
			}
		}
	}
}
