using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Autodesk.Electrical.Project.Resources;


namespace Autodesk.Electrical.Project
{
    /// <summary>
    /// Specific class for holding the data for the ViewModel of the CopyProjectDialog.
    /// </summary>
    public class CopyProjectViewModel : ObservableObjectBase, IDataErrorInfo
    {

        #region Member Variables

        /// <summary>
        /// Kept lower case because every comparison lower-cases the input first.
        /// </summary>
        public const string PROJECT_EXT = ".wdp";
        // As knowledge given the LISP team, the the LISP call makes files inside the target folder
        // with names extended by about 20 characters.  To play safe, we set a limit of 
        // 247 as that is the max directory allowed by AutoCAD - 20.
        public const int MAX_DIR = 247;

        private string _existingProjectPath;
        private string _newProjectName;
        private string _newProjectLocation;

        /// <summary>
        /// Is the Existing Project Path Valid
        /// </summary>
        private bool _existingProjectPathValid;

        /// <summary>
        /// Is the New Project *name* Valid
        /// </summary>
        private bool _newProjectNameValid;

        /// <summary>
        /// Is the New Project *location* Valid
        /// </summary>
        private bool _newProjectLocationValid;

        #endregion

        #region Public Methods

        /// <summary>
        /// Get's the "new project" full path i.e. including the 
        /// file name with .wdp extension. 
        /// </summary>
        /// <returns>Returns null if paths are invalid.</returns>
        public string GetNewProjectFullPath()
        {
            // Returns empty when there is no name, null when any part fails the path check, and
            // the bare file name when there is no location. Otherwise it returns an absolute path,
            // e.g. name "x" and location "C:\P\x" give "C:\P\x\x.wdp".
            if (NewProjectName == null)
                return string.Empty;

            string file = NewProjectName;

            // The extension is appended only when missing, compared case-insensitively, so "x.WDP"
            // is kept as typed.
            if (!file.ToLower().EndsWith(PROJECT_EXT))
                file += PROJECT_EXT;

            if (NewProjectLocation != null)
            {
                if (!IsValidSystemPath(NewProjectLocation) || !IsValidSystemPath(file))
                    return null;

                if (IsValidSystemPath(Path.Combine(NewProjectLocation, file)))
                    return Path.GetFullPath(Path.Combine(NewProjectLocation, file));
                else
                    return null;
            }

            return file;
        }

        /// <summary>
        /// Status: asServed by LISP flow
        /// </summary>
        /// <returns></returns>
        private bool IsSourceAndTargetProjectIdentical()
        {
            if (ExistingProjectPath == null)
            {
                return false;
            }

            string source;
            if (IsValidSystemPath(ExistingProjectPath))
            {
                // Both sides are full paths compared lower-cased, so "C:\P\A.wdp" and "c:\p\a.WDP"
                // count as the same project.
                source = Path.GetFullPath(ExistingProjectPath).ToLower();
            }
            else
            {
                return false;
            }

            string target = GetNewProjectFullPath();
            if (target == null)
            {
                return false;
            }
            target = target.ToLower();

            return source == target;
        }

        /// <summary>
        /// Check if the projects has the same name as other opened project
        /// Keep AceCommand.py's project name check in sync with this
        /// Status: Migrated from LISP flow
        /// </summary>
        /// <returns></returns>
        private bool IsProjectSameNameAsExisting()
        {
            ResultBuffer rbTarget = new ResultBuffer();

            string targetFullPath = GetNewProjectFullPath();
            if (targetFullPath == null)
            {
                rbTarget.Dispose();
                return false;
            }

            // Check project Name
            rbTarget.Add(new TypedValue((int)Autodesk.AutoCAD.Runtime.LispDataType.Text, "ace_isProjectSameNameAsExisting"));
            // Asks LISP whether the target name clashes. An empty result or a first value of "0"
            // means no clash; any other first value counts as a clash.
            rbTarget.Add(new TypedValue((int)Autodesk.AutoCAD.Runtime.LispDataType.Text, targetFullPath));

            ResultBuffer rb = Autodesk.AutoCAD.ApplicationServices.Core.Application.Invoke(rbTarget);
            rbTarget.Dispose();
            TypedValue[] tvList = rb.AsArray();
            rb.Dispose();
            if (tvList == null ||
                tvList.Length == 0 ||
                tvList[0].Value.ToString() == "0")
            {
                return false;
            }

            return true;
        }

        private bool IsValidProjectPath(string projectPath)
        {
            if (projectPath == null) return false;
            if (!File.Exists(projectPath)) return false;
            // The file must exist and end in ".wdp", ignoring case.
            if (!projectPath.ToLower().EndsWith(PROJECT_EXT)) return false;

            return true;
        }

        /// <summary>
        /// This code verifies that the *source* project can exist on the current filesystem.
        /// Status: Does not exist in LISP flow, but is required because LISP flow will throw 
        /// on invalid files - which we want to fatch here. 
        /// </summary>
        /// <returns>True if projectPath is a valid system path, false otherwise</returns>
        private bool IsValidSystemPath(string projectPath)
        {
            try
            {
                // GetFullPath throws on illegal characters or overlong paths. Only those three
                // exception types mean "invalid"; any other exception propagates.
                string projectDir = Path.GetFullPath(projectPath);
                string newPath = Path.Combine(projectPath, "test");

                // The directory part is limited to MAX_DIR characters, so a 248-character folder
                // is rejected. A drive root has no directory part and counts as itself.
                if ((Path.GetDirectoryName(projectDir) ?? projectDir).Length > MAX_DIR)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                if (e is PathTooLongException ||
                    e is ArgumentException ||
                    e is NotSupportedException)
                {
                    return false;
                }
                else
                {
                    throw;
                }
            }

            return true;
        }

