// Stand-in for EasyPay.Tool.UIChildFinder (EasyPay's own helper, not in this repository), written
// from its callers: finds the first element of a type below a WPF element in the visual tree, or
// null.
using System.Windows;
using System.Windows.Media;

namespace EasyPay.Tool
{
    public static class UIChildFinder
    {
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found)
                {
                    return found;
                }
                var inner = FindVisualChild<T>(child);
                if (inner != null)
                {
                    return inner;
                }
            }
            return null;
        }
    }
}
