/*
 * Drives the migration wizard's view models where no SQL Server can be reached, so every
 * connection, creation and migration attempt fails. TempFile writes plain-text .mdb files that
 * exist on disk but are not Access databases. The page tests copy the binding pattern: set a
 * property, read the page's indexer for that column, then check the navigation buttons. The async
 * tests await creation and migration and then check statuses, result messages, progress and the
 * enabled buttons after the failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Autodesk.Electrical.Database;
using Autodesk.MigrationAssistant.Model;
using Autodesk.MigrationAssistant.Properties;
using Autodesk.MigrationAssistant.ViewModel;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>The migration wizard's pages, driven as the wizard and its views drive them.</summary>
    public class MigrationAssistantTests : IDisposable
    {
        /// <summary>A server link on this machine where no server listens.</summary>
        private const string ClosedServer = "127.0.0.1,1";

        private readonly string mFolder;

        public MigrationAssistantTests()
        {
            mFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(mFolder);
        }

        public void Dispose()
        {
            Directory.Delete(mFolder, true);
        }

        private string TempFile(string name)
        {
            string path = Path.Combine(mFolder, name);
            // Plain text gives a file that passes existence checks but fails Access validation,
            // which MigrateRefusesAnInvalidAccessSource relies on.
            File.WriteAllText(path, "not an Access database");
            return path;
        }

        [Fact]
        public void WizardStartsOnTheConnectPageAndBackReturnsToTheStart()
        {
            MigrationWizardViewModel wizard = new MigrationWizardViewModel();
            // Before any pages exist and before the first move, the wizard shows the utility's own
            // title.
            Assert.Equal(Resources.ContentMigrationUtilityTitle, wizard.CurrentPageTitle);

            wizard.CreatePages(WizardType.CreateAndMigrateWizard);
            wizard.MoveNextPage();
            Assert.IsType<ServerConnectionPageViewModel>(wizard.CurrentPage);
            Assert.Equal(Resources.ServerConnectionPageTitle, wizard.CurrentPageTitle);
            // The wizard exposes the current page's own navigation setting object, not a copy.
            Assert.Same(wizard.CurrentPage.NavigationPanelSetting, wizard.NavigationPanelSetting);

            wizard.SelectedViewIndex = 1;
            // Going back from the first page clears CurrentPage, resets the view index from 1 to 0
            // and restores the start title.
            wizard.MovePreviousPage();
            Assert.Null(wizard.CurrentPage);
            Assert.Equal(0, wizard.SelectedViewIndex);
            Assert.Equal(Resources.ContentMigrationUtilityTitle, wizard.CurrentPageTitle);
        }

        [Fact]
        public void ConnectPageEnablesNextOnlyWithAServerAndForSqlLoginAUserId()
        {
            ServerConnectionPageViewModel page = new ServerConnectionPageViewModel();
            // The error text is discarded; the indexer read comes before each button check, as a
            // binding would do it.
            Func<string, bool> next = column =>
            {
                string error = page[column];
                return page.NavigationPanelSetting.IsNextEnabled;
            };

            Assert.False(next("ServerLink"));
            page.ServerLink = ClosedServer;
            Assert.True(next("ServerLink"));
            // With SQL login the user ID becomes required, so Next turns off again until UserID is
            // set.
            page.AuthMode = AuthenticationType.SQLAuthenticationMode;
            Assert.False(next("AuthMode"));
            page.UserID = "reader";
            Assert.True(next("UserID"));
        }

        [Fact]
        public void FailedConnectionKeepsTheWizardOnTheConnectPage()
        {
            MigrationWizardViewModel wizard = new MigrationWizardViewModel();
            wizard.CreatePages(WizardType.MigrateWizard);
            wizard.MoveNextPage();
            ServerConnectionPageViewModel page = (ServerConnectionPageViewModel)wizard.CurrentPage;
            page.ServerLink = ClosedServer;

            // The connection to ClosedServer fails, so the move is refused: the same page stays
            // current, flags the error and leaves ServerPath empty.
            wizard.MoveNextPage();

            Assert.Same(page, wizard.CurrentPage);
            Assert.True(page.IsValidationError);
            Assert.Equal(string.Empty, page.ServerPath);
        }

        [Fact]
        public void CreateButtonNeedsATickedDatabaseWithANameAndAnExistingSource()
        {
            CreateAndMigratePageViewModel page = new CreateAndMigratePageViewModel();
            Func<string, bool> create = column =>
            {
                string error = page[column];
                return page.NavigationPanelSetting.IsCreateEnabled;
            };

            // Nothing is ticked yet, so Create stays off; ticking the catalog still needs a name
            // before Create turns on.
            Assert.False(create("IsCreateCatDbEnabled"));
            page.IsCreateCatDbEnabled = true;
            Assert.False(create("CatalogDbName"));
            page.CatalogDbName = "Catalog1";
            Assert.True(create("CatalogDbName"));

            // Ticking migration adds a rule: the source file must exist. Its content is not
            // checked here, since the plain-text file is enough.
            page.IsMigrateCatDbEnabled = true;
            page.CatalogSourceMdbName = Path.Combine(mFolder, "missing.mdb");
            Assert.False(create("CatalogSourceMdbName"));
            page.CatalogSourceMdbName = TempFile("catalog.mdb");
            Assert.True(create("CatalogSourceMdbName"));
        }

        [Fact]
        public void CreateRefusesWithoutAConnectionOrWithAnEmptyName()
        {
            CreateAndMigratePageViewModel page = new CreateAndMigratePageViewModel();
            // A page with no connection refuses at once with the connection error message.
            Assert.False(page.CanCreateAndMigrateDatabase());
            Assert.True(page.IsValidationError);
            Assert.Equal(Resources.ConnectionErrorMessage, page.ValidationErrorMsg);

            page.IsCreateCatDbEnabled = true;
            // A whitespace-only name counts as empty, and the refused attempt leaves TargetDbName
            // empty.
            page.CatalogDbName = "   ";
            Assert.False(page.CanCreateAndMigrateDatabase());
            Assert.True(page.IsCatalogDbNameError);
            Assert.Equal(Resources.CatDbEmptyErrorMsg, page.ValidationErrorMsg);
            Assert.Equal(string.Empty, page.CreateCatalogDatabase.TargetDbName);
        }

        [Fact]
        public void MigrateButtonNeedsAnExistingSourceAndATargetName()
        {
            MigratePageViewModel page = new MigratePageViewModel();
            Func<string, bool> migrate = column =>
            {
                string error = page[column];
                return page.NavigationPanelSetting.IsMigrateEnabled;
            };

            page.CatalogSourceMdbName = Path.Combine(mFolder, "missing.mdb");
            page.CatalogTargetDbName = "Catalog1";
            Assert.False(migrate("CatalogSourceMdbName"));

            page.CatalogSourceMdbName = TempFile("catalog.mdb");
            Assert.True(migrate("CatalogSourceMdbName"));
            // IsCatMigrateEnabled tracks the same rule as the Migrate button, turning on with an
            // existing source and a name and off when the name is emptied.
            Assert.True(page.IsCatMigrateEnabled);

            page.CatalogTargetDbName = string.Empty;
            Assert.False(migrate("CatalogTargetDbName"));
            Assert.False(page.IsCatMigrateEnabled);
        }

        [Fact]
        public void MigrateRefusesAnInvalidAccessSource()
        {
            MigratePageViewModel page = new MigratePageViewModel();
            page.CatalogSourceMdbName = TempFile("catalog.mdb");
            page.CatalogTargetDbName = "Catalog1";
            // The indexer read comes before CanMigrateDatabase, so the page has checked the source
            // path first.
            string error = page["CatalogSourceMdbName"];

            // The file exists but is not an Access database, so migration is refused, the
            // invalid-source flag and message are set, and migration is switched off.
            Assert.False(page.CanMigrateDatabase());
            Assert.True(page.IsCatSourceDbInvalid);
            Assert.True(page.IsValidationError);
            Assert.Equal(Resources.CatalogInvalidMdbMessage, page.ValidationErrorMsg);
            Assert.False(page.MigrateCatalogDatabase.IsMigrateEnabled);
        }

        [Fact]
        public void AccessValidationReportsAnEmptyName()
        {
            List<string> errors = new List<string>();
            // An empty name gives exactly one message and a false result.
            Assert.False(new CatalogStoreValidationService().IsValidAccessDb(string.Empty, errors, AceDbType.FOOTPRINT));
            Assert.Equal(new[] { "Database name cannot be null." }, errors);
        }

        [Fact]
        public async Task MigrationThatCannotReadItsSourceFailsAndEndsItsProgress()
        {
            // The short connect timeout bounds how long the failing connection attempt waits.
            DataMigrationService migration = new DataMigrationService
            {
                ConnectionContext = "Data Source=" + ClosedServer + ";User ID=reader;Password=x;Connect Timeout=5",
            };
            List<int> progress = new List<int>();
            migration.ProgressChanged += (sender, e) => progress.Add(e.Value);

            Assert.False(await migration.MigrationFromAccessToSqlAsync(TempFile("catalog.mdb"), "Catalog1"));
            // Even when the source cannot be read, progress is reported exactly twice, at 0 and
            // then at 100.
            Assert.Equal(new[] { 0, 100 }, progress);
        }

        [Fact]
        public async Task ResultPageShowsAFailedCreationAndEnablesCloseAndStartOver()
        {
            // PreviousPageType selects the create-then-migrate path, with both steps enabled.
            ResultPageViewModel page = new ResultPageViewModel
            {
                ConnectionContext = "Data Source=" + ClosedServer + ";User ID=reader;Password=x;Connect Timeout=5",
                PreviousPageType = PageType.CreateAndMigratePage,
            };
            page.CreateCatalogDatabase.IsCreateEnabled = true;
            page.CreateCatalogDatabase.TargetDbName = "Catalog1";
            page.CreateCatalogDatabase.ServerPath = ClosedServer;
            page.MigrateCatalogDatabase.IsMigrateEnabled = true;
            // Close stays off until the run has finished.
            Assert.False(page.NavigationPanelSetting.IsCloseEnabled);

            await page.CreateAndMigrateDatabase();

            Assert.Equal(CreateStatus.Failed, page.CreateCatalogDatabase.CreationStatus);
            Assert.Equal(string.Format(Resources.DbCreationUnsucceedMsg, "Catalog1", ClosedServer), page.CreateCatalogDatabase.CreateResult);
            // Because creation failed, migration is never attempted and stays NotMigrated.
            Assert.Equal(MigrateStatus.NotMigrated, page.MigrateCatalogDatabase.MigrationStatus);
            Assert.True(page.NavigationPanelSetting.IsCloseEnabled);
            Assert.True(page.NavigationPanelSetting.IsStartOverEnabled);
            // After the failure the run is over: Close and Start Over are on and the page no
            // longer reports progress.
            Assert.False(page.InProgress);

            // Coming from the migrate page runs only migration, and its failure message names the
            // source by file name alone, not its full path.
            ResultPageViewModel afterMigratePage = new ResultPageViewModel
            {
                ConnectionContext = page.ConnectionContext,
                PreviousPageType = PageType.MigratePage,
            };
            afterMigratePage.MigrateCatalogDatabase.IsMigrateEnabled = true;
            afterMigratePage.MigrateCatalogDatabase.SourceMdb = TempFile("catalog.mdb");
            afterMigratePage.MigrateCatalogDatabase.TargetDbName = "Catalog1";
            afterMigratePage.MigrateCatalogDatabase.ServerPath = ClosedServer;

            await afterMigratePage.CreateAndMigrateDatabase();

            Assert.Equal(string.Format(Resources.DbMigrationUnsucceedMsg, "catalog.mdb", "Catalog1", ClosedServer),
                afterMigratePage.MigrateCatalogDatabase.MigrateResult);
            Assert.True(afterMigratePage.NavigationPanelSetting.IsCloseEnabled);
        }
    }
}
