// Stand-in for the ADOX COM library (Microsoft ADO Ext. for DDL and Security). There is no
// Access engine here: an "Access database" is an SQLite file (see stubs/System.Data.OleDb),
// so Create makes the empty database file that the connection string's Data Source names.
using System.Data.OleDb;
using Mono.Data.Sqlite;

namespace ADOX
{
    public interface Catalog
    {
        object Create(string ActiveConnection);
    }

    public class CatalogClass : Catalog
    {
        public object Create(string ActiveConnection)
        {
            string path = OleDbConnection.DataSourceOf(ActiveConnection);
            SqliteConnection.CreateFile(path);
            return null;
        }
    }
}
