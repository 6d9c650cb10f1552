/*
 * View model for a wizard page where the user chooses whether to create catalog and footprint
 * databases and whether to migrate each from a source .mdb file. Bound properties hold the
 * checkboxes, target names and source paths, plus error flags used for error styling. The
 * IDataErrorInfo indexer returns no error text; each query instead switches
 * NavigationPanelSetting.IsCreateEnabled. CanCreateAndMigrateDatabase checks the names against the
 * server's existing databases and validates the source files. Only on success does it copy the
 * settings into CreateCatalogDatabase, CreateFootprintDatabase, MigrateCatalogDatabase and
 * MigrateFootprintDatabase.
 */
using Autodesk.MigrationAssistant.Model;
using Autodesk.MigrationAssistant.Properties;
using System.IO;
using System.Linq;
using Autodesk.Electrical.Database;

namespace Autodesk.MigrationAssistant.ViewModel
{
    /// <summary>
    /// Implements IDataErrorInfo so that bindings validating on data errors query the indexer with
    /// each bound property name.
    /// </summary>
    class CreateAndMigratePageViewModel : WizardPageViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Returned by GetHelpMurlSuffix for this page.
        /// </summary>
        const string HELP_MURL_SUFFIX = "-create-migrate";
        const PageType PAGE_TYPE = PageType.CreateAndMigratePage;

        #region Private Fields
        //Create and Migrate
        private bool mIsCreateCatDbEnabled = false;
        private bool mIsMigrateCatDbEnabled = false;
        /// <summary>
        /// The name-error and invalid-source flags are raised only by CanCreateAndMigrateDatabase.
        /// They are cleared by ResetValidationError, including when the matching field is edited.
        /// </summary>
        private bool mIsCatalogDbNameError = false;
        private bool mIsInvalidCatalogMdb = false;


        private bool mIsCreateFpDbEnabled = false;
        private bool mIsMigrateFpDbEnabled = false;       
        private bool mIsFootprintDbNameError = false;
        private bool mIsInvalidFootprintMdb = false;
        private string mCatalogDbName = string.Empty;
        private string mCatalogSourceMdbName = string.Empty;

        private string mFootprintDbName = string.Empty;
        private string mFootprintSourceMdbName = string.Empty;
        #endregion

        /// <summary>
        /// catValidator checks both the catalog and the footprint source files, and
        /// mDbConfigService supplies the names of databases already on the server.
        /// </summary>
        private ICatStoreValidationService catValidator = new CatalogStoreValidationService();
        IDatabaseCreation mDbCreation = new DatabaseCreationService();
        IDataMigration mDbMigration = new DataMigrationService();
        IDbConfigurationService mDbConfigService = new DatabaseConfigurationService();

        public CreateAndMigratePageViewModel()
        {
            // Shows the Create button for this page; the indexer decides whether it is enabled.
            NavigationPanelSetting.IsCreateVisible = true;
            mDbMigration.ProgressChanged += OnMigrationProgressChanged; 
        }

        private void OnMigrationProgressChanged(object sender, ProgressEventArgs e)
        {
        }

        #region Public Properties
        //Create and Migrate
        public bool IsCreateCatDbEnabled
        {
            get { return mIsCreateCatDbEnabled; }
            set
            {
                // Raising change for the name and source fields makes WPF re-query the indexer for
                // them, so Create enablement is recomputed when the checkbox toggles. These two
                // notifications are sent even when the value did not change.
                SetProperty(ref mIsCreateCatDbEnabled, value);
                OnPropertyChanged("CatalogDbName");
                OnPropertyChanged("CatalogSourceMdbName");
            }
        }

        public bool IsCreateFpDbEnabled
        {
            get { return mIsCreateFpDbEnabled; }
            set
            {
               SetProperty(ref mIsCreateFpDbEnabled, value);
               OnPropertyChanged("FootprintDbName");
               OnPropertyChanged("FootprintSourceMdbName");
            }
        }

        public string CatalogDbName
        {
            get { return mCatalogDbName; }
            set
            {
                // Editing the name clears only the catalog name error style, before the new value
                // is stored. Assigning the same value keeps the style.
                if (value != mCatalogDbName)
                    ResetValidationError(ClearErrorType.ClearCatDbNameErr);

                SetProperty(ref mCatalogDbName, value);
            }
        }

