namespace Autodesk.MigrationAssistant.Model
{
    using System.Collections.Generic;
    using Autodesk.Electrical.Database;

    /// <summary>
    /// Validation of Access files and SQL Server databases against the template databases.
    /// </summary>
    public interface ICatStoreValidationService
    {
        bool IsValidAccessDb(string mdbName, List<string> errList, AceDbType type = AceDbType.CATALOG);

        bool IsValidSqlDb(string context, string targetDbName, List<string> errList, AceDbType type = AceDbType.CATALOG);
    }
}
