// Stand-in for the host's catalog database library: the stores, which read table names and
// column schemas through ADO.NET (Access files through OleDb, SQL Server through SqlClient).
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;

namespace Autodesk.Electrical.Database
{
    public interface ICatalogStore
    {
        IEnumerable<string> getCategoryNames();

        DataTable getTableSchema(string name);
    }

    public interface IFootprintStore
    {
        DbStore DbStore { get; }

        IEnumerable<string> getTableNames();

        DataTable getTableSchema(string name);
    }

    /// <summary>
    /// One database. In ACCESS mode the connection context is the path of the Access file, in SQL
    /// mode a SQL Server connection string.
    /// </summary>
    public class DbStore
    {
        private DbConnection mConnection;

        public DbStore(DbStoreMode mode, string connectionContext)
        {
            Mode = mode;
            ConnectionContext = connectionContext;
        }

        public DbStoreMode Mode { get; private set; }

        public string ConnectionContext { get; private set; }

        /// <summary>Opens the connection that later reads share; false when it cannot be opened.</summary>
        public bool connect()
        {
            try
            {
                disconnect();
                mConnection = CreateConnection();
                mConnection.Open();
                return true;
            }
            catch
            {
                disconnect();
                return false;
            }
        }

        public void disconnect()
        {
            if (mConnection != null)
            {
                mConnection.Dispose();
                mConnection = null;
            }
        }

        internal DbConnection CreateConnection()
        {
            if (Mode == DbStoreMode.ACCESS)
            {
                return new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + ConnectionContext);
            }
            return new SqlConnection(ConnectionContext);
        }

        /// <summary>Runs a read on the open connection, or on one opened for this read alone.</summary>
        internal T Read<T>(System.Func<DbConnection, T> read)
        {
            if (mConnection != null)
            {
                return read(mConnection);
            }
            using (DbConnection connection = CreateConnection())
            {
                connection.Open();
                return read(connection);
            }
        }
    }

    /// <summary>A store of catalog or footprint tables.</summary>
    public class CatalogStore : ICatalogStore, IFootprintStore
    {
        public CatalogStore(DbStoreMode mode, string connectionContext)
        {
            DbStore = new DbStore(mode, connectionContext);
        }

        public DbStore DbStore { get; private set; }

        public IEnumerable<string> getCategoryNames()
        {
            return getTableNames();
        }

        /// <summary>The user tables: Access lists them as TABLE, SQL Server as BASE TABLE.</summary>
        public IEnumerable<string> getTableNames()
        {
            return DbStore.Read(connection => connection.GetSchema("Tables").AsEnumerable()
                .Where(row => row.Field<string>("TABLE_TYPE") == "TABLE" || row.Field<string>("TABLE_TYPE") == "BASE TABLE")
                .Select(row => row.Field<string>("TABLE_NAME"))
                .ToList());
        }

        /// <summary>The table's columns, with their types and text lengths, and no rows.</summary>
        public DataTable getTableSchema(string name)
        {
            return DbStore.Read(connection =>
            {
                DataTable schema = new DataTable(name);
                DbDataAdapter adapter = DbProviderFactories.GetFactory(connection).CreateDataAdapter();
                adapter.SelectCommand = connection.CreateCommand();
                adapter.SelectCommand.CommandText = "SELECT * FROM [" + name.Replace("]", "]]") + "] WHERE 1 = 0";
                adapter.FillSchema(schema, SchemaType.Source);
                return schema;
            });
        }
    }

    public class CatalogStoreFactory
    {
        private static readonly CatalogStoreFactory mInstance = new CatalogStoreFactory();

        public static CatalogStoreFactory Instance
        {
            get { return mInstance; }
        }

        public DbStoreMode DbMode { get; set; }

        public string PrimaryDbConnString { get; set; }

        public string FootprintDbConnString { get; set; }

        /// <summary>The catalog store that DbMode and PrimaryDbConnString name.</summary>
        public ICatalogStore ActiveCatStore
        {
            get { return CreateCatalogStore(DbMode, PrimaryDbConnString); }
        }

        /// <summary>The footprint store that DbMode and FootprintDbConnString name.</summary>
        public IFootprintStore ActiveFootprintStore
        {
            get { return CreateFootprintStore(DbMode, FootprintDbConnString); }
        }

        public ICatalogStore CreateCatalogStore(string connectionContext)
        {
            return CreateCatalogStore(DbMode, connectionContext);
        }

        /// <summary>A catalog store, or null when its database cannot be reached.</summary>
        public ICatalogStore CreateCatalogStore(DbStoreMode mode, string connectionContext)
        {
            CatalogStore store = new CatalogStore(mode, connectionContext);
            if (!store.DbStore.connect())
            {
                return null;
            }
            store.DbStore.disconnect();
            return store;
        }

        public IFootprintStore CreateFootprintStore(DbStoreMode mode, string connectionContext)
        {
            return new CatalogStore(mode, connectionContext);
        }

        public AceDatabaseValidator CreateAceDatabaseValidator(string templatePath)
        {
            return new AceDatabaseValidator(templatePath);
        }
    }
}
