/*
 * Lets a rules panel choose the action one slot of its provider's ActionsList takes, and edit that
 * action's settings. AntiSpamActionPropertyIndex names the slot and ExcludedActions the types not
 * offered. Choosing another type puts a new action of that type, owned by the provider, in the
 * slot and shows the settings panel that goes with it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Melmeto.Common;
using Melmeto.Console;
using Melmeto.Console.Elements;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI
{
    public class ActionPickerUserControl : UserControl
    {
        private readonly ComboBox actionTypeEditor;
        private readonly Panel settingsHost;
        private PagePanel<RulesProvider> parentPanel;
        private PagePanel<AntiSpamActionSettings> settingsPanel;
        /// <summary>
        /// Raised while the list is filled or the selection is set from the configuration, so the
        /// selection handler ignores those changes and leaves the provider's action in place.
        /// </summary>
        private bool isLoading;

        public ActionPickerUserControl()
        {
            actionTypeEditor = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
            settingsHost = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            // The fill host is added first and the combo box last, so the combo box takes its top
            // strip and the settings host fills what remains.
            Controls.Add(settingsHost);
            Controls.Add(actionTypeEditor);
            actionTypeEditor.SelectedIndexChanged += new EventHandler(actionTypeEditor_SelectedIndexChanged);
        }

        /// <summary>
        /// Read only in InitalizeChild, so it must be set before that call. NoAction is offered
        /// whatever bits this holds.
        /// </summary>
        public AntiSpamActionType ExcludedActions { get; set; }

        public int AntiSpamActionPropertyIndex { get; set; }

        /// <summary>
        /// Null until InitalizeChild has given the parent panel.
        /// </summary>
        private RulesProvider Provider
        {
            get { return parentPanel == null ? null : parentPanel.Owner; }
        }

        /// <summary>
        /// Null before initialization or when the slot index is past the end of ActionsList.
        /// </summary>
        private AntiSpamAction CurrentAction
        {
            get
            {
                RulesProvider provider = Provider;
                if (provider == null || AntiSpamActionPropertyIndex >= provider.ActionsList.Count)
                    return null;
                return provider.ActionsList[AntiSpamActionPropertyIndex];
            }
        }

        /// <summary>
        /// Must run before UIFromConfiguration, which finds the selection among the items built
        /// here.
        /// </summary>
        public void InitalizeChild(PagePanel<RulesProvider> parent)
        {
            parentPanel = parent;

            isLoading = true;
            actionTypeEditor.Items.Clear();
            foreach (AntiSpamActionType type in Enum.GetValues(typeof(AntiSpamActionType)))
            {
                // For example, with ExcludedActions set to Quarantine | Reject, those two types
                // are skipped and every other type gets an item.
                if (type != AntiSpamActionType.NoAction && (ExcludedActions & type) == type)
                    continue;
                actionTypeEditor.Items.Add(new ActionTypeItem(type));
            }
            isLoading = false;
        }

        public void UIFromConfiguration(UpdateHint hint)
        {
            AntiSpamAction action = CurrentAction;
            if (action == null)
                return;

            isLoading = true;
            // If the action's type was excluded from the list, no item matches and the combo box
            // keeps its earlier selection.
            foreach (ActionTypeItem item in actionTypeEditor.Items)
            {
                if (item.Type == action.ActionType)
                {
                    actionTypeEditor.SelectedItem = item;
                    break;
                }
            }
            isLoading = false;

            ShowSettings(action, hint);
        }

        private void actionTypeEditor_SelectedIndexChanged(object sender, EventArgs e)
        {
            ActionTypeItem item = actionTypeEditor.SelectedItem as ActionTypeItem;
            RulesProvider provider = Provider;
            if (isLoading || item == null || provider == null)
                return;

            AntiSpamAction current = CurrentAction;
            // Choosing the type the slot already holds keeps the existing action and its settings.
            if (current != null && current.ActionType == item.Type)
                return;

            AntiSpamAction action = CreateAction(item.Type, provider);
            // A slot index at or past Count appends instead. For example, index 2 with Count 1
            // appends at index 1, so CurrentAction still reads past the end and returns null.
            if (AntiSpamActionPropertyIndex < provider.ActionsList.Count)
                provider.ActionsList[AntiSpamActionPropertyIndex] = action;
            else
                provider.ActionsList.Add(action);

            // A new action's panel is loaded with the Load hint, whatever hint the configuration
            // would pass.
            ShowSettings(action, UpdateHint.Load);
        }

        private void ShowSettings(AntiSpamAction action, UpdateHint hint)
        {
            settingsHost.Controls.Clear();
            settingsPanel = CreateSettingsPanel(action.ActionType);
            // The owner is set before EnsureLoaded so the panel loads from this action's settings.
            settingsPanel.Owner = action.Settings;
            settingsPanel.Dock = DockStyle.Fill;
            settingsHost.Controls.Add(settingsPanel);
            settingsPanel.EnsureLoaded(hint);
            // The rules pages give the picker a row as high as the picker (a table of auto-sized rows): it is as high
            // as the settings panel it shows, and the rows under it move down.
            if (Dock == DockStyle.None)
                Height = actionTypeEditor.Height + settingsPanel.PreferredSize.Height;
        }

        /// <summary>
        /// Every new action is owned by the given provider. Types not listed here, NoAction among
        /// them, get a NoActionAction.
        /// </summary>
        private static AntiSpamAction CreateAction(AntiSpamActionType type, RulesProvider owner)
        {
            switch (type)
            {
                case AntiSpamActionType.Deliver:
                    return new DeliverMessageAction() { Owner = owner };
                case AntiSpamActionType.DeliverToJunkFolder:
                    return DeliverToJunkFolderAction.Create(owner);
                case AntiSpamActionType.Quarantine:
                    return QuarantineAction.Create(owner, string.Empty);
                case AntiSpamActionType.Reject:
                    return RejectMessageAction.Create(RejectMode.RejectResponse, "550", "######## SPAM EMAIL NOT ACCEPTED ########", owner);
                case AntiSpamActionType.ModifyMessage:
                    return new ModifyMessageAction() { Owner = owner };
                default:
                    return new NoActionAction() { Owner = owner };
            }
        }

        /// <summary>
        /// Deliver, DeliverToJunkFolder, NoAction and any unlisted type share the NoAction panel,
        /// so only three types get their own settings panel.
        /// </summary>
        private static PagePanel<AntiSpamActionSettings> CreateSettingsPanel(AntiSpamActionType type)
        {
            switch (type)
            {
                case AntiSpamActionType.Quarantine:
                    return new QuarantineActionUserControl();
                case AntiSpamActionType.Reject:
                    return new RejectMessageActionUserControl();
                case AntiSpamActionType.ModifyMessage:
                    return new ModifyMessageActionUserControl();
                default:
                    return new NoActionUserControl();
            }
        }

        /// <summary>
        /// The combo box shows each item through ToString, which gives the description of its enum
        /// value.
        /// </summary>
        private class ActionTypeItem
        {
            public ActionTypeItem(AntiSpamActionType type)
            {
                Type = type;
            }

            public AntiSpamActionType Type { get; private set; }

            public override string ToString()
            {
                return EnumDescriptionAttribute.GetDescription(Type);
            }
        }
    }
}
