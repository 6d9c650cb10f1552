using System.Collections.Generic;
using System.Windows;
using Autodesk.MigrationAssistant.Model;
using Autodesk.MigrationAssistant.ViewModel;

namespace Autodesk.MigrationAssistant.View
{
    /// <summary>
    /// Lists the SQL Server instances that can be found; OK closes it with the chosen one in
    /// InstData.SelectedServerInstance.
    /// </summary>
    public partial class BrowseSqlServerInstancesDialog : Window
    {
        public BrowseSqlServerInstancesDialog()
        {
            InitializeComponent();
            InstData = new ServerInstanceData();
            DataContext = InstData;
            Loaded += OnLoaded;
        }

        public ServerInstanceData InstData { get; private set; }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InstData.ServerInstances = await new DatabaseConfigurationService().GetAvailableSqlServerInstancesAsync();
            }
            catch
            {
                // No instance could be listed; the name can still be typed on the page.
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// The instances found and the one chosen.
        /// </summary>
        public class ServerInstanceData : BindableBase
        {
            private IReadOnlyList<string> mServerInstances = new List<string>();
            private string mSelectedServerInstance;

            public IReadOnlyList<string> ServerInstances
            {
                get { return mServerInstances; }
                set { SetProperty(ref mServerInstances, value); }
            }

            public string SelectedServerInstance
            {
                get { return mSelectedServerInstance; }
                set { SetProperty(ref mSelectedServerInstance, value); }
            }
        }
    }
}
