using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Electrical.Database;
using Autodesk.MigrationAssistant.Model;
using Autodesk.MigrationAssistant.Properties;

namespace Autodesk.MigrationAssistant.ViewModel
{
    // ResultPageViewModel is responsible for triggering create and migration upon button click
    class ResultPageViewModel : WizardPageViewModelBase
    {
        #region Private variables

        private const PageType PAGE_TYPE = PageType.ResultsViewPage;
        private IDatabaseCreation mDbCreation = new DatabaseCreationService();
        private IDataMigration mDbMigration = new DataMigrationService();
        /// <summary>
        /// Starts true because the page is only reached once the work is about to begin.
        /// </summary>
        private bool mInProgress = true;
        private int mProgressValue;

        #endregion

        #region ViewBinding Methods 

        public bool InProgress
        {
            get
            {
                return mInProgress;
            }
            set
            {
                SetProperty(ref mInProgress, value, "InProgress");
            }
        }

        public int ProgressValue
        {
            get
            {
                return mProgressValue;
            }
            set
            {
                SetProperty(ref mProgressValue, value, "ProgressValue");
            }
        }

		#endregion // ViewBinding Methods 

        #region Construction

        public ResultPageViewModel() : base()
        {
            NavigationPanelSetting.IsHelpVisible = false;
            NavigationPanelSetting.IsBackVisible = false;
            NavigationPanelSetting.IsCloseVisible = true;
            NavigationPanelSetting.IsStartOverVisible = true;
            // Close and Start Over stay disabled until create and migrate have both finished.
            NavigationPanelSetting.IsCloseEnabled = false;
            NavigationPanelSetting.IsStartOverEnabled = false;

            // One progress event feeds both databases. The handler routes each update to whichever
            // database is marked as migrating.
            mDbMigration.ProgressChanged += OnMigrationProgressChanged;
        }
        #endregion // Construction

        /// <summary>
        /// Error logs are replaced first so that results from an earlier run do not carry over.
        /// Creation must finish before migration, because after the create page migration requires
        /// CreationStatus to be Created.
        /// </summary>
        public async Task CreateAndMigrateDatabase()
        {
            // reset error log path
            CreateCatalogDatabase.ErrorLog = new List<string>();
            CreateFootprintDatabase.ErrorLog = new List<string>();
            MigrateCatalogDatabase.ErrorLog = new List<string>();
            MigrateFootprintDatabase.ErrorLog = new List<string>();

            // Step #1: Create database and custom tables
            await CreateDatabase();

            // Step #2: Perform the Custom table migration via system DB APIs
            await MigrateDatabase();

            // Now toggle Start Overbutton, so that user can use this work flow for
            // other database
            NavigationPanelSetting.IsStartOverEnabled = true;
            NavigationPanelSetting.IsCloseEnabled = true;
            InProgress = false;
        }

        protected async Task CreateDatabase()
        {
            mDbCreation.ConnectionContext = ConnectionContext;
            // Catalog and footprint are created one after the other, never at the same time. A
            // failure only marks that database Failed and does not stop the next one.
            if (CreateCatalogDatabase.IsCreateEnabled)
            {
                CreateCatalogDatabase.CreationStatus = CreateStatus.Creating;

                bool isSuccess = await mDbCreation.CreateCatalogDatabaseAsync(
                    CreateCatalogDatabase.TargetDbName);

                CreateCatalogDatabase.CreationStatus = (isSuccess) ?
                    CreateStatus.Created : CreateStatus.Failed;
            }

            if (CreateFootprintDatabase.IsCreateEnabled)
            {
                CreateFootprintDatabase.CreationStatus = CreateStatus.Creating;
                
                bool isSuccess = await mDbCreation.CreateFootprintDatabaseAsync(
                    CreateFootprintDatabase.TargetDbName);

                CreateFootprintDatabase.CreationStatus = (isSuccess) ?
                    CreateStatus.Created : CreateStatus.Failed;
            }
        }

