using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Autodesk.Electrical.Database;
using Autodesk.MigrationAssistant.Model;
using Autodesk.MigrationAssistant.Properties;
using Autodesk.MigrationAssistant.ViewModel;

namespace Autodesk.MigrationAssistant.ViewModel
{
    /// <summary>
    /// Drives the wizard. It keeps the ordered page list and the current page, and hands the
    /// connection and database objects forward from page to page.
    /// </summary>
    class MigrationWizardViewModel : BindableBase  
    {
        #region Private data members

        private WizardPageViewModelBase mCurrentPage;
        private int mSelectedViewIndex;
        private NavigationPanel mNavPanelSetting;

        #endregion // Private data members

        #region ViewBinding properties

        /// <summary>
        /// Called by MigratePageView to control button status, migrate or 
        /// </summary>
        public NavigationPanel NavigationPanelSetting
        {
            get { return mNavPanelSetting; }
            set { SetProperty(ref mNavPanelSetting, value, "NavigationPanelSetting"); }
        }

        #endregion // ViewBinding properties

        #region Properties

        // All coexisting pages in the Wizard UI
        private ReadOnlyCollection<WizardPageViewModelBase> mPages;
        /// <summary>
        /// A null assignment is ignored, so an existing page list is never replaced with nothing.
        /// </summary>
        ReadOnlyCollection<WizardPageViewModelBase> Pages 
        {
            get { return mPages; }
            set
            {
                if (null != value)
                {
                    mPages = value;
                }
            }
        }

        /// <summary>
        /// Each wizard page model is derived from WizardPageViewModelBase
        /// In this utility there are 3 page viewmodels. They are:
        /// 1. ConnectServerPageViewModel which deals with connecting to SQL Server engine
        /// 2. CreateAndMigratePageViewModel which deals with creating database and migrating to SQL Server engine.
        /// 3. ResultPageViewModel which shows progress of Create and Migrate operation with progress bar and summary.
        /// Wizard starts at connectServer page. User has the choice to either create and migrate or directly migrate.
        /// </summary>
        public WizardPageViewModelBase CurrentPage
        {
            get { return mCurrentPage; }
            set
            {
                // Each page owns its navigation panel. The wizard shows the current page's panel,
                // and keeps the last one while CurrentPage is null.
                SetProperty(ref mCurrentPage, value, "CurrentPage");
                // sets navigation panel property visibility
                if (null != CurrentPage)
                {
                    NavigationPanelSetting = CurrentPage.NavigationPanelSetting;
                }
                OnPropertyChanged("CurrentPageTitle");
            }
        }

        public int SelectedViewIndex
        {
            get { return mSelectedViewIndex; }
            set
            {
                SetProperty(ref mSelectedViewIndex, value, "SelectedViewIndex");
            }
        }

        public int CurrentPageIndex
        {
            get
            {
                if (CurrentPage == null)
                    return -1;

                // Returns -1 for a page that is not in Pages, the same as when no page is
                // selected.
                return Pages.IndexOf(CurrentPage);
            }
        }

        /// <summary>
        /// Gets CurrentPage title to be display on the Notitle bar
        /// </summary>
        public string CurrentPageTitle
        {
            get
            {
                // At beginning, CurrentPage will be null.
                // It will be pointed to page derived from WizardPageViewModelBase
                // and at the end CurrentPage will be pointed back to null.
                // This string will be returned as the title of the application.
                if (null != CurrentPage)
                {
                    return CurrentPage.PageTitle;
                }
                return Resources.ContentMigrationUtilityTitle;
            }
        }

        #endregion // Properties

        #region Wizard Button Actions

        /// <summary>
        /// This method will be called when the user selects Back button.
        /// Current page will be moved to previous page.
        /// </summary>
        public void MovePreviousPage()
        {
            // From the first page the index is -1, so Back clears the page and returns the view to
            // index 0.
            int indexOfPreviousPage = CurrentPageIndex - 1;

            if (indexOfPreviousPage < 0)
            {
                CurrentPage = null;
                // this has the effect that we are pointing to the first page
                // that is serverConnectionPage
                SelectedViewIndex = 0;
                return;
            }
            CurrentPage = Pages[indexOfPreviousPage];
        }

