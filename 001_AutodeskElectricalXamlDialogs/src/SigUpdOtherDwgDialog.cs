using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Autodesk.Electrical.XamlDialogs.Resources;

namespace Autodesk.Electrical.XamlDialogs
{
    /// <summary>
    /// Dialog presented when processing signal arrows in another drawing to update the signals
    /// referenced in that drawing.
    /// </summary>
    public partial class SigUpdOtherDwgDialog : Window
    {
        private SigUpdOtherDwgViewModel _viewModel;

        /// <summary>
        /// Type of response to expect when closing the dialog
        /// </summary>
        public enum DialogResponseCode
        {
            /// <summary>
            /// Zero matches the default of the view model's UserChoice, so Skip, Escape or closing
            /// the window leaves this value without any assignment.
            /// </summary>
            kSkipOrClose = 0,
            kUpdate = 1,
            kTask = 2,
        }

        /// <summary>
        /// The counts are expected to be checked already by the entry point: non-negative, a total
        /// above zero, and at least one drawing.
        /// </summary>
        public SigUpdOtherDwgDialog(int srcSigs, int destSigs, int dwgCount)
        {
            InitializeComponent();
            // The view model raises no change notification, so the counts are set before the
            // bindings read them through DataContext.
            ViewModel.SourceSignalCount = srcSigs;
            ViewModel.DestinationSignalCount = destSigs;
            ViewModel.DrawingProcessCount = dwgCount;
            DataContext = ViewModel;
        }

        public void SetParentWindow(System.IntPtr parent)
        {
            var wih = new WindowInteropHelper(this);
            // The AutoCAD main window is a native handle, so ownership is set through the interop
            // helper. This keeps the dialog modal over AutoCAD and lets CenterOwner place it.
            wih.Owner = parent;
        }

        public SigUpdOtherDwgViewModel ViewModel
        {
            get
            {
                // Created on first use, so the constructor's DataContext assignment and the count
                // setters share one instance.
                if (_viewModel == null)
                {
                    _viewModel = new SigUpdOtherDwgViewModel();
                }
                return _viewModel;
            }
            set
            {
                // Replacing the instance does not reassign DataContext, so the bindings keep
                // reading the previous view model.
                _viewModel = value;
            }
        }

        /// <summary>
        /// User's response
        /// </summary>
        public DialogResponseCode UserChoice
        {
            get
            {
                // Any int converts to the enum, including values with no named member. The entry
                // point maps those to nil.
                return (DialogResponseCode)ViewModel.UserChoice;
            }
        }

        /// <summary>
        /// User selected to update the signals
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The choice is stored before DialogResult, because setting DialogResult closes the
            // modal window at once.
            ViewModel.UserChoice = (int)DialogResponseCode.kUpdate;
            DialogResult = true;
        }

        /// <summary>
        /// User selected to have the work performed with a task
        /// </summary>
        private void TaskButton_Click(object sender, RoutedEventArgs e)
        {
            // Task also sets DialogResult to true. Callers must read UserChoice to tell it apart
            // from Update.
            ViewModel.UserChoice = (int)DialogResponseCode.kTask;
            DialogResult = true;
        }
    }
}
