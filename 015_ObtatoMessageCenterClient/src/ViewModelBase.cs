/*
 * Gives view models a shared change-notification base with a CloseWindow flag and a settable close
 * command. PropertySupport turns a property lambda into its name, so notifications can be raised
 * without string literals; OnPropertyChanged<T> routes its expression through it, and it accepts
 * only a member access to an instance property, throwing otherwise.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// MessageCenterで利用する、ViewModelの基底クラス
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        #region フィールド
        private bool closeWindow;
        #endregion

        #region プロパティ

        /// <summary>
        /// ウィンドウを閉じる場合はTrueを、閉じない場合はFalseをセットしてください
        /// </summary>
        public virtual bool CloseWindow
        {
            get
            {
                return closeWindow;
            }
            set
            {
                // Notifies only on an actual change, so assigning the same value twice raises
                // PropertyChanged once.
                if (this.closeWindow != value)
                {
                    this.closeWindow = value;
                    this.OnPropertyChanged(() => this.CloseWindow);
                }
            }
        }

        /// <summary>
        /// ウィンドウを閉じる為のコマンドです
        /// </summary>
        public virtual ICommand CloseCommand { get; set; }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// プロパティが変更したことを通知するイベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティが変更したことを通知します
        /// </summary>
        /// <param name="propname">変更したプロパティの名前</param>
        public void OnPropertyChanged(string propname)
        {
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propname));
        }

        /// <summary>
        /// For example, OnPropertyChanged(() =&gt; this.CloseWindow) raises PropertyChanged with
        /// the name "CloseWindow"; T is inferred as the property's type, so the body stays a plain
        /// member access.
        /// </summary>
        public virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            string propertyName = PropertySupport.ExtractPropertyName(propertyExpression);
            this.OnPropertyChanged(propertyName);
        }
        #endregion
    }

    /// <summary>
    /// プロパティのラムダ式からプロパティ名を取得するための処理を記述したstaticクラス
    /// </summary>
    public static class PropertySupport
    {
        /// <summary>
        /// プロパティのラムダ式からプロパティ名を取得します
        /// </summary>
        /// <returns>プロパティ名</returns>
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            // A null expression throws ArgumentNullException; a body that is not a member access
            // reaches the private overload as null and throws ArgumentException there.
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            return ExtractPropertyName(propertyExpression.Body as MemberExpression);
        }

        /// <summary>
        /// Extension form: t only serves to infer T, so vm.ExtractPropertyName(x =&gt;
        /// x.CloseWindow) yields "CloseWindow".
        /// </summary>
        public static string ExtractPropertyName<T, U>(this T t, Expression<Func<T, U>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            return ExtractPropertyName(propertyExpression.Body as MemberExpression);
        }

        private static string ExtractPropertyName(MemberExpression memberExpression)
        {
            if (memberExpression == null)
            {
                throw new ArgumentException("propertyExpressionを正しく指定してください。");
            }

            // プロパティか
            var property = memberExpression.Member as PropertyInfo;
            // A member access to a field fails here, since only a PropertyInfo passes.
            if (property == null)
            {
                throw new ArgumentException("propertyExpressionを正しく指定してください。");
            }

            // インスタンスプロパティか
            var method = property.GetGetMethod(true);
            // GetGetMethod(true) also returns non-public getters, so a property with a private
            // getter passes, while a static property is rejected.
            if (method.IsStatic)
            {
                throw new ArgumentException("propertyExpressionを正しく指定してください。");
            }

            // Nameを返す
            return memberExpression.Member.Name;
        }
    }
}
