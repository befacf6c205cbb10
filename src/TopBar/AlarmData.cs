using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.MenuManagement.Properties;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// The main alarm button over the messages MsgLog was given: the worst one chooses the icon
    /// (off, warning, error) and the tooltip, and the form lists the messages of one kind, or all.
    /// </summary>
    public class AlarmData
    {
        private readonly IServiceLocator _locator;
        private readonly TopBar _topBar;
        private ButtonBuilder _alarmButtonBuilder;
        private string _iconName = @"IconAlarmOff";

        public AlarmData(IServiceLocator locator, ButtonBuilder alarmButtonBuilder, TopBar topBar)
        {
            _locator = locator;
            _alarmButtonBuilder = alarmButtonBuilder;
            _topBar = topBar;
            // Messages are logged on any thread; the button is checked again on its own.
            MsgLog.MessageLogged += (text, messageType) => topBar.Dispatcher.BeginInvoke(new Action(CheckMessages));
        }

        public void CheckMessages()
        {
            var worst = WorstMessageType();
            var iconName = worst >= MessageType.Error ? @"IconAlarmError"
                               : worst == MessageType.Warning ? @"IconAlarmWarning" : @"IconAlarmOff";
            if (iconName != _iconName)
            {
                // The builder Load made knows the off icons only, so another icon gets a builder
                // of its own on the same button.
                _iconName = iconName;
                _alarmButtonBuilder = new ButtonBuilder(
                    _locator, _topBar.buttonAlarm, _topBar.buttonAlarm.Height, iconName + @"Normal", iconName + @"Disabled", 0.6);
            }
            _alarmButtonBuilder.ToolTip = ToolTipText(worst);
        }

        /// <summary>
        /// Lists the messages of the given kind, or every message for MTNone, oldest first.
        /// </summary>
        public void OpenAlarmForm(MessageType messageType)
        {
            var list = new ListBox();
            foreach (var message in MsgLog.Messages.Where(m => messageType == MessageType.MTNone || m.Value == messageType))
            {
                list.Items.Add(message.Value + @": " + message.Key);
            }
            new Window
            {
                Title = ToolTipText(messageType == MessageType.MTNone ? WorstMessageType() : messageType),
                Content = list,
                Width = 600,
                Height = 400,
                Owner = Application.Current.MainWindow
            }.Show();
        }

        /// <summary>
        /// AlarmData keeps no state, so there is nothing to restore.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
        }

        private static MessageType WorstMessageType()
        {
            return MsgLog.Messages.Select(m => m.Value).DefaultIfEmpty(MessageType.MTNone).Max();
        }

        private static string ToolTipText(MessageType messageType)
        {
            switch (messageType)
            {
                case MessageType.Fatal:
                    return Resources.ToolTipAlarm;
                case MessageType.Error:
                    return Resources.ToolTipErrors;
                case MessageType.Warning:
                    return Resources.ToolTipWarnings;
                default:
                    return Resources.ToolTipInfo;
            }
        }
    }
}
