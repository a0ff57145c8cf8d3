/*
 * Reads the settings row with id 1 from SettingsObraVikTable and copies its SFTP port, login and
 * password, plus companyName, mailTo and vk, into the shared static holders. The connection is
 * opened before the reader runs and is always closed afterwards.
 */
using System;
using MySql.Data.MySqlClient;
using SetupObraVik.Classes;

namespace SetupObraVik.MySQLServices
{
    public class MySQLHandler
	{
		private MySQLConnector MySQLConnectorVar;

		private MySqlDataReader MySqlDataReaderVar;
		private MySqlCommand MySqlCommandVar;

		/// <summary>
		/// If no row matches, the loop body never runs and dataRecived keeps whatever value it had
		/// before.
		/// </summary>
		public void GettingObraVikData()
		{
			MySQLConnectorVar = new MySQLConnector();
			MySqlCommandVar = new MySqlCommand("SELECT * FROM `SettingsObraVikTable` WHERE `id` = 1", MySQLConnectorVar.GetConnection());
			MySQLConnectorVar.OpenConnection();
			MySqlDataReaderVar = null;

			try
			{
				MySqlDataReaderVar = MySqlCommandVar.ExecuteReader();
				while (MySqlDataReaderVar.Read())
				{
					// Convert.ToInt32 throws on a DBNull port, and the finally block still closes
					// the connection.
					StaticVars.SFTPDataClassSV.port = Convert.ToInt32(MySqlDataReaderVar["port"]);
					StaticVars.SFTPDataClassSV.userName = MySqlDataReaderVar["loginForSFTP"].ToString();
					StaticVars.SFTPDataClassSV.password = MySqlDataReaderVar["passwordForSFTP"].ToString();

					StaticVars.MySQLDataClassSV.companyName = MySqlDataReaderVar["companyName"].ToString();
					StaticVars.MySQLDataClassSV.mailTo = MySqlDataReaderVar["mailTo"].ToString();
					StaticVars.MySQLDataClassSV.vk = MySqlDataReaderVar["vk"].ToString();

					StaticVars.SFTPDataClassSV.dataRecived = true;
				}
			}
			finally
			{
				// Runs on both success and failure; an exception from the query still propagates
				// to the caller.
				MySQLConnectorVar.CloseConnection();
			}
		}
	}
}
