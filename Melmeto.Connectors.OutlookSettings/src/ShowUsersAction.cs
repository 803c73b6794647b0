/*
 * Console action labelled Users that, when fired, opens ShowPolicyUsersForm for the policy it was
 * created with. The constructor stores the policy and subscribes the handler. The handler sets
 * SnapIn before Policy, then shows the form as a modal dialog through the snap-in and disposes it
 * afterwards.
 */
using System;
using Melmeto.Console.Elements;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;
using Action = Melmeto.Console.Elements.Action;

namespace Melmeto.Connectors.OutlookSettings
{
    class ShowUsersAction : Action
    {
        #region Members
        private Policy _policy;
        #endregion

        #region Constructor / Overrides

        internal ShowUsersAction(Policy policy)
            : base(
                "Users",
                "Display a list of users affected by a policy", 
                Resources.Icons.Users, 
                ConsoleActionType.Other, 
                null)
        {
            _policy = policy;
            ActionFired += new Action.ActionFiredHandler(ShowUsersAction_ActionFired);
        }
        #endregion

        #region Properties

        private Policy Policy
        {
            get { return _policy; }
        }

        #endregion

        #region Events

        private void ShowUsersAction_ActionFired(object sender, EventArgs args)
        {
            ShowPolicyUsersForm form = new ShowPolicyUsersForm();
            using (form)
            {
                form.SnapIn = SnapIn;
                form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                // Policy is assigned last, just before showing, because its setter fills the user
                // list immediately.
                form.Policy = Policy;
                // The using block disposes the form once the modal dialog returns.
                SnapIn.ShowDialog(form);
            }
        }

        #endregion
    }
}
