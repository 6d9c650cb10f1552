namespace Autodesk.MigrationAssistant.Model
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.IO;
    using System.Linq;
    using Autodesk.Electrical.Database;

    /// <summary>
    /// Validation service class for Access database and Sql database.
    /// </summary>
    public class CatalogStoreValidationService : ICatStoreValidationService
    {
        /// <summary>
        /// Initializes a new instance of the CatalogStoreValidationService class.
        /// </summary>
        public CatalogStoreValidationService()
        {
        }

        /// <summary>
        /// File name of Access template mdb with footprint.
        /// </summary>
        private static readonly string CatalogTemplateDbPath = "TemplateDb\\default_cat.mdb";

        /// <summary>
        /// File name of Access template mdb for footprint.
        /// </summary>
        private static readonly string FootprintTemplateDbPath = "TemplateDb\\footprint_lookup.mdb";

        /// <summary>
        /// Validate whether mdbName is valid.
        /// </summary>
        /// <param name="mdbName">Path of Access mdb file.</param>
        /// <param name="errList">validation failure log.</param>
        /// <param name="type">databae type.</param>
        /// <returns>Whether mdbName is valid.</returns>
        public bool IsValidAccessDb(string mdbName, List<string> errList, AceDbType type = AceDbType.CATALOG)
        {
            // errList may be null. The message is then dropped, but false is still returned.
            if (string.IsNullOrEmpty(mdbName))
            {
                if (errList != null)
                {
                    errList.Add("Database name cannot be null.");
                }
                return false;
            }

            // Validate whether the schema is same as template file and contains minimum needed record for it.
            bool result = true;
            // Types other than CATALOG and FOOTPRINT fall through, and the method returns true.
            switch (type)
            {
                case AceDbType.CATALOG:
                    result = ValidateAccessCatMdb(mdbName, errList);
                    break;
                case AceDbType.FOOTPRINT:
                    result = ValidateAccessFootprintMdb(mdbName, errList);
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Validate whether sql database named targetDbName in context is valid.
        /// </summary>
        /// <param name="context">Sql connection string.</param>
        /// <param name="targetDbName">Target database name.</param>
        /// <param name="errList">validation failure log.</param>
        /// <returns>Whether targetDbName is valid.</returns>
        public bool IsValidSqlDb(string context, string targetDbName, List<string> errList, AceDbType type=AceDbType.CATALOG)
        {
            // This returns false without writing anything to errList.
            if (string.IsNullOrEmpty(context) || string.IsNullOrEmpty(targetDbName))
            {
                return false;
            }

            // InitialCatalog replaces any database named in the context. A malformed context
            // throws here, outside any try block.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(context)
            {
                InitialCatalog = targetDbName
            };

            // Validate whether the schema is same as template file and contains minimum needed record for it.
            bool result = true;
            switch (type)
            {
                case AceDbType.CATALOG:
                    result = ValidateSqlCatDb(builder.ConnectionString);
                    break;
                case AceDbType.FOOTPRINT:
                    result = ValidateSqlFootprintDb(builder.ConnectionString);
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Check whether given mdbName is a valid mdb file, which contains all required tables, fields and records.
        /// </summary>
        /// <param name="mdbName"></param>
        /// <param name="errList"></param>
        /// <returns></returns>
        private bool ValidateAccessCatMdb(string mdbName, List<string> errList)
        {
            try
            {
                AceDatabaseValidator validator;
                bool allIsWell = true;
                // The factory is a shared instance. The mode must be set before the store is
                // created, and it stays set for later callers.
                CatalogStoreFactory.Instance.DbMode = DbStoreMode.ACCESS;
                // The store is created before the template check, so a missing template still
                // leaves the factory in Access mode.
                ICatalogStore mdbStore = CatalogStoreFactory.Instance.CreateCatalogStore(mdbName);

                // Check the schema consistency first
                FileInfo fileInfo = new FileInfo(CatalogTemplateDbPath);
                // The relative template path is resolved against the current working directory,
                // not the executable's folder.
                if (!fileInfo.Exists)
                {
                    return false;
                }

                ReportLogger.Current.LogInfo("Start Validation of " + mdbName);
                // Validate the store with schema
                validator = CatalogStoreFactory.Instance.CreateAceDatabaseValidator(fileInfo.FullName);
                validator.setLogging(true);
                allIsWell = validator.validate(mdbStore, AceDbType.CATALOG, true);

                if (allIsWell)
                {
                    ReportLogger.Current.LogInfo("Pass");
                }
                else
                {
                    // Validation details go to ReportLogger and, when given, to errList.
                    LogValidationErrMessages(validator.ValidationCodex);
                    if (errList != null)
                    {
                        foreach (var validTbl in validator.ValidationCodex)
                        {
                            errList.AddRange(validTbl.Messages.Select(msg => "Table [" + validTbl.TableName + "] " + msg));
                        }
                    }
                }

                ReportLogger.Current.LogInfo("Validation completed");
                return allIsWell;
            }
            catch (Exception ex)
            {
                // Any exception is logged and gives false, with no "Validation completed" line.
                ReportLogger.Current.LogError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Check whether given Sql server connectionContext is a valid connection, which contains all required tables, fields and records.
        /// </summary>
        /// <param name="connectionContext">Sql server connection context, including server path and authentication info.</param>
        /// <returns>Whether the connectionContext contains all required tables, fields and records.</returns>
        private bool ValidateSqlCatDb(string connectionContext)
        {
            try
            {
                AceDatabaseValidator validator;
                // Mode and connection string must be set before ActiveCatStore is read, since the
                // store comes from the factory's current settings.
                CatalogStoreFactory.Instance.DbMode = DbStoreMode.SQL;
                CatalogStoreFactory.Instance.PrimaryDbConnString = connectionContext;
                ICatalogStore sqlStore = CatalogStoreFactory.Instance.ActiveCatStore;

                // Validate the store with schema
                validator = CatalogStoreFactory.Instance.CreateAceDatabaseValidator(CatalogTemplateDbPath);
                // The template path is passed as a relative path without an existence check.
                return validator.validate(sqlStore, AceDbType.CATALOG, true);
            }
            catch (Exception ex)
            {
                ReportLogger.Current.LogError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Check whether given mdbName is a valid mdb file, which contains all required tables, fields and records.
        /// </summary>
        /// <param name="mdbName">Path of footprint mdb file.</param>
        /// <param name="errList">Failure log.</param>
        /// <returns>Whether the mdbName contains all required tables and fields.</returns>
        private bool ValidateAccessFootprintMdb(string mdbName, List<string> errList)
        {
            try
            {
                FPAccessDbValidator validator;
                CatalogStoreFactory.Instance.DbMode = DbStoreMode.ACCESS;
                // In Access mode the mdb file path itself goes into FootprintDbConnString before
                // ActiveFootprintStore is read.
                CatalogStoreFactory.Instance.FootprintDbConnString = mdbName;
                IFootprintStore mdbStore = CatalogStoreFactory.Instance.ActiveFootprintStore;

                // Check the schema consistency first
                FileInfo fileInfo = new FileInfo(FootprintTemplateDbPath);
                if (!fileInfo.Exists)
                {
                    return false;
                }

                // Validate the store with schema
                validator = new FPAccessDbValidator(fileInfo.FullName);
                // The footprint mdb uses FPAccessDbValidator directly, not the factory's
                // validator.
                return validator.validate(mdbStore, AceDbType.FOOTPRINT, true);
            }
            catch (Exception ex)
            {
                ReportLogger.Current.LogError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Check whether given Sql server connectionContext is a valid connection, which contains all required tables, fields and records.
        /// </summary>
        /// <param name="connectionContext">Sql server connection context, including server path and authentication info.</param>
        /// <returns>Whether the connectionContext contains all required tables, fields and records.</returns>
        private bool ValidateSqlFootprintDb(string connectionContext)
        {
            try
            {
                AceDatabaseValidator validator;
                CatalogStoreFactory.Instance.DbMode = DbStoreMode.SQL;
                // The connection string must be set before ActiveFootprintStore is read. It
                // replaces any earlier footprint setting on the shared factory.
                CatalogStoreFactory.Instance.FootprintDbConnString = connectionContext;
                IFootprintStore sqlStore = CatalogStoreFactory.Instance.ActiveFootprintStore;

                // Validate the store with schema
                validator = CatalogStoreFactory.Instance.CreateAceDatabaseValidator(FootprintTemplateDbPath);
                return validator.validate(sqlStore, AceDbType.FOOTPRINT, true);
            }
            catch (Exception ex)
            {
                ReportLogger.Current.LogError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Log Validation error messages.
        /// </summary>
        /// <param name="codex">Validation error logs.</param>
        private void LogValidationErrMessages(List<ValidationLog> codex)
        {
            // Each table's messages are framed by dashed lines. A null codex throws here, and the
            // caller's catch turns that into false.
            foreach (var validTbl in codex)
            {
                ReportLogger.Current.LogError("-------------------------------------------------------");
                ReportLogger.Current.LogError("Table [" + validTbl.TableName + "]");
                foreach(var msg in validTbl.Messages)
                {
                    ReportLogger.Current.LogError(msg);
                }
                ReportLogger.Current.LogError("-------------------------------------------------------");
            }
        }
    }
}