        /// <summary>
        /// This method will be called when user selects the Next/Finish button.
        /// Current page model class will be moved to the next page.
        /// </summary>
        public void MoveNextPage()
        {
            if (null != CurrentPage)
            {
                // The current page can veto leaving it. A null page, the start state, always moves
                // forward.
                if (!CurrentPage.CanGoToNextPage())
                {
                    return;
                }
            }

            // CurrentPageIndex is -1 when no page is set, so the first Next goes to Pages[0].
            if (CurrentPageIndex < Pages.Count - 1)
            {
                string conString = null;
                string serverEnvPath = null;
                DatabaseObject createCatDb = null;
                DatabaseObject createFpDb = null;
                DatabaseObject migrateCatDb = null;
                DatabaseObject migrateFpDb = null;
                PageType previousPageType = PageType.MainWindowPage;
                if (null != CurrentPage)
                {
                    previousPageType = CurrentPage.GetPageType;
                    conString = CurrentPage.ConnectionContext;
                    serverEnvPath = CurrentPage.ServerPath;
                    createCatDb = CurrentPage.CreateCatalogDatabase;
                    createFpDb = CurrentPage.CreateFootprintDatabase;
                    migrateCatDb = CurrentPage.MigrateCatalogDatabase;
                    migrateFpDb = CurrentPage.MigrateFootprintDatabase;
                }
                
                CurrentPage = Pages[CurrentPageIndex + 1];
                
                // Hand-over happens only when the page just left had a connection string. The
                // objects are read from the old page before CurrentPage changes, and this assumes
                // all four database objects are non-null when it is set.
                if (null != conString)
                {
                    CurrentPage.ConnectionContext = conString;
                    CurrentPage.ServerPath = serverEnvPath;
                    createCatDb.ServerPath = serverEnvPath;
                    createFpDb.ServerPath = serverEnvPath;
                    migrateCatDb.ServerPath = serverEnvPath;
                    migrateFpDb.ServerPath = serverEnvPath;

                    CurrentPage.CreateCatalogDatabase = createCatDb;
                    CurrentPage.CreateFootprintDatabase = createFpDb;
                    CurrentPage.MigrateCatalogDatabase = migrateCatDb;
                    CurrentPage.MigrateFootprintDatabase = migrateFpDb;
                    // The result page uses PreviousPageType to decide whether migration must wait
                    // for database creation.
                    CurrentPage.PreviousPageType = previousPageType;
                }
            }
            else
            {
                // this has the effect that we are just pointing to the application
                // title and no page is shown.
                CurrentPage = null;
            }
        }

        public void StartOverPage()
        {
            SelectedViewIndex = 0;
        }

        public void Help()
        {
            if (CurrentPage == null)
                return;
            // Result page is the end page user does not need to teach Help
            if (CurrentPage is ResultPageViewModel)
                return;

            string murl = CurrentPage.GetHelpMurl();
            Uri ret;
            bool validUri = false;

            try
            {
                // && binds tighter than ||, so an https value is accepted even when TryCreate
                // failed. In that case ret is null and reading Scheme throws, which the empty
                // catch absorbs and validUri stays false.
                validUri = Uri.TryCreate(murl, UriKind.Absolute, out ret) && ret.Scheme == Uri.UriSchemeHttp
                    || ret.Scheme == Uri.UriSchemeHttps;                
            }
            catch
            {
            }

            if (validUri)
                Process.Start(murl);
        }

        #endregion // Wizard Button Actions

        #region Page Creation

        /// <summary>
        /// CreatePages stores the list of Page models are used in the wizard.
        /// This sets the Page list for Create and Migrate wizard to be exercised in the dialog
        /// </summary>
        /// <param name="type">WizardType to be used during the usage</param>
        public void CreatePages(WizardType type)
        {
            List<WizardPageViewModelBase> pageList = new List<WizardPageViewModelBase>();
            switch (type)
            { 
                case WizardType.CreateAndMigrateWizard:
                    GetCreateAndMigratePages(pageList);
                    break;
                case WizardType.MigrateWizard:
                    GetMigrateWizardPages(pageList);
                    break;
            }
            // An unknown wizard type gives an empty, read-only page list.
            this.Pages = new ReadOnlyCollection<WizardPageViewModelBase>(pageList);
        }

        /// <summary>
        /// This will be invoked by CreatePages method, immediately after user selects
        /// the CreateAndMigrate menu from command
        /// </summary>
        private void GetCreateAndMigratePages(List<WizardPageViewModelBase> pageList)
        {
            pageList.Add(new ServerConnectionPageViewModel());
            pageList.Add(new CreateAndMigratePageViewModel());
            pageList.Add(new ResultPageViewModel());
        }

        /// <summary>
        /// This will be invoked by CreatePages method, immediately after user selects
        /// the MigrateOnly menu from command
        /// </summary>
        private void GetMigrateWizardPages(List<WizardPageViewModelBase> pageList)
        {
            pageList.Add(new ServerConnectionPageViewModel());
            pageList.Add(new MigratePageViewModel());
            pageList.Add(new ResultPageViewModel());
        }
        #endregion // Page Creation

        /// <summary>
        /// This method does pre-validation for creating database and migration
        /// UI inputs that are provided shall be checked before it can proceed
        /// to migration.
        /// </summary>
        public void CreateAndMigrateDB()
        {
            // CurrentPage must be set here, otherwise this line throws.
            CurrentPage.ResetValidationError(ClearErrorType.All);

            if (CurrentPage is CreateAndMigratePageViewModel)
            {
                CreateAndMigratePageViewModel thisPage =
                    CurrentPage as CreateAndMigratePageViewModel;

                // if valid input is given, only it is enabled to 
                // move to next page
                if (thisPage.CanCreateAndMigrateDatabase())
                {
                    MoveNextPage();
                }
            }
            else if (CurrentPage is MigratePageViewModel)
            {
                MigratePageViewModel migratePage =
                    CurrentPage as MigratePageViewModel;

                // The page moves forward only when validation passes. A failure leaves the user on
                // the page with the marked field.
                if (migratePage.CanMigrateDatabase())
                {
                    MoveNextPage();
                }
            }
        }

        public void ResetDatabaseObjects()
        {
            // Fresh objects replace the shared ones. Later Next steps pass these new instances
            // forward.
            CurrentPage.CreateCatalogDatabase = new DatabaseObject();
            CurrentPage.CreateFootprintDatabase = new DatabaseObject();
            CurrentPage.MigrateCatalogDatabase = new DatabaseObject();
            CurrentPage.MigrateFootprintDatabase = new DatabaseObject();
        }

    }
}
