/*
 * Code-behind for a user control that only loads its XAML layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.MigrationAssistant.View
{
    /// <summary>
    /// Interaction logic for ResultLogUserControl.xaml
    /// </summary>
    public partial class ResultLogUserControl : UserControl
    {
        public ResultLogUserControl()
        {
            InitializeComponent();
        }
    }
}
