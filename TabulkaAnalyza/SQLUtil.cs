/*
 * Builds a connection string for the given catalog on a fixed local named instance, using Windows
 * integrated authentication.
 */
using System;

namespace TabulkaAnalyza
{
    class SQLUtil
    {
        public static String GetConnectionString(string katalog)
        {
            return "Data Source=localhost\\DBSERVERLEM;" +
                "Initial Catalog=" + katalog + ";Integrated Security=True";
        }
    }
}
