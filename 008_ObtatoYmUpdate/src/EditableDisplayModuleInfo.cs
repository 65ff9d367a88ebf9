/*
 * Holds an edited copy of one module's visibility, taken from the module at construction. A view
 * can change it and get PropertyChanged without touching the module. Commit writes the copy to the
 * module; Rollback copies the module's value back.
 */
using System.ComponentModel;
using Obtato.YmWorkflow.UpdateFireworks;

namespace Obtato.YmUpdate
{
	/// <summary>
	/// 表示・非表示を編集中のアップデートモジュールを表します。
	/// Commit するまでモジュールの表示状態は変わりません。
	/// </summary>
	public class EditableDisplayModuleInfo : INotifyPropertyChanged
	{
		private bool isVisible;

		public EditableDisplayModuleInfo(UpdateModuleInfo module)
		{
			this.Module = module;
			this.isVisible = module.IsVisible;
		}

		/// <summary>
		/// 編集対象のモジュールを取得します。
		/// </summary>
		public UpdateModuleInfo Module { get; private set; }

		/// <summary>
		/// 編集中の表示状態を取得または設定します。
		/// </summary>
		public bool IsVisible
		{
			get { return this.isVisible; }
			set
			{
				// Returning on an equal value keeps PropertyChanged from firing when nothing
				// changed, so a Rollback on an unedited item raises no event.
				if (this.isVisible == value)
				{
					return;
				}
				this.isVisible = value;
				this.OnPropertyChanged("IsVisible");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// 編集中の表示状態をモジュールに反映します。
		/// </summary>
		public void Commit()
		{
			this.Module.IsVisible = this.IsVisible;
		}

		/// <summary>
		/// 編集中の表示状態をモジュールの表示状態に戻します。
		/// </summary>
		public void Rollback()
		{
			this.IsVisible = this.Module.IsVisible;
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// The local copy keeps a handler that is removed between the check and the call from
			// turning into a null call.
			var handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
