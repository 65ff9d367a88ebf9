/*
 * Base class that raises PropertyChanged either from a property name or from a lambda naming the
 * property.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Obtato.YmActivate.Mvvm
{
    /// <summary>
    /// プロパティ変更通知を行うオブジェクトの基底クラスです。
    /// </summary>
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        /// <summary>プロパティ値が変更されたときに発生します。</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティ名を指定して変更を通知します。
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a subscriber that leaves between the null
            // check and the call cannot cause a null call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// プロパティを示す式から名前を取り出して変更を通知します。
        /// </summary>
        /// <param name="propertyExpression">() => this.Property の形式の式</param>
        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // The lambda body must be a member access. For example, () => this.Count gives
            // "Count", and a field access also passes. A method-call body such as () =>
            // this.GetCount() throws ArgumentException.
            var member = propertyExpression.Body as MemberExpression;
            if (member == null)
                throw new ArgumentException("プロパティを示す式ではありません。", "propertyExpression");
            OnPropertyChanged(member.Member.Name);
        }
    }
}
