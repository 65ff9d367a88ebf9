/*
 * Extension methods that search the WPF visual tree, downward from an element or upward through
 * its parents, and return the first match of a type or null.
 */
namespace Obtato.IxroTo.Win32
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// ビジュアルツリーの検索
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// 子孫から指定型の最初の要素を探します（幅優先ではなく深さ優先）。
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject obj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                // The child itself is tested first, then searched recursively before the next
                // sibling, so a deep match under an early child beats a later direct child.
                var found = child as T ?? child.FindVisualChild<T>();
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// 自身と祖先から指定型の最初の要素を探します。
        /// </summary>
        public static T FindVisualAncestor<T>(this DependencyObject obj) where T : DependencyObject
        {
            // Starts with obj itself, so an element that already is a T is returned; the loop ends
            // at the root when GetParent yields null.
            while (obj != null && !(obj is T))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }

            return obj as T;
        }
    }
}
