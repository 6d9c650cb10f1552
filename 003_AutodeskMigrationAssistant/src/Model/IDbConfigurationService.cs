namespace Autodesk.MigrationAssistant.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Connection checks and database lists of a SQL Server.
    /// </summary>
    public interface IDbConfigurationService
    {
        bool TryToConnect(string connectionString, out ServerErrorType errorType);

        bool GetDatabaseNames(string connectionString, out List<string> nameList);
    }
}
