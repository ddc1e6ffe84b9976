/************************************************
 * NAHRADA ZA MICROSOFT SQL SERVER (stand-in)
 *
 * Maly TDS server pro vyvoj a testy na Linuxu: prijima spojeni
 * klienta System.Data.SqlClient (Mono) a SQL predava do jedne
 * SQLite databaze v pameti (pro vsechny nazvy katalogu).
 * Umi jen to, co posila kod projektu: SQL Browser (SSRP),
 * PRELOGIN bez sifrovani, LOGIN7 (SSPI token se nekontroluje),
 * SQL batch a RPC sp_executesql s nvarchar parametry.
 *
 * Spusteni: dotnet SqlServer.dll schema.sql [dalsi.sql ...]
 ***********************************************/
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerNahrada
{
    static class Program
    {
        static SqliteConnection databaze;
        static readonly object zamek = new object();

        static void Main(string[] args)
        {
            // All catalog names share this one in-memory SQLite database, unlike SQL Server, where
            // each database is separate and its data outlives the server process.
            databaze = new SqliteConnection("Data Source=:memory:");
            databaze.Open();
            SqlFunkce.Registruj(databaze);
            foreach (string soubor in args)
            {
                Vysledek v = Vykonej(File.ReadAllText(soubor), null);
                if (v.chyba != null) throw new Exception(soubor + ": " + v.chyba);
            }

            TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            new Thread(() => SqlBrowser(port)) { IsBackground = true }.Start();
            Console.WriteLine("SQL Server nahrada posloucha na 127.0.0.1:" + port);

            while (true)
            {
                TcpClient klient = tcp.AcceptTcpClient();
                new Thread(() => Relace(klient)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// SQL Browser (SSRP): na dotaz na instanci vrati TCP port.
        /// </summary>
        static void SqlBrowser(int port)
        {
            // Listens only on loopback and answers with a fixed version for whatever instance name
            // the request carries, whereas SQL Server Browser answers only for instances that are
            // installed.
            UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434));
            while (true)
            {
                IPEndPoint odesilatel = new IPEndPoint(IPAddress.Any, 0);
                byte[] dotaz = udp.Receive(ref odesilatel);
                if (dotaz.Length == 0 || dotaz[0] > 0x04) continue;
                string instance = dotaz.Length > 1 ? Encoding.ASCII.GetString(dotaz, 1, dotaz.Length - 1).TrimEnd('\0') : "MSSQLSERVER";
                byte[] text = Encoding.ASCII.GetBytes("ServerName;localhost;InstanceName;" + instance +
                    ";IsClustered;No;Version;15.0.2000.5;tcp;" + port + ";;");
                byte[] odpoved = new byte[3 + text.Length];
                odpoved[0] = 0x05;
                BitConverter.GetBytes((ushort)text.Length).CopyTo(odpoved, 1);
                text.CopyTo(odpoved, 3);
                udp.Send(odpoved, odpoved.Length, odesilatel);
            }
        }

        /// <summary>
        /// Jedno spojeni klienta: cte zpravy TDS a odpovida.
        /// </summary>
        static void Relace(TcpClient klient)
        {
            using (klient)
            using (NetworkStream proud = klient.GetStream())
            {
                try
                {
                    byte typ;
                    byte[] zprava;
                    while (Tds.CtiZpravu(proud, out typ, out zprava))
                    {
                        TdsZapis odpoved = new TdsZapis();
                        switch (typ)
                        {
                            case 0x12: odpoved.PreLogin(); break;
                            // LOGIN7 is accepted without checking user name, password or SSPI
                            // token, while SQL Server rejects a login whose authentication fails.
                            case 0x10: odpoved.Prihlaseni(Tds.DatabazeZLogin7(zprava)); break;
                            case 0x01: ZpracujBatch(zprava, odpoved); break;
                            case 0x03: ZpracujRpc(zprava, odpoved); break;
                            case 0x06: odpoved.Done(0xFD, 0x0020, 0, 0); break;
                            default: odpoved.Chyba("Nepodporovany typ zpravy TDS " + typ); odpoved.Done(0xFD, 0x0002, 0, 0); break;
                        }
                        odpoved.Odesli(proud);
                    }
                }
                catch (IOException) { }
                catch (Exception e) { Console.Error.WriteLine(e); }
            }
        }

        static void ZpracujBatch(byte[] zprava, TdsZapis odpoved)
        {
            int pozice = BitConverter.ToInt32(zprava, 0);
            string sql = Encoding.Unicode.GetString(zprava, pozice, zprava.Length - pozice);
            Odpovez(Vykonej(sql, null), odpoved, false);
        }

        static void ZpracujRpc(byte[] zprava, TdsZapis odpoved)
        {
            TdsCteni cteni = new TdsCteni(zprava, BitConverter.ToInt32(zprava, 0));
            ushort delkaJmena = cteni.UShort();
            string procedura = delkaJmena == 0xFFFF ? (cteni.UShort() == 10 ? "sp_executesql" : "?") : cteni.Text(delkaJmena);
            cteni.UShort();
            // Only sp_executesql is run here; any other procedure gets an error, unlike SQL
            // Server, which runs any stored procedure the client names.
            if (!procedura.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                odpoved.Chyba("Nepodporovana procedura " + procedura);
                odpoved.Done(0xFE, 0x0002, 0, 0);
                return;
            }
            List<KeyValuePair<string, object>> parametry = new List<KeyValuePair<string, object>>();
            try
            {
                while (!cteni.Konec)
                    parametry.Add(cteni.Parametr());
            }
            catch (NotSupportedException e)
            {
                odpoved.Chyba(e.Message);
                odpoved.Done(0xFE, 0x0002, 0, 0);
                return;
            }
            // 1. parametr je prikaz, 2. deklarace parametru, dal hodnoty
            Dictionary<string, object> hodnoty = new Dictionary<string, object>();
            for (int i = 2; i < parametry.Count; i++) hodnoty[parametry[i].Key] = parametry[i].Value;
            Odpovez(Vykonej((string)parametry[0].Value, hodnoty), odpoved, true);
        }

        static void Odpovez(Vysledek vysledek, TdsZapis odpoved, bool procedura)
        {
            byte done = procedura ? (byte)0xFF : (byte)0xFD;
            for (int i = 0; i < vysledek.prikazy.Count; i++)
            {
                VysledekPrikazu p = vysledek.prikazy[i];
                bool dalsi = i < vysledek.prikazy.Count - 1 || vysledek.chyba != null || procedura;
                if (p.sloupce != null) odpoved.Tabulka(p.sloupce, p.radky);
                ushort stav = (ushort)((dalsi ? 0x0001 : 0) | (p.pocet >= 0 ? 0x0010 : 0));
                odpoved.Done(done, stav, p.sloupce != null ? (ushort)0xC1 : (ushort)0, p.pocet < 0 ? 0 : p.pocet);
            }
            if (vysledek.chyba != null)
            {
                odpoved.Chyba(vysledek.chyba);
                if (!procedura) odpoved.Done(0xFD, 0x0002, 0, 0);
            }
            if (procedura)
            {
                odpoved.NavratovyKod(vysledek.chyba == null ? 0 : -6);
                odpoved.Done(0xFE, (ushort)(vysledek.chyba == null ? 0 : 0x0002), 0, 0);
            }
            else if (vysledek.prikazy.Count == 0 && vysledek.chyba == null)
                odpoved.Done(0xFD, 0, 0, 0);
        }

        /// <summary>
        /// Vykona davku T-SQL (po prikazech) v SQLite.
        /// </summary>
        static Vysledek Vykonej(string sql, Dictionary<string, object> parametry)
        {
            Vysledek vysledek = new Vysledek();
            lock (zamek)
            {
                // The batch is split on ';' and each piece goes to SQLite as its own command,
                // whereas SQL Server compiles the batch as a whole and needs no semicolons between
                // statements.
                foreach (string prikaz in SqlPreklad.Rozdel(SqlPreklad.Preloz(sql)))
                {
                    try
                    {
                        vysledek.prikazy.Add(VykonejPrikaz(prikaz, parametry));
                    }
                    catch (SqliteException e)
                    {
                        vysledek.chyba = e.Message;
                        break;
                    }
                }
            }
            return vysledek;
        }

        static VysledekPrikazu VykonejPrikaz(string prikaz, Dictionary<string, object> parametry)
        {
            VysledekPrikazu v = new VysledekPrikazu();
            using (SqliteCommand cmd = new SqliteCommand(prikaz, databaze))
            {
                if (parametry != null)
                    foreach (KeyValuePair<string, object> p in parametry)
                        cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                using (SqliteDataReader ctenar = cmd.ExecuteReader())
                {
                    if (ctenar.FieldCount > 0)
                    {
                        v.sloupce = new SloupecTds[ctenar.FieldCount];
                        v.radky = new List<object[]>();
                        string[] typy = new string[ctenar.FieldCount];
                        while (ctenar.Read())
                        {
                            object[] radek = new object[ctenar.FieldCount];
                            ctenar.GetValues(radek);
                            v.radky.Add(radek);
                            if (v.radky.Count == 1)
                                for (int i = 0; i < typy.Length; i++) typy[i] = ctenar.GetDataTypeName(i);
                        }
                        for (int i = 0; i < typy.Length; i++)
                        {
                            if (typy[i] == null)
                                try { typy[i] = ctenar.GetDataTypeName(i); } catch (Exception) { typy[i] = ""; }
                            v.sloupce[i] = SloupecTds.Urci(ctenar.GetName(i), typy[i], v.radky, i);
                        }
                        v.pocet = v.radky.Count;
                    }
                    else
                    {
                        while (ctenar.NextResult()) { }
                        // A row count is reported only for statements starting with INSERT, UPDATE
                        // or DELETE; any other statement without a result set reports none.
                        v.pocet = SqlPreklad.MeniData(prikaz) ? ctenar.RecordsAffected : -1;
                    }
                }
            }
            return v;
        }
    }

    class Vysledek
    {
        public List<VysledekPrikazu> prikazy = new List<VysledekPrikazu>();
        public string chyba;
    }

    class VysledekPrikazu
    {
        public SloupecTds[] sloupce;
        public List<object[]> radky;
        public long pocet = -1;
    }

    /// <summary>
    /// Preklad T-SQL, ktere posila projekt, do SQLite.
    /// </summary>
    static class SqlPreklad
    {
        public static string Preloz(string sql)
        {
            // DateDiff(dd, ...) a DATENAME(dw, ...): cast data jako retezec
            sql = Regex.Replace(sql, @"\b(DATEDIFF|DATENAME)\s*\(\s*([A-Za-z]+)\s*,", "$1('$2',", RegexOptions.IgnoreCase);
            // int IDENTITY(1,1) PRIMARY KEY -> INTEGER PRIMARY KEY (rowid)
            sql = Regex.Replace(sql, @"\bint\s+IDENTITY\s*(\(\s*\d+\s*,\s*\d+\s*\))?", "INTEGER", RegexOptions.IgnoreCase);
            // decimal(p,s) -> decimal_p_s, aby typ sloupce nesl presnost a meritko
            sql = Regex.Replace(sql, @"\b(decimal|numeric)\s*\(\s*(\d+)\s*,\s*(\d+)\s*\)", "decimal_$2_$3", RegexOptions.IgnoreCase);
            // datum mm/dd/yyyy [hh:mm[:ss]] -> yyyy-MM-dd HH:mm:ss.fff
            sql = Regex.Replace(sql, @"'(\d{1,2}/\d{1,2}/\d{4}(\s+\d{1,2}:\d{2}(:\d{2}(\.\d{1,3})?)?)?)'",
                m => "'" + SqlFunkce.Datum(m.Groups[1].Value).Value.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'");
            return sql;
        }

        /// <summary>
        /// Rozdeli davku na prikazy podle ';' mimo retezce a komentare.
        /// </summary>
        public static List<string> Rozdel(string sql)
        {
            List<string> prikazy = new List<string>();
            StringBuilder prikaz = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i < sql.Length && sql[i] != '\n') i++;
                    prikaz.Append('\n');
                    continue;
                }
                if (c == '\'')
                {
                    int konec = sql.IndexOf('\'', i + 1);
                    while (konec > 0 && konec + 1 < sql.Length && sql[konec + 1] == '\'') konec = sql.IndexOf('\'', konec + 2);
                    if (konec < 0) konec = sql.Length - 1;
                    prikaz.Append(sql, i, konec - i + 1);
                    i = konec;
                    continue;
                }
                if (c == ';')
                {
                    if (prikaz.ToString().Trim().Length > 0) prikazy.Add(prikaz.ToString());
                    prikaz.Clear();
                    continue;
                }
                prikaz.Append(c);
            }
            if (prikaz.ToString().Trim().Length > 0) prikazy.Add(prikaz.ToString());
            return prikazy;
        }

        public static bool MeniData(string prikaz)
        {
            return Regex.IsMatch(prikaz, @"^\s*(INSERT|UPDATE|DELETE)\b", RegexOptions.IgnoreCase);
        }
    }

    /// <summary>
    /// Funkce T-SQL, ktere SQLite nema.
    /// </summary>
    static class SqlFunkce
    {
        public static void Registruj(SqliteConnection spojeni)
        {
            spojeni.CreateFunction("datediff", (string cast, string od, string @do) =>
            {
                DateTime? a = Datum(od), b = Datum(@do);
                if (a == null || b == null) return (long?)null;
                // Only the day part is supported here, while SQL Server's DATEDIFF also accepts
                // year, month, hour and the other date parts.
                if (cast.ToLowerInvariant() != "dd" && cast.ToLowerInvariant() != "day")
                    throw new NotSupportedException("DateDiff: cast data " + cast + " neni podporovana");
                return (long)(b.Value.Date - a.Value.Date).TotalDays;
            });
            spojeni.CreateFunction("datename", (string cast, string datum) =>
            {
                DateTime? d = Datum(datum);
                if (d == null) return null;
                // Only the weekday part is supported here, while SQL Server's DATENAME also
                // accepts the other date parts.
                if (cast.ToLowerInvariant() != "dw" && cast.ToLowerInvariant() != "weekday")
                    throw new NotSupportedException("DATENAME: cast data " + cast + " neni podporovana");
                return d.Value.DayOfWeek.ToString();
            });
            spojeni.CreateFunction("year", (string datum) => (long?)Datum(datum)?.Year);
            spojeni.CreateFunction("month", (string datum) => (long?)Datum(datum)?.Month);
            spojeni.CreateFunction("day", (string datum) => (long?)Datum(datum)?.Day);
        }

        /// <summary>
        /// Datum jako SQL Server s jazykem us_english: mdy i ISO.
        /// </summary>
        public static DateTime? Datum(string text)
        {
            if (text == null) return null;
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
