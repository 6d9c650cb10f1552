/*
 * Copies every table that both an Access file and a SQL Server database hold, moving the rows from
 * the file into the same-named table, and reports progress from 0 to 100 through ProgressChanged.
 * The async entry only moves the blocking work onto a pool thread. The work first probes both
 * databases through the catalog store factory, which also lists their tables. It then opens one
 * OleDb connection and one SqlConnection, and all the per-table bulk copies share them.
 * ConnectionContext must be set before a call, because the target connection string is built from
 * it.
 */
using Autodesk.Electrical.Database;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Autodesk.MigrationAssistant.Model
{
    /// <summary>
    /// Copies the rows of each table of an Access file into the table of the same name in a SQL
    /// Server database.
    /// </summary>
    public class DataMigrationService : IDataMigration
    {
        /// <summary>
        /// SQL Server connection string to the server; each migration keeps its settings but
        /// replaces its catalog with the target database name.
        /// </summary>
        public string ConnectionContext { get; set; }

        /// <summary>
        /// In the async path this is raised on the pool thread, so UI handlers have to marshal to
        /// their own thread.
        /// </summary>
        public event EventHandler<ProgressEventArgs> ProgressChanged;

        public async Task<bool> MigrationFromAccessToSqlAsync(string sourceMdb, string targetDbName)
        {
            return await Task.Run(() => this.MigrationFromAccessToSql(sourceMdb, targetDbName));
        }

        /// <summary>
        /// Tables that only one side holds are left out. A table that fails is logged and the
        /// others are still copied; the result is then false.
        /// </summary>
        public bool MigrationFromAccessToSql(string sourceMdb, string targetDbName)
        {
            ReportLogger.Current.LogInfo("Start Migration of " + sourceMdb + " to SQL Database - " + targetDbName);
            OnProgressChanged(0);

            bool result = true;
            try
            {
                // Example: "Data Source=srv;Integrated Security=True" with target "Cat" gives a
                // string with "Initial Catalog=Cat" added.
                SqlConnectionStringBuilder targetContext = new SqlConnectionStringBuilder(ConnectionContext)
                {
                    InitialCatalog = targetDbName
                };
                // The factory returns null when it cannot open a database, so these calls double
                // as reachability checks.
                ICatalogStore sourceStore = CatalogStoreFactory.Instance.CreateCatalogStore(DbStoreMode.ACCESS, sourceMdb);
                ICatalogStore targetStore = CatalogStoreFactory.Instance.CreateCatalogStore(DbStoreMode.SQL, targetContext.ConnectionString);
                if (sourceStore == null || targetStore == null)
                {
                    throw new InvalidOperationException("Unable to connect to the MSAccess database or the SQLServer database");
                }

                // The case-insensitive intersection keeps the source's order and spelling, e.g.
                // source [Pins, CUSTOM, Wires] and target [pins, wires] give [Pins, Wires].
                HashSet<string> targetTables = new HashSet<string>(targetStore.getCategoryNames(), StringComparer.OrdinalIgnoreCase);
                List<string> tables = sourceStore.getCategoryNames().Where(targetTables.Contains).ToList();

                using (OleDbConnection source = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + sourceMdb))
                using (SqlConnection target = new SqlConnection(targetContext.ConnectionString))
                {
                    source.Open();
                    target.Open();
                    for (int i = 0; i < tables.Count; i++)
                    {
                        if (!CopyTable(source, target, tables[i]))
                        {
                            result = false;
                        }
                        // Integer percent after each table, e.g. 3 tables give 33, 66 and 100;
                        // with no tables the loop never runs, so there is no division by zero.
                        OnProgressChanged((i + 1) * 100 / tables.Count);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures in setup or in opening either connection end the whole run, and no
                // table is copied after them.
                ReportLogger.Current.LogError(e.Message);
                result = false;
            }

            // Raised again so listeners reach 100 even after an error; a normal run reports 100
            // twice.
            OnProgressChanged(100);
            ReportLogger.Current.LogInfo(result ? "Finished Migration Successfully" : "Migration failed");
            return result;
        }

        private bool CopyTable(OleDbConnection source, SqlConnection target, string tableName)
        {
            // Brackets quote the name and a closing bracket is doubled, e.g. My]Tab becomes
            // [My]]Tab].
            string identifier = "[" + tableName.Replace("]", "]]") + "]";
            try
            {
                using (OleDbCommand command = new OleDbCommand("SELECT * FROM " + identifier, source))
                using (OleDbDataReader reader = command.ExecuteReader())
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(target, SqlBulkCopyOptions.KeepIdentity, null))
                {
                    // KeepIdentity, passed above, writes the Access identity values rather than
                    // letting the server number the rows.
                    bulkCopy.DestinationTableName = identifier;
                    // Columns are mapped by name, so the column order may differ; a source column
                    // that the target lacks makes WriteToServer throw, and the catch below turns
                    // that into false.
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        bulkCopy.ColumnMappings.Add(reader.GetName(i), reader.GetName(i));
                    }
                    bulkCopy.WriteToServer(reader);
                }
                ReportLogger.Current.LogInfo("Migrated table " + tableName);
                return true;
            }
            catch (Exception e)
            {
                ReportLogger.Current.LogError("Unable to migrate table " + tableName + ": " + e.Message);
                return false;
            }
        }

        private void OnProgressChanged(int value)
        {
            // The null-conditional call lets a migration run with no subscribers.
            ProgressChanged?.Invoke(this, new ProgressEventArgs(value));
        }
    }
}
