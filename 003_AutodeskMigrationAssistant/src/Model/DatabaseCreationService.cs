/*
 * Creates SQL Server catalog and footprint databases from bundled scripts, drops databases, and
 * adds custom tables copied from an Access database. Every route ends in ExecuteQuery, which
 * splits a script into GO-separated batches and runs them in order on one connection.
 * ConnectionContext must be set before any call: creation and drop run against it directly, and
 * the custom-table path copies it with the destination database as the initial catalog. Custom
 * tables are those found in the Access table list but not the SQL one; each is built from a
 * section of a template script whose placeholders are filled per table. Failures are logged
 * through ReportLogger and returned as false rather than thrown.
 */
using Autodesk.Electrical.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Autodesk.MigrationAssistant.Model
{
    public class DatabaseCreationService : IDatabaseCreation
    {
        /// <summary>
        /// CreateCatalogDatabase replaces this name throughout its script with the requested name.
        /// </summary>
        private static readonly string DEFAULT_CAT_DB = "Default_Cat";

        private static readonly string FOOTPRINT_DB = "Footprint_lookup";

        public string ConnectionContext { get; set; }

        /// <summary>
        /// A relative path, resolved against the process's current directory each time a template
        /// is read.
        /// </summary>
        private static readonly string customTblTemplateFilePath = @"Scripts\CustomTableTemplates.sql";

        //used in custum table creation
        private static readonly string DEFAULT_TBL = "{default_table}";
        /// <summary>
        /// Replaced in the constraint template with each column's escaped name.
        /// </summary>
        private static readonly string DEFAULT_COL = "{default_column}";
        /// <summary>
        /// Replaced with the generated column definitions of a component table.
        /// </summary>
        private static readonly string COLUMN_LIST = "{column_list}";
        /// <summary>
        /// Replaced with one copy of the constraint template per column.
        /// </summary>
        private static readonly string CONSTRAINT_LIST = "{constraint_list}";         

        /// <summary>
        /// A plain text replace changes every occurrence of defaultDbName in the script, including
        /// ones inside longer words; with an empty target, the script runs with the default name
        /// unchanged.
        /// </summary>
        protected bool CreateSqlDatabase(string defaultDbName, string targetDbName, string scriptPath)
        {
            string creationScript = File.ReadAllText(scriptPath);
            if (!string.IsNullOrEmpty(targetDbName))
            {
                creationScript=creationScript.Replace(defaultDbName, targetDbName);
            }

            // The script runs over ConnectionContext as set, not over a connection to the new
            // database.
            if ( this.ExecuteQuery(ConnectionContext, ref creationScript))
            {
                ReportLogger.Current.LogInfo("Finished Creation Successfully");
                return true;
            }
            else
            {
                ReportLogger.Current.LogInfo("Creation failed");
                return false;
            }
        }

        public bool CreateCatalogDatabase(String catDbName)
        {
           ReportLogger.Current.LogInfo("Start Creation of SQL Catalog Database - " + catDbName);
            // Relative to the current directory, so the Scripts folder must be found from the
            // working directory.
            string scriptPath = @"Scripts\CreateDefaultCat.sql";
            FileInfo scriptInfo = new FileInfo(scriptPath);
            if (!scriptInfo.Exists)
            {
               ReportLogger.Current.LogError("The script to create catalog database is missing");
               ReportLogger.Current.LogInfo("Creation failed");
                return false;
            }

            // FullName passes the absolute path whose existence was just checked.
            return this.CreateSqlDatabase(DEFAULT_CAT_DB, catDbName, scriptInfo.FullName);
        }


        public async Task<bool> CreateCatalogDatabaseAsync(String catDbName)
        {
            // Wraps the synchronous call in Task.Run so the caller can await it without blocking.
            return await Task.Run(() => this.CreateCatalogDatabase(catDbName));
        }

        public bool CreateFootprintDatabase(string footprintDbName)
        {
            ReportLogger.Current.LogInfo("Start Creation of SQL Footprint Database - " + footprintDbName);
            string scriptPath = @"Scripts\CreateFootprint.sql";
            FileInfo scriptInfo = new FileInfo(scriptPath);
            if (!scriptInfo.Exists)
            {
                ReportLogger.Current.LogError("The script to create footprint database is missing");
                ReportLogger.Current.LogInfo("Creation failed");
                return false;
            }


            // Same flow as CreateCatalogDatabase, using the footprint script and default name.
            return this.CreateSqlDatabase(FOOTPRINT_DB, footprintDbName, scriptInfo.FullName);
        }

        public async Task<bool> CreateFootprintDatabaseAsync(string footprintDbName)
        {
            return await Task.Run(() => this.CreateFootprintDatabase(footprintDbName));
        }

        

        public bool DropDatabase(string dbName)
        {    
            StringBuilder sb = new StringBuilder();
            // The name is escaped two ways because it appears twice: quotes are doubled for the
            // N'' literal and closing brackets for the [] identifier. A name a'b] becomes the
            // literal a''b] and the identifier [a'b]]], and a null name becomes empty.
            string literalName = (dbName ?? string.Empty).Replace("'", "''");
            string identifierName = (dbName ?? string.Empty).Replace("]", "]]");

            // Backup history is removed first, then the session switches to master so the drop
            // does not run inside the database being dropped; each GO ends a separate batch in
            // ExecuteQuery.
            sb.AppendLine("EXEC msdb.dbo.sp_delete_database_backuphistory @database_name = N'" + literalName + "'");
            sb.AppendLine("GO");
            sb.AppendLine("USE [master]");
            sb.AppendLine("GO");
            sb.AppendLine("DROP DATABASE [" + identifierName + "]");
            sb.AppendLine("GO");
            string dropDb=sb.ToString();
            // Returns false if any batch fails; batches that already ran are not undone.
            if (this.ExecuteQuery(ConnectionContext,ref dropDb))
            {
                return true;
            }

            return false;
        
        }

        public async Task<bool> CreateCustomTablesAsync(string sourceAccessDbName, string destSqlDbName, AceDbType dbType)
        {
            return await Task.Run(() => this.CreateCustomTables(sourceAccessDbName, destSqlDbName, dbType));

        }


        /// <summary>
        /// Order: build a connection to the destination database, open the Access source, list the
        /// custom tables, then script and create each one. A table that cannot be scripted or
        /// created is logged and skipped while the rest are still tried, and the result is false if
        /// any failed.
        /// </summary>
        private bool CreateCustomTables(string sourceAccessDbName, string destSqlDbName, AceDbType dbType){
            //create custom tables
            SqlConnectionStringBuilder sqlCon;
            if (!this.GetSqlDbConnectionContext(destSqlDbName,out sqlCon))
            {
                ReportLogger.Current.LogError("Unable to retrieve the SQL Server connection string");
                return false;
            }
            ICatalogStore accessCatStore;
            Dictionary<string, AceTableType> customTblList;
            try
            {
                // The mode is set before the path-only CreateCatalogStore overload is called; the
                // SQL store created later passes its mode explicitly.
                CatalogStoreFactory.Instance.DbMode = DbStoreMode.ACCESS;
                accessCatStore = CatalogStoreFactory.Instance.CreateCatalogStore(sourceAccessDbName);
            }
            catch (Exception ex)
            {
                ReportLogger.Current.LogError(ex.Message);
                return false;
            }
            
            if ( accessCatStore == null)
            {
                ReportLogger.Current.LogError("Unable read the MSAccess database:" + sourceAccessDbName);
                return false;
            }

            if (!GetValidCustomTableList(accessCatStore, sqlCon.ConnectionString, dbType, out customTblList))
            {
                ReportLogger.Current.LogError("Unable retrieve the list of custom tables");
                return false;
            }
            bool retVal = true;
            //foreach custom table generate a custom table create query
            foreach (KeyValuePair<string, AceTableType> item in customTblList)
            {
                string customSQLScript;
                // The Access schema of each table drives the column list of its generated script.
                if(!GenerateCustomSQLScript(item.Value, item.Key, accessCatStore.getTableSchema(item.Key), out customSQLScript))
                {
                    ReportLogger.Current.LogError("Unable to find a table template for custom table: " + item.Key);
                    ReportLogger.Current.LogInfo("Aborted custom table creation: " + item.Key);
                    retVal = false;
                    continue;
                }

                // Runs against the destination database connection, not ConnectionContext.
                if( !this.ExecuteQuery(sqlCon.ConnectionString, ref customSQLScript))
                {
                    ReportLogger.Current.LogError("Unable to create custom table: " + item.Key);
                    retVal = false;
                    continue;
                }
            }

            return retVal;
        }

        /// <summary>
        /// A table counts as custom when its name is in the Access list but not the SQL list,
        /// compared with an exact, case-sensitive List.Contains. An empty list on either side, a
        /// failed SQL store or any exception returns false with an empty dictionary.
        /// </summary>
        private bool GetValidCustomTableList(ICatalogStore accessCatStore, string sqlConString, AceDbType dbType, out Dictionary<string, AceTableType> customTblInfoList)
        {
            customTblInfoList = new Dictionary<string, AceTableType>();
            List<string> accessTblList;
            List<string> sqlTblList;

            try
            {
                accessTblList = accessCatStore.getCategoryNames().ToList();
                if (accessTblList.Count == 0)
                {
                    ReportLogger.Current.LogError("Unable to retrieve the MSAccess database table list");
                    return false;
                }

                ICatalogStore sqlCatalogStore = CatalogStoreFactory.Instance.CreateCatalogStore(DbStoreMode.SQL, sqlConString);
                if (sqlCatalogStore == null)
                {
                    SqlConnectionStringBuilder loggedCon = new SqlConnectionStringBuilder(sqlConString);
                    // The password is removed before the connection string goes into the log.
                    loggedCon.Remove("Password");
                    string msg = "Unable to connect to SQLServer database with conString : " + loggedCon.ConnectionString;
                    ReportLogger.Current.LogError(msg);
                    return false;
                }

                sqlTblList = sqlCatalogStore.getCategoryNames().ToList();
                if (sqlTblList.Count== 0)
                {
                    ReportLogger.Current.LogError("Unable to retrieve the SQLServer database table list");
                    return false;
                }
            }
            catch (Exception ex)
            {
                ReportLogger.Current.LogError(ex.Message);
                return false;
            }


            foreach (string accTblName in accessTblList)
            {
                if (!sqlTblList.Contains(accTblName))
                {
                    DataTable tblSchema = accessCatStore.getTableSchema(accTblName);
                    // Detection always uses the CATALOG rules; the footprint branch below ignores
                    // the detected type.
                    AceTableType type = AceTableValidator.DetectTableType(tblSchema, AceDbType.CATALOG);
                    if (dbType == AceDbType.FOOTPRINT)
                    {
                        // In a footprint database, every custom table is treated as a footprint
                        // component table.
                        customTblInfoList.Add(accTblName, AceTableType.ACE_FOOTPRINT_COMP);
                    }
                    else if (type == AceTableType.ACE_COMP_TABLE || type == AceTableType.ACE_REL_TABLE || type == AceTableType.ACE_SCHEME)
                    {
                        customTblInfoList.Add(accTblName, type);
                    }
                    else
                    {
                        //custom book shelf tables - not supported
                        continue;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Cuts the template section between --TABLE_START_&lt;type&gt; and
        /// --TABLE_END_&lt;type&gt;, fills the column and constraint lists for a component table,
        /// then inserts the table name. The "g" format gives the enum member name, so
        /// ACE_COMP_TABLE uses "--TABLE_START_ACE_COMP_TABLE" and "--TABLE_END_ACE_COMP_TABLE".
        /// </summary>
        private bool GenerateCustomSQLScript(AceTableType tableType, string tableName, DataTable tblSchema, out string sqlTableScript)
        {

            // scripts to copy one of (component/scheme /association) table into the database
            //first get the table creation scipt

            //find the script template for the table
            string tableStartTag = "--TABLE_START_" + tableType.ToString("g");
            string tableEndTag = "--TABLE_END_" + tableType.ToString("g");

            if (!this.GetSQLTemplateFromFile(tableStartTag, tableEndTag, out sqlTableScript))
            {
                return false;
            }

            if(tableType == AceTableType.ACE_COMP_TABLE)
            {
                string constraintList = "";
                string columnList = "";
                string sConst; // template for defult constraint for each columns

                if (!this.GetSQLTemplateFromFile("--TEMPLATE_START_CONSTRAINT", "--TEMPLATE_END_CONSTRAINT", out sConst))
                {
                    return false;
                }

                foreach (DataColumn col in tblSchema.Columns)
                {
                    // RECNUM never gets a generated column or constraint.
                    if (col.ColumnName == "RECNUM")
                    {
                        continue;
                    }
                    
                    string columnName = EscapeIdentifier(col.ColumnName);
                    // Every column becomes nullable nvarchar: a MaxLength of 255 gives
                    // "[NAME][nvarchar](255) NULL," and anything above 1024 gives nvarchar(max).
                    // Each definition ends with a comma.
                    columnList = columnList + string.Format("[{0}][nvarchar]({1}) NULL,", columnName, col.MaxLength > 1024 ? "max" : col.MaxLength.ToString()) + "\r\n";

                    // The constraint template is copied once per column, with only
                    // {default_column} replaced.
                    constraintList = constraintList + sConst.Replace(DEFAULT_COL, columnName) + "\r\n";
                }

                sqlTableScript = sqlTableScript.Replace(COLUMN_LIST, columnList);
                sqlTableScript = sqlTableScript.Replace(CONSTRAINT_LIST, constraintList);
            }

            // The name is checked after the templates load, so a missing template is reported
            // before an empty name.
            if (string.IsNullOrEmpty(tableName))
            {
                ReportLogger.Current.LogError("Invalid custom table name ");
                return false;
            }
            sqlTableScript = sqlTableScript.Replace(DEFAULT_TBL, EscapeIdentifier(tableName));
            return true;
        }

        /// <summary>
        /// Doubles closing brackets so the name can sit inside [ ]; for example, ab]c becomes
        /// ab]]c.
        /// </summary>
        private static string EscapeIdentifier(string name)
        {
            return (name ?? string.Empty).Replace("]", "]]");
        }

        /// <summary>
        /// Reads the template file again on every call. The section starts just after the first
        /// fromStr and ends at the last toStr: in "--A xyz --B" with "--A" and "--B", the start is
        /// 3, the end is 8 and the result is " xyz ". A missing end tag gives an end of -1, which
        /// fails the index check.
        /// </summary>
        private bool GetSQLTemplateFromFile(string fromStr, string toStr, out string sqlTemplate)
        {
            sqlTemplate = "";

            FileInfo sqlTemplateFileInfo = new FileInfo(customTblTemplateFilePath);
            if (!File.Exists(sqlTemplateFileInfo.FullName))
            {
                ReportLogger.Current.LogError("Unable to find custom table template script file");
                return false;
            }
         
            string scriptText = "";
            try
            {
                scriptText = File.ReadAllText(sqlTemplateFileInfo.FullName);
            }
            catch (Exception e)
            {
                ReportLogger.Current.LogError("Unable to read custom table template script file: " + e.Message);
                return false;
            }

            int subTxtStart = scriptText.IndexOf(fromStr) + fromStr.Length;
            int subTxtEnd = scriptText.LastIndexOf(toStr);
            if (subTxtStart >= subTxtEnd)
            {
                ReportLogger.Current.LogError("Invalid indices from:" + fromStr + " to: " + toStr);
                return false;
            }
            sqlTemplate = scriptText.Substring(subTxtStart, subTxtEnd - subTxtStart);
            if (string.IsNullOrEmpty(sqlTemplate))
            {
                ReportLogger.Current.LogError("Unable to find script" + fromStr + " to: " + toStr);
                return false;
            }

            return true;
        }

        private bool GetSqlDbConnectionContext(string sqlDbName, out SqlConnectionStringBuilder connBldr)
        {
            try
            {
                // Starts from a copy of ConnectionContext, so the server and credentials stay the
                // same and only the database changes.
                connBldr = new SqlConnectionStringBuilder(this.ConnectionContext);
            }
            catch (Exception e)
            {
                ReportLogger.Current.LogError(e.Message);
                connBldr = null;
                return false;
            }

            connBldr.InitialCatalog = sqlDbName;
            return true;
        }

        /// <summary>
        /// Because sqlQuery is passed by ref, the caller's string is replaced by its
        /// normalized-line-ending form.
        /// </summary>
        private bool ExecuteQuery(string conString, ref string sqlQuery)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(conString))
                {
                    conn.Open();
                    using (SqlCommand command = new SqlCommand(sqlQuery))
                    {
                        command.Connection = conn;
                        // CRLF becomes LF first because in multiline mode $ matches only before
                        // \n, so "GO\r\n" would not match the pattern.
                        sqlQuery = sqlQuery.Replace("\r\n", "\n");
                        // Lines holding only GO, optionally indented, split the script, and the GO
                        // lines themselves are not sent; "A\nGO\nB" becomes "A\n" and "\nB".
                        var subScripts = Regex.Split(sqlQuery, "^\\s*GO$", RegexOptions.Multiline);
                        foreach (var subScript in subScripts)
                        {
                            command.CommandText = subScript;
                            // Batches run in order on one connection; the first one that fails
                            // ends the loop, and the earlier ones stay applied.
                            command.ExecuteNonQuery();
                        }

                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                // Every failure, from opening the connection to any batch, is logged and reported
                // as false.
                ReportLogger.Current.LogError(e.Message); 
                return false;
            }

            return true;
        }
    }
}
