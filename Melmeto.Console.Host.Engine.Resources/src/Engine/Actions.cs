// Own engine code: the console's actions, written from the callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using Melmeto.Common.Imaging.Icons;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Console.Elements
{
    /// <summary>
    /// Where an action shows in the console.
    /// </summary>
    public enum ConsoleActionType
    {
        Default,
        ActionPane,
        Command,
        Create,
        CustomAction,
        EditAction,
        FeatureConfiguration,
        FeatureSubConfiguration,
        InformationScreenAction,
        NonContextSpecific,
        Other,
        Pane,
        Refresh,
        RightPane,
        Template,
        ToolbarAndContextMenu,
        Tools,
        Update,
        View,
        Background,
    }

    /// <summary>
    /// A command the user can run from the action pane, the menus or the toolbar.
    /// </summary>
    public class Action
    {
        public delegate void ActionFiredHandler(object sender, EventArgs e);
        public delegate void ActionChangedHandler(object sender, EventArgs e);

        /// <summary>Raised when Enabled changes.</summary>
        public event ActionChangedHandler ActionChanged;

        public event ActionFiredHandler ActionFired;

        public Action(string name, string description, Icon icon, ConsoleActionType actionType)
        {
            Name = name;
            Description = description;
            Icon = icon;
            ActionType = actionType;
            Enabled = true;
            Visible = true;
        }

        public Action(string name, string description, Icon icon, ConsoleActionType actionType, ActionFiredHandler handler)
            : this(name, description, icon, actionType)
        {
            if (handler != null)
                ActionFired += handler;
        }

        public Action(string name, string description, IconHolder icon, ConsoleActionType actionType, ActionFiredHandler handler)
            : this(name, description, icon == null ? null : (Icon)icon, actionType, handler)
        {
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public Icon Icon { get; set; }
        public ConsoleActionType ActionType { get; set; }
        private bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                bool changed = enabled != value;
                enabled = value;
                if (changed && ActionChanged != null)
                    ActionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Whether a panel's context menu lists the action (background and toolbar-and-context-menu actions).</summary>
        public bool ContextMenu
        {
            get { return ActionType == ConsoleActionType.Background || ActionType == ConsoleActionType.ToolbarAndContextMenu; }
        }
        public bool Visible { get; set; }
        public bool Checked { get; set; }
        public Guid GroupId { get; set; }
        public object Tag { get; set; }

        /// <summary>
        /// The snap-in of the console that runs the action; set when the console shows it.
        /// </summary>
        public MMCSnapIn SnapIn { get; set; }

        /// <summary>
        /// Runs the action.
        /// </summary>
        public void Fire()
        {
            OnActionFired(EventArgs.Empty);
        }

        protected virtual void OnActionFired(EventArgs e)
        {
            ActionFiredHandler handler = ActionFired;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Shows a message under the action's name: through the console when the action runs in
        /// one, else as a plain message box.
        /// </summary>
        public System.Windows.Forms.DialogResult ShowMessage(string message, System.Windows.Forms.MessageBoxIcon icon, System.Windows.Forms.MessageBoxButtons buttons)
        {
            if (SnapIn != null)
                return SnapIn.ShowMessageBox(message, Name, icon, buttons);
            return System.Windows.Forms.MessageBox.Show(message, Name, buttons, icon);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A line between actions.
    /// </summary>
    public class ActionSeparator : Action
    {
        public ActionSeparator(ConsoleActionType actionType)
            : base(string.Empty, string.Empty, (Icon)null, actionType)
        {
        }
    }

    /// <summary>
    /// A titled group of actions in the action pane: the actions with its GroupId show under it.
    /// </summary>
    public class ActionGroup : Action
    {
        public ActionGroup(string name, Guid groupId, Icon icon)
            : base(name, name, icon, ConsoleActionType.ActionPane)
        {
            GroupId = groupId;
        }
    }

    /// <summary>
    /// An action that belongs to a feature.
    /// </summary>
    public class FeatureAction : Action
    {
        public FeatureAction(Melmeto.PolicyProcessingEngine.Feature.Feature owner, string name, string description, Icon icon, ConsoleActionType actionType)
            : base(name, description, icon, actionType)
        {
            Owner = owner;
        }

        public Melmeto.PolicyProcessingEngine.Feature.Feature Owner { get; private set; }
    }
}

namespace Melmeto.Console
{
    using Melmeto.Console.Elements;

    /// <summary>
    /// An object that adds its actions to the actions of the view that shows it.
    /// </summary>
    public interface IConsoleActionClient
    {
        /// <summary>
        /// Adds the actions for the object a view shows.
        /// </summary>
        void AddActions(ConsoleActionList actionList, PPEObject viewOwner);

        /// <summary>
        /// Adds the actions offered whatever the console shows.
        /// </summary>
        void AddContextInsensitiveActions(ConsoleActionList actionList);
    }

    /// <summary>
    /// The actions a view, a panel or a node offers.
    /// </summary>
    public class ConsoleActionList : List<Action>
    {
        public ConsoleActionList()
        {
        }

        public ConsoleActionList(IEnumerable<Action> actions)
            : base(actions)
        {
        }
    }
}
