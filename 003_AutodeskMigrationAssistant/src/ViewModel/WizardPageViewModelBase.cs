namespace Autodesk.MigrationAssistant.ViewModel
{
    using System.Collections.Generic;
    using Autodesk.MigrationAssistant.Model;

    /// <summary>
    /// Base class of page view model.
    /// </summary>
    internal abstract class WizardPageViewModelBase : BindableBase
    {
        /// <summary>
        /// Get and set validation errors of server connection.
        /// </summary>
        public string ValidationErrorMsg
        {
            get
            {
                return mValidationErrorMsg;
            }
            set
            {
                // The initial text remains until the first ResetValidationError call, which sets
                // the message to empty.
                SetProperty(ref mValidationErrorMsg, value);
            }
        }

        /// <summary>
        /// Detail log message path for validation error.
        /// </summary>
        public string ValidationLogPath
        {
            get
            {
                return mValidationLogPath;
            }
            set
            {
                SetProperty(ref mValidationLogPath, value);
            }
        }

        /// <summary>
        /// Define whether detail validation error log is available in target pages
        /// </summary>
        public bool IsValidationError
        {
            get
            {
                return mIsValidationError;
            }
            set
            {
                // Derived pages set this to true on a failed check. The base reset sets it back to
                // false.
                SetProperty(ref mIsValidationError, value);
            }
        }

        /// <summary>
        /// Help URL base.
        /// </summary>
        private const string HELP_MURL_BASE = "https://help.example/ace-2023-migrationassistant";

        /// <summary>
        /// Setting of main navigation panel.
        /// </summary>
        private NavigationPanel mMainNavPanelSetting = new NavigationPanel();

        /// <summary>
        /// Result list related to page oepration.
        /// </summary>
        private List<string> mResultList = new List<string>();

        /// <summary>
        /// SQL connection context.
        /// </summary>
        private string mContext = string.Empty;

        /// <summary>
        /// Database object for catalog creation.
        /// </summary>
        private DatabaseObject mCatalogDbObj = new DatabaseObject();

        /// <summary>
        /// Database object for footprint creation.
        /// </summary>
        private DatabaseObject mFootprintDbObj = new DatabaseObject();

        /// <summary>
        /// Database object for catalog migration.
        /// </summary>
        private DatabaseObject mMigrateCatalogDbObj = new DatabaseObject();

        /// <summary>
        /// Database object for footprint migration.
        /// </summary>
        private DatabaseObject mMigrateFootprintDbObj = new DatabaseObject();

        /// <summary>
        /// Server path.
        /// </summary>
        private string mServerPath = string.Empty;

        /// <summary>
        /// SQL server connection error.
        /// </summary>
        private string mValidationErrorMsg = "SQL Server link error";

        /// <summary>
        /// Detail validation error log path
        /// </summary>
        private string mValidationLogPath = string.Empty;

        /// <summary>
        /// Page which is previous to current page.
        /// </summary>
        private PageType mPrevPage;

        /// <summary>
        /// Define whether validation error has occurs after page validation.
        /// </summary>
        private bool mIsValidationError;

        /// <summary>
        /// Initializes a new instance of the WizardPageViewModelBase class.
        /// </summary>
        protected WizardPageViewModelBase()
        { }


        /// <summary>
        /// Set or get NavigationPanel setting property.
        /// </summary>
        public NavigationPanel NavigationPanelSetting
        {
            get
            {
                return mMainNavPanelSetting;
            }
            set
            {

                // Replacing the whole panel raises a change here. Changing members of the existing
                // panel, such as IsNextEnabled, does not go through this setter.
                SetProperty(ref mMainNavPanelSetting, value);
            }
        }

        /// <summary>
        /// Connection context for catalog and footprint database to reside.
        /// </summary>
        public virtual string ConnectionContext
        {
            get
            {
                return mContext;
            }
            set
            {
                // Null compares unequal to the stored empty value, so assigning null while the
                // context is already empty still calls OnContextChanged.
                if (mContext != value)
                {
                    // Null is stored as empty, so this field never returns null.
                    mContext = value ?? string.Empty;
                    // The hook runs after the field is updated, so overrides see the new value. No
                    // property change notification is raised for ConnectionContext.
                    OnContextChanged();
                }
            }
        }

        /// <summary>
        /// Database object for catalog creation.
        /// </summary>
        public DatabaseObject CreateCatalogDatabase
        {
            get
            {
                return mCatalogDbObj;
            }
            set
            {
                SetProperty(ref mCatalogDbObj, value);
            }
        }

        /// <summary>
        /// Database object for footprint creation.
        /// </summary>
        public DatabaseObject CreateFootprintDatabase
        {
            get
            {
                return mFootprintDbObj;
            }
            set
            {
                SetProperty(ref mFootprintDbObj, value);
            }
        }

        /// <summary>
        /// Database object for catalog migration.
        /// </summary>
        public DatabaseObject MigrateCatalogDatabase
        {
            get
            {
                return mMigrateCatalogDbObj;
            }
            set
            {
                SetProperty(ref mMigrateCatalogDbObj, value);
            }
        }

        /// <summary>
        /// Database object for footprint migration.
        /// </summary>
        public DatabaseObject MigrateFootprintDatabase
        {
            get
            {
                return mMigrateFootprintDbObj;
            }
            set
            {
                SetProperty(ref mMigrateFootprintDbObj, value);
            }
        }

        /// <summary>
        /// Server path.
        /// </summary>
        public string ServerPath
        {
            get
            {
                return mServerPath;
            }
            set
            {
                // The connection page sets this only after a successful connection attempt.
                SetProperty(ref mServerPath, value);
            }
        }

        /// <summary>
        /// Page which is previous to current page.
        /// </summary>
        public PageType PreviousPageType
        {
            get
            {
                return mPrevPage;
            }
            set
            {
                SetProperty(ref mPrevPage, value);
            }
        }

        /// <summary>
        /// Get page type.
        /// </summary>
        public virtual PageType GetPageType
        {
            get
            {
                // Pages that do not override this report MainWindowPage.
                return PageType.MainWindowPage;
            }
        }

        /// <summary>
        /// Get page title.
        /// </summary>
        public virtual string PageTitle
        {
            get
            {
                return "Autodesk® AutoCAD® Electrical Migration Assistant";
            }
        }

        /// <summary>
        /// Get help murl suffix.
        /// </summary>
        public abstract string GetHelpMurlSuffix
        {
            get;
        }

        /// <summary>
        /// Detect whether could go to next page.
        /// </summary>
        /// <returns>Whether can go next page.</returns>
        public virtual bool CanGoToNextPage()
        {
            // Pages without their own check always allow moving forward.
            return true;
        }

        /// <summary>
        /// Do whatever when context changed.
        /// </summary>
        protected virtual void OnContextChanged()
        { }

        /// <summary>
        /// Get help murl for current page.
        /// </summary>
        /// <returns>Help murl.</returns>
        public string GetHelpMurl()
        {
            // The suffix is appended with no separator, so the connection page's "-connect"
            // follows the base text directly.
            return HELP_MURL_BASE + GetHelpMurlSuffix;
        }

        /// <summary>
        /// Reset validation error.
        /// </summary>
        public virtual void ResetValidationError(ClearErrorType clearType = ClearErrorType.All)
        {
            // clearType is ignored here: both the flag and the message are always cleared.
            // Overrides decide which of their own flags to clear.
            IsValidationError = false;
            ValidationErrorMsg = string.Empty;
        }
    }
}
