// Stand-in for the host's catalog database library: the validators, which compare a store's
// tables and columns with those of the template database.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Autodesk.Electrical.Database
{
    /// <summary>What is wrong with one table.</summary>
    public class ValidationLog
    {
        public ValidationLog(string tableName)
        {
            TableName = tableName;
            Messages = new List<string>();
        }

        public string TableName { get; private set; }

        public List<string> Messages { get; private set; }
    }

    public class AceDatabaseValidator
    {
        protected string mLastDbName;

        protected bool mLastResult;

        private bool mLogging;

        private readonly List<ValidationLog> mCodex = new List<ValidationLog>();

        public AceDatabaseValidator(string templatePath)
        {
            TemplatePath = templatePath;
        }

        /// <summary>The Access template database that a store is compared with.</summary>
        public string TemplatePath { get; private set; }

        /// <summary>A log for each table that failed the last validation, kept while logging is on.</summary>
        public List<ValidationLog> ValidationCodex
        {
            get { return mCodex; }
        }

        public void setLogging(bool logging)
        {
            mLogging = logging;
        }

        /// <summary>
        /// True when the store holds every table of the template with all of its columns. Without
        /// force, the database validated last gives its last result again.
        /// </summary>
        public virtual bool validate(object IStore, AceDbType type = AceDbType.CATALOG, bool force = false)
        {
            CatalogStore store = IStore as CatalogStore;
            if (store == null)
            {
                return false;
            }
            if (!force && store.DbStore.ConnectionContext == mLastDbName)
            {
                return mLastResult;
            }

            mCodex.Clear();
            CatalogStore template = new CatalogStore(DbStoreMode.ACCESS, TemplatePath);
            HashSet<string> storeTables = new HashSet<string>(store.getTableNames(), StringComparer.OrdinalIgnoreCase);
            bool result = true;
            foreach (string name in template.getTableNames())
            {
                ValidationLog log = new ValidationLog(name);
                if (!storeTables.Contains(name))
                {
                    log.Messages.Add("The table is missing.");
                }
                else
                {
                    new AceTableValidator(template.getTableSchema(name)).validate(store.getTableSchema(name), log);
                }

                if (log.Messages.Count > 0)
                {
                    result = false;
                    if (mLogging)
                    {
                        mCodex.Add(log);
                    }
                }
            }

            mLastDbName = store.DbStore.ConnectionContext;
            mLastResult = result;
            return result;
        }
    }

    /// <summary>Checks a table against the standard tables of its type.</summary>
    public class AceTableValidator
    {
        /// <summary>The record number column that every catalog component table has.</summary>
        private const string RECORD_NUMBER_COLUMN = "RECNUM";

        private readonly List<DataTable> mStandards = new List<DataTable>();

        public AceTableValidator(DataTable standard)
        {
            addStandard(standard);
        }

        public void addStandard(DataTable standard)
        {
            mStandards.Add(standard);
        }

        /// <summary>
        /// True when the table has every column of one of the standards; otherwise the columns
        /// missing from the first standard are written to the log, when there is one.
        /// </summary>
        public bool validate(DataTable tblSchema, ValidationLog log)
        {
            List<string> firstMissing = null;
            foreach (DataTable standard in mStandards)
            {
                List<string> missing = standard.Columns.Cast<DataColumn>()
                    .Where(column => !tblSchema.Columns.Contains(column.ColumnName))
                    .Select(column => column.ColumnName)
                    .ToList();
                if (missing.Count == 0)
                {
                    return true;
                }
                firstMissing = firstMissing ?? missing;
            }

            if (log != null && firstMissing != null)
            {
                log.Messages.AddRange(firstMissing.Select(column => "The column [" + column + "] is missing."));
            }
            return false;
        }

        /// <summary>
        /// Every table with columns in a footprint database is a footprint table; in a catalog
        /// database a table with a record number column is a component table. Anything else is
        /// unknown.
        /// </summary>
        public static AceTableType DetectTableType(DataTable tblSchema, AceDbType dbType)
        {
            if (tblSchema == null || tblSchema.Columns.Count == 0)
            {
                return AceTableType.ACE_UNKNOWN_TABLE;
            }
            if (dbType == AceDbType.FOOTPRINT)
            {
                return AceTableType.ACE_FOOTPRINT_COMP;
            }
            return tblSchema.Columns.Contains(RECORD_NUMBER_COLUMN) ? AceTableType.ACE_COMP_TABLE : AceTableType.ACE_UNKNOWN_TABLE;
        }
    }

    public class FootprintCompTableValidator : AceTableValidator
    {
        public FootprintCompTableValidator(DataTable standard)
            : base(standard)
        {
        }
    }
}
