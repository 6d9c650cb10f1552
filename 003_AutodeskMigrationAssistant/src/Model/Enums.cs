/*
 * Named states and choices shared by the migration assistant. They cover why a server connection
 * failed, which wizard and which wizard page is shown, and which validation error a page clears.
 * They also cover how the server login is made, and how far creating and migrating each database
 * has got. Only the enum names are defined here; their meaning comes from the code that switches
 * on them.
 */
namespace Autodesk.MigrationAssistant.Model
{
    /// <summary>
    /// Why a connection to the server failed.
    /// </summary>
    public enum ServerErrorType
    {
        Unknown,
        TimeoutError,
        ConnectionError,
        DataSourceError,
        LoginFailedError,
        PermissionError,
        GenericSqlError,
    }

    public enum PageType
    {
        MainWindowPage,
        ServerConnectionPage,
        CreateAndMigratePage,
        MigratePage,
        ResultsViewPage,
    }

    public enum WizardType
    {
        CreateAndMigrateWizard,
        MigrateWizard,
    }

    /// <summary>
    /// Which validation error a page clears.
    /// </summary>
    public enum ClearErrorType
    {
        All,
        ClearServerPathErr,
        ClearLoginFailed,
        ClearCatDbNameErr,
        ClearFpDbNameErr,
        ClearInvalidCatMdbErr,
        ClearInvalidFpMdbErr,
        ClearCatSourceDbErr,
        ClearCatTargetDbErr,
        ClearFpSourceErr,
        ClearFpTargetErr,
    }

    public enum AuthenticationType
    {
        WindowsAuthenticationMode,
        SQLAuthenticationMode,
    }

    public enum CreateStatus
    {
        NotCreated,
        Creating,
        Created,
        Failed,
    }

    public enum MigrateStatus
    {
        NotMigrated,
        Migrating,
        Migrated,
        Failed,
    }
}
