// Own engine code: runs a console action from a button, written from its caller (007
// Test Policy "Run Test" button).
using System;

namespace Melmeto.Console.Elements
{
    /// <summary>
    /// A button command that fires a console action when executed.
    /// </summary>
    public class ActionCommand : Melmeto.Common.UI.DotNetBar.Command
    {
        private readonly Action m_Action;

        public ActionCommand(Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            m_Action = action;
            Executed += Command_Executed;
        }

        public Action Action
        {
            get { return m_Action; }
        }

        private void Command_Executed(object sender, EventArgs e)
        {
            if (m_Action.Enabled)
                m_Action.Fire();
        }
    }
}
