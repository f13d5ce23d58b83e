using System.Text;

namespace BELLATIA.Common
{
    /// <summary>
    /// Where the Interact database is and how to log in to it.
    /// </summary>
    public class DatabaseConnectionInfo
    {
        public string Server { get; set; }
        public string Database { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool UseWindowsAuthentication { get; set; }

        /// <summary>
        /// A SQL Server connection string: the server, the database when includeDatabase is set,
        /// Windows or SQL login, pooling on or off, and the connect timeout in seconds.
        /// </summary>
        public string GetSqlConnectionString(bool includeDatabase, bool pooling, int connectTimeout)
        {
            var builder = new StringBuilder();
            builder.Append("Data Source=").Append(Server).Append(';');
            if (includeDatabase)
            {
                builder.Append("Initial Catalog=").Append(Database).Append(';');
            }
            if (UseWindowsAuthentication)
            {
                builder.Append("Integrated Security=SSPI;");
            }
            else
            {
                builder.Append("User ID=").Append(Username).Append(";Password=").Append(Password).Append(';');
            }
            builder.Append("Pooling=").Append(pooling ? "true" : "false").Append(';');
            builder.Append("Connect Timeout=").Append(connectTimeout);
            return builder.ToString();
        }
    }
}
