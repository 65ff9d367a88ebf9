/*
 * Searches the WPF visual tree. GetVisualChild walks depth-first and returns the first descendant
 * of the requested type, and GetItemsPanel uses it to reach the panel that holds an items
 * control's items.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Obtato.YmActivate.Wizard.Utility
{
  public class VisualTreeUtility
  {
    #region Public Methods

    public static Panel GetItemsPanel(DependencyObject itemsControl)
    {
      ItemsPresenter itemsPresenter = GetVisualChild<ItemsPresenter>(itemsControl);

      if (itemsPresenter == null)
        return null;

      // The presenter has no child until its template has been applied, for example before the
      // control is loaded, so null is returned then.
      if (VisualTreeHelper.GetChildrenCount(itemsPresenter) == 0)
        return null;

      return VisualTreeHelper.GetChild(itemsPresenter, 0) as Panel;
    }

    /// <summary>
    /// Each child and its whole subtree are searched before the next sibling, and the search stops
    /// at the first match. Null is returned when nothing matches.
    /// </summary>
    public static T GetVisualChild<T>(DependencyObject parent) where T : Visual
    {
      T child = default(T);

      int numVisuals = VisualTreeHelper.GetChildrenCount(parent);

      for (int i = 0; i < numVisuals; i++)
      {
        Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
        child = v as T;
        if (child == null)
          child = GetVisualChild<T>(v);

        if (child != null)
          break;
      }

      return child;
    }

    #endregion Public Methods
  }
}
