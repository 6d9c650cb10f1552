/*
 * Code-behind for the server connection view. Besides loading its layout, it handles a routed
 * event that opens a SQL Server instance browsing dialog and copies the chosen instance into the
 * page's view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace Autodesk.MigrationAssistant.View
{
    /// <summary>
    /// Interaction logic for ServerConnectionView.xaml
    /// </summary>
    public partial class ServerConnectionView : UserControl
    {
        public ServerConnectionView()
        {
            InitializeComponent();
        }

        private void GetServerList(object sender, RoutedEventArgs e)
        {
            var dlg = new BrowseSqlServerInstancesDialog();

            // The dialog gets the sender's Win32 window handle as its owner when the sender has an
            // HwndSource. Otherwise it gets the nearest parent Window, and with neither it has no
            // owner.
            var hwndSource = (HwndSource)PresentationSource.FromVisual(sender as Visual);
            if (hwndSource != null)
            {
               new WindowInteropHelper(dlg).Owner = hwndSource.Handle;
            }
            else
            {
                var parent = Util.FindVisualParent<Window>(sender as DependencyObject);
                if (parent != null)
                {
                    dlg.Owner = parent;
                }
            }

            bool? result = dlg.ShowDialog();
            // Only an accepted dialog updates ServerLink, and a DataContext of another type is
            // ignored.
            if (result.HasValue && result == true)
            {
                ViewModel.ServerConnectionPageViewModel viewModel = DataContext as ViewModel.ServerConnectionPageViewModel;
                if (viewModel == null)
                {
                    return;
                }
                viewModel.ServerLink = dlg.InstData.SelectedServerInstance;
            }
        }
    }

}