        public async Task MigrateDatabase()
        {
            bool canCatalogMigrationProceed = false;
            bool canFootprintMigrationProceed = false;

            mDbMigration.ConnectionContext = ConnectionContext;
            mDbCreation.ConnectionContext = ConnectionContext;

            // Step #2: Migrate data
            if (PreviousPageType == PageType.CreateAndMigratePage)
            {
                canCatalogMigrationProceed = MigrateCatalogDatabase.IsMigrateEnabled &&
                    CreateCatalogDatabase.CreationStatus == CreateStatus.Created;

                canFootprintMigrationProceed = MigrateFootprintDatabase.IsMigrateEnabled &&
                    CreateFootprintDatabase.CreationStatus == CreateStatus.Created;
            }
            else if (PreviousPageType == PageType.MigratePage)
            {
                canCatalogMigrationProceed = MigrateCatalogDatabase.IsMigrateEnabled;
                canFootprintMigrationProceed = MigrateFootprintDatabase.IsMigrateEnabled;
            }

            // DB level level API will query for all the tables in the feature, version level
            // and calls migration table by table
            bool isMigrated = false;
            if (canCatalogMigrationProceed)
            {
                MigrateCatalogDatabase.MigrationStatus = MigrateStatus.Migrating;
                isMigrated = false;

                // Creating customized table
                bool isCreationSuccess = await mDbCreation.CreateCustomTablesAsync(
                    MigrateCatalogDatabase.SourceMdb,
                        MigrateCatalogDatabase.TargetDbName,
                            AceDbType.CATALOG);

                // If the custom tables cannot be created, the data migration is skipped and the
                // database ends as Failed.
                if (isCreationSuccess)
                {
                    isMigrated = await mDbMigration.MigrationFromAccessToSqlAsync(
                        MigrateCatalogDatabase.SourceMdb,
                        MigrateCatalogDatabase.TargetDbName);
                }
                MigrateCatalogDatabase.MigrationStatus =
                    (isMigrated ? MigrateStatus.Migrated : MigrateStatus.Failed);
            }

            // The footprint is migrated only after the catalog has finished, which keeps the
            // progress handler's routing unambiguous.
            if (canFootprintMigrationProceed)
            {
                MigrateFootprintDatabase.MigrationStatus = MigrateStatus.Migrating;
                isMigrated = false;

                // Creating customized table
                bool isCreationSuccess = await mDbCreation.CreateCustomTablesAsync(
                    MigrateFootprintDatabase.SourceMdb,
                        MigrateFootprintDatabase.TargetDbName,
                            AceDbType.FOOTPRINT);

                if (isCreationSuccess)
                {
                    isMigrated = await mDbMigration.MigrationFromAccessToSqlAsync(
                        MigrateFootprintDatabase.SourceMdb,
                        MigrateFootprintDatabase.TargetDbName);
                }
                MigrateFootprintDatabase.MigrationStatus =
                    (isMigrated ? MigrateStatus.Migrated : MigrateStatus.Failed);
            }

            // Now toggle Start Overbutton, so that user can use this work flow for
            // other database
            NavigationPanelSetting.IsStartOverEnabled = true;
            NavigationPanelSetting.IsCloseEnabled = true;
        }

        private void OnMigrationProgressChanged(object sender, ProgressEventArgs e)
        {
            // Catalog is checked first. Since the two databases never migrate at the same time, at
            // most one of them is Migrating when an update arrives.
            if (MigrateCatalogDatabase.MigrationStatus == MigrateStatus.Migrating)
            {
                MigrateCatalogDatabase.MigrationProgressValue = e.Value;
            }
            else if (MigrateFootprintDatabase.MigrationStatus == MigrateStatus.Migrating)
            {
                MigrateFootprintDatabase.MigrationProgressValue = e.Value;
            }
        }

        #region WizardPageViewModeBase related properties and functions

        public override PageType GetPageType
        {
            get { return PAGE_TYPE; }
        }

        /// <summary>
        /// The result page has no help page; Help() opens nothing for it.
        /// </summary>
        public override string GetHelpMurlSuffix
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// For wizard style, this will show the header to be display while
        /// user proceeds on this particular page.
        /// </summary>
        public override string PageTitle
        {
            get { return Resources.ResultPageViewTitle; }
        }

        #endregion // WizardPageViewModeBase related properties and functions
    }
}
