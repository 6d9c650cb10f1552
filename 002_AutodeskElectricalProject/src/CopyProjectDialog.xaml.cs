using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Autodesk.AutoCAD.ApplicationServices;
using System.IO;
using WfMessageBox = System.Windows.Forms.MessageBox;
using WfDialogResult = System.Windows.Forms.DialogResult;
using Autodesk.Electrical.Project.Resources;

namespace Autodesk.Electrical.Project
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Need to get data from different classes")]
    public partial class CopyProjectDialog : Window
    {

        #region Private fields

        /// <summary>
        /// Custom ViewModel to make the viewmodel view separation.
        /// </summary>
        private CopyProjectViewModel _viewModel;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the view, then the view model, then fills the source path. The ViewModel getter
        /// attaches the autofill handler, so it must run before InitializeFields for the active
        /// project path to suggest a name and location.
        /// </summary>
        public CopyProjectDialog()
        {
            //Create the design.
            InitializeComponent();

            //Add a datacontext for the ViewModel.
            DataContext = ViewModel;
            // Setting the source path here raises PropertyChanged, which fills in the suggested
            // new name and, through it, the location.
            InitializeFields();
        }
        /// <summary>
        /// Setting the owner by window handle lets WindowStartupLocation=CenterOwner center the
        /// dialog on the AutoCAD window and keeps it above that window. Call this before
        /// ShowDialog.
        /// </summary>
        public void SetParentWindow(IntPtr parent)
        {
          
            WindowInteropHelper wHelper = new WindowInteropHelper(this);
            wHelper.Owner = parent;
        }
        #endregion
        #region Initialize Fields

        private void InitializeFields()
        {
            CopyActiveProjectPath();
        }
        #endregion

        /// <summary>
        /// SourceInitialized is the first point where the window handle exists; before it the
        /// handle is zero and the style change would do nothing.
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            HideMinimizeAndMaximizeButtons();
        }

        /// <summary>
        /// Hide minimize and maximize windows controls.
        /// </summary>
        private void HideMinimizeAndMaximizeButtons()
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            var value = Win32Interop.GetWindowLong(hwnd, Win32Interop.GWL_STYLE);
            // Clears only the two title-bar button bits and keeps every other style bit.
            Win32Interop.SetWindowLong(hwnd, Win32Interop.GWL_STYLE, (value & ~Win32Interop.WS_MAXIMIZEBOX & ~Win32Interop.WS_MINIMIZEBOX));
        }

        private void CopyActiveProjectPath()
        {
            ViewModel.ExistingProjectPath = AceMgdUtils.ProjectUtil.GetActiveProjectFileName();
        }

        private void Dialog_Closing(object sender, CancelEventArgs e)
        {
            // Detaches the autofill handler so later view model changes no longer rewrite the
            // fields.
            ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }

        #region Event Handler

        private void UseActiveProjectButton_Click(object sender, RoutedEventArgs e)
        {
            CopyActiveProjectPath();
        }

        private void BrowseExistingProjectPathButton_Click(object sender, RoutedEventArgs e)
        {
            var strpath = ViewModel.ExistingProjectPath;
            // Falls back to the active project when the typed path is not an existing file, so the
            // open dialog starts in a real folder.
            if (!File.Exists(strpath))
            {
                strpath = AceMgdUtils.ProjectUtil.GetActiveProjectFileName();
            }


            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog
            {
                FileName = strpath,
                DefaultExt = CopyProjectViewModel.PROJECT_EXT,
                Filter = StringResource.ElectricalProjectFile + "|*" + CopyProjectViewModel.PROJECT_EXT
            };

            dlg.InitialDirectory = System.IO.Path.GetDirectoryName(dlg.FileName);
            // Show open file dialog box
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                //update the control field
                ViewModel.ExistingProjectPath = dlg.FileName;
            }
        }

        private void BrowseNewProjectLocationButton_Click(object sender, RoutedEventArgs e)
        {
            string currentDir = ViewModel.NewProjectLocation;
            // Walks up to the nearest existing ancestor. For example, "C:\P\a\b" becomes "C:\P"
            // when only that folder exists. The loop ends with null if no ancestor exists.
            while (!string.IsNullOrEmpty(currentDir) && !Directory.Exists(currentDir))
                currentDir = Directory.GetParent(currentDir)?.ToString();

            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = StringResource.SelectFolderDialogTitle;
            dialog.ShowNewFolderButton = true;
            dialog.SelectedPath = currentDir;

            WfDialogResult result = dialog.ShowDialog();

            if (WfDialogResult.OK == result)
            {
                //update the control field
                ViewModel.NewProjectLocation = dialog.SelectedPath;
            }
        }

        private void ExistingProjectPathTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The binding already pushes text on every change. The setter's equality check stops
            // this second assignment from raising a duplicate notification.
            ViewModel.ExistingProjectPath = ExistingProjectPathTextBox.Text;
        }

        private void NewProjectNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.NewProjectName = NewProjectNameTextBox.Text;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Enter also reaches here through IsDefault. The dialog closes with true only when all
            // three fields last validated clean.
            if (ViewModel.IsValidData)
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// Handles click on Help button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnHelpButton_Click(object sender, RoutedEventArgs e)
        {
            // The second argument is the help topic id for this dialog.
            Autodesk.AutoCAD.ApplicationServices.Application.InvokeHelp(AceCommonWrapper.Common.ACE_HELPFILENAME, "CopyProjectDialog");
        }

        #endregion

        /// <summary>
        /// Autofill target project fields by using reference file name.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            if (CopyProjectViewModel.PropertyKey.ExistingProjectPath == e.PropertyName)
            {
                string filePath = ViewModel.ExistingProjectPath;
                // The extension is compared lower-cased, so ".WDP" is accepted.
                if (File.Exists(filePath) && Path.GetExtension(filePath).ToLower() == CopyProjectViewModel.PROJECT_EXT)
                {
                    try
                    {
                        string File_Name = Path.GetFileNameWithoutExtension(filePath);
                        //update the target file name control field
                        ViewModel.NewProjectName = File_Name + StringResource.CopySuffix + CopyProjectViewModel.PROJECT_EXT;
                    }
                    catch (Exception)
                    {
                        //do not fix the filename so the newfile is empty.
                    }
                }
            }

            else if (CopyProjectViewModel.PropertyKey.NewProjectName == e.PropertyName)
            {
                string filePath = ViewModel.ExistingProjectPath;
                if (File.Exists(filePath) && Path.GetExtension(filePath).ToLower() == CopyProjectViewModel.PROJECT_EXT)
                {
                    try
                    {
                        string existingFile_Name = Path.GetFileNameWithoutExtension(filePath);
                        string newFile_Name = Path.GetFileNameWithoutExtension(ViewModel.NewProjectName);
                        string existingProjectDir = Path.GetDirectoryName(filePath);
                        // The location is the source folder's parent plus the new name without
                        // extension. For example, "C:\P\demo\demo.wdp" with "demo-copy.wdp" gives
                        // "C:\P\demo-copy". Every name change overwrites the location. When the
                        // source folder is a root, the parent is null and Path.Combine throws, so
                        // the location is left unchanged.
                        string parentDir = Directory.GetParent(existingProjectDir)?.ToString();
                        string completePath = Path.Combine(parentDir, newFile_Name);

                        // In case the project name and folder entered by the user is the same as the current project name, 
                        // we need to guess his input folder and added "-copy" . For example, if I wanna name my new project "foo", 
                        // My input folder is "C:\Users\Administrator\Desktop\foo", we should guess he wants "C:\Users\Administrator\Desktop\foo-copy"
                        // For issue #275958
                        if (existingFile_Name.ToLower() == newFile_Name.ToLower())
                        {
                            completePath += StringResource.CopySuffix;
                        }

                        //update the target folder control field
                        ViewModel.NewProjectLocation = completePath;
                    }
                    catch (Exception)
                    {
                        //do not fix the folder so the folder path is empty.
                    }
                }
            }
        }

        #region Public properties

        public CopyProjectViewModel ViewModel
        {
            get
            {
                // Created on first use, and only this instance gets the autofill handler. A model
                // assigned through the setter is not hooked.
                if (_viewModel == null)
                {
                    //Using custom ViewModel.
                    _viewModel = new CopyProjectViewModel();
                    _viewModel.PropertyChanged += OnViewModelPropertyChanged;
                }
                return _viewModel;
            }
            set { _viewModel = value; }
        }

        /// <summary>
        /// Gets the Existing Project Path. 
        /// Note that, if the user enters a project folder which does not exist, we 
        /// will return the entered string. We will not throw.
        /// </summary>
        public string ExistingProjectPath
        {
            get
            {
                return ViewModel.ExistingProjectPath;
            }
        }

        /// <summary>
        /// Gets the New Project Full Path (Including Name)
        /// Note that, if the user enters a project "location" which does not exist, 
        /// we are not going to validate. We will simply return the string the user 
        /// entered along with the Project Name.
        /// </summary>
        public string NewProjectPath
        {
            get
            {
                // May be null when a path check fails, or a bare file name when no location is
                // set.
                return ViewModel.GetNewProjectFullPath();
            }
        }

        /// <summary>
        /// Gets the user's check box selection for using the project template
        /// </summary>
        public bool UseSelectedProjectAsTemplate
        {
            get
            {
                return ViewModel.UseSelectedProjectAsTemplate;
            }
        }
        #endregion
    }
}
