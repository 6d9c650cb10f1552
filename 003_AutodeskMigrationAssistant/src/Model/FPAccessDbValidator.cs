/*
 * Checks the tables of an Access footprint database against a template footprint database.
 * Validators are built lazily from the template at TemplatePath the first time one is requested:
 * each template table's type is detected, and its schema becomes a standard for that type.
 * validate then checks every table of the given store, stopping at the first table of unknown type
 * or the first failing validator, and records the store's connection context and result in the
 * base fields.
 */
using Autodesk.Electrical.Database;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Autodesk.MigrationAssistant.Model
{
    class FPAccessDbValidator : AceDatabaseValidator
    {
        /// <summary>
        /// Keyed by table type; filled by initValidators and empty until the first lookup.
        /// </summary>
        private Dictionary<AceTableType, AceTableValidator> mValidators = new Dictionary<AceTableType, AceTableValidator>();

        public FPAccessDbValidator(string templateDbPath)
            : base(templateDbPath)
        {

        }


        /// <summary>
        /// The type and force arguments are not used; the store is cast to IFootprintStore.
        /// </summary>
        public override bool validate(object IStore, AceDbType type = AceDbType.CATALOG, bool force = false)
        {
            return validateFootprintStore(IStore as IFootprintStore);
        }

        private bool validateFootprintStore(IFootprintStore fpStore)
        {
            bool result = true;
            var names = fpStore.getTableNames().ToList();
            foreach (string name in names)
            {
                DataTable tblSchema = fpStore.getTableSchema(name);
                AceTableType tableType = AceTableValidator.DetectTableType(tblSchema, AceDbType.FOOTPRINT);
                if (tableType == AceTableType.ACE_UNKNOWN_TABLE)
                {
                    result = false;
                    break;
                }

                // A type mapped to no validator (null) passes without a check.
                AceTableValidator validator = getTableValidator(fpStore, tableType);
                if (validator != null && !validator.validate(tblSchema, null))
                {
                    result = false;
                    break;
                }
            }

            // Stored even when the loop stopped early.
            mLastDbName = fpStore.DbStore.ConnectionContext;
            mLastResult = result;

            return result;
        }



        protected void initValidators()
        {

            // Opens the template in Access mode; if connect fails, the map stays empty and
            // initValidators runs again at the next lookup.
            IFootprintStore dbStore = CatalogStoreFactory.Instance.CreateFootprintStore(DbStoreMode.ACCESS, this.TemplatePath);
            if (!dbStore.DbStore.connect())
            {
                return;
            }

            var tblNames = dbStore.getTableNames().ToList();
            foreach (var tblName in tblNames)
            {
                DataTable tblSchema = dbStore.getTableSchema(tblName);
                AceTableType tableType = AceTableValidator.DetectTableType(tblSchema, AceDbType.FOOTPRINT);
                if (tableType == AceTableType.ACE_UNKNOWN_TABLE)
                {
                    continue;
                }

                #region update validators
                // The first template table of a type creates its validator; later tables of the
                // same type are added to it as extra standards.
                if (!mValidators.ContainsKey(tableType))
                {
                    AceTableValidator validator = null;

                    // Only ACE_FOOTPRINT_COMP gets a validator; any other detected type is stored
                    // with null, which getTableValidator returns as is.
                    switch (tableType)
                    {
                        case AceTableType.ACE_FOOTPRINT_COMP:
                            validator = new FootprintCompTableValidator(tblSchema);
                            break;
                    }

                    mValidators[tableType] = validator;
                }
                else
                {
                    mValidators[tableType].addStandard(tblSchema);
                }
                #endregion
            }
            dbStore.DbStore.disconnect();

        }
        protected AceTableValidator getTableValidator(IFootprintStore dbStore, AceTableType type)
        {
            // Initialization is tried again whenever the map is empty.
            if (mValidators == null || mValidators.Count == 0)
            {
                initValidators();
            }

            if (!mValidators.ContainsKey(type))
            {
                return null;
            }
            else
            {
                return mValidators[type];
            }
        }
    }
}
