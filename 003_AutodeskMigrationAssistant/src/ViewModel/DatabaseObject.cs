namespace Autodesk.MigrationAssistant.ViewModel
{
    using System.Collections.Generic;
    using System.Windows;
    using Autodesk.MigrationAssistant.Model;
    using Autodesk.MigrationAssistant.Properties;

    /// <summary>
    /// Database object for creation and migration.
    /// </summary>
    public class DatabaseObject : BindableBase
    {

        private string _targetDbName = string.Empty;

        /// <summary>
        /// Access mdb path.
        /// </summary>
        private string _sourceMdb = string.Empty;

        /// <summary>
        /// Server path.
        /// </summary>
        private string _serverPath = string.Empty;
        private string _createResult = string.Empty;
        private string _migrateResult = string.Empty;
        private bool _isCreateEnabled;
        private CreateStatus _creationStatus;
        private MigrateStatus _migrationStatus;
        private List<string> _errLog = new List<string>();
        private bool _isMigrateEnabled;
        private int _migrationProgressValue;

        /// <summary>
        /// Initializes a new instance of the DatabaseObject class.
        /// </summary>
        public DatabaseObject()
        { }

        /// <summary>
        /// Set or get the flag of whether need for creation.
        /// </summary>
        public bool IsCreateEnabled
        {
            get
            {
                return _isCreateEnabled;
            }
            set
            {
                SetProperty(ref _isCreateEnabled, value);
            }
        }

        /// <summary>
        /// Set or get the flag of whether need to migrate.
        /// </summary>
        public bool IsMigrateEnabled
        {
            get
            {
                return _isMigrateEnabled;
            }
            set
            {
                SetProperty(ref _isMigrateEnabled, value);
            }
        }

        /// <summary>
        /// Set or get the creation status.
        /// </summary>
        public CreateStatus CreationStatus
        {
            get
            {
                return _creationStatus;
            }
            set
            {
                // CreateResult is computed and only re-announced here. Set IsCreateEnabled,
                // TargetDbName and ServerPath before the status so the shown text picks them up.
                SetProperty(ref _creationStatus, value);
                OnPropertyChanged("CreateResult");
            }
        }

        /// <summary>
        /// Set or get the migration status.
        /// </summary>
        public MigrateStatus MigrationStatus
        {
            get
            {
                return _migrationStatus;
            }
            set
            {
                SetProperty(ref _migrationStatus, value);
                // MigrateResult is re-announced only here. Set IsMigrateEnabled, SourceMdb,
                // TargetDbName and ServerPath before the status.
                OnPropertyChanged("MigrateResult");
            }
        }

        /// <summary>
        /// Set or get the name of database.
        /// </summary>
        public string TargetDbName
        {
            get
            {
                return _targetDbName;
            }
            set
            {
                SetProperty(ref _targetDbName, value);
            }
        }

        /// <summary>
        /// Set or get the Access mdb path.
        /// </summary>
        public string SourceMdb
        {
            get
            {
                return _sourceMdb;
            }
            set
            {
                SetProperty(ref _sourceMdb, value);
            }
        }

        /// <summary>
        /// Set or get the server path.
        /// </summary>
        public string ServerPath
        {
            get
            {
                return _serverPath;
            }
            set
            {
                SetProperty(ref _serverPath, value);
            }
        }

        /// <summary>
        /// Return creation result.
        /// </summary>
        public string CreateResult
        {
            get
            {
                string resultMsg = string.Empty;

                // The result is empty when creation is disabled or when the status is neither
                // Created nor Failed.
                if (IsCreateEnabled)
                {
                    if (CreationStatus == CreateStatus.Created)
                    {
                        // For example, TargetDbName "Catalog1" and ServerPath "SRV\SQL" give
                        // "Creation of the Catalog1 database succeeded at SRV\SQL."
                        resultMsg = string.Format(Resources.DbCreationSucceedMsg, TargetDbName, ServerPath);
                    }
                    else if(CreationStatus == CreateStatus.Failed)
                    {
                        resultMsg = string.Format(Resources.DbCreationUnsucceedMsg, TargetDbName, ServerPath);
                    }
                }

                return resultMsg;
            }
        }

        /// <summary>
        /// Return migration result.
        /// </summary>
        public string MigrateResult
        {
            get
            {
                string resultMsg = string.Empty;
                if (IsMigrateEnabled)
                {
                    // For example, "C:\data\default_cat.mdb" becomes "default_cat.mdb". An empty
                    // SourceMdb gives an empty name, and invalid path characters make GetFileName
                    // throw.
                    string mdbFileName = System.IO.Path.GetFileName(SourceMdb);
                    if (MigrationStatus == MigrateStatus.Migrated)
                    {
                        resultMsg = string.Format(Resources.DbMigrationSucceedMsg, mdbFileName, TargetDbName, ServerPath);
                    }
                    else if(MigrationStatus == MigrateStatus.Failed)
                    {
                        resultMsg = string.Format(Resources.DbMigrationUnsucceedMsg, mdbFileName, TargetDbName, ServerPath);
                    }
                }
                return resultMsg;
            }
        }

        /// <summary>
        /// Set or get the migration failure log.
        /// </summary>
        public List<string> ErrorLog
        {
            get
            {
                return _errLog;
            }
            set
            {
                // Replacing the list raises a change. Adding to the existing list raises nothing.
                SetProperty(ref _errLog, value);
            }
        }

        /// <summary>
        /// Set or get the migration progress value.
        /// </summary>
        public int MigrationProgressValue
        {
            get
            {
                return _migrationProgressValue;
            }
            set
            {

                // No range is enforced on this value.
                SetProperty(ref _migrationProgressValue, value);
            }
        }
    }
}
