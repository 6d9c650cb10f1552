/*
 * Backs the migrate-only wizard page. It holds the catalog and footprint source Access file paths
 * and their target SQL database names, and keeps the per-database migrate flags and the shared
 * Migrate button state in step as those names change. The property setters clear the matching
 * red-entry error and raise a change for the related enable flag, and the IDataErrorInfo indexer
 * recomputes the flags through AllowToEnableMigrate. OnContextChanged refreshes the list of target
 * database names for the current connection. CanMigrateDatabase must pass before
 * UpdateDatabaseObjects copies the inputs into MigrateCatalogDatabase and MigrateFootprintDatabase
 * for the next page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using Autodesk.Electrical.Database;
using Autodesk.MigrationAssistant.Model;
using Autodesk.MigrationAssistant.Properties;

namespace Autodesk.MigrationAssistant.ViewModel
{
    class MigratePageViewModel : WizardPageViewModelBase, IDataErrorInfo 
    {
        #region Private variables
        /// <summary>
        /// Returned by GetHelpMurlSuffix as this page's part of the help address.
        /// </summary>
        private const string HELP_MURL_SUFFIX = "-migrate";
        private const PageType PAGE_TYPE = PageType.MigratePage;
        /// <summary>
        /// Source names are checked as files with File.Exists, while target names are only required
        /// to be non-empty until IsValidSqlDb runs in CanMigrateDatabase.
        /// </summary>
        private string mCatSourceMdbName;
        private string mFpSourceMdbName;
        private string mCatTargetDbName;
        private string mFpTargetDbName;
        /// <summary>
        /// Recomputed from the four names every time AllowToEnableMigrate runs, and copied to the
        /// database objects by UpdateDatabaseObjects.
        /// </summary>
        private bool mIsCatMigrateEnabled;
        private bool mIsFpMigrateEnabled;
        /// <summary>
        /// Rebuilt by UpdateDatabaseNameList whenever the connection context changes, rather than
        /// updated in place.
        /// </summary>
        private ICollectionView mDbNameSourceView;
        /// <summary>
        /// Each page instance creates its own services: mDbConfigService supplies the target name
        /// list and mValidationService runs the checks in CanMigrateDatabase.
        /// </summary>
        private IDbConfigurationService mDbConfigService = new DatabaseConfigurationService();
        private IDataMigration mDataMigrationService = new DataMigrationService();
        private ICatStoreValidationService mValidationService = new CatalogStoreValidationService();
        /// <summary>
        /// Red-entry flags, set by CanMigrateDatabase on a failed check and cleared by
        /// ResetValidationError.
        /// </summary>
        private bool mIsCatSourceDbInvalid;
        private bool mIsCatTargetDbInvalid;
        private bool mIsFpSourceDbInvalid;
        private bool mIsFpTargetDbInvalid;
        #endregion // Private variables

        #region Construction

        public MigratePageViewModel()
            : base()
        {
            // On this page the shared navigation panel shows the Migrate button in place of
            // Create.
            NavigationPanelSetting.IsCreateVisible = false;
            NavigationPanelSetting.IsMigrateVisible = true;
        }
        #endregion // Construction

        #region Public, ViewBinding properties

        public ICollectionView DbNameSourceView
        {
            get { return mDbNameSourceView; }
        }

        public string CatalogSourceMdbName
        {
            get 
            {
                 return mCatSourceMdbName; 
            }
            set 
            {
                // Only a real change clears the old red entry, so assigning the same text again
                // keeps the error shown.
                if (value != mCatSourceMdbName)
                {
                    ResetValidationError(ClearErrorType.ClearCatSourceDbErr);
                }
                SetProperty<string>(ref mCatSourceMdbName, value, "CatalogSourceMdbName");
                // Raises a change for IsCatMigrateEnabled even though its field is not touched
                // here, so bindings re-read the flag; its value is recomputed elsewhere.
                OnPropertyChanged("IsCatMigrateEnabled");
            }
        }
        
        public string FootprintSourceMdbName 
        { 
            get 
            {
                return mFpSourceMdbName; 
            }
            set 
            {
                if (value != mFpSourceMdbName)
                {
                    ResetValidationError(ClearErrorType.ClearFpSourceErr);
                }
                SetProperty<string>(ref mFpSourceMdbName, value, "FootprintSourceMdbName");
                OnPropertyChanged("IsFpMigrateEnabled");
            }
        }

        public string CatalogTargetDbName 
        { 
            get 
            {
                return mCatTargetDbName; 
            }
            set 
            {
                if (value != mCatTargetDbName)
                {
                    ResetValidationError(ClearErrorType.ClearCatTargetDbErr);
                }
                SetProperty<string>(ref mCatTargetDbName, value, "CatalogTargetDbName");
                OnPropertyChanged("IsCatMigrateEnabled");
            }
        }
        
        public string FootprintTargetDbName 
        { 
            get
            {
                return mFpTargetDbName;
            }
            set
            {
                if (value != mFpTargetDbName)
                {
                    ResetValidationError(ClearErrorType.ClearFpTargetErr);
                }
                SetProperty<string>(ref mFpTargetDbName, value, "FootprintTargetDbName");
                OnPropertyChanged("IsFpMigrateEnabled");
            }
        }
        
        /// <summary>
        /// Set by AllowToEnableMigrate and forced false by the indexer; setting it directly does
        /// not update NavigationPanelSetting.IsMigrateEnabled.
        /// </summary>
        public bool IsCatMigrateEnabled 
        { 
            get
            {
                return mIsCatMigrateEnabled;
            }
            set
            {
                SetProperty<bool>(ref mIsCatMigrateEnabled, value, "IsCatMigrateEnabled");
            }
        }

        public bool IsFpMigrateEnabled 
        {
            get
            {
                return mIsFpMigrateEnabled;
            }
            set
            {
                SetProperty<bool>(ref mIsFpMigrateEnabled, value, "IsFpMigrateEnabled");
            }
        }

        /// <summary>
        /// Each of these four flags marks one input field red after a failed check in
        /// CanMigrateDatabase.
        /// </summary>
        public bool IsCatSourceDbInvalid
        {
            get
            {
                return mIsCatSourceDbInvalid;
            }
            set
            {
                SetProperty<bool>(ref mIsCatSourceDbInvalid, value, "IsCatSourceDbInvalid");
            }
        }
        public bool IsCatTargetDbInvalid
        {
            get
            {
                return mIsCatTargetDbInvalid;
            }
            set
            {
                SetProperty<bool>(ref mIsCatTargetDbInvalid, value, "IsCatTargetDbInvalid");
            }
        }
        public bool IsFpSourceDbInvalid
        {
            get
            {
                return mIsFpSourceDbInvalid;
            }
            set
            {
                SetProperty<bool>(ref mIsFpSourceDbInvalid, value, "IsFpSourceDbInvalid");
            }
        }
        public bool IsFpTargetDbInvalid
        {
            get
            {
                return mIsFpTargetDbInvalid;
            }
            set
            {
                SetProperty<bool>(ref mIsFpTargetDbInvalid, value, "IsFpTargetDbInvalid");
            }
        }

        #endregion // Public, ViewBinding properties

        #region IDataErrorInfo Members

        /// <summary>
        /// No object-level error is ever reported.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Always returns an empty message; the work happens through side effects, updating both
        /// migrate flags and the shared Migrate button for the property named by columnName.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string errorMessage = string.Empty;

                // dynamically evaluate the CanMigrate property as the mdb fields are updated
                // it controls the enable/disable state of Migrate button
                switch (columnName)
                {
                    case "CatalogSourceMdbName":
                        // An empty catalog source turns off catalog migration and the Migrate
                        // button at once, without calling AllowToEnableMigrate, even if the
                        // footprint pair is complete.
                        if (string.IsNullOrEmpty(CatalogSourceMdbName) && !System.IO.File.Exists(CatalogSourceMdbName))
                        {
                            IsCatMigrateEnabled = false;
                            NavigationPanelSetting.IsMigrateEnabled = false;
                            break;
                        }
                        // For example, an existing catalog file with target "CatDb" and an empty
                        // footprint source gives true, so the button is enabled even though
                        // footprint migration stays off.
                        if (AllowToEnableMigrate())
                        {
                            NavigationPanelSetting.IsMigrateEnabled = true;
                        }
                        else
                        {
                            IsCatMigrateEnabled = false;
                            NavigationPanelSetting.IsMigrateEnabled = false;
                        }
                        break;
                    case "FootprintSourceMdbName":
                        if (string.IsNullOrEmpty(FootprintSourceMdbName) && !System.IO.File.Exists(FootprintSourceMdbName))
                        {
                            IsFpMigrateEnabled = false;
                            NavigationPanelSetting.IsMigrateEnabled = false;
                            break;
                        }
                        if (AllowToEnableMigrate())
                        {
                            NavigationPanelSetting.IsMigrateEnabled = true;
                        }
                        else
                        {
                            IsFpMigrateEnabled = false;
                            NavigationPanelSetting.IsMigrateEnabled = false;
                        }
                        break;
                    // Targets are only tested for being non-empty here; whether the SQL database
                    // is usable is checked later in CanMigrateDatabase.
                    case "CatalogTargetDbName":
                        if (AllowToEnableMigrate())
                        {
                            NavigationPanelSetting.IsMigrateEnabled = true;
                        }
                        else
                        {
                            IsCatMigrateEnabled = false;
                            NavigationPanelSetting.IsMigrateEnabled = false;
                        }
                        break;
                    case "FootprintTargetDbName":
                        if (AllowToEnableMigrate())
                        {
                            NavigationPanelSetting.IsMigrateEnabled = true;
                        }
                        else
                        {
                            IsFpMigrateEnabled = false;
                            NavigationPanelSetting.IsMigrateEnabled = false;
                        }
                        break;
                    // These two cases only refresh the button, because AllowToEnableMigrate
                    // overwrites both flags from the names anyway.
                    case "IsCatMigrateEnabled":
                        if (AllowToEnableMigrate())
                        {
                            NavigationPanelSetting.IsMigrateEnabled = true;
                        }
                        else
                        {
                            NavigationPanelSetting.IsMigrateEnabled = false;
                        }
                        break;
                    case "IsFpMigrateEnabled":
                        if (AllowToEnableMigrate())
                        {
                            NavigationPanelSetting.IsMigrateEnabled = true;
                        }
                        else
                        {
                            NavigationPanelSetting.IsMigrateEnabled = false;
                        }
                        break;
                }
                return errorMessage;
            }
        }

        #endregion

        #region Helper functions

        /// <summary>
        /// Enables migrate button if at least DB is eligible for migration
        /// </summary>
        private bool AllowToEnableMigrate()
        {
            // Has side effects: both flags are reassigned on every call. The catalog pair
            // qualifies only with a non-empty existing source file and a non-empty target name,
            // for example "C:\cat.mdb" that exists with target "CatDb".
            IsCatMigrateEnabled = !string.IsNullOrEmpty(CatalogSourceMdbName)
                && System.IO.File.Exists(CatalogSourceMdbName) && !string.IsNullOrEmpty(CatalogTargetDbName);
            IsFpMigrateEnabled = !string.IsNullOrEmpty(FootprintSourceMdbName)
                && System.IO.File.Exists(FootprintSourceMdbName) && !string.IsNullOrEmpty(FootprintTargetDbName);
            // Either database alone is enough to allow migration.
            return (IsCatMigrateEnabled || IsFpMigrateEnabled);
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            // A new connection can point at another server, so the target name list is fetched
            // again.
            UpdateDatabaseNameList();
        }

        public void UpdateDatabaseNameList()
        {
            // Without a configuration service the previous view is left unchanged.
            if (mDbConfigService == null)
                return;
            List<string> dbNames = null;
            // If the service leaves dbNames null, the view is built over a null source. The change
            // notification makes bindings read the new view.
            mDbConfigService.GetDatabaseNames(ConnectionContext, out dbNames);
            mDbNameSourceView = CollectionViewSource.GetDefaultView(dbNames);
            OnPropertyChanged("DbNameSourceView");
        }

        /// <summary>
        /// Resets validation errors to have a clean validation state
        /// </summary>
        /// <param name="clearType">It is optional parameter, 
        /// defaults to ClearErrorType.All</param>
        public override void ResetValidationError(ClearErrorType clearType = ClearErrorType.All)
        {
            // Call the parent class herlper method to clear
            base.ResetValidationError(ClearErrorType.All);

            // Clear all red-entry validation errors on UI for
            // specified clear type
            switch (clearType)
            {
                // All clears every red entry, while the other cases clear only the field whose
                // text changed.
                case ClearErrorType.All:
                    IsCatSourceDbInvalid = false;
                    IsCatTargetDbInvalid = false;
                    IsFpSourceDbInvalid = false;
                    IsFpTargetDbInvalid = false;
                    break;
                case ClearErrorType.ClearCatSourceDbErr:
                    IsCatSourceDbInvalid = false;
                    break;
                case ClearErrorType.ClearCatTargetDbErr:
                    IsCatTargetDbInvalid = false;
                    break;
                case ClearErrorType.ClearFpSourceErr:
                    IsFpSourceDbInvalid = false;
                    break;
                case ClearErrorType.ClearFpTargetErr:
                    IsFpTargetDbInvalid = false;
                    break;
            }
        }

        /// <summary>
        /// Function which decides on whether all parameters such as sourceMdb, targetDBname,
        /// sql server instance details are valid to attempt migrating the mdb to specified
        /// sql server instance. If valid details are not given, migration will not
        /// proceed and it will return false and will show error accordingly
        /// </summary>
        public bool CanMigrateDatabase()
        {
            // Clears stale red entries from an earlier attempt so only the errors found now are
            // shown.
            ResetValidationError(ClearErrorType.All);

            // Passed to every check, but this method does not read it afterwards.
            List<string> errorLog = new List<string>();
            // Checks run catalog before footprint and source before target, and stop at the first
            // failure, so only one field is marked red and one message is shown.
            if (IsCatMigrateEnabled)
            {
                if (!mValidationService.IsValidAccessDb(CatalogSourceMdbName,
                    errorLog, AceDbType.CATALOG))
                {
                    IsValidationError = true;
                    IsCatSourceDbInvalid = true;
                    ValidationErrorMsg = Resources.CatalogInvalidMdbMessage;
                    return false;
                }
                // The target is checked against the server in ConnectionContext, which the wizard
                // copies from the previous page.
                if (!mValidationService.IsValidSqlDb(ConnectionContext, 
                    CatalogTargetDbName, errorLog, AceDbType.CATALOG))
                {
                    IsValidationError = true;
                    IsCatTargetDbInvalid = true;
                    ValidationErrorMsg = Resources.CatalogInvalidSQLMessage;
                    ValidationLogPath = string.Empty;
                    return false;
                }
            }
            // A disabled database is skipped completely, so invalid names for it never block the
            // other database.
            if (IsFpMigrateEnabled)
            {
                if (!mValidationService.IsValidAccessDb(FootprintSourceMdbName,
                    errorLog, AceDbType.FOOTPRINT))
                {
                    IsValidationError = true;
                    IsFpSourceDbInvalid = true;
                    ValidationErrorMsg = Resources.FootprintInvalidMdbMessage;
                    ValidationLogPath = string.Empty;
                    return false;
                }
                if (!mValidationService.IsValidSqlDb(ConnectionContext, FootprintTargetDbName,
                    errorLog, AceDbType.FOOTPRINT))
                {
                    IsValidationError = true;
                    IsFpTargetDbInvalid = true;
                    ValidationErrorMsg = Resources.FootprintInvalidSQLMessage;
                    ValidationLogPath = string.Empty;
                    return false;
                }
            }

            // Values are copied only after every enabled check passes, so the next page never
            // receives unchecked names from a failed attempt.
            UpdateDatabaseObjects();

            return true;
        }

        /// <summary>
        /// This method is responsible for updating the database objects with user input.
        /// </summary>
        private void UpdateDatabaseObjects()
        {
            // Names are copied even for a disabled database; the result page decides whether to
            // migrate from IsMigrateEnabled.
            MigrateCatalogDatabase.TargetDbName = CatalogTargetDbName;
            MigrateCatalogDatabase.SourceMdb = CatalogSourceMdbName;
            MigrateCatalogDatabase.IsMigrateEnabled = IsCatMigrateEnabled;

            MigrateFootprintDatabase.TargetDbName = FootprintTargetDbName;
            MigrateFootprintDatabase.SourceMdb = FootprintSourceMdbName;
            MigrateFootprintDatabase.IsMigrateEnabled = IsFpMigrateEnabled;
        }

        #endregion // Helper functions

        #region WizardPageViewModeBase related properties and functions

        /// <summary>
        /// Gets the page specific MURL Suffix.
        /// </summary>
        public override String GetHelpMurlSuffix
        {
            get { return HELP_MURL_SUFFIX; }
        }
        /// <summary>
        /// The wizard passes this value to the result page as PreviousPageType, where MigratePage
        /// lets migration proceed without first requiring a created database.
        /// </summary>
        public override PageType GetPageType
        {
            get { return PAGE_TYPE; }
        }

        public override string PageTitle
        {
            get { return Resources.MigratePageTitle; }
        }

        #endregion // WizardPageViewModeBase related properties and functions

    }
}
