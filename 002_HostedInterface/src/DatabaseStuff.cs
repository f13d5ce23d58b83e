/*
 * Reads and writes SyncConfigTable rows for the local site, whose key is the literal '.', over an
 * OLE DB connection built from the connection string the native client reports. Each row, keyed by
 * Item, holds an integer in DirType and text in ExData. The getters read one column each through
 * Dapper, while the savers always write both columns, updating the existing row or inserting one
 * when none matched.
 */
using System.Data;
using System.Data.OleDb;
using System.Linq;
using Dapper;

namespace HostedInterface
{
    public static class DatabaseStuff
    {
        /// <summary>
        /// Returns a new, unopened connection built from whatever string the native call wrote;
        /// Dapper's Query opens a closed connection itself, but SaveSyncConfigData's
        /// ExecuteNonQuery needs it already open.
        /// </summary>
        public static IDbConnection GetDbConnection()
        {
            ClientOps.GetDbConnectionInfo(out string connString);
            return new OleDbConnection(connString);
        }

        /// <summary>
        /// Dapper's ?item? form binds the anonymous object's item property positionally, as OLE DB
        /// requires; with no matching row FirstOrDefault yields null.
        /// </summary>
        public static string GetSyncConfigString(IDbConnection connection, string item)
        {
            return connection
                .Query<string>(
                    "select ExData from SyncConfigTable where Site='.' and Item=?item?", new { item })
                .FirstOrDefault();
        }

        /// <summary>
        /// Writes DirType as 0, so saving a string resets any integer stored under the same item.
        /// </summary>
        public static void SaveSyncConfigString(IDbConnection connection, string item, string data)
            => SaveSyncConfigData(connection, item, 0, data);

        /// <summary>
        /// A missing row yields 0, which cannot be told apart from a stored 0.
        /// </summary>
        public static int GetSyncConfigValue(IDbConnection connection, string item)
        {
            return connection
                .Query<int>(
                    "select DirType from SyncConfigTable where Site='.' and Item=?item?", new { item })
                .FirstOrDefault();
        }

        /// <summary>
        /// Writes ExData as empty, so saving a value clears any string stored under the same item.
        /// </summary>
        public static void SaveSyncConfigValue(IDbConnection connection, string item, int value)
            => SaveSyncConfigData(connection, item, value, string.Empty);

        public static void SaveSyncConfigData(IDbConnection connection, string item, int dirType, string exData)
        {
            var command = connection.CreateCommand();
            command.CommandTimeout = 10;
            command.CommandType = CommandType.Text;
            // OLE DB binds ? placeholders by position and ignores parameter names, so the Add
            // calls must keep the DirType, ExData, Site, Item order.
            command.CommandText = $"UPDATE SyncConfigTable SET DirType=?, ExData=? WHERE Site=? AND Item=?";
            command.Parameters.Add(new OleDbParameter("@DirType", dirType));
            command.Parameters.Add(new OleDbParameter("@ExData", exData ?? string.Empty));
            command.Parameters.Add(new OleDbParameter("@Site", '.'));
            command.Parameters.Add(new OleDbParameter("@Item", item));
            // Zero rows affected means no row exists for this item yet; e.g.
            // SaveSyncConfigValue(conn, "Mode", 3) then inserts ('.', "Mode", 3, "").
            if (command.ExecuteNonQuery() == 0)
            {
                // save NEW
                command.Dispose();
                command = connection.CreateCommand();
                command.CommandTimeout = 10;
                command.CommandType = CommandType.Text;
                command.CommandText = $"INSERT INTO SyncConfigTable (Site, Item, DirType, ExData) VALUES (?, ?, ?, ?)";
                // These are added in the INSERT column order Site, Item, DirType, ExData, which
                // differs from the UPDATE order above.
                command.Parameters.Add(new OleDbParameter("Site", OleDbType.VarChar) {Value = '.'});
                command.Parameters.Add(new OleDbParameter("Item", OleDbType.VarChar) {Value = item});
                command.Parameters.Add(new OleDbParameter("DirType", OleDbType.Integer) {Value = dirType});
                command.Parameters.Add(new OleDbParameter("ExData", OleDbType.VarChar) {Value = exData ?? string.Empty});
                command.ExecuteNonQuery();
            }
            // Disposes whichever command ran last: the UPDATE when it matched a row, otherwise the
            // INSERT.
            command.Dispose();
        }
    }
}
