/*
 * Loads database settings from a fixed-path text file into private static fields, then builds a
 * SQL Server connection string from them into connectionStringToDatabase. inicializujKonfiguraci
 * must run before that field is read, because GetConnectionString only concatenates whatever the
 * fields hold. Any read or format problem ends in an exception raised through
 * ZpracovaniChyb.ChybaFatalni.
 */
using System;
using System.Windows;
using System.IO;
using ObchodV0.Knihovna;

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

        

       static void nactiKonfiguraciZeSouboru()
          {

            try
                {
                      string[] konfiguraceRadky;
                       konfiguraceRadky = File.ReadAllLines("\\dataAplikace\\aksuifak48664455.sys");
              
                     if (konfiguraceRadky[0] == "A")
                             {
                                identifikaceUzivatele = true;      
                             }
                     else if (konfiguraceRadky[0] == "B")
                             {
                                identifikaceUzivatele = false;      
                             }
                     else
                               {
                                     // The catch below catches this exception and rethrows it
                                     // wrapped in the read-failure message; a file with too few
                                     // lines ends there too.
                                     ZpracovaniChyb.ChybaFatalni("Neznamy typ identifikace uzivatele v konfiguracnim souboru.");
                               }

                    nazevDBserveru = konfiguraceRadky[1];
                    nazevInstanceDBServeru = konfiguraceRadky[2];
                    nazevDatabaze = konfiguraceRadky[3];
                    if (identifikaceUzivatele)
                    {
                        jmenoUzivatele = konfiguraceRadky[4];
                        hesloUzivatele = konfiguraceRadky[5];
                    }

               }
            catch (Exception e)
              {
                ZpracovaniChyb.ChybaFatalni("nepodarilo se precist konfiguracni soubor."+"Detail"+e.ToString());
               }

           }

        static string GetConnectionString()
        {
            string prvniCast;
            string prostredniCast;
            // Example: server srv, instance inst and database obchod in mode B give Data
            // Source=srv\inst;Initial Catalog=obchod;Integrated Security=True.
            prvniCast = @"Data Source=" + nazevDBserveru + "\\" + nazevInstanceDBServeru + ";Initial Catalog=";
            if (identifikaceUzivatele)
            {
                prostredniCast = ";User ID=" + jmenoUzivatele + ";Password=" + hesloUzivatele +";";
            }
            else
            {
                prostredniCast = ";Integrated Security=True";
            }

            return (prvniCast + nazevDatabaze + prostredniCast);
        }

        public static void inicializujKonfiguraci()
        {
            nactiKonfiguraciZeSouboru();
            connectionStringToDatabase = GetConnectionString();
        }
       
       
    }


    
}
