/*
 * Reads database connection settings from a line-based file in the user's roaming application data
 * folder and turns them into a SQL Server connection string. inicializujKonfiguraci must run
 * first: it loads the file into the private static fields and then builds
 * connectionStringToDatabase from them. Other windows read that string when they are constructed.
 */
using System;
using System.IO;

namespace ObchodV0.UI
{
    public static class KonfiguraceAplikace
    {

        static string nazevDBserveru;
        static string nazevInstanceDBServeru;
        static string nazevDatabaze;
        static bool identifikaceUzivatele;
        static string jmenoUzivatele;
        static string hesloUzivatele;

        public static string connectionStringToDatabase;

        private static void nactiKonfiguraciZeSouboru()
        {
            try
            {
                string[] poleVstupuZesoubu;
                string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // Entry 0 holds A for a SQL login or B for Windows login. Entries 1 to 3 hold the
                // server, instance and database. With A, entries 4 and 5 hold the user name and
                // password.
                poleVstupuZesoubu = System.IO.File.ReadAllLines(localAppData + @"\Microsoft C\aksuifak48664455.sys");

                if (poleVstupuZesoubu[0] == "A") identifikaceUzivatele = true;
                else if (poleVstupuZesoubu[0] == "B") identifikaceUzivatele = false;
                else Knihovna.ZpracovaniChyb.ChybaFatalni("Neznamy typ identifikace uzivatele v konfiguracnim souboru.");
                nazevDBserveru = poleVstupuZesoubu[1];
                nazevInstanceDBServeru = poleVstupuZesoubu[2];
                nazevDatabaze = poleVstupuZesoubu[3];
                if (identifikaceUzivatele)
                {
                    jmenoUzivatele = poleVstupuZesoubu[4];
                    hesloUzivatele = poleVstupuZesoubu[5];
                }
            }
            catch (DirectoryNotFoundException)
            {
                // Only a missing folder lands here. A missing file, or a file with too few lines
                // (an index out of range), falls to the general handler below.
                Knihovna.ZpracovaniChyb.ChybaFatalni("\n\tKonfigurační soubor chybí.");
            }
            catch (Exception e)
            {
                Knihovna.ZpracovaniChyb.ChybaFatalni("Nepodarilo se precist konfiguracni soubor. \nDetail:\n" + e.ToString());
            }
        }
        private static string GetConnectionString()
        {
            string prvniCast, prostredniCast;
            prvniCast=@"Data Source=" + nazevDBserveru +@"\"+ nazevInstanceDBServeru + @";Initial Catalog=";
            prostredniCast = @";Integrated Security=True";
            if (identifikaceUzivatele)
            {
                // With A, the SQL login replaces integrated security.
                prostredniCast = @";User ID=" + jmenoUzivatele + @";Password=" + hesloUzivatele + @";";

            }

            return prvniCast + nazevDatabaze+prostredniCast;
        }

        /// <summary>
        /// Inicializuj konfiguraci. Ta nacte konfiguracni soubor. 
        /// </summary>
        public static void inicializujKonfiguraci()
        {
            nactiKonfiguraciZeSouboru();
            connectionStringToDatabase = GetConnectionString();
        }

    }
}
