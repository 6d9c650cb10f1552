using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Autodesk.Electrical.XamlDialogs.Resources;

namespace Autodesk.Electrical.XamlDialogs
{
    /// <summary>
    /// Dialog presented when processing signal arrows in the same drawing to update the signals
    /// referenced in that drawing.
    /// </summary>
    public partial class SigUpdSameDwgDialog : Window
    {
        private SigUpdSameDwgViewModel _viewModel;

        /// <summary>
        /// Unlike the other-drawing dialog, there is no response code. Update versus skip is
        /// carried only by DialogResult.
        /// </summary>
        public SigUpdSameDwgDialog(int srcSigs, int destSigs)
        {
            InitializeComponent();
            // The view model has no change notification, so the counts are set before the
            // bindings read them through DataContext.
            ViewModel.SourceSignalCount = srcSigs;
            ViewModel.DestinationSignalCount = destSigs;
            DataContext = ViewModel;
        }

        public void SetParentWindow(System.IntPtr parent)
        {
            var wih = new WindowInteropHelper(this);
            // Ownership uses the native AutoCAD handle, so the dialog stays modal over AutoCAD and
            // CenterOwner can place it.
            wih.Owner = parent;
        }

        /// <summary>
        /// User selected to update signals
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window. Skip relies on IsCancel, which leaves
            // it false.
            DialogResult = true;
        }

        public SigUpdSameDwgViewModel ViewModel
        {
            get
            {
                if (_viewModel == null)
                {
                    _viewModel = new SigUpdSameDwgViewModel();
                }
                return _viewModel;
            }
            set
            {
                // Replacing the instance does not update DataContext.
                _viewModel = value;
            }
        }
    }
}