        public string FootprintDbName
        {
            get { return mFootprintDbName; }
            set
            {
                // Works like CatalogDbName, but for the footprint name error style.
                if (value != FootprintDbName)
                    ResetValidationError(ClearErrorType.ClearFpDbNameErr);

                SetProperty(ref mFootprintDbName, value);
            }
        }

        public bool IsMigrateCatDbEnabled
        {
            get { return mIsMigrateCatDbEnabled; }
            set
            {

                SetProperty(ref mIsMigrateCatDbEnabled, value);
                // Toggling migration re-validates only the source path, because the target name's
                // rule depends only on the create checkbox.
                OnPropertyChanged("CatalogSourceMdbName");
            }
        }

        public bool IsMigrateFpDbEnabled
        {
            get { return mIsMigrateFpDbEnabled; }
            set
            {
            
              SetProperty (ref mIsMigrateFpDbEnabled, value);
              OnPropertyChanged("FootprintSourceMdbName");
            }
        }

        public string CatalogSourceMdbName
        {
            get { return mCatalogSourceMdbName; }
            set
            { 
                // A different path clears only the invalid catalog source style, leaving the name
                // errors in place.
                if (value != mCatalogSourceMdbName)
                    ResetValidationError(ClearErrorType.ClearInvalidCatMdbErr);

                SetProperty(ref mCatalogSourceMdbName, value);
            }
        }

        public string FootprintSourceMdbName
        {
            get { return mFootprintSourceMdbName; }
            set
            {
                if (value != mFootprintSourceMdbName)
                    ResetValidationError(ClearErrorType.ClearInvalidFpMdbErr);

                SetProperty(ref mFootprintSourceMdbName, value);
            }
        }

        public bool IsCatalogDbNameError
        {
            get { return mIsCatalogDbNameError; }
            set
            {
                SetProperty(ref mIsCatalogDbNameError, value);
            }
        }

        public bool IsFootprintDbNameError
        {
            get { return mIsFootprintDbNameError; }
            set
            {
                SetProperty(ref mIsFootprintDbNameError, value);
            }
        }

        public bool IsInvalidCatalogMdb
        {
            get { return mIsInvalidCatalogMdb; }
            set
            {
                SetProperty (ref mIsInvalidCatalogMdb , value);
            }
        }

        public bool IsInvalidFootprintMdb
        {
            get { return mIsInvalidFootprintMdb; }
            set
            {
              SetProperty (ref mIsInvalidFootprintMdb, value);
            }
        }
        #endregion

