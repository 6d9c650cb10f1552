/*
 * Discovers SQL Server instances and databases and tests connection strings. TryToConnect opens a
 * throwaway connection and maps any failure to a ServerErrorType, using the two private SqlError
 * checks. GetDatabaseNames reads the server's "Databases" schema collection. Instance discovery
 * merges three sources in order (the 64-bit registry view, the 32-bit registry view and a network
 * enumeration) and then removes duplicates. No state is kept between calls; each method creates
 * and disposes its own connection or registry key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace Autodesk.MigrationAssistant.Model
{
    public class DatabaseConfigurationService : IDbConfigurationService, IDisposable
    {
        public bool TryToConnect(
            string connectionString,
            out ServerErrorType errorType)
        {
            // errorType starts as Unknown so it has a value even on the success path, where it
            // carries no meaning.
            errorType = ServerErrorType.Unknown;

            try
            {
                using (var connection = new SqlConnection(connectionString))
                {
                    // The connection is opened only to prove the string works and is disposed at
                    // once; nothing is queried.
                    connection.Open();
                }

                return true;
            }
            catch (SqlException eSql)
            {
                // Order matters: the message-text checks run before the error-number checks, so a
                // timeout is reported as TimeoutError even if its error list would also match a
                // later rule.
                if (eSql.Message.Contains("Timeout expired"))
                {
                    errorType = ServerErrorType.TimeoutError;
                }
                else if (eSql.Message.Contains("A network-related or instance-specific error occurred while establishing a connection to SQL Server"))
                {
                    errorType = ServerErrorType.ConnectionError;
                }
                else if (eSql.Errors.Cast<SqlError>().All(error => IsLoginFailed(error)))
                {
                    errorType = ServerErrorType.LoginFailedError;
                }
                else if (eSql.Errors.Cast<SqlError>().Any(error => IsPermissionError(error)))
                {
                    errorType = ServerErrorType.PermissionError;
                }
                else
                {
                    errorType = ServerErrorType.GenericSqlError;
                }

                return false;
            }
            catch (InvalidOperationException)
            {
                errorType = ServerErrorType.DataSourceError;
                return false;
            }
            catch (Exception)
            {
                // Failures other than SqlException and InvalidOperationException are reported as
                // Unknown.
                errorType = ServerErrorType.Unknown;
                return false;
            }
        }

        private bool IsPermissionError(SqlError error)
        {
            // A match needs both severity class 14 and number 229.
            return error.Class == 14 && error.Number == 229;
        }

        private bool IsLoginFailed(SqlError error)
        {
            // Both bounds are exclusive, so class-14 numbers 18401 through 18498 count: 18456
            // matches, while 18400 and 18499 do not.
            return error.Class == 14 && error.Number > 18400 && error.Number < 18499;
        }

        public bool GetDatabaseNames(string connectionString, out List<string> nameList)
        {
            // nameList is assigned before any check, and nothing after it is filled can fail, so
            // every false return hands the caller an empty list.
            nameList = new List<string>();
            bool result = false;
            if (string.IsNullOrEmpty(connectionString))
            {
                return result;
            }

            try
            {
                DataTable dtDb= null;
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    // GetSchema("Databases") returns one row per database; the dbid and
                    // database_name columns are read below.
                    dtDb = connection.GetSchema("Databases");
                }

               
                if (dtDb != null)
                {
                    var dbs = from r in dtDb.AsEnumerable()
                              select new
                              {
                                  dbid = r.Field<short>("dbid"),
                                  dbName = r.Field<string>("database_name"),
                              };
                    // Rows with dbid 4 or lower are left out; for example, dbid 4 is dropped and
                    // dbid 5 is kept.
                    nameList = dbs.Where(r => r.dbid > 4).Select(o => o.dbName).ToList();
                }

                // A null schema table still counts as success, with an empty list.
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// There is nothing to release, because every connection and registry key is opened and
        /// disposed inside the method that uses it.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Local registry entries come first, then servers found by SqlDataSourceEnumerator, and
        /// the final Distinct drops exact duplicates, such as a local "PC1\SQLEXPRESS" also
        /// reported over the network. The registry helpers swallow their own errors, but an
        /// enumeration error reaches the caller.
        /// </summary>
        public IReadOnlyList<string> GetAvailableSqlServerInstances()
        {
            var instList = new List<string>();
            this.FindLocalInstalledInstances64(instList);
            this.FindLocalInstalledInstances32(instList);
            try
            {
                DataTable dtSources = SqlDataSourceEnumerator.Instance.GetDataSources();
                // Each row becomes ServerName alone, or ServerName\InstanceName when an instance
                // name is present, matching the format the registry reader builds.
                var lstRemoteInst = (from r in dtSources.AsEnumerable()
                                     select r.Field<string>("ServerName") +
                                     (string.IsNullOrEmpty(r.Field<string>("InstanceName")) ? "" : "\\" + r.Field<string>("InstanceName"))).ToList();
                if (lstRemoteInst.Any())
                {
                    instList.AddRange(lstRemoteInst);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return instList.Distinct().ToList();
        }

        public async Task<IReadOnlyList<string>> GetAvailableSqlServerInstancesAsync()
        {
            // Runs the blocking lookup on a thread-pool thread so a UI caller can await it.
            return await Task.Run(() => GetAvailableSqlServerInstances());
        }

        private void FindLocalInstalledInstances64(List<string> instList)
        {
            try
            {
                // Any error while opening or reading the key leaves instList unchanged.
                using (RegistryKey regBase = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    this.ReadingRegisteredServer(regBase, instList);
                }
            }
            catch (Exception)
            {
            }
        }

        private void ReadingRegisteredServer(RegistryKey baseKey, List<string> instList)
        {
            string[] valueNames;
            // The value names under this key are the instance names; a missing key means no local
            // instances in this registry view.
            using (RegistryKey regKey = baseKey.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server\\Instance Names\\SQL"))
            {
                if (regKey == null)
                {
                    return;
                }

                valueNames = regKey.GetValueNames();
            }
            if (valueNames.Length == 0)
            {
                return;
            }

            foreach (string name in valueNames)
            {
                // The default instance is listed by the machine name alone and a named instance as
                // machine\name; with machine PC1 and values MSSQLSERVER and SQLEXPRESS, the list
                // gets "PC1" and "PC1\SQLEXPRESS".
                if (name == "MSSQLSERVER" && !instList.Contains(name))
                {
                    instList.Add(Environment.MachineName);
                }
                else
                {
                    string formattedName = Environment.MachineName + "\\" + name;
                    if (!instList.Contains(formattedName))
                    {
                        instList.Add(formattedName);
                    }
                }
            }
        }

        private void FindLocalInstalledInstances32(List<string> instList)
        {
            try
            {
                // Runs after the 64-bit view, so an instance registered in both views ends up once
                // in the final result, through the Contains checks and the Distinct in
                // GetAvailableSqlServerInstances.
                using (RegistryKey regBase = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    this.ReadingRegisteredServer(regBase, instList);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
