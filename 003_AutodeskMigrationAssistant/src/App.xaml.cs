using System.Windows;
using Autodesk.MigrationAssistant.View;

namespace Autodesk.MigrationAssistant
{
    /// <summary>
    /// Starts the program with its main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new MainWindow().Show();
        }
    }
}
