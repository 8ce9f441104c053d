/*
 * Keeps one shared, lazily created instance that holds only a database file name. Every data
 * operation builds its own connection string from that name and opens a fresh connection through
 * CreateConnection, so DatabaseFileName must be set before any of them is called. The schema
 * queries and ExecuteNonQuery dispose their connection before returning. Connections handed out
 * directly, or inside a data adapter, stay open and belong to the caller.
 */
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;

namespace CaldaTec.BackCountryNavigator.DB
{
    /// <summary> The DB manager </summary>
    public class DBConnect
    {
        #region singleton mangement

        /// <summary>
        /// Private, so the Instance property is the only way to obtain an object.
        /// </summary>
        DBConnect() {

        }
        private static DBConnect _instance;

        #endregion

        /// <summary>
        /// Create the database from scratch, overwriting it if it existed.
        /// </summary>
        /// <param name="filename"></param>
        public static void CreateDatabase(string filename) {
            // SQLiteConnection.CreateFile creates an empty database file at this path and does not
            // need the shared instance.
            SQLiteConnection.CreateFile(filename);
        }


        /// <summary>The proper way to get us.</summary>
        public static DBConnect Instance {
            get {
                // Created on first access, and every later call returns the same object.
                if (_instance == null) {
                    _instance = new DBConnect();
                }
                return _instance;
            }
        }

        /// <summary>The connection string for the database file.</summary>
        public string DataSourceString {
            // Built on each read, so a new file name takes effect for the next connection. For
            // example, "maps.db" gives "Data Source=maps.db".
            get { return "Data Source=" + _databasefilename; }
        }

        string _databasefilename;
        /// <summary>The name of the attach database.</summary>
        public string DatabaseFileName {
            get {return _databasefilename;}
            set {lock (this) {
                    _databasefilename = value;
                }}
        }

        /// <summary>Indicate that we're done and should close the
        /// database.</summary>
        public void Disconnect() {
        }
        /// <summary>Make the command builder later </summary>
        public DbCommandBuilder CreateCommandBuilder() {
            // Has no adapter attached, so the caller must assign one before the builder can
            // generate commands.
            return new SQLiteCommandBuilder();
        }
        /// <summary>Make the bulder from the adapter </summary>
        public DbCommandBuilder CreateCommandBuilder(DbDataAdapter adapter) {
            // The cast requires an SQLiteDataAdapter and throws InvalidCastException for any other
            // adapter type.
            return new SQLiteCommandBuilder((SQLiteDataAdapter)adapter);
        }

        public DbConnection CreateConnection() {
            SQLiteConnection thisconnection
                    = new SQLiteConnection(DataSourceString);
            // Returned already open, and the caller must dispose it.
            thisconnection.Open();
            return thisconnection;
        }
        public DbDataAdapter CreateDataAdapter() {
            return new SQLiteDataAdapter();
        }
        public DbDataAdapter CreateDataAdapter(string selectCommandText) {
            // The connection is opened here and passed to the adapter without being disposed, so
            // it stays open until the caller closes it.
            return new SQLiteDataAdapter(selectCommandText,
                            (SQLiteConnection)CreateConnection());
        }

        /// <summary>See if the named table is there or not.
        /// </summary>
        public long CountTables(string tablename) {
            using (DbConnection thisconnection = CreateConnection()) {
                    // The restriction slots are catalog, schema, table name and table type. Only
                    // the name is filled, so the result is 0 when the table is absent and usually
                    // 1 when it exists.
                    DataTable tbl = thisconnection.GetSchema("Tables", new string[] {null, null, tablename, null});
                    return tbl.Rows.Count;
                    }
        }
        /// <summary>Get the subset that start with the named prefix</summary>
        /// <param name="prefix"></param>
        /// <returns>The names of the tables that start with the prefix.</returns>
        public System.Collections.Generic.List<string> TablesStartingWith(string prefix) {
            using (DbConnection thisconnection = CreateConnection()) {
                var ans = new System.Collections.Generic.List<string>();
                DataTable tbl = thisconnection.GetSchema("Tables");
                foreach (DataRow datarow in tbl.Rows) {
                    // The cast assumes every schema row carries a non-null table name.
                    string tablename = (string)datarow["table_name"];
                    // Uses an ordinal, case-insensitive match, so the prefix "tile" matches both
                    // "Tiles_2" and "TILEcache". An empty prefix returns every table.
                    if (tablename.StartsWith(prefix,
                            System.StringComparison.OrdinalIgnoreCase)) {
                        ans.Add(tablename);
                    }
                }
                return ans;
            }
        }


        /// <summary>Execute the command in the DB.  I'll help
        /// with the parameters</summary>
        /// <param name="cmdText"></param>
        public void ExecuteNonQuery(string cmdText, params object[] args) {
            using (DbConnection thisconnection = CreateConnection()) {
                using (DbCommand dbCommand = thisconnection.CreateCommand()) {
                    dbCommand.CommandText = cmdText;
                    // Parameters are added without names, in argument order, so cmdText must use
                    // positional placeholders that line up with args.
                    foreach (object o in args) {
                        DbParameter dbParameter = dbCommand.CreateParameter();
                        // A null argument is sent as DBNull, so it is stored as SQL NULL.
                        if (o != null) {
                            dbParameter.Value = o;
                        } else {
                            dbParameter.Value = System.DBNull.Value;
                        }

                        dbCommand.Parameters.Add(dbParameter);
                    }
                    // The affected-row count is discarded. The command and connection are still
                    // disposed if execution throws.
                    dbCommand.ExecuteNonQuery();
                }
            }
        }
    }
}
