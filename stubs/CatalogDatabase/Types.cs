// Stand-in for the host's catalog database library: the kinds of database, store and table.
namespace Autodesk.Electrical.Database
{
    /// <summary>The two catalog databases: the catalog itself and the footprint lookup.</summary>
    public enum AceDbType
    {
        CATALOG,
        FOOTPRINT,
    }

    /// <summary>Where a store keeps its tables: an Access file or a SQL Server database.</summary>
    public enum DbStoreMode
    {
        ACCESS,
        SQL,
    }

    public enum AceTableType
    {
        ACE_UNKNOWN_TABLE,
        ACE_COMP_TABLE,
        ACE_REL_TABLE,
        ACE_SCHEME,
        ACE_FOOTPRINT_COMP,
    }
}
