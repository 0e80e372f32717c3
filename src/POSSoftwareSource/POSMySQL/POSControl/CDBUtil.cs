/*
 * Opens MySQL connections from the "pos" connection string and runs raw SQL on them. List fills a
 * DataTable, and sqlExecute returns the affected row count. Callers get a connection from
 * EstablishConnection and pass it to both.
 */
using System.Configuration;
using System.Data;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    public class CDBUtil
    {
        public MySqlConnection EstablishConnection()
        {
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["pos"].ConnectionString);
            // The connection comes back already open, and the caller must close it because nothing
            // here disposes it.
            conn.Open();
            return conn;
        }

        public DataTable List(string sql, MySqlConnection conn)
        {
            DataTable rs = new DataTable();
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(sql, conn))
            {
                adapter.Fill(rs);
            }
            return rs;
        }

        public int sqlExecute(string sql, MySqlConnection conn)
        {
            using (MySqlCommand cmd = new MySqlCommand(sql, conn))
            {
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
