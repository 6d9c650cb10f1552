namespace Autodesk.MigrationAssistant.Model
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Migration of the data of an Access file into a SQL Server database.
    /// </summary>
    public interface IDataMigration
    {
        string ConnectionContext { get; set; }

        event EventHandler<ProgressEventArgs> ProgressChanged;

        Task<bool> MigrationFromAccessToSqlAsync(string sourceMdb, string targetDbName);
    }
}
