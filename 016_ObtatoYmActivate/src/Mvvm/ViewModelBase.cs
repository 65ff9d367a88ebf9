/*
 * Base for view models that adds to ObservableObject a flag telling whether the code runs inside a
 * designer.
 */
using System.ComponentModel;
using System.Windows;

namespace Obtato.YmActivate.Mvvm
{
    /// <summary>
    /// ViewModel の基底クラスです。
    /// </summary>
    public abstract class ViewModelBase : ObservableObject
    {
        /// <summary>デザイナ上で動作しているかどうか</summary>
        public bool IsInDesignMode
        {
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }
    }
}
