using System.Windows;
using Autodesk.MigrationAssistant.Model;
using Autodesk.MigrationAssistant.ViewModel;

namespace Autodesk.MigrationAssistant.View
{
    /// <summary>
    /// The wizard's window: the start view chooses the wizard, the wizard view shows the current
    /// page and the navigation panel, whose buttons call the wizard.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly MigrationWizardViewModel mWizard = new MigrationWizardViewModel();

        public MainWindow()
        {
            InitializeComponent();
            DataContext = mWizard;
        }

        private void StartWizard(WizardType type)
        {
            mWizard.CreatePages(type);
            mWizard.MoveNextPage();
            mWizard.SelectedViewIndex = 1;
        }

        private void CreateAndMigrateButton_Click(object sender, RoutedEventArgs e)
        {
            StartWizard(WizardType.CreateAndMigrateWizard);
        }

        private void MigrateButton_Click(object sender, RoutedEventArgs e)
        {
            StartWizard(WizardType.MigrateWizard);
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            mWizard.Help();
        }

        private void StartOverButton_Click(object sender, RoutedEventArgs e)
        {
            mWizard.ResetDatabaseObjects();
            mWizard.StartOverPage();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            mWizard.MovePreviousPage();
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            mWizard.MoveNextPage();
        }

        /// <summary>
        /// Create and Migrate validate the page; once the wizard has moved to the result page,
        /// that page runs the work.
        /// </summary>
        private async void CreateOrMigrateButton_Click(object sender, RoutedEventArgs e)
        {
            mWizard.CreateAndMigrateDB();
            ResultPageViewModel resultPage = mWizard.CurrentPage as ResultPageViewModel;
            if (resultPage != null)
            {
                await resultPage.CreateAndMigrateDatabase();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
