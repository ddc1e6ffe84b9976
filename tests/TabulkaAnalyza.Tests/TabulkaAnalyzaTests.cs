/*
 * Runs TabulkaAnalyza end to end. Each test empties a table and fills it with known rows through
 * the same connection string the program uses. It then launches the built assembly under mono in a
 * fresh temporary folder and checks standard output or the files left there. The last test calls
 * the R export directly on an in-memory table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace TabulkaAnalyza.Tests
{
    /// <summary>
    /// TabulkaAnalyza jako ji spousti uzivatel: mono TabulkaAnalyza.exe proti nahrade SQL Serveru (stubs/sqlserver.sh).
    /// </summary>
    public class TabulkaAnalyzaTests
    {
        /// <summary>
        /// Each run gets its own empty directory, so pattern lookups see only that run's files.
        /// </summary>
        static string NovaSlozka()
        {
            string slozka = Path.Combine(Path.GetTempPath(), "tabulka-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(slozka);
            return slozka;
        }

        static void SqlPrikaz(string dotaz)
        {
            // Uses the program's default catalogue, so the test rows land where the executable
            // reads them.
            using (SqlConnection spojeni = new SqlConnection(SQLUtil.GetConnectionString(SeznamKataloguDB.Instance.vychoziDB)))
            using (SqlCommand prikaz = new SqlCommand(dotaz, spojeni))
            {
                spojeni.Open();
                prikaz.ExecuteNonQuery();
            }
        }

        static string Spust(string slozka, string argumenty)
        {
            // The assembly path is quoted so spaces survive; argumenty is appended as given.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(SQLUtil).Assembly.Location + "\" " + argumenty);
            start.WorkingDirectory = slozka;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            // The Czech locale makes the program print decimals with a comma, as the expected
            // 300,5 shows.
            start.EnvironmentVariables["LANG"] = "cs_CZ.UTF-8";
            using (Process proces = Process.Start(start))
            {
                // Stderr is drained asynchronously while stdout is read to its end, so neither
                // pipe can fill up and block the child.
                string chyby = proces.StandardError.ReadToEndAsync().Result;
                string vystup = proces.StandardOutput.ReadToEnd();
                // Allows two minutes; a nonzero exit fails the test with everything the program
                // wrote.
                Assert.True(proces.WaitForExit(120000));
                Assert.True(proces.ExitCode == 0, vystup + chyby);
                return vystup;
            }
        }

        [Fact]
        public void TrzbyZaDenStatistikaASouborProRko()
        {
            // Emptying the table first keeps the expected counts independent of earlier runs.
            SqlPrikaz("DELETE FROM CNakupy");
            // Dates are month/day. On 13 May two purchases sum to 120 + 80 = 200. The 11 May row
            // does not appear in the expected output.
            SqlPrikaz("INSERT INTO CNakupy (id, datumCas, cenaCelkemPoZaokrouhleni) VALUES (1, '05/13/2009 09:15', 120.00);" +
                "INSERT INTO CNakupy (id, datumCas, cenaCelkemPoZaokrouhleni) VALUES (2, '05/13/2009 17:40', 80.00);" +
                "INSERT INTO CNakupy (id, datumCas, cenaCelkemPoZaokrouhleni) VALUES (1, '05/14/2009 10:00', 300.50);" +
                "INSERT INTO CNakupy (id, datumCas, cenaCelkemPoZaokrouhleni) VALUES (1, '05/17/2009 11:00', 99.50);" +
                "INSERT INTO CNakupy (id, datumCas, cenaCelkemPoZaokrouhleni) VALUES (1, '05/11/2009 12:00', 1000.00)");
            string slozka = NovaSlozka();

            string vystup = Spust(slozka, "");

            // Dropping carriage returns lets the split work whatever line ending the program
            // writes.
            string[] radky = vystup.Replace("\r", "").Split('\n');
            Assert.Equal("3", radky[0]);
            Assert.Equal("Wednesday\t\t200\t\t2009\t\t5\t\t13\t\t", radky[1]);
            Assert.Equal("Thursday\t\t300,5\t\t2009\t\t5\t\t14\t\t", radky[2]);
            Assert.Equal("Sunday\t\t99,5\t\t2009\t\t5\t\t17\t\t", radky[3]);
            Assert.Equal("200", radky[4]);
            // Mean: (200 + 300.5 + 99.5) / 3 = 200.
            Assert.Equal("Prumer je:\t\t\t200", radky[5]);
            Assert.Equal("Minimum je:\t\t\t99,5", radky[6]);
            Assert.Equal("Maximum je:\t\t\t300,5", radky[7]);
            Assert.Equal("Smerodatna odchylka je:\t\t\t67", radky[8]);
            // 33,5 is the deviation 67 as a percentage of the mean 200.
            Assert.Equal("Smerodatna odchylka v PROCENTECH je:\t\t\t33,5", radky[9]);
            // The R file uses a dot decimal regardless of locale and a zero-based row index. It
            // numbers weekdays from Monday as 1 with Czech names, so Wednesday is 3_Streda and
            // Sunday is 7_Nedele.
            Assert.Equal(new[] {
                    "0\t\t2009_5_13\t\t3_Streda\t\t200",
                    "1\t\t2009_5_14\t\t4_Ctvrtek\t\t300.5",
                    "2\t\t2009_5_17\t\t7_Nedele\t\t99.5" },
                File.ReadAllLines(Path.Combine(slozka, "C:\\trzbyProRko.txt")));
        }

        [Fact]
        public void BelrirelVypiseCelyCenik()
        {
            SqlPrikaz("DELETE FROM Cenik");
            // Chleba leaves out interniKod, cenaNakupni, kusuVBaleni and tiskni; the first three
            // come out as NULL.
            SqlPrikaz("INSERT INTO Cenik (tiskText, EAN13, interniKod, dph, cenaProdejni, cenaNakupni, kusuVBaleni, tiskni) " +
                "VALUES ('Rohlik', '8590000000011', '7', 10, 2.50, 1.80, 1, 1);" +
                "INSERT INTO Cenik (tiskText, EAN13, dph, cenaProdejni) VALUES ('Chleba', '1', 10, 35.90)");
            string slozka = NovaSlozka();

            Spust(slozka, "Belrirel");

            // The name only has to contain tabulkaZbozi; Single then demands exactly one such
            // file.
            string[] soubory = Directory.GetFiles(slozka, "*tabulkaZbozi*.txt");
            Assert.Single(soubory);
            string[] radky = File.ReadAllLines(soubory[0]);
            // One header line plus one line per inserted product.
            Assert.Equal(3, radky.Length);
            Assert.Equal("id_produkt\ttiskText\tEAN13\tinterniKod\tdph\tcenaProdejni\tcenaNakupni\tkusuVBaleni\ttiskni\t", radky[0]);
            // EndsWith skips the leading id_produkt, which the insert does not set. Values are
            // separated by tab, #@#, tab, while the header uses single tabs.
            Assert.EndsWith("\t#@#\tRohlik\t#@#\t8590000000011\t#@#\t7\t#@#\t10\t#@#\t2,50\t#@#\t1,80\t#@#\t1,00\t#@#\tTrue\t#@#\t", radky[1]);
            Assert.EndsWith("\t#@#\tChleba\t#@#\t1\t#@#\tNULL\t#@#\t10\t#@#\t35,90\t#@#\tNULL\t#@#\tNULL\t#@#\tFalse\t#@#\t", radky[2]);
        }

        [Fact]
        public void SouborProRkoOdmitneDenMimoAnglicke()
        {
            DataTable tabulka = new DataTable();
            foreach (string sloupec in new[] { slovnik.sloupec.DenVTydnu, slovnik.sloupec.Rok, slovnik.sloupec.Mesic, slovnik.sloupec.Den, "CenaCELKEMzaDen" })
                tabulka.Columns.Add(sloupec);
            // Pondeli names a weekday, but not in English, and the export rejects it.
            tabulka.Rows.Add("Pondeli", "2009", "5", "18", "100");
            // Changes the whole process's working directory, so any output lands in a fresh
            // folder.
            Directory.SetCurrentDirectory(NovaSlozka());

            // Throws<Exception> passes only for exactly System.Exception, not for a subclass.
            Assert.Throws<Exception>(() => PraceSTabulkou.TiskniDoSouboruProRko(ref tabulka, "CenaCELKEMzaDen"));
        }
    }
}
