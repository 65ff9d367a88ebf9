/*
 * Routes messages from view models to views through one shared instance. Register records the
 * message type, the recipient's DataContext cast to INotifyPropertyChanged, and a handler. Send
 * runs, in registration order, every handler whose stored sender is the same object as the given
 * sender and whose type equals the message's runtime type. A view must therefore register after
 * its DataContext is set, otherwise its handler is keyed to null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Obtato.YmUpdateBatch.Mvvm
{
    /// <summary>
    /// メッセージを送信するための伝達クラスです。
    /// 主にViewに対してメッセージを送る場合に使用します。
    /// </summary>
    public class Messenger
    {
        public static Messenger Default {
            get { return Messenger.instance; }
        }

        List<ActionInfo> list = new List<ActionInfo>();

        private class ActionInfo
        {
            public Type Type {
                get;
                set;
            }

            public INotifyPropertyChanged Sender {
                get;
                set;
            }

            public Delegate Action {
                get;
                set;
            }
        }
        
        /// <summary>
        /// ビューに対してメッセージを登録します。
        /// </summary>
        /// <typeparam name="TMessage"></typeparam>
        /// <param name="recipient"></param>
        /// <param name="action"></param>
        public void Register<TMessage>(FrameworkElement recipient, Action<TMessage> action)
        {
            // Entries are never removed; registering twice adds a second handler, which then runs
            // on every matching Send.
            this.list.Add(new ActionInfo() { Type = typeof(TMessage), Sender = recipient.DataContext as INotifyPropertyChanged, Action = action });
        }

        /// <summary>
        /// ビューに対してメッセージを送信します。
        /// </summary>
        /// <typeparam name="TMessage"></typeparam>
        /// <param name="sender">メッセージ送信元。</param>
        /// <param name="message">メッセージの内容。</param>
        public void Send<TMessage>(INotifyPropertyChanged sender, TMessage message)
        {
            var action = from o in this.list
                where o.Sender == sender && o.Type == message.GetType()
                select (o.Action as Action<TMessage>);

            foreach (var item in action) {
                item(message);
            }
        }

        private static Messenger instance = new Messenger();
    }
}