        /// <summary>
        /// Ensures the target location can exist on the filesystem.
        /// </summary>
        /// <returns></returns>
        private bool IsValidSystemPathTargetProject()
        {

            // No need to pass this to the IsValidSystemPath() method as 
            // we don't want to return. 
            string getPathTry = GetNewProjectFullPath();
            // Callers test for an empty name first, because a missing name yields an empty string
            // here, not null.
            if (getPathTry == null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Observable properties

        /// <summary>
        /// Gets or sets the Existing Project Path
        /// </summary>
        public string ExistingProjectPath
        {
            get { return _existingProjectPath; }
            set
            {
                // The equality guard keeps the binding, the TextChanged handlers and the autofill
                // from re-notifying for an unchanged value.
                if (_existingProjectPath != value)
                {
                    _existingProjectPath = value;
                    Notify(PropertyKey.ExistingProjectPath);
                }
            }
        }

        /// <summary>
        /// Gets or sets the new project name, i.e. do not expect an 
        /// absolute path here.
        /// </summary>
        public string NewProjectName
        {
            get { return _newProjectName; }
            set
            {
                if (_newProjectName != value)
                {
                    _newProjectName = value;
                    Notify(PropertyKey.NewProjectName);
                }
            }
        }

        /// <summary>
        /// Gets or sets the new project location.
        /// </summary>
        public string NewProjectLocation
        {
            get { return _newProjectLocation; }
            set
            {
                if (_newProjectLocation != value)
                {
                    _newProjectLocation = value;
                    Notify(PropertyKey.NewProjectLocation);
                }
            }
        }

        /// <summary>
        /// Gets or sets the user's selected behavior when the project 
        /// is copied to a custom location
        /// </summary>
        private bool _useSelectedProjectAsTemplate = true;

        /// <summary>
        /// Starts true, so the checkbox opens checked.
        /// </summary>
        public bool UseSelectedProjectAsTemplate
        {
            get { return _useSelectedProjectAsTemplate; }
            set
            {
                if (_useSelectedProjectAsTemplate != value)
                {
                    _useSelectedProjectAsTemplate = value;
                    Notify(PropertyKey.UseSelectedProjectAsTemplate);
                }
            }
        }

        /// <summary>
        /// Gets whether the ViewModel data is valid i.e. has current
        /// project data and will be able to copy up.
        /// </summary>
        public bool IsValidData
        {
            get
            {
                // The flags are set only when WPF queries the indexer for each bound field. Until
                // all three fields have been validated, this stays false.
                return _existingProjectPathValid && _newProjectNameValid && _newProjectLocationValid;
            }
        }
        #endregion

        #region IDataErrorInfo Implementation

        /// <summary>
        /// Returns the error(s), i.e. if the property is not valid.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string this[string name]
        {
            get
            {
                string result = null;

                // Checks run in order and the first failure is the message shown.
                if (PropertyKey.ExistingProjectPath == name)
                {
                    if (string.IsNullOrEmpty(ExistingProjectPath))
                    {
                        result = StringResource.FieldEmptyError;
                    }
                    else if (!IsValidSystemPath(ExistingProjectPath))
                    {
                        result = StringResource.InvalidSystemPathError;
                    }
                    else if (!IsValidProjectPath(ExistingProjectPath))
                    {
                        result = StringResource.SourceProjectNotExistError;
                    }

                    _existingProjectPathValid = result == null;
                }

                else if (PropertyKey.NewProjectName == name)
                {
                    if (string.IsNullOrEmpty(NewProjectName))
                    {
                        result = StringResource.FieldEmptyError;
                    }
                    else if (!IsValidSystemPathTargetProject())
                    {
                        result = StringResource.InvalidSystemPathError;
                    }
                    else if (IsSourceAndTargetProjectIdentical())
                    {
                        result = StringResource.CopyItselfError;
                    }
                    else if (IsProjectSameNameAsExisting())
                    {
                        result = StringResource.ExistingProjectNameError;
                    }

                    _newProjectNameValid = result == null;
                }

                else if (PropertyKey.NewProjectLocation == name)
                {
                    if (string.IsNullOrEmpty(NewProjectLocation))
                    {
                        result = StringResource.FieldEmptyError;
                    }
                    else if (!IsValidSystemPathTargetProject())
                    {
                        result = StringResource.InvalidSystemPathError;
                    }
                    else if (IsSourceAndTargetProjectIdentical())
                    {
                        result = StringResource.CopyItselfError;
                    }

                    _newProjectLocationValid = result == null;
                }

                // Raised on every query so the OK button's IsEnabled binding re-reads the updated
                // flags.
                Notify(PropertyKey.IsValidData);

                return result;
            }
        }

        /// <summary>
        /// Gets the error from the exception if any
        /// </summary>
        public string Error
        {
            // Always null; errors are reported per property only.
            get { return null; }
        }

        #endregion


        #region Nested Classes

        /// <summary>
        /// Represents the property key.
        /// </summary>
        public class PropertyKey
        {
            /// <summary>
            /// These values must match the property names exactly. WPF and the dialog's handler
            /// compare PropertyChangedEventArgs names against them.
            /// </summary>
            public const string ExistingProjectPath = "ExistingProjectPath";
            public const string NewProjectName = "NewProjectName";
            public const string NewProjectLocation = "NewProjectLocation";
            public const string UseSelectedProjectAsTemplate = "UseSelectedProjectAsTemplate";
            public const string IsValidData = "IsValidData";
        }
        #endregion
    }
}
