/*
 * Wraps a single MySqlConnection, built from the "SettingsObraVik" connection string when the
 * object is created. Callers open it, run commands on GetConnection(), and then close it.
 */
using System.Configuration;
using MySql.Data.MySqlClient;

namespace SetupObraVik.Classes
{
    /// <summary>
    /// The connection to the settings database, named "SettingsObraVik" in App.config.
    /// </summary>
    public class MySQLConnector
    {
        /// <summary>
        /// Each instance owns its own connection. If App.config lacks the entry, the indexer
        /// returns null and creating the object throws.
        /// </summary>
        private MySqlConnection MySqlConnectionVar =
            new MySqlConnection(ConfigurationManager.ConnectionStrings["SettingsObraVik"].ConnectionString);

        public MySqlConnection GetConnection()
        {
            return MySqlConnectionVar;
        }

        public void OpenConnection()
        {
            MySqlConnectionVar.Open();
        }

        public void CloseConnection()
        {
            MySqlConnectionVar.Close();
        }
    }
}
