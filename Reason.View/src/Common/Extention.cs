/*
 * Adds an extension that finds the window hosting a user control by climbing its logical tree.
 */
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;

namespace Reason.View.Common
{
    public static class Extention
    {
        public static Window ParentWindow(this UserControl userControl)
        {
            DependencyObject parent = userControl.Parent;

            // Only an object whose immediate base type is Window matches, so a plain Window is
            // passed over; reaching the root returns null.
            while (parent != null && parent.GetType().BaseType != typeof(Window))
            {
                parent = LogicalTreeHelper.GetParent(parent);
            }

            return parent as Window;
        }
    }
}
