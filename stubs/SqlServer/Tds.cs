/************************************************
 * NAHRADA ZA MICROSOFT SQL SERVER (stand-in): protokol TDS 7.4
 *
 * Pakety, PRELOGIN, LOGIN7, parametry RPC a tokeny odpovedi
 * (LOGINACK, ENVCHANGE, COLMETADATA, ROW, DONE, ERROR).
 ***********************************************/
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SqlServerNahrada
{
    static class Tds
    {
        // kolace SQL_Latin1_General_CP1_CI_AS
        public static readonly byte[] Kolace = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        /// <summary>
        /// Precte celou zpravu (pakety az po EOM). Vraci false, kdyz klient zavrel spojeni.
        /// </summary>
        public static bool CtiZpravu(Stream proud, out byte typ, out byte[] zprava)
        {
            MemoryStream data = new MemoryStream();
            byte[] hlavicka = new byte[8];
            typ = 0;
            zprava = null;
            while (true)
            {
                if (!Cti(proud, hlavicka, 8)) return false;
                typ = hlavicka[0];
                int delka = (hlavicka[2] << 8) | hlavicka[3];
                byte[] telo = new byte[delka - 8];
                if (!Cti(proud, telo, telo.Length)) return false;
                data.Write(telo, 0, telo.Length);
                if ((hlavicka[1] & 0x01) != 0) break;
            }
            zprava = data.ToArray();
            return true;
        }

        static bool Cti(Stream proud, byte[] buffer, int delka)
        {
            int precteno = 0;
            while (precteno < delka)
            {
                int n = proud.Read(buffer, precteno, delka - precteno);
                if (n == 0) return false;
                precteno += n;
            }
            return true;
        }

        /// <summary>
        /// Z LOGIN7 vezme jmeno databaze (ibDatabase, cchDatabase).
        /// </summary>
        public static string DatabazeZLogin7(byte[] zprava)
        {
            int pozice = BitConverter.ToUInt16(zprava, 68);
            int delka = BitConverter.ToUInt16(zprava, 70);
            return delka == 0 ? "master" : Encoding.Unicode.GetString(zprava, pozice, delka * 2);
        }
    }

    /// <summary>
    /// Cteni tela zpravy RPC.
    /// </summary>
    class TdsCteni
    {
        byte[] data;
        int pozice;

        public TdsCteni(byte[] data, int pozice)
        {
            this.data = data;
            this.pozice = pozice;
        }

        public bool Konec { get { return pozice >= data.Length; } }

        public byte Byte() { return data[pozice++]; }
        public ushort UShort() { ushort v = BitConverter.ToUInt16(data, pozice); pozice += 2; return v; }

        public string Text(int znaku)
        {
            string v = Encoding.Unicode.GetString(data, pozice, znaku * 2);
            pozice += znaku * 2;
            return v;
        }

        /// <summary>
        /// Jeden parametr RPC: jmeno, priznaky, TYPE_INFO a hodnota. Jen nvarchar.
        /// </summary>
        public KeyValuePair<string, object> Parametr()
        {
            string jmeno = Text(Byte());
            Byte();
            byte typ = Byte();
            // Only nvarchar parameters (type 0xE7) are read, so any other type ends the call with
            // an error, whereas SQL Server accepts every RPC parameter type.
            if (typ != 0xE7)
                throw new NotSupportedException("Nepodporovany typ parametru 0x" + typ.ToString("X2") + " (" + jmeno + ")");
            ushort maxDelka = UShort();
            pozice += 5;
            if (maxDelka != 0xFFFF)
            {
                ushort delka = UShort();
                if (delka == 0xFFFF) return new KeyValuePair<string, object>(jmeno, null);
                string hodnota = Encoding.Unicode.GetString(data, pozice, delka);
                pozice += delka;
                return new KeyValuePair<string, object>(jmeno, hodnota);
            }
            // nvarchar(max): PLP po castech
            ulong celkem = BitConverter.ToUInt64(data, pozice);
            pozice += 8;
            if (celkem == ulong.MaxValue) return new KeyValuePair<string, object>(jmeno, null);
            MemoryStream text = new MemoryStream();
            while (true)
            {
                int cast = BitConverter.ToInt32(data, pozice);
                pozice += 4;
                if (cast == 0) break;
                text.Write(data, pozice, cast);
                pozice += cast;
            }
            return new KeyValuePair<string, object>(jmeno, Encoding.Unicode.GetString(text.ToArray()));
        }
    }

    /// <summary>
    /// Skladani odpovedi z tokenu TDS.
    /// </summary>
    class TdsZapis
    {
        const int VelikostPaketu = 4096;
        MemoryStream data = new MemoryStream();
        BinaryWriter w;

        public TdsZapis()
        {
            w = new BinaryWriter(data);
        }

        /// <summary>
        /// The ENCRYPTION option says encryption is not supported, so a client that requires
        /// encryption cannot connect, unlike SQL Server, which can encrypt the connection.
        /// </summary>
        public void PreLogin()
        {
            // VERSION, ENCRYPTION (2 = nepodporovano), INSTOPT, THREADID, MARS
            byte[][] volby = {
                new byte[] { 15, 0, 0x07, 0xD0, 0, 0 },
                new byte[] { 0x02 },
                new byte[] { 0x00 },
                new byte[0],
                new byte[] { 0x00 } };
            int pozice = volby.Length * 5 + 1;
            for (int i = 0; i < volby.Length; i++)
            {
                w.Write((byte)i);
                w.Write((byte)(pozice >> 8)); w.Write((byte)pozice);
                w.Write((byte)(volby[i].Length >> 8)); w.Write((byte)volby[i].Length);
                pozice += volby[i].Length;
            }
            w.Write((byte)0xFF);
            foreach (byte[] v in volby) w.Write(v);
        }

        /// <summary>
        /// Sends only LOGINACK with a fixed server name and version plus database and collation
        /// ENVCHANGE tokens, without the packet-size ENVCHANGE and INFO messages SQL Server also
        /// returns after login.
        /// </summary>
        public void Prihlaseni(string databaze)
        {
            string program = "Microsoft SQL Server";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + program.Length * 2 + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarchar(program);
            w.Write(new byte[] { 15, 0, 0x07, 0xD0 });

            w.Write((byte)0xE3);
            w.Write((ushort)(1 + 1 + databaze.Length * 2 + 1 + 6 * 2));
            w.Write((byte)1);
            BVarchar(databaze);
            BVarchar("master");

            w.Write((byte)0xE3);
            w.Write((ushort)(1 + 1 + Tds.Kolace.Length + 1));
            w.Write((byte)7);
            w.Write((byte)Tds.Kolace.Length);
            w.Write(Tds.Kolace);
            w.Write((byte)0);

            Done(0xFD, 0, 0, 0);
        }

        public void Chyba(string zprava)
        {
            string server = "localhost";
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + zprava.Length * 2 + 1 + server.Length * 2 + 1 + 4));
            w.Write(50000);
            w.Write((byte)1);
            w.Write((byte)16);
            w.Write((ushort)zprava.Length);
            w.Write(Encoding.Unicode.GetBytes(zprava));
            BVarchar(server);
            BVarchar("");
            w.Write(1);
        }

        public void Done(byte token, ushort stav, ushort prikaz, long pocet)
        {
            w.Write(token);
            w.Write(stav);
            w.Write(prikaz);
            w.Write(pocet);
        }

        public void NavratovyKod(int kod)
        {
            w.Write((byte)0x79);
            w.Write(kod);
        }

        public void Tabulka(SloupecTds[] sloupce, List<object[]> radky)
        {
            w.Write((byte)0x81);
            w.Write((ushort)sloupce.Length);
            foreach (SloupecTds s in sloupce)
            {
                w.Write(0);
                w.Write((ushort)0x0009);
                s.ZapisTyp(w);
                BVarchar(s.jmeno);
            }
            foreach (object[] radek in radky)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < sloupce.Length; i++) sloupce[i].ZapisHodnotu(w, radek[i]);
            }
        }

        void BVarchar(string text)
        {
            w.Write((byte)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>
        /// Posle odpoved v paketech typu 4 (tabular result).
        /// </summary>
        public void Odesli(Stream proud)
        {
            w.Flush();
            byte[] vse = data.ToArray();
            int pozice = 0;
            byte cislo = 1;
            do
            {
                // Packets are cut at a fixed 4096 bytes, ignoring the packet size the client asked
                // for in LOGIN7.
                int delka = Math.Min(VelikostPaketu - 8, vse.Length - pozice);
                bool posledni = pozice + delka >= vse.Length;
                byte[] paket = new byte[delka + 8];
                paket[0] = 0x04;
                paket[1] = (byte)(posledni ? 0x01 : 0x00);
                paket[2] = (byte)((delka + 8) >> 8);
                paket[3] = (byte)(delka + 8);
                paket[6] = cislo++;
                Array.Copy(vse, pozice, paket, 8, delka);
                proud.Write(paket, 0, paket.Length);
                pozice += delka;
            } while (pozice < vse.Length);
            proud.Flush();
        }
    }

    /// <summary>
    /// Sloupec vysledku: typ TDS podle deklarovaneho typu SQL, u vypocitanych sloupcu podle hodnot.
    /// </summary>
    class SloupecTds
    {
        enum Druh { Int, Bit, Decimal, Datum, Float, Text }

        public string jmeno;
        Druh druh;
        byte delka, presnost, meritko;

        public static SloupecTds Urci(string jmeno, string typ, List<object[]> radky, int index)
        {
            SloupecTds s = new SloupecTds();
            s.jmeno = jmeno;
            string t = (typ ?? "").ToLowerInvariant();
            if (t == "integer" || t == "real" || t == "text" || t == "blob" || t == "")
            {
                // vypocitany sloupec: podle hodnot
                s.druh = Druh.Int;
                s.delka = 4;
                foreach (object[] r in radky)
                {
                    object v = r[index];
                    if (v is string || v is byte[]) { s.druh = Druh.Text; break; }
                    if (v is double) s.druh = Druh.Float;
                    if (v is long && ((long)v > int.MaxValue || (long)v < int.MinValue)) s.delka = 8;
                }
            }
            else if (t == "int") { s.druh = Druh.Int; s.delka = 4; }
            else if (t == "bit") s.druh = Druh.Bit;
            else if (t.StartsWith("decimal"))
            {
                s.druh = Druh.Decimal;
                string[] casti = t.Split('_');
                s.presnost = casti.Length == 3 ? byte.Parse(casti[1]) : (byte)18;
                s.meritko = casti.Length == 3 ? byte.Parse(casti[2]) : (byte)0;
            }
            else if (t == "datetime") s.druh = Druh.Datum;
            else s.druh = Druh.Text;
            return s;
        }

        public void ZapisTyp(BinaryWriter w)
        {
            switch (druh)
            {
                case Druh.Int: w.Write((byte)0x26); w.Write(delka); break;
                case Druh.Bit: w.Write((byte)0x68); w.Write((byte)1); break;
                case Druh.Decimal: w.Write((byte)0x6A); w.Write((byte)17); w.Write(presnost); w.Write(meritko); break;
                case Druh.Datum: w.Write((byte)0x6F); w.Write((byte)8); break;
                case Druh.Float: w.Write((byte)0x6D); w.Write((byte)8); break;
                // Every text column is described as nvarchar with a fixed 8000-byte maximum
                // whatever its declared type, while SQL Server reports the declared type and
                // length.
                default: w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(Tds.Kolace); break;
            }
        }

        public void ZapisHodnotu(BinaryWriter w, object v)
        {
            if (v == null || v is DBNull)
            {
                if (druh == Druh.Text) w.Write((ushort)0xFFFF);
                else w.Write((byte)0);
                return;
            }
            switch (druh)
            {
                case Druh.Int:
                    w.Write(delka);
                    if (delka == 4) w.Write(Convert.ToInt32(v, CultureInfo.InvariantCulture));
                    else w.Write(Convert.ToInt64(v, CultureInfo.InvariantCulture));
                    break;
                case Druh.Bit:
                    w.Write((byte)1);
                    w.Write((byte)(Convert.ToInt64(v, CultureInfo.InvariantCulture) != 0 ? 1 : 0));
                    break;
                case Druh.Decimal:
                    decimal d = Math.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture), meritko, MidpointRounding.AwayFromZero);
                    decimal cele = Math.Abs(d);
                    for (int i = 0; i < meritko; i++) cele *= 10;
                    int[] bity = decimal.GetBits(decimal.Truncate(cele));
                    w.Write((byte)17);
                    w.Write((byte)(d < 0 ? 0 : 1));
                    w.Write(bity[0]); w.Write(bity[1]); w.Write(bity[2]); w.Write(0);
                    break;
                case Druh.Datum:
                    DateTime datum = DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    w.Write((byte)8);
                    w.Write((int)(datum.Date - new DateTime(1900, 1, 1)).TotalDays);
                    w.Write((uint)Math.Round(datum.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
                case Druh.Float:
                    w.Write((byte)8);
                    w.Write(Convert.ToDouble(v, CultureInfo.InvariantCulture));
                    break;
                default:
                    string text = v is byte[] ? Encoding.UTF8.GetString((byte[])v) : Convert.ToString(v, CultureInfo.InvariantCulture);
                    byte[] bajty = Encoding.Unicode.GetBytes(text);
                    w.Write((ushort)bajty.Length);
                    w.Write(bajty);
                    break;
            }
        }
    }
}
