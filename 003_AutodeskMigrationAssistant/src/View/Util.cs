using System.Windows;
using System.Windows.Media;

namespace Autodesk.MigrationAssistant.View
{
    static class Util
    {
        /// <summary>
        /// The nearest element of type T above the given one in the visual tree, or null.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }
    }
}
