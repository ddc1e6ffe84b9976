/*
 * Turns DataTables into text output: tab-separated dumps to the console, basic statistics through
 * Statistika, and a one-line-per-day file for Rko built from the columns named in slovnik.sloupec.
 * The Belrirel path loads the whole Cenik table from a fixed catalog in SeznamKataloguDB. It then
 * writes that table to a file whose name includes a timestamp.
 */
using System;
using System.Data;
using System.IO;

namespace TabulkaAnalyza
{
    static class PraceSTabulkou
    {

        /// <summary>
        /// Tisknout Do Console
        /// </summary>
        /// <param name="tabulka"></param>
        static public void TiskniDoConsole(ref DataTable tabulka)
        {
            // Prints row by row with two tabs after every cell, including the last one; no header
            // row is printed.
            for (int i = 0; i < tabulka.Rows.Count; i++)
            {
                for (int j = 0; j < tabulka.Columns.Count; j++)
                {
                    Console.Write(tabulka.Rows[i][j]);
                    Console.Write("\t\t");
                }
                Console.WriteLine();
            }
        }

        /// <summary>
        /// Tisknout Do Console Zakladni Statistiky
        /// </summary>
        /// <param name="tabulka"></param>
        /// <param name="sloupec"></param>
        static public void TiskniDoConsoleZakladniStatistiky(ref DataTable tabulka, string sloupec)
        {

            // Order matters because Statistika keeps shared state: Prumer stores the mean that
            // PrumernaOdchylka subtracts, and PrumernaOdchylka stores the value that
            // PrumernaOdchylkaVProcentech divides by that mean.
            Console.WriteLine("Prumer je:\t\t\t{0}",Statistika.Prumer(ref tabulka, sloupec));

            Console.WriteLine("Minimum je:\t\t\t{0}", Statistika.Minimum(ref tabulka, sloupec));

            Console.WriteLine("Maximum je:\t\t\t{0}", Statistika.Maximum(ref tabulka, sloupec));


            // The printed value is the mean absolute deviation from the mean that PrumernaOdchylka
            // computes.
            Console.WriteLine("Smerodatna odchylka je:\t\t\t{0}", Statistika.PrumernaOdchylka(ref tabulka, sloupec));

            Console.WriteLine("Smerodatna odchylka v PROCENTECH je:\t\t\t{0}", Statistika.PrumernaOdchylkaVProcentech());





        }


        /// <summary>
        /// Tisknout Do Souboru Pro Rko
        /// </summary>
        /// <param name="tabulka"></param>
        /// <param name="sloupec"></param>
        static public void TiskniDoSouboruProRko(ref DataTable tabulka, string sloupec)
        {
            // StreamWriter with a path overwrites any existing file on every run.
            using (StreamWriter sw = new StreamWriter("C:\\trzbyProRko.txt"))
            {
                for (int i = 0; i < tabulka.Rows.Count; i++)
                {
                    string radek;
                        // Each line holds the row index, Rok_Mesic_Den, the numbered weekday and
                        // the value. For example, row 0 with Rok 2009, Mesic 5, Den 12, Tuesday
                        // and value 1234,5 gives "0\t\t2009_5_12\t\t2_Utery\t\t1234.5".
                        radek = i + "\t\t" + tabulka.Rows[i][slovnik.sloupec.Rok].ToString() +"_" + 
                        tabulka.Rows[i][slovnik.sloupec.Mesic].ToString() + "_" + tabulka.Rows[i][slovnik.sloupec.Den].ToString() + "\t\t" +
                        PrevedDenUSnaDenCZ(tabulka.Rows[i][slovnik.sloupec.DenVTydnu].ToString()) + 
                        "\t\t" + tabulka.Rows[i][sloupec].ToString();
                        // Every comma in the line becomes a dot, so decimal commas from a culture
                        // such as Czech are written as dots.
                        radek = radek.Replace(',', '.');
                    sw.WriteLine(radek);
                }

                sw.Close();
            }
        }

        /// <summary>
        /// Maps the English weekday names that DATENAME(dw) returns under an English server
        /// language to numbered Czech labels. Sorted as text, these labels follow weekday order.
        /// Any other string throws a bare Exception, which stops the file partway through.
        /// </summary>
        private static string PrevedDenUSnaDenCZ(string p)
        {
            switch (p)
            {

                case "Monday":
                    return "1_Pondeli";
                case "Tuesday":
                    return "2_Utery";
                case "Wednesday":
                    return "3_Streda";
                case "Thursday":
                    return "4_Ctvrtek";
                case "Friday":
                    return "5_Patek";
                case "Saturday":
                    return "6_Sobota";
                case "Sunday":
                    return "7_Nedele";
                default:
                    throw new Exception();
            }
        }


        /// <summary>
        /// Tiskni Do Souboru Pro Belrirel - pro vysledovani cen nakupnicen!
        /// </summary>
        static internal void TiskniDoSouboruProBelrirel()
        {
            // The catalog is fixed here; other catalog names in SeznamKataloguDB would need a
            // separate call.
            TiskniDoSouboruProBelrirelZDatabaze(SeznamKataloguDB.Instance.PrahaPosledniMereniQ);

        }

        /// <summary>
        /// Tiskni Do Souboru Pro Belrirel Z Databaze
        /// </summary>
        /// <param name="nazevKataloguDB"></param>
        private static void TiskniDoSouboruProBelrirelZDatabaze(string nazevKataloguDB)
        {

            PraceSDatabazi databaze = new PraceSDatabazi(nazevKataloguDB);


            // Loads every column and row of Cenik.
            string dotaz = "SELECT * FROM Cenik";

            DataTable tabulka;
            databaze.SQLSelect(dotaz, out tabulka);


            // ':' and '/' are replaced because Windows file names cannot contain them. The time
            // format follows the current culture, so the resulting name varies with it.
            string cesta = "C:\\Documents and Settings\\pnovotny\\Plocha\\tabulkaZbozi" + DateTime.Now.ToString().Replace(':','.').Replace('/','.') + ".txt";
            TiskniDoSouboruCelouTabulku(cesta, ref tabulka);
        }

        /// <summary>
        /// Tiskni Do Souboru Celou Tabulku
        /// </summary>
        /// <param name="cesta"></param>
        /// <param name="tabulka"></param>
        private static void TiskniDoSouboruCelouTabulku(string cesta, ref DataTable tabulka)
        {
            StreamWriter sw = new StreamWriter(cesta);

            // The header writes each DataColumn through ToString, followed by a single tab.
            for (int j = 0; j < tabulka.Columns.Count; j++)
            {
                sw.Write(tabulka.Columns[j]);
                sw.Write("\t");
            }
            sw.WriteLine();
            for (int i = 0; i < tabulka.Rows.Count; i++)
            {
                for (int j = 0; j < tabulka.Columns.Count; j++)
                {
                    // DBNull is written as the text NULL so that it stays distinct from an empty
                    // value.
                    if (tabulka.Rows[i][j] != System.DBNull.Value)
                        sw.Write(tabulka.Rows[i][j]);
                    else
                        sw.Write("NULL");
                    // Data cells are separated by "\t#@#\t", while header cells use a single tab,
                    // so a reader must split the header and the data rows differently.
                    sw.Write("\t#@#\t");
                }
                sw.WriteLine();
            }

            sw.Close();
        }

    }
}
