namespace Autodesk.MigrationAssistant.Model
{
    using System.Threading.Tasks;
    using Autodesk.Electrical.Database;

    /// <summary>
    /// Creation of the SQL Server databases and of the custom tables that the Access files add.
    /// </summary>
    public interface IDatabaseCreation
    {
        string ConnectionContext { get; set; }

        Task<bool> CreateCatalogDatabaseAsync(string catDbName);

        Task<bool> CreateFootprintDatabaseAsync(string footprintDbName);

        Task<bool> CreateCustomTablesAsync(string sourceAccessDbName, string destSqlDbName, AceDbType dbType);
    }
}
