/*
 * Returns all property table rows as a DataTable, using the caller's open connection.
 */
using System.Data;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace ClsService
{
    public class PropertyService
    {
        public DataTable getProperty(CDBUtil db, MySqlConnection conn)
        {
            return db.List("SELECT * FROM property", conn);
        }
    }
}
