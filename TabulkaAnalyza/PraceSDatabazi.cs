/*
 * Runs SELECT queries against one SQL Server catalog and returns the rows as a DataTable. The
 * constructor builds the connection string once from the catalog name through SQLUtil. Each query
 * opens its own connection, which the using block disposes after SqlDataAdapter.Fill has loaded
 * the rows.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace TabulkaAnalyza
{
    class PraceSDatabazi
    {
        private string connectionString;

        public PraceSDatabazi(string nazevKataloguDB)
        {
            connectionString = SQLUtil.GetConnectionString(nazevKataloguDB);
        }


        public void SQLSelect(string dotaz, out DataTable tabulka)
        {
            // An empty parameter array sends queries without placeholders through the same path.
            SQLSelect(dotaz, new SqlParameter[0], out tabulka);
        }

        public void SQLSelect(string dotaz, SqlParameter[] parametry, out DataTable tabulka)
        {
        using (SqlConnection connection =
            new SqlConnection(connectionString))
        {

            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(
                   dotaz, connection);
            // A null array skips adding parameters instead of failing.
            if (parametry != null)
                sqlDataAdapter.SelectCommand.Parameters.AddRange(parametry);
            tabulka = new DataTable();
            // Fill the DataTable.
            sqlDataAdapter.Fill(tabulka);

            }
        }
    }
}
