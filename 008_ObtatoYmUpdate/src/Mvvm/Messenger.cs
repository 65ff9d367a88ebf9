/*
 * Dispatches messages within the process. Register records the message type, the recipient
 * element's DataContext as the sender it expects, and a handler. Send runs every handler whose
 * recorded sender is the same instance as the sender passed in and whose type equals the message's
 * runtime type. The DataContext is read once, at registration, so it must already be set by then.
 */
namespace Obtato.YmUpdate.Mvvm
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;

	/// <summary>メールの伝送を担当するクラス。</summary>
	class Messenger
	{
		private class ActionInfo
		{
			public Type Type { get; set; }
			public INotifyPropertyChanged Sender { get; set; }
			public Delegate Action { get; set; }
		}

		private List<ActionInfo> list = new List<ActionInfo>();
		private static Messenger instance = new Messenger();

		/// <summary>アプリケーションレベルでシングルトンなインスタンス</summary>
		public static Messenger Default { get { return instance; } }

		/// <summary>
		/// immessage受取人を登録する。
		/// </summary>
		/// <typeparam name="TMessage">メール型</typeparam>
		/// <param name="recipient">受取人</param>
		/// <param name="action">immessageが来たときに実行するデリゲート</param>
		public void Register<TMessage>(FrameworkElement recipient, Action<TMessage> action)
		{
			// If DataContext is not an INotifyPropertyChanged, Sender is stored as null, and the
			// entry then matches only sends with a null sender.
			this.list.Add(new ActionInfo()
				{
					Type = typeof(TMessage),
					Sender = recipient.DataContext as INotifyPropertyChanged,
					Action = action,
				});
		}

		/// <summary>メールを発送する。</summary>
		/// <typeparam name="TMessage">メール型</typeparam>
		/// <param name="sender">差出人</param>
		/// <param name="message">immessage内容</param>
		public void Send<TMessage>(INotifyPropertyChanged sender, TMessage message)
		{
			// Matching uses reference equality on the sender and exact type equality. A handler
			// registered for a base type does not receive a derived message.
			var actions = this.list.Where(o => o.Sender == sender && o.Type == message.GetType())
				.Select(o => o.Action as Action<TMessage>);

			// Handlers run in registration order on the calling thread.
			foreach (var action in actions)
			{
				action(message);
			}
		}
	}
}