        //Create and Migrate - Validation
        #region IDataErrorInfo Members
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// WPF calls this with each bound property name. It always returns an empty string, so no
        /// error text is shown; its effect is to set NavigationPanelSetting.IsCreateEnabled. Each
        /// call overwrites that flag, so the last column re-queried decides it.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;
                switch (columnName)
                {
                    // Example: with create catalog checked and an empty name, this gives false.
                    // With a name it gives true, since at least one create box is then checked.
                    case "CatalogDbName" :
                        if (IsCreateCatDbEnabled )
                        {
                            if(string.IsNullOrEmpty(CatalogDbName))
                            {
                                NavigationPanelSetting.IsCreateEnabled = false;
                                break;
                            }
                        }
                        // Create stays disabled when neither database is to be created, whatever
                        // the name.
                        if(!IsCreateCatDbEnabled && !IsCreateFpDbEnabled)
                        {
                            NavigationPanelSetting.IsCreateEnabled = false;
                            break;
                        }
                        NavigationPanelSetting.IsCreateEnabled = true;
                        break;

                    case "FootprintDbName":
                        if (IsCreateFpDbEnabled)
                        {
                            if (string.IsNullOrEmpty(FootprintDbName))
                            {
                                NavigationPanelSetting.IsCreateEnabled = false;
                                break;
                            }
                        }
                        if (!IsCreateCatDbEnabled && !IsCreateFpDbEnabled)
                        {
                            NavigationPanelSetting.IsCreateEnabled = false;
                            break;
                        }
                        NavigationPanelSetting.IsCreateEnabled = true;
                        break;

                    // The source path matters only when the catalog is both created and migrated;
                    // then it must be non-empty and name an existing file. Example: both boxes
                    // checked and a path to a missing file give false.
                    case "CatalogSourceMdbName":
                        if (IsCreateCatDbEnabled && IsMigrateCatDbEnabled)
                        {
                            if (string.IsNullOrEmpty(CatalogSourceMdbName) || !File.Exists(CatalogSourceMdbName))
                            {
                                NavigationPanelSetting.IsCreateEnabled = false;
                                break;
                            }
                        }

                        if (!IsCreateCatDbEnabled && !IsCreateFpDbEnabled)
                        {
                            NavigationPanelSetting.IsCreateEnabled = false;
                            break;
                        }
                        NavigationPanelSetting.IsCreateEnabled = true;
                        break;

                    // This mirrors the catalog source rule, using the footprint checkboxes and
                    // path.
                    case "FootprintSourceMdbName":
                        if (IsCreateFpDbEnabled && IsMigrateFpDbEnabled)
                        {
                            if (string.IsNullOrEmpty(FootprintSourceMdbName) || !File.Exists(FootprintSourceMdbName))
                            {
                                NavigationPanelSetting.IsCreateEnabled = false;
                                break;
                            }
                        }

                        if (!IsCreateCatDbEnabled && !IsCreateFpDbEnabled)
                        {
                            NavigationPanelSetting.IsCreateEnabled = false;
                            break;
                        }
                        NavigationPanelSetting.IsCreateEnabled = true;
                        break;

                    // Both create checkboxes share one rule: Create is enabled when at least one
                    // of them is checked.
                    case "IsCreateCatDbEnabled" :
                    case "IsCreateFpDbEnabled" :
                        if(!IsCreateCatDbEnabled && !IsCreateFpDbEnabled)
                        {
                            NavigationPanelSetting.IsCreateEnabled = false;
                            break;
                        }
                        NavigationPanelSetting.IsCreateEnabled = true;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Runs every check rather than stopping at the first, except for an invalid catalog
        /// source. Each failing check overwrites ValidationErrorMsg, so the message shown is the
        /// last failure found. Example: an empty catalog name plus an existing footprint name shows
        /// the footprint message, while both name error flags stay set.
        /// </summary>
        public bool CanCreateAndMigrateDatabase()
        {
            //reset all validation error.
            ResetValidationError();

            bool result = true;
            System.Collections.Generic.List<string> dbNameList;
            //Get Database name List.
            bool hasSuccess = mDbConfigService.GetDatabaseNames(ConnectionContext, out dbNameList);
            // A failed lookup records a connection error and makes the result false, but the
            // checks below still run.
            if (!hasSuccess)
            {
                IsValidationError = true;
                ValidationErrorMsg = Resources.ConnectionErrorMessage;
                result = false;
            }

            if (IsCreateCatDbEnabled)
            {
                // Whitespace-only names count as empty because of the Trim check.
                if (string.IsNullOrEmpty(CatalogDbName) || string.IsNullOrEmpty(CatalogDbName.Trim()))
                {
                    IsValidationError = true;
                    IsCatalogDbNameError = true;    //Check for Error Style
                    ValidationErrorMsg = Resources.CatDbEmptyErrorMsg;
                    result = false;
                }
            }
            if (IsCreateFpDbEnabled)
            {
                if (string.IsNullOrEmpty(FootprintDbName) || string.IsNullOrEmpty(FootprintDbName.Trim()))
                {
                    IsValidationError = true;
                    IsFootprintDbNameError = true;  //Check for Error Style
                    ValidationErrorMsg =Resources.FpDbEmptyErrorMsg;
                    result = false;
                }
            }

            // Names match case-insensitively, so "Catalog" clashes with an existing "CATALOG". The
            // footprint check below uses current-culture rather than ordinal comparison.
            if (IsCreateCatDbEnabled)
            {
                //check if the database with the provided name exists already
                if (dbNameList.FindAll(o => o.Equals(CatalogDbName, System.StringComparison.OrdinalIgnoreCase)).Any())
                {
                    IsValidationError = true;
                    IsCatalogDbNameError = true;    //Check for Error Style
                    ValidationErrorMsg = string.Format(Resources.DbNameExistErrorMsg, CatalogDbName);
                    result = false;
                }
            }

            if (IsCreateFpDbEnabled)
            {
                //check if the database with the provided name exists already
                if (dbNameList.FindAll(o => o.Equals(FootprintDbName, System.StringComparison.CurrentCultureIgnoreCase)).Any())
                {
                    IsValidationError = true;
                    IsFootprintDbNameError = true;  //Check for Error Style
                    ValidationErrorMsg =string.Format(Resources.DbNameExistErrorMsg, FootprintDbName);
                    result = false;
                }
            }

            System.Collections.Generic.List<string> errList = new System.Collections.Generic.List<string>();
            if (IsMigrateCatDbEnabled)
            {
              
              // The validator's result decides here; the entries it adds to errList are not shown
              // to the user by this method.
              bool isMdbValid = catValidator.IsValidAccessDb(mCatalogSourceMdbName, errList, AceDbType.CATALOG);
              if (!isMdbValid)
              {
                  IsValidationError = true;
                  IsInvalidCatalogMdb = true;
                  ValidationErrorMsg = Resources.CatalogInvalidMdbMessage;
                  // An invalid catalog source returns at once, so the footprint source check and
                  // UpdateDatabaseObjects do not run in this call.
                  return false;
              }
            }

            if (IsMigrateFpDbEnabled)
            {
                
                bool isMdbValid = catValidator.IsValidAccessDb(FootprintSourceMdbName, errList, AceDbType.FOOTPRINT);
                if (!isMdbValid)
                {
                    IsValidationError = true;
                    IsInvalidFootprintMdb = true;
                    ValidationErrorMsg = Resources.FootprintInvalidMdbMessage;
                    result = false;
                }
            }

            // The target objects change only when every check passed, so a failed call leaves
            // their earlier settings in place.
            if (result)
            {
                //Update various Database Objects
                UpdateDatabaseObjects();
            }
            return result;
        }

        /// <summary>
        /// The migrate objects target the same names as the create objects, and each object gets
        /// its own enable flag from the matching checkbox.
        /// </summary>
        private void UpdateDatabaseObjects()
        {
            CreateCatalogDatabase.TargetDbName = CatalogDbName;
            CreateCatalogDatabase.IsCreateEnabled = IsCreateCatDbEnabled;

            CreateFootprintDatabase.TargetDbName = FootprintDbName;
            CreateFootprintDatabase.IsCreateEnabled = IsCreateFpDbEnabled;

            MigrateCatalogDatabase.TargetDbName = CatalogDbName;
            MigrateCatalogDatabase.SourceMdb = CatalogSourceMdbName;
            MigrateCatalogDatabase.IsMigrateEnabled = IsMigrateCatDbEnabled;

            MigrateFootprintDatabase.TargetDbName = FootprintDbName;
            MigrateFootprintDatabase.SourceMdb = FootprintSourceMdbName;
            MigrateFootprintDatabase.IsMigrateEnabled = IsMigrateFpDbEnabled;
        }
        #endregion

        /// <summary>
        /// The base reset is always called with All, whatever clearType is. The switch then clears
        /// this page's flags: all four for All, or only the named one. Setters pass a specific
        /// type, so editing one field keeps the other fields' error styling.
        /// </summary>
        public override void ResetValidationError(ClearErrorType clearType = ClearErrorType.All)
        {
            base.ResetValidationError(ClearErrorType.All);

            switch (clearType)
            {
                case ClearErrorType.All:
                    IsCatalogDbNameError = false;
                    IsFootprintDbNameError = false;
                    IsInvalidFootprintMdb = false;
                    IsInvalidCatalogMdb = false;
                    break;

                case ClearErrorType.ClearCatDbNameErr:
                    IsCatalogDbNameError = false;
                    break;

                case ClearErrorType.ClearFpDbNameErr:
                    IsFootprintDbNameError = false;
                    break;

                case ClearErrorType.ClearInvalidCatMdbErr:
                    IsInvalidCatalogMdb = false;
                    break;

                case ClearErrorType.ClearInvalidFpMdbErr:
                    IsInvalidFootprintMdb = false;
                    break;
            }
        }

        #region WizardPageViewModelBase implementation
        public override string GetHelpMurlSuffix
        {
            get
            {
                return HELP_MURL_SUFFIX;
            }
        }

        public override PageType GetPageType
        {
            get
            {
                // Gives the same value as PAGE_TYPE.
                return PageType.CreateAndMigratePage;
            }
        }
        #endregion

        /// <summary>
        /// The title comes from the resource file, so it follows the resources' culture.
        /// </summary>
        public override string PageTitle
        {
            get { return Properties.Resources.CreateAndMigratePageTitle; }
        }
    }
}
