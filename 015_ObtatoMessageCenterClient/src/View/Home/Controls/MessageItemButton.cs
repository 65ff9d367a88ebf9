/*
 * An abstract base for message buttons that turns a click into routed events. Each click raises
 * Select first. DetailSelect follows only when the DataContext is a DeliveryMessage of type Text
 * or Url_Text. The static constructor points the default style key at this type, so the theme
 * style keyed by MessageItemButton applies to every subclass.
 */
using System.Windows;
using System.Windows.Controls;
using Obtato.MessageCenter.Client.Model;

namespace Obtato.MessageCenter.Client.View.Home.Controls
{
    public abstract class MessageItemButton : Button
    {
        static MessageItemButton()
        {
            // Without this override, WPF would look up a theme style keyed by the concrete
            // subclass instead of the shared MessageItemButton style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MessageItemButton), new FrameworkPropertyMetadata(typeof(MessageItemButton)));
        }

        #region イベント

        public static readonly RoutedEvent SelectEvent = EventManager.RegisterRoutedEvent("Select", RoutingStrategy.Bubble,
                                typeof(RoutedEventHandler), typeof(MessageItemButton));
        public event RoutedEventHandler Select
        {
            add { AddHandler(SelectEvent, value); }
            remove { RemoveHandler(SelectEvent, value); }
        }

        private void RaiseSelectEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(SelectEvent);
            RaiseEvent(newEventArgs);
        }


        public static readonly RoutedEvent DetailSelectEvent = EventManager.RegisterRoutedEvent("DetailSelect", RoutingStrategy.Bubble,
                                typeof(RoutedEventHandler), typeof(MessageItemButton));
        public event RoutedEventHandler DetailSelect
        {
            add { AddHandler(DetailSelectEvent, value); }
            remove { RemoveHandler(DetailSelectEvent, value); }
        }

        private void RaiseDetailSelectEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(DetailSelectEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// base.OnClick is not called, so WPF's own Click event and any bound Command are not
        /// raised by this override; handlers must listen for Select or DetailSelect.
        /// </summary>
        protected override void OnClick()
        {
            // Select is raised before the DataContext check, so a button with no DeliveryMessage
            // still reports the selection.
            this.RaiseSelectEvent();

            // 押されたボタンのメッセージ種別を取得
            DeliveryMessage deliveryMsg = this.DataContext as DeliveryMessage;
            // 取得できない場合は処理を中断
            if (deliveryMsg == null) 
            {
                return;
            }
            // For example, a Url_Text message raises both Select and DetailSelect, while an
            // InformationFile message raises only Select.
            switch (deliveryMsg.MessageType)
            {
                case InformationType.Text:
                case InformationType.Url_Text:
                    this.RaiseDetailSelectEvent();
                    break;
                case InformationType.InformationFile:
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
