/*
 * Console entry point that routes Debug output to the console and then runs one of two jobs. The
 * first argument "Belrirel" (exact, case-sensitive) starts the price-list export. Any other input,
 * including no arguments, runs the sales job: it queries one row of totals per calendar day from
 * vychoziDB between two fixed dates. The sales job then prints that table, its mean and the
 * statistics, and writes the Rko file.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

namespace TabulkaAnalyza
{
    class Program
    {
        static void Main(string[] args)
        {

            // Debug.Print only produces output in builds with DEBUG defined; this listener sends
            // that output to the console.
            System.Diagnostics.TextWriterTraceListener debugListener = new System.Diagnostics.TextWriterTraceListener(Console.Out);
            System.Diagnostics.Debug.Listeners.Add(debugListener);

            if (args.Length > 0 && args[0] == "Belrirel") new Program().Main_GenerovaniDatProBelrirel();
            else Main_GenerovaniProRko_trzby();


        }

        /// <summary>
        /// Vygeneruj z tabulky data, která potřebuje Rkooo
        /// </summary>
        static void Main_GenerovaniProRko_trzby()
        {

            PraceSDatabazi databaze = new PraceSDatabazi(SeznamKataloguDB.Instance.vychoziDB);

            // The dates are passed as strings and SQL Server converts them using its date format
            // setting. Under MDY, "05/12/2009" means 12 May 2009.
            string start = "05/12/2009";
            string konec = "08/20/2019";


            // The DateDiff conditions keep rows whose day falls from start to konec, inclusive at
            // both ends, ignoring the time of day. Days without purchases produce no row. The
            // aliases must match the slovnik.sloupec names that TiskniDoSouboruProRko reads.
            string dotaz = "select DATENAME(dw, datumCas) as '" + slovnik.sloupec.DenVTydnu +
            "',sum(cenaCelkemPoZaokrouhleni) as 'CenaCELKEMzaDen',Year(datumCas) as'Rok', Month(datumCas)as'Mesic', Day(datumCas)as'Den'from CNakupy " +
            " where DateDiff(dd, datumCas, @start) <= 0 and DateDiff(dd, datumCas, @konec) >= 0 " +
            "group by Year(datumCas), Month(datumCas), Day(datumCas),DATENAME(dw, datumCas)order by Year(datumCas), "+
            "Month(datumCas), Day(datumCas)";
            

            DataTable dataTable;
            databaze.SQLSelect(dotaz, new SqlParameter[] { new SqlParameter("@start", start), new SqlParameter("@konec", konec) }, out dataTable);

            System.Diagnostics.Debug.Print(dataTable.Rows.Count.ToString());

            PraceSTabulkou.TiskniDoConsole(ref dataTable);

            // Also sets the mean stored in Statistika, although TiskniDoConsoleZakladniStatistiky
            // recomputes it.
            Console.WriteLine(Statistika.Prumer(ref dataTable, "CenaCELKEMzaDen"));

            PraceSTabulkou.TiskniDoConsoleZakladniStatistiky(ref dataTable, "CenaCELKEMzaDen");

            PraceSTabulkou.TiskniDoSouboruProRko(ref dataTable, "CenaCELKEMzaDen");
        }

        void Main_GenerovaniDatProBelrirel()
        {
            PraceSTabulkou.TiskniDoSouboruProBelrirel();
        }


    }
}
