/*
 * Base of the view models: change notification by property name, and whether the object was made
 * by a designer rather than by the running program.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Obtato.IxroTo.MVVM
{
    /// <summary>
    /// ViewModel の基底クラス
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// デザイナー上で生成されたかどうか
        /// </summary>
        public bool IsInDesignMode
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// () => this.Property の形式の式からプロパティ名を取り出して変更を通知する
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var member = propertyExpression.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("プロパティを示す式ではありません。", "propertyExpression");
            }
            OnPropertyChanged(member.Member.Name);
        }
    }
}
