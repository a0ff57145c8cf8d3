/*
 * Runs MySQLHandler.GettingObraVikData against the database named in App.config. Each test
 * replaces SettingsObraVikTable with one known row, resets the received flag, and checks what the
 * call leaves in StaticVars. Both tests change the same table and static fields.
 */
using MySql.Data.MySqlClient;
using SetupObraVik.Classes;
using SetupObraVik.MySQLServices;
using Xunit;

namespace SetupObraVik.Tests
{
    public class MySQLHandlerTests
    {
        private static void ReplaceRows(int id)
        {
            MySQLConnector connector = new MySQLConnector();
            connector.OpenConnection();
            // Emptying the table first leaves exactly one row after the insert, so the result
            // depends only on id.
            new MySqlCommand("DELETE FROM `SettingsObraVikTable`", connector.GetConnection()).ExecuteNonQuery();

            MySqlCommand insert = new MySqlCommand("INSERT INTO `SettingsObraVikTable` " +
                "(`id`, `port`, `loginForSFTP`, `passwordForSFTP`, `companyName`, `mailTo`, `vk`) " +
                "VALUES (@id, @port, @login, @password, @company, @mail, @vk)", connector.GetConnection());
            insert.Parameters.AddWithValue("@id", id);
            // Every value derives from id, for example 1 gives port 2201 and login1, so the
            // assertions show which row was read.
            insert.Parameters.AddWithValue("@port", 2200 + id);
            insert.Parameters.AddWithValue("@login", "login" + id);
            // The apostrophe checks that a quote character comes back unchanged.
            insert.Parameters.AddWithValue("@password", "pass'" + id);
            insert.Parameters.AddWithValue("@company", "Компания " + id);
            insert.Parameters.AddWithValue("@mail", "mail" + id + "@example.org");
            insert.Parameters.AddWithValue("@vk", "https://vk.example/" + id);
            insert.ExecuteNonQuery();
            connector.CloseConnection();

            // Resetting the flag keeps a true value left by the other test from hiding a failed
            // read.
            StaticVars.SFTPDataClassSV.dataRecived = false;
        }

        [Fact]
        public void GettingObraVikData_FillsTheSettingsFromRowOne()
        {
            ReplaceRows(1);

            new MySQLHandler().GettingObraVikData();

            Assert.True(StaticVars.SFTPDataClassSV.dataRecived);
            Assert.Equal(2201, StaticVars.SFTPDataClassSV.port);
            Assert.Equal("login1", StaticVars.SFTPDataClassSV.userName);
            Assert.Equal("pass'1", StaticVars.SFTPDataClassSV.password);
            Assert.Equal("Компания 1", StaticVars.MySQLDataClassSV.companyName);
            Assert.Equal("mail1@example.org", StaticVars.MySQLDataClassSV.mailTo);
            Assert.Equal("https://vk.example/1", StaticVars.MySQLDataClassSV.vk);
        }

        [Fact]
        public void GettingObraVikData_LeavesDataUnreceivedWithoutRowOne()
        {
            // Row 2 is the only row, so no row with id 1 exists.
            ReplaceRows(2);

            new MySQLHandler().GettingObraVikData();

            Assert.False(StaticVars.SFTPDataClassSV.dataRecived);
        }
    }
}
