using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace Obtato.IxroTo.MVVM
{
    /// <summary>
    /// ViewModel の基底クラスです。
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>プロパティ値が変更されたときに発生します。</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>デザイナ上で動作しているかどうか</summary>
        public bool IsInDesignMode
        {
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }

        /// <summary>プロパティの変更を通知します。</summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>() => this.Property の形式の式からプロパティ名を取り出して変更を通知します。</summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var member = propertyExpression.Body as MemberExpression;
            if (member == null)
                throw new ArgumentException("プロパティを示す式ではありません。", "propertyExpression");
            OnPropertyChanged(member.Member.Name);
        }
    }
}
