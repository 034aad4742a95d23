/*
 * Finds the first descendant of a given type in the WPF visual tree, or the first direct child of
 * that type in the logical tree. Both methods return null when nothing matches.
 */
using System.Windows;
using System.Windows.Media;

namespace WellaRex.UpgradeVersion.Tool
{
    public static class UIChildFinder
    {
        /// <summary>
        /// 在visual树中查询执行类型控件
        /// </summary>
        /// <typeparam name="UiChild"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static UiChild FindVisualChild<UiChild>(DependencyObject obj) where UiChild : DependencyObject
        {
            // The search is depth-first in index order, so a child's whole subtree is searched
            // before its next sibling. Example: for a Grid holding a Border that holds a TextBox,
            // a TextBox search checks the Border, then finds the TextBox inside it.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is UiChild)
                    return (UiChild)child;
                else
                {
                    UiChild childOfChild = FindVisualChild<UiChild>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// 在逻辑树中查询指定类型控件
        /// </summary>
        /// <typeparam name="UiChild"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static UiChild FindLogicalChild<UiChild>(DependencyObject obj) where UiChild : DependencyObject
        {
            // This is not recursive: only the immediate logical children are checked. GetChildren
            // can yield objects that are not elements, such as strings, which is why each child
            // gets a type test.
            foreach (object rawChild in LogicalTreeHelper.GetChildren(obj))
            {
                if (rawChild is UiChild child)
                    return child;
            }
            return null;
        }
    }
}
