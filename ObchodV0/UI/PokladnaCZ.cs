/*
 * Runs a keyboard-driven point-of-sale window. Key presses feed a state machine in
 * ZpracovaniVstupuOdObsluhy, which collects typed digits in aktualniAplikace.NacteneInstrukce and,
 * on a terminator key, calls PridejPolozku, SmazPolozku, KonecNakupu or the printing methods.
 * NactiData loads the Cenik price list into the tabulky DataSet and creates an empty Polozky
 * table; its adapter daPolozky later inserts the sold lines. PridejPolozku and SmazPolozku keep
 * the in-memory Polozky rows and the running totals in aktualniNakup in step through
 * SouctyPridejDelta. KonecNakupu writes the lines and a header for the chosen ending type, then
 * NovyNakup clears the table and starts the next purchase number. Shelf labels and the last
 * receipt are laid out in the platno document and sent as XPS to the print queue named in
 * conf_jmeno_tiskarny.
 */
using ObchodV0;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.IO;
using System.ComponentModel;
using System.Printing;
using ObchodV0.UI;
using System.Windows.Data;

namespace ObchodV0.UI {
    public partial class PokladnaCZ : Window {

        #region const

        // klavesove zkratky
        private const Key ka_V_endTransakce = Key.T;
        /// <summary>
        /// Action keys matched by case labels in ZpracovaniVstupuOdObsluhy. A label fires on the
        /// key assigned here, not on the letter in the constant's name, so ka_K_konec ends a sale
        /// on M and ka_M_smazat starts a deletion on X. Escape, R, F4, F5 and the Key.T terminator
        /// are matched there as literal keys, so rebinding those actions means editing those case
        /// labels.
        /// </summary>
        private const Key ka_P_konecAPrijato = Key.N;
        private const Key ka_K_konec = Key.M;
        private const Key ka_T_tisk = Key.I;
        private const Key ka_M_smazat = Key.X;
        private const Key ka_D_cenaDPH19 = Key.D;
        private const Key ka_C_addPodleIDcka = Key.C;
        private const Key ka_P_pocet = Key.S;
        private const Key ka_S_tiskniStitky = Key.G;
        private const Key ka_O_otevriPokladnu = Key.O;
        private const Key ka_U_ukonciAplikaci = Key.F4;
        private const Key ka_I_impliciniSTav_start = Key.F5;
        private const Key ka_H_hledej = Key.H;
        private const Key ka_P_prijemZbozi = Key.P;
        private const Key ka_F_inventuraFyzicka = Key.F;
        private const Key ka_V_mimoProdej = Key.V;
        private const Key ka_R_rezimPokrocilyUzivatel = Key.R;
        private const Key ka_Esc_SmazCelyNakup = Key.Escape;

        // konstanty pro funkce v dll pokladny
        private const string cesta_ke_knihovne = "C:\\Documents and Settings\\All users\\FIRIDLLU.dll";
        #endregion

        #region importDLL
        /// <summary>
        /// Native cash drawer entry points, called by OtevriPokladnu in the order Init, Open,
        /// Close. The Cdecl calling convention must match how the library exports them. If the
        /// library or an entry point can't be found, the call throws, and OtevriPokladnu turns that
        /// into a billboard message.
        /// </summary>
        [DllImport(cesta_ke_knihovne, CallingConvention = CallingConvention.Cdecl)]
        private static extern void InitFRIUSBLibrary();

        // importDLL: kod pro otevreni fyzicke prodejni pokladny;  v pripade uspechu vraci hodnotu 1
        [DllImport(cesta_ke_knihovne, CallingConvention = CallingConvention.Cdecl)]
        private static extern int OpenFRIDoor();

        [DllImport(cesta_ke_knihovne, CallingConvention = CallingConvention.Cdecl)]
        private static extern void CloseFRIUSBLibrary();
        #endregion

        // Enumeratory stavu,typu,modu aplikace
        #region EnumeratoryAplikace

        public enum Jazyky { CZ, VN };
        /// <summary>
        /// This window's own state enum; the key handler's state machine runs on Aplikace.StavyPOS,
        /// held in aktualniAplikace.
        /// </summary>
        public enum StavyPOS { Start, PolI, PolA, Hledani };

        /// <summary>
        /// Selects the billboard colouring in ZapisNaBilbord: Pozitivni is green, KritickaPOZOR red
        /// and Info_Dulezite orange.
        /// </summary>
        public enum TypyZpravy { Pozitivni, Info_Dulezite, KritickaPOZOR }
        /// <summary>
        /// Stored as text in the in-memory dph column of Polozky via ToString and read back with
        /// Enum.Parse in SmazPolozku, so the member names themselves are the stored values and both
        /// sides must agree on them.
        /// </summary>
        public enum TypDPH { DPH0, DPHsnizene10, DPHzakladni20 };

        #endregion

        #region promenne

        // tato konstanty se musi nakonfigurovat v PC,na kterem je aplikace spustena (tak aby pokladna fungovala spravne)
        private string conf_jmeno_tiskarny = "PrimoPDF"; // je na tomto pocitaci,jmeno tiskarny(instalovane soucastni Windows) na dotiskove uctenky (WPOS 79mm+razice u pstani).
        /// <summary>
        /// Overwritten in the constructor with KonfiguraceAplikace.connectionStringToDatabase
        /// before NactiData runs; every connection opened in this class uses the value held here.
        /// </summary>
        private string connString = "Data Source=localhost\\databaseserver;Initial Catalog=o100325k;Integrated Security=True";

        // Globalni automat,globalni objekty,globalni promenne
        private Jazyky aktualniJazyk = Jazyky.CZ;
        /// <summary>
        /// Running totals of the open purchase: the exact total, the rounded total bound to
        /// lCenaTOTAL, the per-VAT parts, prijato and posledniIDpolozky. Within this class,
        /// SouctyPridejDelta is the only place that changes the totals.
        /// </summary>
        private Nakup aktualniNakup;
        /// <summary>
        /// Key-handler state: the current Aplikace.StavyPOS and the digit buffer NacteneInstrukce,
        /// which is bound to txtStavZasobniku. It also carries values between states: nactenyEAN,
        /// nactenyIDproduktu, nactenaCena and the DPHZakladni flag.
        /// </summary>
        private Aplikace aktualniAplikace;
        public string zasobnikZnaku;
        public StavyPOS stavPOS;

        // datova uloziste
        private DataSet tabulky;
        /// <summary>
        /// Adapter over an empty SELECT on Polozky, with a command builder attached. It is kept as
        /// a field because KonecNakupu calls its Update to insert the sold lines.
        /// </summary>
        private SqlDataAdapter daPolozky;
        /// <summary>
        /// Connection used by daPolozky for the window's lifetime; the adapter opens and closes it
        /// itself during Fill and Update.
        /// </summary>
        private SqlConnection conPolozky;
        /// <summary>
        /// Purchase counter for this window. The constructor sets it to 0 and DejNovyIDNakupu
        /// raises it before each purchase, so it restarts at 1 whenever a new PokladnaCZ is
        /// created, for example on F4.
        /// </summary>
        int cisloNakupuDnes;
        /// <summary>
        /// Text form of cisloNakupuDnes, written into the idNakup column of every line added to the
        /// current purchase.
        /// </summary>
        string idNakupuAktualni;
        /// <summary>
        /// Rows of Cenik whose EAN13 is the literal '1', sorted by tiskText; they back the search
        /// box txtHledani opened with the H key.
        /// </summary>
        DataTable seznamZboziKHledani;

        // globalni promenne k pokrocilym operacim
        public Boolean rezimPokrocilyUzivatel = false;

        // promenne nesouci jazykove textace
        private string uiZI_ArticleAddedToShopList = "Přidána položka do seznamu nákupů.";
        /// <summary>
        /// Message texts start in Czech from these initializers; only the VN branch of
        /// NastavNazvyDleJazyku replaces them.
        /// </summary>
        private string uiZI_Prijato = "Přijato:";
        private string uiZI_Vratte = "Vraťte:";
        private string uiZI_SpatnaVolba = "Stisknuta klavesa nyni nema vyznam";
        private string uiZI_SpatnaVolbaStiskliJste = "Stiskli jste klavesu:";
        private string uiZI_SpatnaVolbaNemaSmysl = " Coz nyni nema vyznam. Pokladna je nyni ve vychozim stavu.";
        private string uiZI_PrijataCastkaNotOK = "Nesmyslna prijata castka";
        private string uiZI_PrijataCastkaNotOKdetail = "Prijata castka je mensi nez celkova cena nakupu. Opakujte volbu.";



        #endregion

        #region CONSTRUCTOR


        /// <summary>
        /// Order matters here. InitializeComponent creates the controls that NastavNazvyDleJazyku
        /// writes to, the configuration must be initialised before its connection string is read,
        /// and NactiData needs that string. The purchase counter is then set so that the first
        /// purchase gets id 1. Finally, two bindings tie labels to the purchase total and to the
        /// typed-key buffer.
        /// </summary>
        public PokladnaCZ() {
            this.InitializeComponent();
            NastavNazvyDleJazyku(aktualniJazyk);
            KonfiguraceAplikace.inicializujKonfiguraci();
            connString = KonfiguraceAplikace.connectionStringToDatabase;
            // If loading Cenik fails, NactiData only schedules Close through the dispatcher and
            // returns, so the rest of this constructor still runs.
            NactiData();

            zasobnikZnaku = "";
            stavPOS = StavyPOS.Start;
            cisloNakupuDnes = 0;
            // Raises cisloNakupuDnes from 0 to 1, giving the first purchase the id "1".
            DejNovyIDNakupu();
            aktualniNakup = new Nakup();
            aktualniNakup.NovyNakupInicializace();

            // lCenaTOTAL shows the whole-number total that SouctyPridejDelta keeps in
            // CenaNakupuZaokrouhlena.
            Binding b = new Binding();
            b.Source = aktualniNakup;
            b.Path = new PropertyPath("CenaNakupuZaokrouhlena");
            lCenaTOTAL.SetBinding(ContentProperty, b);

            aktualniAplikace = new Aplikace();
            // Starts as an empty string before binding, so the Length check for Back and the
            // append at the end of the key handler always work on a non-null buffer.
            aktualniAplikace.NacteneInstrukce = "";
            Binding b2 = new Binding();
            b2.Source = aktualniAplikace;
            b2.Path = new PropertyPath("NacteneInstrukce");
            txtStavZasobniku.SetBinding(ContentProperty, b2);
        }

        #endregion

        #region Funkce

        /// <summary>
        /// Opens the drawer by loading the native library, sending the open command and releasing
        /// the library again. The int returned by OpenFRIDoor is not inspected, so only an
        /// exception, such as a missing library or entry point, produces the red billboard message;
        /// the caller continues either way.
        /// </summary>
        public void OtevriPokladnu() {
            try {
                InitFRIUSBLibrary();
                OpenFRIDoor();
                CloseFRIUSBLibrary();
            }
            catch (Exception ex) {
                ZapisNaBilbord("Nepodarilo se otevrit pokladnu", "Overte ze je pokladna zapnuta a je propojenas timto pocitacem. Kontaktujte managera. Detail: exception:" + ex.Message, TypyZpravy.KritickaPOZOR);
            }
        } //pokud se nepodari otevrit pokladnu,nic se po uzivately nechce


        /// <summary>
        /// Sets on-screen captions for the chosen language. The CZ branch sets only the captions
        /// and relies on the Czech message texts from the field initializers. The VN branch also
        /// replaces those message fields, which the key handler and PridejPolozku display later.
        /// </summary>
        public void NastavNazvyDleJazyku(Jazyky nastavNaJazyk) {

            switch (nastavNaJazyk) {
                case Jazyky.CZ:
                    // nazvy sloupcu v okne posledni zbozi
                    this.uiNazevPoslednihoZbozi.Text = "Název posledního zboží:";
                    this.uiCenaJednotkovaPoslednihoZbozi.Text = "Cena jednotková Kč:";
                    this.uiMnostviPoslednihoZbozi.Text = "Množství";
                    this.uiCelkovaCena.Text = "Cena celkem Kč";

                    // prave pisete
                    this.uiCoPisete.Text = "Právě píšete:";
                    break;

                case Jazyky.VN:
                    // nazvy sloupcu v okne posledni zbozi
                    this.uiNazevPoslednihoZbozi.Text = "Ten hang:";
                    this.uiCenaJednotkovaPoslednihoZbozi.Text = "Gia don vi Kč:";
                    this.uiMnostviPoslednihoZbozi.Text = "So luong:";
                    this.uiCelkovaCena.Text = "Gia tong Kč";

                    // text do zpracovavani obsluhy
                    this.uiZI_ArticleAddedToShopList = "Da nhan mat hang vao danh sach.";
                    this.uiZI_Prijato = "Nhan:";
                    this.uiZI_Vratte = "Tra lai:";
                    this.uiZI_SpatnaVolba = "Phim an ko co y nghia";
                    this.uiZI_SpatnaVolbaStiskliJste = "Da an phim:";
                    this.uiZI_SpatnaVolbaNemaSmysl = " Vo nghia. May tinh tien da tro lai trang thai ban dau ";

                    // prave pisete
                    this.uiCoPisete.Text = "Ban dang viet:";
                    this.uiZI_PrijataCastkaNotOK = "So tien nhan sai";
                    this.uiZI_PrijataCastkaNotOKdetail = "So tien nhan ko du.ban hay thu lai.";

                    break;
            }
        }

        /// <summary>
        /// Advances the per-window counter and stores it as the current purchase id. After the
        /// constructor's call the id is "1", and the first NovyNakup makes it "2".
        /// </summary>
        public void DejNovyIDNakupu() {
            cisloNakupuDnes++;
            idNakupuAktualni = cisloNakupuDnes.ToString();    // nova logika aplikace je takova ze uz v SQL nejsou IDcka nakupu 
        }                 // ale pouzije se IDcko posledniho nakupu

        /// <summary>
        /// Loads the whole Cenik table into tabulky, adds the empty Polozky table, links the two,
        /// and wires every list and combo box to these tables. On a load failure it shows a
        /// message, queues the window close and returns before Polozky is created.
        /// </summary>
        public void NactiData() {

            String dotaz;
            SqlConnection conn = new SqlConnection(connString);
            try {

                // naplneni ceniku
                dotaz = @"SELECT  * from Cenik ";
                // Fill opens and closes conn itself; the finally block then disposes it whether or
                // not the fill succeeded.
                SqlDataAdapter daCenik = new SqlDataAdapter(dotaz, conn);
                SqlCommandBuilder cb = new SqlCommandBuilder(daCenik);
                tabulky = new DataSet("tabulky");
                // A new DataSet is created on every call, so any earlier tabulky is replaced
                // together with its Polozky table.
                DataTable cenik = tabulky.Tables.Add("Cenik");
                try {
                    daCenik.Fill(cenik);
                }
                catch (Exception errAddCeniku) {
                    MessageBox.Show("Nepodarilo se nacist data.\nMozne priciny:\n neni pripojena databaze ov00\n jine\n\nKontaktujte spravce. Aplikace se sama ukonci.\n\n\nDetail:\n" + errAddCeniku.Message);
                    // BeginInvoke defers Close until the dispatcher is free, which lets the
                    // constructor that called this method finish first.
                    Dispatcher.BeginInvoke(new Action(Close));
                    return;
                }
            }

            finally {
                if (conn != null)
                    conn.Dispose();
            }


            // naplneni obsahem aktualniho nakupu
            NactiPolozky();
            // nastaveni vazeb
            DataTableCollection dtc = tabulky.Tables;
            // Both columns are added after Fill, so they are not part of the Polozky database
            // schema. dph keeps the TypDPH name for SmazPolozku, and textKTisku keeps the printed
            // product name.
            tabulky.Tables["Polozky"].Columns.Add("dph", System.Type.GetType("System.String"));
            tabulky.Tables["Polozky"].Columns.Add("textKTisku", System.Type.GetType("System.String"));
            // Added with default constraints, this relation requires id_produkt to be unique in
            // Cenik and every Polozky.idProdukt to exist there, so a line for a product missing
            // from Cenik cannot be added.
            tabulky.Relations.Add("Cenik_Polozky", dtc["Cenik"].Columns["id_produkt"], dtc["Polozky"].Columns["idProdukt"]);

            DataView dview = tabulky.Tables["Polozky"].DefaultView;
            // Newest line first, because PridejPolozku numbers lines with a rising
            // posledniIDpolozky.
            dview.Sort = "id_polozka desc";

            //nastaveni databinding
            SloupecNakupy.DataContext = dview;

            // nastaveni databindingu ComboBoxu cmText (obsluzne textove pole)
            cmText.ItemsSource = tabulky.Tables["Cenik"].DefaultView;

            // nastaveni databidingu ComboBoxu cmEAN (obsluzne pole)
            cmEAN.ItemsSource = tabulky.Tables["Cenik"].DefaultView;

            // nastaveni databindingu ComboBoxu cmCENAProdej (obsluzne pole)
            cmCENAProdej.ItemsSource = tabulky.Tables["Cenik"].DefaultView;

            // nasteveni databindingu ComboBoxu tzv. vyhledavaci searchovadlo txtHledani
            string sql = "select * from Cenik where EAN13='1' order by tiskText";
            seznamZboziKHledani = new DataTable();
            // SQLSelect fills the new table over its own connection, and the search box then binds
            // to that table's default view.
            SQLSelect(sql, ref seznamZboziKHledani);
            txtHledani.DataContext = seznamZboziKHledani.DefaultView;
        }

        /// <summary>
        /// Fetches only the Polozky schema: the 0=1 condition returns no rows, so the table starts
        /// empty but with typed columns. The command builder derives the INSERT used by
        /// daPolozky.Update in KonecNakupu from this SELECT.
        /// </summary>
        private void NactiPolozky() {
            conPolozky = new SqlConnection(this.connString);
            String dotaz = @"SELECT  * from Polozky where 0=1";
            daPolozky = new SqlDataAdapter(dotaz, conPolozky);
            SqlCommandBuilder cb = new SqlCommandBuilder(daPolozky);
            // Must run after NactiData has created tabulky, since the table is added to that
            // DataSet.
            DataTable polozkyNakupu = tabulky.Tables.Add("Polozky");
            daPolozky.Fill(polozkyNakupu);
        }

        /// <summary>
        /// Starts the next purchase: a new id, an empty line table and a re-initialised purchase
        /// object. Clear removes the rows without marking them deleted, so no later Update sends
        /// deletions for them to the database.
        /// </summary>
        public void NovyNakup() {
            DejNovyIDNakupu();
            tabulky.Tables["Polozky"].Clear();  // smaze vsechny zobrazene polozky
            aktualniNakup.NovyNakupInicializace();
        }

        /// <summary>
        /// Convenience overload: a price of 0 makes the full overload use the catalog price.
        /// </summary>
        public void PridejPolozku(string EAN, string interniKod, double mnozstvi) {
            PridejPolozku(EAN,interniKod,mnozstvi,0,null);
        }
        /// <summary>
        /// Looks up one Cenik row by EAN, internal code or product id, taking the first of these
        /// arguments that is not null. No match shows a billboard message, or the new-product form
        /// for an unknown EAN in advanced mode. One match adds a priced line and updates the
        /// totals. Several matches are listed in lvZbozi so the operator can choose one by id. A
        /// nonzero prodejniCena overrides the catalog price.
        /// </summary>
        public void PridejPolozku(string EAN, string interniKod, double mnozstvi, decimal prodejniCena, string idProduktu) {

            DataRow polozkyRadek = tabulky.Tables["Polozky"].NewRow();
            // hledani casti sql selectu vyhledavaciho konstatou parametru EAN/interni/idcko
            string arg_idProdukt="";string sloupcePodleKtericBudeVyhledavat = "";
            // With all three keys null, CHYBY_zpracuj throws, so the Select below never runs with
            // an empty column name.
            if (EAN != null)           { sloupcePodleKtericBudeVyhledavat = "EAN13"; arg_idProdukt = EAN;    }
            else if (interniKod != null) { sloupcePodleKtericBudeVyhledavat = "interniKod"; arg_idProdukt = interniKod; }
            else if (idProduktu != null) { sloupcePodleKtericBudeVyhledavat = "id_produkt"; arg_idProdukt = idProduktu; }
            else this.CHYBY_zpracuj("CHYBA!\nSpatna volani. Ani EAN ani kod ani id produktu. Kontaktujte spravce.");

            // The filter has the form column='value', for example interniKod='1', with the value
            // placed between the quotes as given.
            DataRow[] vyhledanyRadek =
               tabulky.Tables["Cenik"].Select(sloupcePodleKtericBudeVyhledavat + "='" + arg_idProdukt + "'");
            switch (vyhledanyRadek.Length) {
                case 0:
                    if (sloupcePodleKtericBudeVyhledavat == "EAN13") {
                        string ean="";
                        // Spaces out a 13-digit code for reading: "8594002930448" becomes "8  594
                        // 002 930 448", with two spaces after the first digit and then groups of
                        // three. Codes of any other length are shown as scanned.
                        if (EAN.Length == 13) ean = EAN[0] + "  " + EAN.Substring(1, 3) + " " + EAN.Substring(4, 3) + " " + EAN.Substring(7, 3) + " " + EAN.Substring(10, 3);
                        else ean=EAN;
                        // In advanced mode an unknown code opens the new-product form modally; in
                        // either mode this call adds no line.
                        if (rezimPokrocilyUzivatel) {
                            addNewProduct formularNovehoProduktu = new addNewProduct(EAN);
                                formularNovehoProduktu.ShowDialog();
                        }
                        else {
                            ZapisNaBilbord("Neznámý čárový kód", "Přečtený čárový kód " + ean + " je neznámý opakujte čtení, pokud je to podruhé, pak ověřte že přečtený kód odpovídá fyzickému.", TypyZpravy.KritickaPOZOR);
                        }
                    }
                        else if (sloupcePodleKtericBudeVyhledavat == "interniKod") {
                        // Also reached from PridejPolozkuObecnyDPHSnizena and
                        // PridejPolozkuObecnyDPHZakladni, which look up internal codes "1" and
                        // "2", so a missing generic product ends here.
                        ZapisNaBilbord("Neznámý interni kód", "Přečtený(TODOnebo zadaný) kód " + arg_idProdukt + " je neznámý opakujte čtení, pokud je to podruhé, pak ověřte" +
                                     "že přečtený kód odpovídá fyzickému. Pokud je hodnota jedna, pak chybi v tabulce" +
                                      "zaznam o zbozi " + konstanty.konstantaDPHSnizenaSazba + ", " + konstanty.konstantaDPHZakladniSazba + "" +
                                      ". Kontaktujte spravce." , TypyZpravy.KritickaPOZOR);
                        }
                    else CHYBY_zpracuj("Necekane volani.Kontaktujte spravce!");
                    break;
                case 1:
                    // z cenika se zjisti DPH a aktualizuje se nakup o dph dane polozky
                    DataRow polozkaZCeniku = vyhledanyRadek[0];
                    TypDPH typDPH;
                    // Maps the catalog dph number to TypDPH by comparing it with the two rates in
                    // konstanty and with 0. A missing or unrecognised value falls back to
                    // DPHsnizene10 after a message box, and the line is still added.
                    if (polozkaZCeniku["dph"] == DBNull.Value) {
                        MessageBox.Show("Produkt nema vyplnenu DPH skupinu." +
                            "OpravteU produktu neni vyplneno dph, docasne dosadim " +konstanty.konstantaDPHSnizenaSazba+
                            " -proizorni reseni, vpraxinelze pouzit-ROZPRACOVANO");
                        typDPH = TypDPH.DPHsnizene10; 
                    }
                    else if ((int)polozkaZCeniku["dph"] == konstanty.konstantaDPHSnizenaSazba) {
                        typDPH = TypDPH.DPHsnizene10; 
                    }
                    else if ((int)polozkaZCeniku["dph"] == konstanty.konstantaDPHZakladniSazba) {
                        typDPH = TypDPH.DPHzakladni20;
                    }
                    else if ((int)polozkaZCeniku["dph"] == 0) {
                        typDPH = TypDPH.DPH0;
                    }
                    else {
                        MessageBox.Show("V db je v hodnote DPH neco jineho nez 0, " + konstanty.konstantaDPHSnizenaSazba + " nebo " + konstanty.konstantaDPHZakladniSazba + ". Kontaktujte spravce." +
                              "Docasne dosazeno "+konstanty.konstantaDPHSnizenaSazba+".");
                        typDPH = TypDPH.DPHsnizene10;
                    }
                    // Stored as the enum name, for example "DPHzakladni20", so SmazPolozku can
                    // parse it back.
                    polozkyRadek["dph"] = typDPH.ToString();

                    // pridani dle cisla radku do tabulky Polozky,uprava promennych
                    polozkyRadek["textKTisku"] = polozkaZCeniku["tiskText"].ToString();
                    // All lines of one purchase share this id; KonecNakupu later copies it from
                    // the first line into the header row.
                    polozkyRadek["idNakup"] = idNakupuAktualni;
                    polozkyRadek["idProdukt"] = polozkaZCeniku["id_produkt"].ToString();
                    polozkyRadek["mnostvi"] = mnozstvi;
                    // The purchase price is copied unchanged, including DBNull.
                    polozkyRadek["cenaNakupni"] = polozkaZCeniku["cenaNakupni"] == DBNull.Value ? DBNull.Value : polozkaZCeniku["cenaNakupni"];
                    // A price of 0 means none was given, so the catalog price is used. A missing
                    // catalog price becomes 1000 after a message box.
                    if (prodejniCena == 0) {                        
                        if (polozkaZCeniku["cenaProdejni"] == DBNull.Value) {
                            MessageBox.Show("Produkt nema vyplnenu prodejni cenu.OpravteU produktu neni vyplneno , docasne dosadim 1000 -provizorni reseni,vpraxinelze pouzit-ROZPRACOVANO");
                            prodejniCena = 1000;
                        } 
                        else prodejniCena = Decimal.Parse(polozkaZCeniku["cenaProdejni"].ToString());
                    }
                    polozkyRadek["cenaProdejni"] = prodejniCena; 
                    //aktualizace sumy ceny aktualniho nakupu a podnakupu
                    double cenaCelkem = (double)prodejniCena;
                    cenaCelkem *= mnozstvi;
                    Decimal cenaRad = (decimal)Math.Round(cenaCelkem, 1);
                    polozkyRadek["cenaCelkem"] = cenaRad ;

                    // Adds the already-rounded line total, so the purchase totals are sums of the
                    // line totals as displayed.
                    SouctyPridejDelta(cenaRad,typDPH);
                    
                    // The counter is raised before use, so posledniIDpolozky equals the number of
                    // the line just added. The quantity step in the key handler relies on this to
                    // delete that line and re-add it.
                    aktualniNakup.posledniIDpolozky++;
                    polozkyRadek["id_polozka"] = aktualniNakup.posledniIDpolozky;
                    tabulky.Tables["Polozky"].Rows.Add(polozkyRadek);
                    // Moves the table's default collection view to the row just appended at the
                    // end of the Rows collection.
                    System.ComponentModel.ICollectionView defaultView = CollectionViewSource.GetDefaultView(tabulky.Tables["Polozky"]);
                    defaultView.MoveCurrentToPosition(tabulky.Tables["Polozky"].Rows.Count - 1);
                    ZapisNaBilbord(uiZI_ArticleAddedToShopList, "", TypyZpravy.Pozitivni);
                    break;
                // pokud se vyhleda vic nez 1 polozka
                default:// je vyhledani prvku vetsi nez jedna
                    // Several catalog rows share the key. The matches are imported into a
                    // schema-only clone of Cenik so that lvZbozi shows only them. The total stays
                    // hidden until the A8 id entry hides the list again.
                    this.seznamDuplicit.Visibility = Visibility.Visible;
                    DataTable t = tabulky.Tables["Cenik"].Clone();
                    DataRow[] hl = tabulky.Tables["Cenik"].Select(sloupcePodleKtericBudeVyhledavat+"='"+ arg_idProdukt + "'");
                    foreach (DataRow prvek in hl)
                        t.ImportRow(prvek);
                        lvZbozi.DataContext =  t.DefaultView;
                        CenaTOTAL.Visibility = Visibility.Hidden;
                        ZapisNaBilbord("Chon mat hang tu danh sach", " Kod:"+ arg_idProdukt, TypyZpravy.KritickaPOZOR);
                    break;
            }
            // Setting every column width to 0 and then to NaN makes the grid view re-measure its
            // columns and auto-size them to the new content. Setting NaN alone would leave a width
            // that is already NaN unchanged.
            GridView gv = lvPolozky.View as GridView;
            // postup vycisteni a postupne nastaveni je definovany pravo dat viz.http://social.msdn.microsoft.com/Forums/vstudio/en-US/d423a597-71b8-4f81-9cc9-97fddcdb37e2/resize-a-gridview-coulmn-by-code-behind
            foreach (GridViewColumn c in gv.Columns) c.Width = 0;
            foreach (GridViewColumn c in gv.Columns) c.Width = double.NaN;
            // Selects the first row of lvPolozky after every call, including calls that added
            // nothing.
            lvPolozky.SelectedIndex = 0;
        }

        /// <summary>
        /// Button handler that adds quantity 3 of the product whose EAN13 is "1".
        /// </summary>
        private void addDup(object sender, RoutedEventArgs e) {
            PridejPolozku("1", null, 3);
        }


        /// <summary>
        /// Adds a line for the catalog product with internal code "1" at the given price and
        /// quantity; its VAT group comes from that catalog row.
        /// </summary>
        public void PridejPolozkuObecnyDPHSnizena(double mnozstvi, decimal cena) {
            PridejPolozku(null, "1", mnozstvi, cena, null);
        }

        /// <summary>
        /// Adds a line for the catalog product with internal code "2" at the given price and
        /// quantity; its VAT group comes from that catalog row.
        /// </summary>
        public void PridejPolozkuObecnyDPHZakladni(double mnozstvi, decimal cena) {
            PridejPolozku(null, "2", mnozstvi, cena, null);
        }
        

        private void ButtonOkClicked(object sender, RoutedEventArgs e) {

        }

        /// <summary>
        /// Button handler that adds a fixed set of sample lines: two scanned codes at quantity 100,
        /// internal code "100" with fractional quantities, and both generic products with explicit
        /// prices.
        /// </summary>
        private void TESTAddPolozku(object sender, RoutedEventArgs e) {
            PridejPolozku("8594002930448", null, 100);
            PridejPolozku("8593894509022", null, 100);
            PridejPolozku(null, "100", 1.549);
            PridejPolozku(null, "100", 1.2435633);
            PridejPolozkuObecnyDPHZakladni(190, 25);
            PridejPolozkuObecnyDPHSnizena(90, 30);
        }

        /// <summary>
        /// Button handler that ends the current purchase as a sale.
        /// </summary>
        private void TESTKonecNakupu(object sender, RoutedEventArgs e) {
            KonecNakupu(konstanty.typyUkonceniNakupu.prodej);
        }

        /// <summary>
        /// Prints shelf labels for every Cenik row whose tiskni is true, four labels per pair of
        /// table rows. Each label fills two cells of the upper row (name and price) and two of the
        /// lower row (EAN and currency). After the print call it opens PridavaniZboziPoprve with
        /// the label count and closes this window.
        /// </summary>
        public void TiskniStitky() {
            try
            {

                // Picks the queue whose full name equals conf_jmeno_tiskarny. If none matches,
                // pqTISKARNA is whatever queue the print dialog holds by default.
                var localPrintServer = new LocalPrintServer();
                var printQueues = localPrintServer.GetPrintQueues();
                var dlg = new System.Windows.Controls.PrintDialog();

                foreach (var pq in printQueues)
                {
                    if (pq.FullName == conf_jmeno_tiskarny)
                    {
                        dlg.PrintQueue = pq;
                        break;
                    }
                }
                PrintQueue pqTISKARNA = dlg.PrintQueue;

                // udelam vzhled platna 
                platno.FontSize = 20;
                platno.FontFamily = new System.Windows.Media.FontFamily("Lucida Console");


                // Naplním textem platno
                StringBuilder o = new StringBuilder();

                // platno serves as a scratch document: it is cleared and rebuilt for each print.
                platno.Document.Blocks.Clear();
                Table oStitky = new Table();
                platno.Document.Blocks.Add(oStitky);
                oStitky.CellSpacing = 0; // this works!! Would expect "BorderThickness" property to be supported. This is WPF how it is!
                oStitky.Background = Brushes.White;

                // Eight columns: four labels of two cells each.
                int pocetSloupcu = 8;
                for (int n = 0; n < pocetSloupcu; n++)
                {
                    oStitky.Columns.Add(new TableColumn());

                }
                oStitky.RowGroups.Add(new TableRowGroup());
                // Starts at -1 so that the first row raises it to 0. pocetStitku % 4 == 0 then
                // opens a new pair of table rows for labels 0, 4, 8 and so on, and pocetStitku + 1
                // at the end is the number of labels printed.
                int pocetStitku = -1;
                TableRow oRadekProduktu = null;
                TableRow oRadekPomocny = null;
                foreach (DataRow r in tabulky.Tables["Cenik"].Select("tiskni='True'"))
                {
                    pocetStitku++;
                    StringBuilder b = new StringBuilder(); //  SAMOTNE PSANI TISKOVEHO RIDKU
                    b.Append(r["tiskText"].ToString() + "\t");
                    if (pocetStitku % 4 == 0)
                    {
                        oStitky.RowGroups[0].Rows.Add(new TableRow());
                        oStitky.RowGroups[0].Rows.Add(new TableRow());
                        // The two rows just added are the last two in the group: the product row,
                        // with the helper row below it.
                        oRadekProduktu = oStitky.RowGroups[0].Rows[oStitky.RowGroups[0].Rows.Count - 2];
                        oRadekPomocny = oStitky.RowGroups[0].Rows[oStitky.RowGroups[0].Rows.Count - 1];
                        oRadekProduktu.FontSize = 12;
                        oRadekProduktu.FontWeight = FontWeights.Normal;
                    }
                    else
                    {
                    }
                    Run A = new Run();
                    A.FontSize = 15; A.FontWeight = FontWeights.SemiBold;
                    A.Text = r["tiskText"].ToString();
                    // Names shorter than 35 characters are padded with spaces to 35 and followed
                    // by a dot. A 30-character name gets 5 spaces and ".", 36 characters in all.
                    // Longer names are left as they are.
                    if (r["tiskText"].ToString().Length < 35)
                    {
                        for (int i = 0; i < 35 - r["tiskText"].ToString().Length; i++)
                        {
                            A.Text += " ";
                        }
                        A.Text += ".";
                    }
                    Run B = new Run();
                    // The price font shrinks as the price text gets longer: 4 characters get 60, 5
                    // get 45, and any other length gets 37.
                    if (r["cenaProdejni"].ToString().Length == 4) B.FontSize = 60;
                    else if (r["cenaProdejni"].ToString().Length == 5) B.FontSize = 45;
                    else if (r["cenaProdejni"].ToString().Length == 6) B.FontSize = 37;
                    else B.FontSize = 37;
                    B.FontFamily = new System.Windows.Media.FontFamily("Arial");
                    string cenaX = "";
                    // A missing price prints "?". Otherwise the last character of the price text
                    // is dropped, so text "12345" prints as "1234".
                    if (r["cenaProdejni"] == DBNull.Value)
                        cenaX = "?";
                    else
                    {

                        cenaX = r["cenaProdejni"].ToString().Remove(r["cenaProdejni"].ToString().Length - 1, 1);
                    }
                    B.Text = cenaX; // smazani posledniho znaku protoze to neni desetinna cast vazene polozky,vzdyt je to 37xCZK
                    Run C = new Run();
                    C.FontSize = 8; C.Foreground = Brushes.Gray;
                    C.Text = r["EAN13"].ToString();
                    Run D = new Run();
                    D.FontSize = 10;
                    D.Text = "Kč";
                    oRadekProduktu.Cells.Add(new TableCell(new Paragraph(A)));
                    oRadekProduktu.Cells.Add(new TableCell(new Paragraph(B)));
                    oRadekPomocny.Cells.Add(new TableCell(new Paragraph(C)));
                    oRadekPomocny.Cells.Add(new TableCell(new Paragraph(D)));
                    o.Append(b.ToString() + "\n");

                }
                // Round-trips the content through XAML into a new FlowDocument. This gives a
                // separate copy to paginate, while the original stays inside platno.
                TextRange range = new TextRange(platno.Document.ContentStart, platno.Document.ContentEnd);
                MemoryStream stream = new MemoryStream();
                range.Save(stream, DataFormats.Xaml);
                stream.Position = 0;
                // Create a FlowDocument to hold the XAML package and move the XAML into the FlowDocument.
                FlowDocument doc = new FlowDocument();
                TextRange range2 = new TextRange(doc.ContentStart, doc.ContentEnd);
                range2.Load(stream, DataFormats.Xaml);
                // Print the FlowDocument
                XpsDocumentWriter xdw = PrintQueue.CreateXpsDocumentWriter(pqTISKARNA);
                // Get the printer's HW Margins
                PageImageableArea HWMargins = pqTISKARNA.GetPrintCapabilities().PageImageableArea;
                // Get the printer's current state
                PrintTicket UserPrintTicket = pqTISKARNA.UserPrintTicket;
                
                // Printing happens only when both the writer and the printable-area information
                // exist; without them nothing is printed, but the window switch below still
                // happens.
                if ((null != xdw) && (null != HWMargins)) {
                    DocumentPaginator dp = ((IDocumentPaginatorSource)doc).DocumentPaginator;
                    // Important! Set PageSize after retrieving the DocumentPaginator
                    try
                    {
                        // The page size comes from the queue's user print ticket. If reading it
                        // throws, the ticket is given a fixed media size, and that size is used
                        // instead.
                        dp.PageSize = new Size(UserPrintTicket.PageMediaSize.Width.Value,
                                             UserPrintTicket.PageMediaSize.Height.Value);
                    }
                    catch
                    {
                        UserPrintTicket.PageMediaSize = new System.Printing.PageMediaSize(753.7, 1222.5196);
                        dp.PageSize = new Size(UserPrintTicket.PageMediaSize.Width.Value,
                                             UserPrintTicket.PageMediaSize.Height.Value);
                    }

                    // nastav levy,vrchni,pravy,spodni okraj
                    Thickness old_thick = doc.PagePadding;
                    // tedy nastavime okraje ale podle max:1.vstupu uzivatele,2.fyzickych okraju tiskarny
                    doc.PagePadding = new Thickness(
                        Math.Max(HWMargins.OriginWidth, old_thick.Left),
                        Math.Max(HWMargins.OriginHeight, old_thick.Top),
                        Math.Max(UserPrintTicket.PageMediaSize.Width.Value - (HWMargins.OriginWidth + HWMargins.ExtentWidth),
                              old_thick.Right),
                        Math.Max(UserPrintTicket.PageMediaSize.Height.Value - (HWMargins.OriginHeight + HWMargins.ExtentHeight),
                              old_thick.Bottom)
                        );

                    // The padding set above takes, side by side, the larger of the document's own
                    // padding and the printer's unprintable margin. Right and bottom are the media
                    // size minus origin plus extent: width 800, origin 20 and extent 760 leave 20.
                    // An infinite ColumnWidth keeps the content in a single column across the
                    // page.
                    doc.ColumnWidth = double.PositiveInfinity;
                    // tisk !!
                    xdw.Write(dp);

                }
                // Reached only after the print step without an exception: the next window receives
                // the label count, and this one closes.
                PridavaniZboziPoprve dalsiForm = new PridavaniZboziPoprve(pocetStitku+1);
                dalsiForm.Show();
                this.Close();
            }
            catch (Exception ex)
            {
                // Shows the error with its stack trace and rethrows, so the exception still
                // reaches the caller.
                MessageBox.Show(ex.Message + ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Prints the receipt of the last saved sale. Its lines are the Polozky rows sharing the
        /// newest datumCas, because KonecNakupu stamps every line of a sale with one timestamp. The
        /// CNakupy header is matched by id and that same timestamp, since purchase ids restart with
        /// each window. The header is marked as printed, then the text is printed the same way as
        /// the labels.
        /// </summary>
        public void TiskniUctenkuPosledni()
        {

            try
            {

                var localPrintServer = new LocalPrintServer();
                var printQueues = localPrintServer.GetPrintQueues();
                var dlg = new System.Windows.Controls.PrintDialog();

                foreach (var pq in printQueues)
                {
                    if (pq.FullName == conf_jmeno_tiskarny)
                    {
                        dlg.PrintQueue = pq;
                        break;
                    }
                }
                PrintQueue pqTISKARNA = dlg.PrintQueue;
                // NASTAVENI VZHLEDU PLATNA
                platno.FontSize = 12;
                platno.FontFamily = new System.Windows.Media.FontFamily("Lucida Console");

                // NAPLNENTI TEXTU PLATNA
                StringBuilder o = new StringBuilder();
                o.Append("Jana Vzorová, ");
                o.Append("Ukázková 1, Město\n");
                o.Append("DIč CZ0000000000\n");
                o.Append("-  -  -  -  -  -  -  -  -  -  -  -\n");
                DataTable Tposledni = new DataTable();
                // Joins each saved line with its catalog name and VAT value; the subquery limits
                // the result to the latest timestamp in the whole table.
                string sql = "select p.idNakup,p.datumCas,p.mnostvi,p.cenaProdejni,p.cenaCelkem,c.tiskText,c.dph from Polozky p join Cenik c on p.idProdukt=c.id_produkt where p.datumCas = (select max(datumCas) from Polozky)";
                SQLSelect(sql, ref Tposledni);
                // An empty result means no sale has been saved yet, and the method returns before
                // any printing.
                if (Tposledni.Rows.Count == 0)
                {
                    ZapisNaBilbord("Tisk uctenky nyni nema smysl", "Zatim neni ulozen zadny nakup.", TypyZpravy.Info_Dulezite);
                    return;
                }
                foreach (DataRow row in Tposledni.Rows)
                {
                    StringBuilder b = new StringBuilder();
                    string nazev = "";
                    // Names longer than 22 characters are cut to 22.
                    if (row["tiskText"].ToString().Length > 22) nazev = row["tiskText"].ToString().Remove(22);// odeber nebo pridej vice znaku
                    else nazev = row["tiskText"].ToString();
                    b.Append(nazev);

                    // Pads so that name, spaces and amount together are 32 characters wide. A
                    // 10-character name with "45,50" gets 25 − 10 + 7 − 5 = 17 spaces. A count of
                    // zero or less adds no spaces.
                    for (int i = 0; i < 25 - nazev.Length + 7 - row["cenaCelkem"].ToString().Length; i++)
                    {
                        b.Append(" ");
                    }

                    b.Append(row["cenaCelkem"]);
                    // The catalog VAT value follows the amount after one space.
                    b.Append(" " + row["dph"]);
                    // A quantity other than 1 adds a second, indented line of the form "quantity x
                    // unit price". A whole quantity such as 2.000 is rounded to 2 so that it
                    // prints without decimals, while 1.549 keeps its digits.
                    if (double.Parse(row["mnostvi"].ToString()) != 1)
                    {
                        b.Append("\n\t");
                        decimal n = decimal.Parse(row["mnostvi"].ToString());
                        if ((n % 1) == 0) n = Math.Round(n, 0);
                        b.Append(n + " x " + row["cenaProdejni"]);
                    }
                    o.Append(b.ToString() + "\n");
                    
                }
                o.Append("-  -  -  -  -  -  -  -  -  -  -  -\n");
                using (SqlConnection conn = new SqlConnection(this.connString))
                { 
                    // The timestamp and id of the first returned row identify the header; all
                    // returned rows share that timestamp.
                    DateTime dt = (DateTime)Tposledni.Rows[0]["datumCas"];
                    sql = "SELECT  * from CNakupy where id=@id and datumCas=@datumCas";
                    SqlDataAdapter daPosledniNakup = new SqlDataAdapter(sql, conn);
                    daPosledniNakup.SelectCommand.Parameters.AddWithValue("@id", Tposledni.Rows[0]["idNakup"]);
                    // datumCas is sent as SqlDbType.DateTime, so it is compared with the stored
                    // header timestamp as a date value, not as text.
                    daPosledniNakup.SelectCommand.Parameters.Add("@datumCas", SqlDbType.DateTime).Value = dt;
                    SqlCommandBuilder cb = new SqlCommandBuilder(daPosledniNakup);
                    DataTable posledniNakup = new DataTable();
                    daPosledniNakup.Fill(posledniNakup);
                    // vytisten is set on the fetched header and written back through the command
                    // builder's UPDATE, so the header records that its receipt has been printed.
                    posledniNakup.Rows[0]["vytisten"] = true;
                    daPosledniNakup.Update(posledniNakup);//update potrebujue protoze nastavujeme vytisten na true.
                    if (posledniNakup.Rows.Count != 1) MessageBox.Show("Spatne kriterium");
                    o.Append("Celkem");
                    // The total line is "Celkem" followed by spaces up to 30 characters; "138"
                    // gets 24 − 3 = 21 spaces.
                    for (int i = 0; i < 24 - posledniNakup.Rows[0]["cenaCelkemPoZaokrouhleni"].ToString().Length; i++)
                    {
                        o.Append(" ");
                    }
                    o.Append(posledniNakup.Rows[0]["cenaCelkemPoZaokrouhleni"].ToString());
                    o.Append("\n");
                    // A VAT line is printed only for a rate whose part is nonzero. The test uses
                    // the text form, so it only recognises a value that formats exactly as "0,00".
                    if (posledniNakup.Rows[0]["cenaCelkemCastDPHZ"].ToString() != "0,00")
                    {
                        o.Append("DPH " + konstanty.konstantaDPHZakladniSazba + "" + "\t\t" + posledniNakup.Rows[0]["dphZ"].ToString() + "\n");
                    }

                    if (posledniNakup.Rows[0]["cenaCelkemCastDPHS"].ToString() != "0,00")
                    {
                        o.Append("DPH " + konstanty.konstantaDPHSnizenaSazba + "" + "\t\t" + posledniNakup.Rows[0]["dphS"].ToString() + "\n");
                    }

                    // The zero-rate line always shows 0 as its tax amount.
                    if (posledniNakup.Rows[0]["cenaCelkemCastDPH0"].ToString() != "0,00")
                        o.Append("DPH  0\t\t0\n");
                    
                    // The receipt ends with the header's timestamp and purchase id.
                    o.Append(posledniNakup.Rows[0]["datumCas"].ToString() + "\t");
                    o.Append(posledniNakup.Rows[0]["id"].ToString() + "\n");
                }


                // The whole receipt text goes in as a single paragraph of preformatted lines.
                Paragraph a = new Paragraph();
                a.Inlines.Add(o.ToString());
                platno.Document.Blocks.Clear();
                platno.Document.Blocks.Add(a);


                // From here on the steps match TiskniStitky: a separate copy through XAML, the
                // page size from the print ticket or a fixed fallback, padding no smaller than the
                // printer's margins, then the XPS write.
                TextRange range = new TextRange(platno.Document.ContentStart, platno.Document.ContentEnd);
                MemoryStream stream = new MemoryStream();
                range.Save(stream, DataFormats.Xaml);
                stream.Position = 0;
                // Create a FlowDocument to hold the XAML package and move the XAML into the FlowDocument.
                FlowDocument doc = new FlowDocument();
                TextRange range2 = new TextRange(doc.ContentStart, doc.ContentEnd);
                range2.Load(stream, DataFormats.Xaml);
                // Print the FlowDocument
                XpsDocumentWriter xdw = PrintQueue.CreateXpsDocumentWriter(pqTISKARNA);
                // Get the printer's HW Margins
                PageImageableArea HWMargins = pqTISKARNA.GetPrintCapabilities().PageImageableArea;
                // Get the printer's current state
                PrintTicket UserPrintTicket = pqTISKARNA.UserPrintTicket;
                if ((null != xdw) && (null != HWMargins))
                {

                    DocumentPaginator dp = ((IDocumentPaginatorSource)doc).DocumentPaginator;
                    // Important! Set PageSize after retrieving the DocumentPaginator
                    try
                    {
                        dp.PageSize = new Size(UserPrintTicket.PageMediaSize.Width.Value,
                                              UserPrintTicket.PageMediaSize.Height.Value);
                    }
                    catch
                    {
                        UserPrintTicket.PageMediaSize = new System.Printing.PageMediaSize(753.7, 1222.5196);
                        dp.PageSize = new Size(UserPrintTicket.PageMediaSize.Width.Value,
                                              UserPrintTicket.PageMediaSize.Height.Value);
                    }

                    // nastav levy,vrchni,pravy,spodni okraj
                    Thickness old_thick = doc.PagePadding;
                    // tedy nastavime okraje ale podle max:1.vstupu uzivatele,2.fyzickych okraju tiskarny
                    doc.PagePadding = new Thickness(
                        Math.Max(HWMargins.OriginWidth, old_thick.Left),
                        Math.Max(HWMargins.OriginHeight, old_thick.Top),
                        Math.Max(UserPrintTicket.PageMediaSize.Width.Value - (HWMargins.OriginWidth + HWMargins.ExtentWidth),
                              old_thick.Right),
                        Math.Max(UserPrintTicket.PageMediaSize.Height.Value - (HWMargins.OriginHeight + HWMargins.ExtentHeight),
                              old_thick.Bottom)
                        );

                    doc.ColumnWidth = double.PositiveInfinity;
                    // tisk !!
                    xdw.Write(dp);

                }

            }
            catch (Exception ex)
            {
                // Shows the error with its stack trace and rethrows to the caller.
                MessageBox.Show(ex.Message + ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Overload without a recipient, for the endings that don't record one.
        /// </summary>
        public void KonecNakupu(konstanty.typyUkonceniNakupu typKonceNakupu)
        {
            KonecNakupu(typKonceNakupu, null);
        }
        /// <summary>
        /// Ends the current purchase in one of four ways; with no lines it only shows a message.
        /// For a sale, it opens the drawer and inserts the lines into Polozky. A header row is then
        /// built from the master table's schema. A sale writes that header to CNakupy, and a goods
        /// receipt inserts its own Prijemky header followed by the detail rows. Stocktaking and
        /// out-of-sale endings write detail rows only. NovyNakup then starts the next purchase.
        /// </summary>
        public void KonecNakupu(konstanty.typyUkonceniNakupu typKonceNakupu, String odberatel) {
            switch (typKonceNakupu) {
                case konstanty.typyUkonceniNakupu.prodej:
                    break;
                case konstanty.typyUkonceniNakupu.prijemka:
                    break;
                case konstanty.typyUkonceniNakupu.inventura:
                    break;
                case konstanty.typyUkonceniNakupu.mimoProdej:
                    break;
                default:
                    // Any type not listed above stops here, before anything is written.
                    throw new Exception("Pro tento typ ukonceni nakupu jeste nebyla metoda KonecNakupu upravena.Kontaktujte spravce a ukoncete aplikaci.)");                    
            }

            if (tabulky.Tables["Polozky"].Rows.Count == 0) {
                ZapisNaBilbord("Volba " + typKonceNakupu + " (ukonceni uspesneho nakupu) nyni nema smysl", "V nakupu neni zadna polozka.",
                                TypyZpravy.Info_Dulezite);
            }
            else {

                // An exception after this point skips NovyNakup and the cursor reset, leaving the
                // lines and the wait cursor in place.
                Cursor = Cursors.Wait;
                // One timestamp for the whole purchase, as text in the current culture. The lines
                // and the header share it, and TiskniUctenkuPosledni relies on that to find the
                // last sale.
                string datumCasZacatkuNakupu = DateTime.Now.ToString();
                switch (typKonceNakupu) {
                    case konstanty.typyUkonceniNakupu.prodej:
                        // The drawer opens before saving. A drawer failure only shows a message,
                        // so the save continues.
                        OtevriPokladnu();
                        foreach (DataRow row in tabulky.Tables["Polozky"].Rows) {
                            row["datumCas"] = datumCasZacatkuNakupu;
                            // The local line number is cleared before the insert, so the stored
                            // row does not carry the in-memory numbering from PridejPolozku.
                            row["id_polozka"] = DBNull.Value;
                        }
                        // Inserts every Added row through the builder-generated INSERT; after that
                        // the rows stay in memory until NovyNakup clears them.
                        daPolozky.Update(tabulky.Tables["Polozky"]);
                        break;
                    case konstanty.typyUkonceniNakupu.prijemka:
                        //tisk neresim

                        break;
                    case konstanty.typyUkonceniNakupu.mimoProdej:
                        //tisk neresim

                        break;
                }
                // inicializace promennych
                using (SqlConnection conn = new SqlConnection(connString)) {

                    string dotaz = "SELECT  * from ";
                    //seznam [hlavickovych:  MasterTable] tabulek, do kterych se zapisuje jen 1 zaznam pro celou transakci(nakup)
                    string MasterTable = "";
                    switch (typKonceNakupu) {
                        case konstanty.typyUkonceniNakupu.prodej:
                            MasterTable = "CNakupy"; break;
                        case konstanty.typyUkonceniNakupu.prijemka:
                            MasterTable = "Prijemky"; break;
                        case konstanty.typyUkonceniNakupu.inventura:
                            MasterTable = "Prijemky"; break;
                        case konstanty.typyUkonceniNakupu.mimoProdej:
                            MasterTable = "mimoProdej"; break;
                    }
                    // where 1=0 fetches the master table's columns without any rows, so NewRow
                    // gets the right schema.
                    dotaz = dotaz + MasterTable + @" where 1=0 ";
                    // nastaveni adapteru pro potreny MasterTable ,naplneni noveho zaznamu daty a ulozeni adapterem 
                    SqlDataAdapter da = new SqlDataAdapter(dotaz, conn);
                    SqlCommandBuilder CB = new SqlCommandBuilder(da);
                    DataTable hlavicka = new DataTable();
                    da.Fill(hlavicka);
                    DataRow r = hlavicka.NewRow();
                    switch (typKonceNakupu) {
                        case konstanty.typyUkonceniNakupu.prodej:
                            r["datumCas"] = datumCasZacatkuNakupu;
                            // The purchase id is read from the first line; DejNovyIDNakupu gave
                            // the same value to all lines of this purchase.
                            r["id"] = tabulky.Tables["Polozky"].Rows[0]["idNakup"].ToString();
                            //aktualizace sumy ceny aktualniho nakupu a podnakupu
                            Decimal rozdil = aktualniNakup.CenaNakupuZaokrouhlena - aktualniNakup.CenaNakupu;
                            // With the rounding in SouctyPridejDelta, the rounded and exact totals
                            // differ by at most 0.5; for example, 137.50 rounds to 138, a
                            // difference of 0.50.
                            if(Math.Abs(rozdil)>0.5m) MessageBox.Show("Spatne zaokrouhlovani");
                            r["cenaCelkemPoZaokrouhleni"] = aktualniNakup.CenaNakupuZaokrouhlena;
                            r["prijato"] = aktualniNakup.prijato;
                            r["cenaCelkemCastDPHZ"] = aktualniNakup.cenaNakupuDPHzakladniPrivate;
                            r["cenaCelkemCastDPHS"] = aktualniNakup.cenaNakupuDPHsnizenaPrivate;
                            r["cenaCelkemCastDPH0"] = aktualniNakup.cenaNakupuDPH0Private;
                            // Each VAT amount is that rate's part multiplied by the recapitulation
                            // coefficient from konstanty and rounded to two decimals; a part of 0
                            // gives 0.
                            decimal cenaCelkemCastDPHZ = aktualniNakup.cenaNakupuDPHzakladniPrivate * konstanty.konstantaDPHZakladniSazbaKoeficientReapitulace;
                            cenaCelkemCastDPHZ = Math.Round(cenaCelkemCastDPHZ, 2);
                            decimal cenaCelkemCastDPHS = aktualniNakup.cenaNakupuDPHsnizenaPrivate * konstanty.konstantaDPHSnizenaSazbaKoeficientReapitulace;
                            cenaCelkemCastDPHS = Math.Round(cenaCelkemCastDPHS, 2);
                            r["dphZ"] = cenaCelkemCastDPHZ;
                            r["dphS"] = cenaCelkemCastDPHS;
                            break;
                        case konstanty.typyUkonceniNakupu.prijemka:
                            break;
                        case konstanty.typyUkonceniNakupu.inventura:
                            break;
                        case konstanty.typyUkonceniNakupu.mimoProdej:
                            break;
                    }
                    // The row is added for every type, but only the sale branch below saves this
                    // table through da.
                    hlavicka.Rows.Add(r);
                    // v prodeju je to hlavickova tabulka,ale mimoprodej to prepise
                    switch (typKonceNakupu) {
                        case konstanty.typyUkonceniNakupu.prodej:
                            // Inserts the single CNakupy header through the command builder.
                            da.Update(hlavicka); 
                            break;
                        case konstanty.typyUkonceniNakupu.prijemka:
                            string idCommand = "select @@IDENTITY";
                            // idCommand if not preceded by scriptCommand and executed in a seperate cmd results in wrongly retrived ID.
                            string scriptCommand = "insert into Prijemky (caskonec) values (@cas);" + idCommand;
                            // A separate connection, opened and disposed here, independent of
                            // conn, which the detail save uses.
                            SqlConnection conn2 = new SqlConnection(connString);
                            int idckoMastera;
                            try
                            {
                                SqlCommand new_cmd = new SqlCommand(scriptCommand, conn2);
                                new_cmd.Parameters.Add("@cas", System.Data.SqlDbType.DateTime);
                                new_cmd.Parameters["@cas"].Value = datumCasZacatkuNakupu;
                                conn2.Open();
                                 // ExecuteScalar returns the value of the SELECT, the only result
                                 // set in the batch, and its text is parsed into the master id
                                 // used for the detail rows.
                                 idckoMastera = int.Parse(new_cmd.ExecuteScalar().ToString());
                            }
                            finally
                            {
                                if (conn2 != null)
                                    conn2.Dispose();
                            }

                            // Every detail row of the goods receipt carries this master id as
                            // prijemka_id.
                            SaveDetailTable(typKonceNakupu,conn,idckoMastera);
                            break;
                        case konstanty.typyUkonceniNakupu.inventura:
                            // Stocktaking rows need no master id, so 0 is passed.
                            SaveDetailTable(typKonceNakupu, conn,0);
                            break;
                        case konstanty.typyUkonceniNakupu.mimoProdej:
                            // The recipient chosen in the W_ctiOdberatele state is written on
                            // every detail row.
                            SaveDetailTable(typKonceNakupu, conn, 0,odberatel);
                            break;
                    }


                } //ukončení spojení s DB pomocí tohoto conn

                // Reached only after all saves have succeeded; it clears the lines and totals for
                // the next purchase.
                NovyNakup();
                Cursor = Cursors.Arrow;
            
            }
             

        }


        /// <summary>
        /// metoda bude pouzivana pro prijem zbozi na sklad,tvorbu inventury,poskozene,zkazene a nakup bez prodeje.
        /// </summary>
        private void SaveDetailTable(konstanty.typyUkonceniNakupu typKonce, SqlConnection conn, int idckoMastera) {
            // Overload without a recipient, used for goods receipts and stocktaking.
            SaveDetailTable(typKonce, conn, idckoMastera, null);
        }
        /// <summary>
        /// Writes one detail row per in-memory line into the table for the given ending type. A
        /// sale is rejected, because KonecNakupu saves sales through daPolozky. Columns are copied
        /// by type. Goods receipts get the master id, the purchase price and the count. Stocktaking
        /// rows get a timestamp and the count. Out-of-sale rows also get the prices, the total, a
        /// timestamp and the recipient.
        /// </summary>
        private void SaveDetailTable(konstanty.typyUkonceniNakupu typKonce, SqlConnection conn, int idckoMastera,String odberatel){
            String detailTable = "";
            switch (typKonce) {
                case konstanty.typyUkonceniNakupu.prijemka:
                    detailTable = "Prijemkypolo"; break;
                case konstanty.typyUkonceniNakupu.inventura:
                    detailTable = "INVENTURYF"; break;
                case konstanty.typyUkonceniNakupu.mimoProdej:
                    detailTable = "mimoProdej"; break;
                case konstanty.typyUkonceniNakupu.prodej:
                    throw new Exception("Pro konec nakupu prodej neni tato metoda prizpusobena a nepocita se ze by tuto metodu pouzivala, " +
                     "jelikoz uz kompletne funguje spravne bez poziti teto metody.Cili jedine je moznost ze by byla metoda pro prodej prizpusobena, pak odstranit tuto hlasku.");                    
                default:
                    throw new Exception("chyba nenipro ne urceno");
            }

            // PRIPRAVA TABULKY K ZAPSANI DO DB
            string dotaz2 = "SELECT  * from  " + detailTable + " where 1=0 ";
            // Schema-only fetch, as in KonecNakupu; the adapter opens and closes conn itself.
            SqlDataAdapter daDetail = new SqlDataAdapter(dotaz2, conn);
            SqlCommandBuilder cbDetail = new SqlCommandBuilder(daDetail);
            DataTable detail = new DataTable();
            daDetail.Fill(detail);
            // Taken once, so every row of this save has the same timestamp.
            String datum_cas_aktualniho_nakupu = DateTime.Now.ToString();
            
            foreach (DataRow zaznamO_vybranem_zbozi_prvni in tabulky.Tables["Polozky"].Rows) {
                
                DataRow radek_pro_zapsani_do_db = detail.NewRow(); // -v tepm radek do ktereho se budou ukladat hodnoty ze starsi tabulky
                switch (typKonce)
                {
                    case konstanty.typyUkonceniNakupu.prijemka:
                        radek_pro_zapsani_do_db["prijemka_id"] = idckoMastera;
                        radek_pro_zapsani_do_db["zbozi_id"] = zaznamO_vybranem_zbozi_prvni["idProdukt"];
                        radek_pro_zapsani_do_db["pocet_kusu"] = zaznamO_vybranem_zbozi_prvni["mnostvi"];
                        radek_pro_zapsani_do_db["nakupni_cena"] = zaznamO_vybranem_zbozi_prvni["cenaNakupni"];
                        break;
                    case konstanty.typyUkonceniNakupu.inventura:
                        radek_pro_zapsani_do_db["caskonec"] = datum_cas_aktualniho_nakupu;
                        radek_pro_zapsani_do_db["zbozi_id"] = zaznamO_vybranem_zbozi_prvni["idProdukt"];
                        radek_pro_zapsani_do_db["pocet_kusu"] = zaznamO_vybranem_zbozi_prvni["mnostvi"];
                        break;
                    case konstanty.typyUkonceniNakupu.mimoProdej:
                        radek_pro_zapsani_do_db["zbozi_id"] = zaznamO_vybranem_zbozi_prvni["idProdukt"];
                        radek_pro_zapsani_do_db["pocet_kusu"] = zaznamO_vybranem_zbozi_prvni["mnostvi"];
                        radek_pro_zapsani_do_db["nakupni_cena_ks"] = zaznamO_vybranem_zbozi_prvni["cenaNakupni"];
                        radek_pro_zapsani_do_db["prodejni_cena"] = zaznamO_vybranem_zbozi_prvni["cenaProdejni"];
                        radek_pro_zapsani_do_db["cena_celkem"] = zaznamO_vybranem_zbozi_prvni["cenaCelkem"];
                        radek_pro_zapsani_do_db["datumCas"] = datum_cas_aktualniho_nakupu;
                        radek_pro_zapsani_do_db["odberatel"] = odberatel;
                        break;
                    default: throw new Exception("chyba neni pro ne urceno");
                        
                }

               
                // Update inside the loop sends only rows still in the Added state, so each call
                // inserts just the row added in this pass. A failure partway through leaves the
                // earlier rows already in the database.
                detail.Rows.Add(radek_pro_zapsani_do_db);
                daDetail.Update(detail);
            
            }
        
        
        }
        #region metody pro mimoradne a neprehledne funkce + konec nakupu pomocne

        /// <summary>
        /// Scanning from the end, removes the first line whose id_polozka text equals id_polozky.
        /// It subtracts that line's total from the totals under the VAT group stored in its dph
        /// column. Because these rows are new, Delete removes them from the table outright. An id
        /// that matches no line changes nothing.
        /// </summary>
        public void SmazPolozku(string id_polozky) {
            for (int i = tabulky.Tables["Polozky"].Rows.Count - 1;i >= 0;i--)
                   {
                       if (tabulky.Tables["Polozky"].Rows[i]["id_polozka"].ToString() == id_polozky)
                       {
                           // Enum.Parse reads back the name that PridejPolozku wrote, for example
                           // "DPHsnizene10".
                           TypDPH dph = (TypDPH)Enum.Parse(typeof(TypDPH),tabulky.Tables["Polozky"].Rows[i]["dph"].ToString());
                           // The negative delta reverses exactly what PridejPolozku added; a 37.5
                           // line subtracts 37.5.
                           SouctyPridejDelta(-Decimal.Parse(tabulky.Tables["Polozky"].Rows[i]["cenaCelkem"].ToString()),dph);
                           tabulky.Tables["Polozky"].Rows[i].Delete();
                           break;
                       }
                   }
        }


        #endregion
        #endregion

        #region metody

        /// <summary>
        /// Shows the message and then throws it, so the caller never continues past this call.
        /// </summary>
        public void CHYBY_zpracuj(string zprava) {
            MessageBox.Show(zprava);
            throw new Exception(zprava);
        }

        // automat pro zpracovani vstupu
        private void ZpracovaniVstupuOdObsluhy(object sender, KeyEventArgs e) {
            // Key handler for the whole window. Global keys come first: Escape clears the
            // purchase, R toggles advanced mode, F4 restarts the window, F5 resets the state and
            // buffer, and Back removes one buffered character. Any other key goes to the state
            // machine on aktualniAplikace.stavPOS. Digits chosen there are appended to
            // NacteneInstrukce at the end, and Key.T closes the accumulating states by parsing
            // that buffer. Paths that return early skip the append and the state label update.
            String hlaskaNemuzeNastat = "Nemuze nastat, kontaktujte spravce.";
            Window novaPokladna;
            decimal prijataCastka, vratit, cena, cenaZaKus, mnozstvi;
            int cisloPolozky;
            String vybraneIdProduktu;
            String skutecnaHodnotaKlavesy = "";
            // Set by the global keys so that the state switch is skipped. Back sets it only when
            // there is a character to remove, so Back on an empty buffer falls through to the
            // state switch; in Start it then shows the wrong-key message.
            bool klavesaZpracovana = false;

            // tlacitka ktera vymazavaji obrazovku
            switch (e.Key) {

                case Key.Escape: // smaze cely nakup
                    // Clears the lines and totals without saving; the key state stays as it is.
                    NovyNakup();
                    klavesaZpracovana = true;
                    break;

                case Key.R: // prepina pokrocily/neplokrocily uzivatel
                    // Advanced mode makes an unknown EAN open the new-product form in
                    // PridejPolozku; the red background marks it.
                    rezimPokrocilyUzivatel = !rezimPokrocilyUzivatel;
                    if (rezimPokrocilyUzivatel == true) { this.CeleOkno.Background = Brushes.Red; }
                    else { CeleOkno.Background = new SolidColorBrush(Color.FromArgb(55, 0, 23, 247)); }
                    klavesaZpracovana = true;
                    break;

                case Key.F4:
                    // A fresh window reloads the data and restarts the purchase counter at 1; the
                    // current unsaved lines are dropped along with this window.
                    novaPokladna = new PokladnaCZ();
                    novaPokladna.Show();
                    this.Close();
                    klavesaZpracovana = true;
                    break;

                case Key.F5:
                    // Resets only the key state and the buffer; the purchase lines stay.
                    aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
                    aktualniAplikace.NacteneInstrukce = "";
                    klavesaZpracovana = true;
                    break;

                case Key.Back:
                    if (aktualniAplikace.NacteneInstrukce.Length > 0) {
                        aktualniAplikace.NacteneInstrukce = aktualniAplikace.NacteneInstrukce.Remove(aktualniAplikace.NacteneInstrukce.Length - 1, 1);
                        klavesaZpracovana = true;
                    }
                    break;
            }

            // Entry keys: LeftShift starts an EAN (A1), a digit starts a price (A5), D starts a
            // price for internal code "2", N the amount received (A4), X a line to delete (A7), H
            // the search (A9) and V the out-of-sale recipient. C starts a product id (A8), but
            // only from W1. A scanned or chosen product leaves the handler in W1, where S enters a
            // new quantity.
            if (!klavesaZpracovana) switch (aktualniAplikace.stavPOS) {

                case Aplikace.StavyPOS.Start: // nenahrano zadna instrukce
                    switch (e.Key) {

                        // nahrani neceho k zapsani do fronty
                        case Key.LeftShift: aktualniAplikace.stavPOS = Aplikace.StavyPOS.A1_PolozkaIctiEAN; break;

                        // prename na metody
                        case ka_K_konec: code_pro_KA_K_konecNakupu(); break;
                        // N waits for the amount received; T then completes the sale and shows the
                        // change.
                        case ka_P_konecAPrijato: aktualniAplikace.stavPOS = Aplikace.StavyPOS.A4_akumulujCastkuPrijeti; break;
                        case ka_P_prijemZbozi: code_pro_KA_P_prijemZbozi(); break;
                        case ka_F_inventuraFyzicka: code_pro_KA_F_inventuraFyzicka(); break;
                        case ka_V_mimoProdej: aktualniAplikace.stavPOS = Aplikace.StavyPOS.W_ctiOdberatele; break;

                        // prehledne nastaveni DPH, defaultni cinnost
                        case ka_D_cenaDPH19: aktualniAplikace.DPHZakladni = false; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;

                        // A digit in Start switches to price entry and, through
                        // skutecnaHodnotaKlavesy appended at the end, also becomes the first digit
                        // of the price. Typing 4, 5, T adds a line of 45 under internal code "1".
                        // DPHZakladni true routes to internal code "1"; false, set by D, routes to
                        // "2".
                        case Key.D0: skutecnaHodnotaKlavesy = "0"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D1: skutecnaHodnotaKlavesy = "1"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D2: skutecnaHodnotaKlavesy = "2"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D3: skutecnaHodnotaKlavesy = "3"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D4: skutecnaHodnotaKlavesy = "4"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D5: skutecnaHodnotaKlavesy = "5"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D6: skutecnaHodnotaKlavesy = "6"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D7: skutecnaHodnotaKlavesy = "7"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D8: skutecnaHodnotaKlavesy = "8"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D9: skutecnaHodnotaKlavesy = "9"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;

                        case ka_H_hledej:
                            // The search box receives keyboard focus, and Handled stops the H
                            // press from being routed any further.
                            txtHledani.Visibility = Visibility.Visible;
                            Keyboard.Focus(txtHledani);
                            aktualniAplikace.stavPOS = Aplikace.StavyPOS.A9_akumulujRetezecProHledani;
                            e.Handled = true;
                            break;

                        // smazes prave psanou polozku
                        case ka_M_smazat: aktualniAplikace.stavPOS = Aplikace.StavyPOS.A7_akumulujPolozkaID; break;

                        // tisk posledni uctenky
                        case ka_T_tisk: TiskniUctenkuPosledni(); break;

                        // tisk stitku
                        case ka_S_tiskniStitky: TiskniStitky(); break;

                        // otevri pokladnu
                        case ka_O_otevriPokladnu: OtevriPokladnu(); break;

                        // Opens PridavaniZboziPoprve and closes this window, dropping any unsaved
                        // lines.
                        case Key.E:
                            PridavaniZboziPoprve pridavaniZbozi = new PridavaniZboziPoprve();
                            pridavaniZbozi.Show();
                            this.Close();
                            break;
                        case Key.F2:
                            // Opens OvereniHesla alongside this window, which stays open.
                            OvereniHesla  form = new OvereniHesla();
                            form.Show();
                            break;
                        default:
                            // An unknown key in Start only shows the message; the state does not
                            // change.
                            ZapisNaBilbord(uiZI_SpatnaVolba, uiZI_SpatnaVolbaStiskliJste + e.Key.ToString() + uiZI_SpatnaVolbaNemaSmysl, TypyZpravy.KritickaPOZOR);
                            break;
                    }

                    break;

                // Scanner digits accumulate until Space. Other keys show a message but keep both
                // the state and the buffer.
                case Aplikace.StavyPOS.A1_PolozkaIctiEAN:
                    switch (e.Key) {
                        case Key.D0: skutecnaHodnotaKlavesy = "0"; break;
                        case Key.D1: skutecnaHodnotaKlavesy = "1"; break;
                        case Key.D2: skutecnaHodnotaKlavesy = "2"; break;
                        case Key.D3: skutecnaHodnotaKlavesy = "3"; break;
                        case Key.D4: skutecnaHodnotaKlavesy = "4"; break;
                        case Key.D5: skutecnaHodnotaKlavesy = "5"; break;
                        case Key.D6: skutecnaHodnotaKlavesy = "6"; break;
                        case Key.D7: skutecnaHodnotaKlavesy = "7"; break;
                        case Key.D8: skutecnaHodnotaKlavesy = "8"; break;
                        case Key.D9: skutecnaHodnotaKlavesy = "9"; break;
                        case Key.Space:
                            // Space takes the buffer as the EAN, clears it and adds one piece; the
                            // resulting W1 state then lets S replace that quantity.
                            aktualniAplikace.stavPOS = Aplikace.StavyPOS.W1_cekejMnozstviNeboKOnec; aktualniAplikace.nactenyEAN
                             = aktualniAplikace.NacteneInstrukce; aktualniAplikace.NacteneInstrukce = "";
                            this.PridejPolozku(aktualniAplikace.nactenyEAN, null, 1);
                            break;

                        default: ZapisNaBilbord("Nesmysla volba", "Stiskli jste klavesu:" + e.Key.ToString() + " Ta nyni nema zadny vyznam.", TypyZpravy.KritickaPOZOR); break;
                    }
                    break;

                case Aplikace.StavyPOS.W1_cekejMnozstviNeboKOnec:
                    switch (e.Key) {

                        // LeftShift starts the next scan directly and discards any buffered text.
                        case Key.LeftShift: aktualniAplikace.NacteneInstrukce = ""; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A1_PolozkaIctiEAN; break;
                        // S enters a new quantity for the line just added (A3).
                        case Key.S: aktualniAplikace.stavPOS = Aplikace.StavyPOS.A3_akumulujMnozstvi; break;

                        case Key.D0: skutecnaHodnotaKlavesy = "0"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D1: skutecnaHodnotaKlavesy = "1"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D2: skutecnaHodnotaKlavesy = "2"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D3: skutecnaHodnotaKlavesy = "3"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D4: skutecnaHodnotaKlavesy = "4"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D5: skutecnaHodnotaKlavesy = "5"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D6: skutecnaHodnotaKlavesy = "6"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D7: skutecnaHodnotaKlavesy = "7"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D8: skutecnaHodnotaKlavesy = "8"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D9: skutecnaHodnotaKlavesy = "9"; aktualniAplikace.DPHZakladni = true; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;
                        case Key.D: aktualniAplikace.DPHZakladni = false; aktualniAplikace.stavPOS = Aplikace.StavyPOS.A5_akumujCenu; break;

                        // C starts entry of a product id, used after several catalog rows matched
                        // one key.
                        case ka_C_addPodleIDcka: aktualniAplikace.stavPOS = Aplikace.StavyPOS.A8_akumulujZbziID; break;

                        case ka_H_hledej:
                            txtHledani.Visibility = Visibility.Visible;
                            Keyboard.Focus(txtHledani);
                            aktualniAplikace.stavPOS = Aplikace.StavyPOS.A9_akumulujRetezecProHledani;
                            e.Handled = true;
                            break;

                        case ka_M_smazat: aktualniAplikace.stavPOS = Aplikace.StavyPOS.A7_akumulujPolozkaID; break;
                        case ka_T_tisk: TiskniUctenkuPosledni(); break;

                        case ka_K_konec: code_pro_KA_K_konecNakupu(); break;
                        case ka_P_konecAPrijato: aktualniAplikace.stavPOS = Aplikace.StavyPOS.A4_akumulujCastkuPrijeti; break;
                        case ka_P_prijemZbozi: code_pro_KA_P_prijemZbozi(); break;
                        case ka_F_inventuraFyzicka: code_pro_KA_F_inventuraFyzicka(); break;
                        case ka_V_mimoProdej: aktualniAplikace.stavPOS = Aplikace.StavyPOS.W_ctiOdberatele; break;

                        default: ZapisNaBilbord("Nesmysla volba", "Stiskli jste klavesu:" + e.Key.ToString() + " Ta nyni nema zadny vyznam.", TypyZpravy.KritickaPOZOR); break;


                    }
                    break;

                case Aplikace.StavyPOS.A3_akumulujMnozstvi:
                    switch (e.Key) {
                        case Key.D0: skutecnaHodnotaKlavesy = "0"; break;
                        case Key.D1: skutecnaHodnotaKlavesy = "1"; break;
                        case Key.D2: skutecnaHodnotaKlavesy = "2"; break;
                        case Key.D3: skutecnaHodnotaKlavesy = "3"; break;
                        case Key.D4: skutecnaHodnotaKlavesy = "4"; break;
                        case Key.D5: skutecnaHodnotaKlavesy = "5"; break;
                        case Key.D6: skutecnaHodnotaKlavesy = "6"; break;
                        case Key.D7: skutecnaHodnotaKlavesy = "7"; break;
                        case Key.D8: skutecnaHodnotaKlavesy = "8"; break;
                        case Key.D9: skutecnaHodnotaKlavesy = "9"; break;
                        // Both the period and the comma key append a comma; the parse then uses
                        // the current culture.
                        case Key.OemPeriod: skutecnaHodnotaKlavesy = ","; break;
                        case Key.OemComma: skutecnaHodnotaKlavesy = ","; break;
                        case Key.T: // takze jsme stiskli ukoncovac ... 
                            double noveMnozstvi;
                            if (!double.TryParse(aktualniAplikace.NacteneInstrukce, out noveMnozstvi)) {
                                ZapisNaBilbord("Spatne mnozstvi", "Mnozstvi neni cislo, opakujte volbu od zacatku.", TypyZpravy.KritickaPOZOR);
                                aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
                                return;
                            }
                            // Removes the quantity-1 line added when the product was scanned or
                            // chosen, relying on posledniIDpolozky being that line's number.
                            SmazPolozku(aktualniNakup.posledniIDpolozky.ToString());

                            if (aktualniAplikace.nactenyEAN == null) { PridejPolozku(null, null, noveMnozstvi, 0, aktualniAplikace.nactenyIDproduktu); }
                            else { PridejPolozku(aktualniAplikace.nactenyEAN, null, noveMnozstvi); }
                            aktualniAplikace.NacteneInstrukce = "";
                            aktualniAplikace.nactenyEAN = "";
                            aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start; break;
                        default: ZapisNaBilbord("Nesmysla volba", "Stiskli jste klavesu:" + e.Key.ToString() + " Ta nyni nema zadny vyznam.", TypyZpravy.KritickaPOZOR); break;
                    }
                    break;

                // Amount received. On T the buffer is parsed. An amount at least equal to the
                // rounded total is stored as prijato, the change is shown and the sale is saved; a
                // total of 138 with 200 received shows 62 to return. A smaller amount only shows a
                // message and goes back to Start.
                case Aplikace.StavyPOS.A4_akumulujCastkuPrijeti:
                    switch (e.Key) {
                        case Key.D0: skutecnaHodnotaKlavesy = "0"; break;
                        case Key.D1: skutecnaHodnotaKlavesy = "1"; break;
                        case Key.D2: skutecnaHodnotaKlavesy = "2"; break;
                        case Key.D3: skutecnaHodnotaKlavesy = "3"; break;
                        case Key.D4: skutecnaHodnotaKlavesy = "4"; break;
                        case Key.D5: skutecnaHodnotaKlavesy = "5"; break;
                        case Key.D6: skutecnaHodnotaKlavesy = "6"; break;
                        case Key.D7: skutecnaHodnotaKlavesy = "7"; break;
                        case Key.D8: skutecnaHodnotaKlavesy = "8"; break;
                        case Key.D9: skutecnaHodnotaKlavesy = "9"; break;
                        case Key.OemPeriod: skutecnaHodnotaKlavesy = ","; break;
                        case Key.OemComma: skutecnaHodnotaKlavesy = ","; break;
                        case Key.T:
                            try {
                                prijataCastka = Decimal.Parse(aktualniAplikace.NacteneInstrukce);
                            }
                            catch {
                                ZapisNaBilbord("Chybne vyplnena prijata castka", "Vyplnena castka neni cislo, zadejte znovutzn. nejprve stisknente tlacitko p,pak napiste castku prijatou a nakonec tlacitko v", TypyZpravy.KritickaPOZOR);
                                // A parse failure returns while the state is still A4, so the
                                // amount can be corrected with Back and T pressed again.
                                return;
                            }
                            aktualniAplikace.NacteneInstrukce = "";
                            if (prijataCastka >= aktualniNakup.CenaNakupuZaokrouhlena) {
                                aktualniNakup.prijato = prijataCastka; vratit = prijataCastka - aktualniNakup.CenaNakupuZaokrouhlena;
                                ZapisNaBilbord(this.uiZI_Vratte + vratit.ToString(), this.uiZI_Prijato + prijataCastka.ToString(), TypyZpravy.Info_Dulezite);
                                // KonecNakupu runs after prijato is set, so the header row records
                                // the amount received.
                                KonecNakupu(konstanty.typyUkonceniNakupu.prodej); aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
                            }
                            else {
                                ZapisNaBilbord(this.uiZI_PrijataCastkaNotOK, this.uiZI_PrijataCastkaNotOKdetail, TypyZpravy.KritickaPOZOR);
                                aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
                            }
                            break;
                        // Any other key cancels the amount entry and returns to Start.
                        default: aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start; ZapisNaBilbord(this.uiZI_SpatnaVolba, this.uiZI_SpatnaVolbaStiskliJste + e.Key.ToString() + this.uiZI_SpatnaVolbaNemaSmysl, TypyZpravy.KritickaPOZOR); break;
                    }
                    break;

                // Price entry. T adds one piece at the typed price. S stores the typed price per
                // piece and moves to quantity entry (A6). Any other key is ignored and the state
                // is kept.
                case Aplikace.StavyPOS.A5_akumujCenu:
                    switch (e.Key) {
                        case Key.D0: skutecnaHodnotaKlavesy = "0"; break;
                        case Key.D1: skutecnaHodnotaKlavesy = "1"; break;
                        case Key.D2: skutecnaHodnotaKlavesy = "2"; break;
                        case Key.D3: skutecnaHodnotaKlavesy = "3"; break;
                        case Key.D4: skutecnaHodnotaKlavesy = "4"; break;
                        case Key.D5: skutecnaHodnotaKlavesy = "5"; break;
                        case Key.D6: skutecnaHodnotaKlavesy = "6"; break;
                        case Key.D7: skutecnaHodnotaKlavesy = "7"; break;
                        case Key.D8: skutecnaHodnotaKlavesy = "8"; break;
                        case Key.D9: skutecnaHodnotaKlavesy = "9"; break;
                        case Key.OemPeriod: skutecnaHodnotaKlavesy = ","; break;
                        case Key.OemComma: skutecnaHodnotaKlavesy = ","; break;
                        case Key.T:
                            try {
                                cena = Decimal.Parse(aktualniAplikace.NacteneInstrukce);
                            }
                            catch {
                                ZapisNaBilbord("Spatna cena", "Cena neni cislo, opakujte volbu od zacatku.", TypyZpravy.KritickaPOZOR);
                                aktualniAplikace.NacteneInstrukce = "";
                                aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
                                return;
                            }
                            // DPHZakladni selects the generic product: true (entry started with a
                            // digit) gives internal code "1", false (entry started with D) gives
                            // internal code "2".
                            if (aktualniAplikace.DPHZakladni) PridejPolozkuObecnyDPHSnizena(1, cena);
                            else PridejPolozkuObecnyDPHZakladni(1, cena);
                            aktualniAplikace.NacteneInstrukce = "";
                            aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
                            break;
                        case Key.S:
                            try {
                                cenaZaKus = Decimal.Parse(aktualniAplikace.NacteneInstrukce);
                            }
                            catch {
                                ZapisNaBilbord("Spatna cena", "Cena neni cislo, opakujte volbu od zacatku.", TypyZpravy.KritickaPOZOR);
                                aktualniAplikace.NacteneInstrukce = "";
                                aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
                                return;
                            }
                            // Kept for A6, which multiplies it by the quantity: 1, 2, S, 3, T
                            // produces a line of 36.
                            aktualniAplikace.nactenaCena = cenaZaKus;
                            aktualniAplikace.NacteneInstrukce = "";
                            aktualniAplikace.stavPOS = Aplikace.StavyPOS.A6_akumulujMnozstvi;

                            break;
                        default: break;
                    }
                    break;

                // Quantity for the price stored by A5; once the line is added, the stored price is
                // reset to 0.
                case Aplikace.StavyPOS.A6_akumulujMnozstvi:
                    switch (e.Key) {
                        case Key.D0: skutecnaHodnotaKlavesy = "0"; break;
                        case Key.D1: skutecnaHodnotaKlavesy = "1"; break;
                        case Key.D2: skutecnaHodnotaKlavesy = "2"; break;
                        case Key.D3: skutecnaHodnotaKlavesy = "3"; break;
                        case Key.D4: skutecnaHodnotaKlavesy = "4"; break;
                        case Key.D5: skutecnaHodnotaKlavesy = "5"; break;
                        case Key.D6: skutecnaHodnotaKlavesy = "6"; break;
                        case Key.D7: skutecnaHodnotaKlavesy = "7"; break;
                        case Key.D8: skutecnaHodnotaKlavesy = "8"; break;
                        case Key.D9: skutecnaHodnotaKlavesy = "9"; break;
                        case Key.OemPeriod: skutecnaHodnotaKlavesy = ","; break;
                        case Key.OemComma: skutecnaHodnotaKlavesy = ","; break;
                        case Key.T:
                            try {
                                mnozstvi = Decimal.Parse(aktualniAplikace.NacteneInstrukce);
                            }
                            catch {
                                ZapisNaBilbord("Spatne mnozstvi", "Mnozstvi neni cislo, opakujte volbu od zacatku.", TypyZpravy.KritickaPOZOR);
                                aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
                                return;
                            }
                            if (aktualniAplikace.DPHZakladni) PridejPolozkuObecnyDPHSnizena((double)mnozstvi, aktualniAplikace.nactenaCena);
                            else PridejPolozkuObecnyDPHZakladni((double)mnozstvi, aktualniAplikace.nactenaCena);
                            aktualniAplikace.NacteneInstrukce = "";
                            aktualniAplikace.nactenaCena = 0;
                            aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
                            break;
                        default: ZapisNaBilbord(this.uiZI_SpatnaVolba, this.uiZI_SpatnaVolbaStiskliJste + e.Key.ToString() + this.uiZI_SpatnaVolbaNemaSmysl, TypyZpravy.KritickaPOZOR); break;
                    }
                    break;

                case Aplikace.StavyPOS.A7_akumulujPolozkaID:
                    switch (e.Key) {
                        case Key.D0: skutecnaHodnotaKlavesy = "0"; break;
                        case Key.D1: skutecnaHodnotaKlavesy = "1"; break;
                        case Key.D2: skutecnaHodnotaKlavesy = "2"; break;
                        case Key.D3: skutecnaHodnotaKlavesy = "3"; break;
                        case Key.D4: skutecnaHodnotaKlavesy = "4"; break;
                        case Key.D5: skutecnaHodnotaKlavesy = "5"; break;
                        case Key.D6: skutecnaHodnotaKlavesy = "6"; break;
                        case Key.D7: skutecnaHodnotaKlavesy = "7"; break;
                        case Key.D8: skutecnaHodnotaKlavesy = "8"; break;
                        case Key.D9: skutecnaHodnotaKlavesy = "9"; break;
                        case Key.T:
                            try {
                                cisloPolozky = Int32.Parse(aktualniAplikace.NacteneInstrukce);
                            }
                            catch {
                                ZapisNaBilbord("Spatne cislo polozky", "Cislo polozky neni cislo, opakujte volbu od zacatku.", TypyZpravy.KritickaPOZOR);
                                aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
                                return;
                            }
                            SmazPolozku(cisloPolozky.ToString());
                            aktualniAplikace.NacteneInstrukce = "";
                            aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
                            break;
                        default: aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start; ZapisNaBilbord(this.uiZI_SpatnaVolba, this.uiZI_SpatnaVolbaStiskliJste + e.Key.ToString() + this.uiZI_SpatnaVolbaNemaSmysl, TypyZpravy.KritickaPOZOR); break;
                    }
                    break;

                // Product id entry after C. The parse only checks that the buffer is a number, and
                // the buffer text itself becomes nactenyIDproduktu. The duplicate list is hidden,
                // one piece is added, and W1 then allows S to change its quantity.
                case Aplikace.StavyPOS.A8_akumulujZbziID:
                    switch (e.Key) {
                        case Key.D0: skutecnaHodnotaKlavesy = "0"; break;
                        case Key.D1: skutecnaHodnotaKlavesy = "1"; break;
                        case Key.D2: skutecnaHodnotaKlavesy = "2"; break;
                        case Key.D3: skutecnaHodnotaKlavesy = "3"; break;
                        case Key.D4: skutecnaHodnotaKlavesy = "4"; break;
                        case Key.D5: skutecnaHodnotaKlavesy = "5"; break;
                        case Key.D6: skutecnaHodnotaKlavesy = "6"; break;
                        case Key.D7: skutecnaHodnotaKlavesy = "7"; break;
                        case Key.D8: skutecnaHodnotaKlavesy = "8"; break;
                        case Key.D9: skutecnaHodnotaKlavesy = "9"; break;
                        case Key.T:
                            try {
                                cisloPolozky = Int32.Parse(aktualniAplikace.NacteneInstrukce);
                            }
                            catch {
                                ZapisNaBilbord("Spatne cislo polozky", "Cislo polozky neni cislo, opakujte volbu od zacatku.", TypyZpravy.KritickaPOZOR);
                                aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
                                return;
                            }
                            aktualniAplikace.stavPOS = Aplikace.StavyPOS.W1_cekejMnozstviNeboKOnec;
                            aktualniAplikace.nactenyEAN = null;
                            aktualniAplikace.nactenyIDproduktu = aktualniAplikace.NacteneInstrukce;
                            aktualniAplikace.NacteneInstrukce = "";
                            this.seznamDuplicit.Visibility = Visibility.Hidden;
                            CenaTOTAL.Visibility = Visibility.Visible;
                            
                            this.PridejPolozkuDleIDproduktu(aktualniAplikace.nactenyIDproduktu);
                            break;
                        default: aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start; ZapisNaBilbord(this.uiZI_SpatnaVolba, this.uiZI_SpatnaVolbaStiskliJste + e.Key.ToString() + this.uiZI_SpatnaVolbaNemaSmysl, TypyZpravy.KritickaPOZOR); break;
                    }
                    break;

                // Search mode: only F7 acts here, adding one piece of the item selected in
                // txtHledani; other keys leave the state unchanged.
                case Aplikace.StavyPOS.A9_akumulujRetezecProHledani:
                    switch (e.Key) {
                        // zobraz okno pro vyhledani retezce a pridej vybranou polozku
                        case Key.F7:
                            // With nothing selected, F7 does nothing and the search stays open.
                            if (this.txtHledani.SelectedItem == null) break;
                            vybraneIdProduktu = ((DataRowView)this.txtHledani.SelectedItem).Row["id_produkt"].ToString(); // priprav si id_produktu vybrane polozky
                            this.PridejPolozku(null, null, 1, 0, vybraneIdProduktu);
                            txtHledani.Visibility = Visibility.Hidden;
                            aktualniAplikace.NacteneInstrukce = "";
                            aktualniAplikace.nactenyEAN = null;
                            aktualniAplikace.nactenyIDproduktu = vybraneIdProduktu;
                            // Focus is cleared from the search box so that the following keys
                            // drive the state machine again.
                            aktualniAplikace.stavPOS = Aplikace.StavyPOS.W1_cekejMnozstviNeboKOnec; Keyboard.Focus(null);
                            break;
                    }
                    break;

                // Waits for T and then returns to Start; every other key is ignored.
                case Aplikace.StavyPOS.W2_cekejNaKonec:
                    switch (e.Key) {
                        case Key.T: aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start; break;
                        default: break;
                    }
                    break;

                // After V, a single letter picks the fixed recipient label that is saved with the
                // out-of-sale lines, and the purchase ends that way. U and any unlisted key end
                // nothing. The state returns to Start in every case.
                case Aplikace.StavyPOS.W_ctiOdberatele:
                    switch (e.Key) {
                        case Key.E: this.code_pro_KA_V_mimoProdej("Zame1"); break;
                        case Key.F: this.code_pro_KA_V_mimoProdej("Zame2"); break;
                        case Key.J: this.code_pro_KA_V_mimoProdej("Pavel"); break;
                        case Key.M: this.code_pro_KA_V_mimoProdej("mama"); break;
                        case Key.S: this.code_pro_KA_V_mimoProdej("Lenka"); break;
                        case Key.T: this.code_pro_KA_V_mimoProdej("tata"); break;
                        case Key.U:
                            break;
                        case Key.V: this.code_pro_KA_V_mimoProdej("vadne"); break;
                        default: break;
                    }
                    aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
                    break;

                // pokud dojdu az sem tak nastala chyba v aplikaci
                default:
                    // CHYBY_zpracuj throws, so the break below is never reached.
                    CHYBY_zpracuj(hlaskaNemuzeNastat + " Nastal default case ve switchy pro stav POS. Kontaktujte spravce.");
                    break;
            }

            // Appends the digit or comma chosen above; keys that chose nothing append an empty
            // string.
            aktualniAplikace.NacteneInstrukce += skutecnaHodnotaKlavesy;
            // Shows the state name, for example "A5_akumujCenu", after every key that did not
            // return early.
            txtStavAplikace.Text = aktualniAplikace.stavPOS.ToString();

        }


        private void PridejPolozkuDleIDproduktu(String idProduktu) {
            this.PridejPolozku(null, null, 1, 0, idProduktu);
        }

        /// <summary>
        /// Ends the sale as paid exactly: the amount received is set to the rounded total, so no
        /// change is due.
        /// </summary>
        private void code_pro_KA_K_konecNakupu() {
            aktualniNakup.prijato = aktualniNakup.CenaNakupuZaokrouhlena;
            KonecNakupu(konstanty.typyUkonceniNakupu.prodej);
            aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
        }

        /// <summary>
        /// Saves the lines as a goods receipt and returns the key state to Start.
        /// </summary>
        private void code_pro_KA_P_prijemZbozi() {
            KonecNakupu(konstanty.typyUkonceniNakupu.prijemka);
            aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
        }

        private void code_pro_KA_F_inventuraFyzicka() {
            KonecNakupu(konstanty.typyUkonceniNakupu.inventura);
            aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;

        }

        /// <summary>
        /// Saves the lines as out-of-sale for the given recipient and returns the key state to
        /// Start.
        /// </summary>
        private void code_pro_KA_V_mimoProdej(String odberatel) {
            KonecNakupu(konstanty.typyUkonceniNakupu.mimoProdej, odberatel);
            aktualniAplikace.stavPOS = Aplikace.StavyPOS.Start;
        }

        /// <summary>
        /// Writes a headline and a detail text to the billboard. The message type sets both
        /// backgrounds and the headline size (30 for positive, 40 otherwise); the detail size is
        /// always 20.
        /// </summary>
        private void ZapisNaBilbord(string vec, string text, TypyZpravy typZpravy) {
            txtBilbordDetail.FontSize = 20;
            switch (typZpravy) {
                case TypyZpravy.Pozitivni:
                    txtBilbordHlavni.Background = Brushes.Green;
                    txtBilbordDetail.Background = Brushes.Green;
                    txtBilbordHlavni.FontSize = 30;
                    break;
                case TypyZpravy.KritickaPOZOR:
                    txtBilbordHlavni.Background = Brushes.Red;
                    txtBilbordDetail.Background = Brushes.Red;
                    txtBilbordHlavni.FontSize = 40;
                    break;
                case TypyZpravy.Info_Dulezite:
                    txtBilbordHlavni.Background = Brushes.Orange;
                    txtBilbordDetail.Background = Brushes.Orange;
                    txtBilbordHlavni.FontSize = 40;
                    break;
            }
            txtBilbordHlavni.Text = vec;
            txtBilbordDetail.Text = text;
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e) {
            // The button's Tag must hold the line's id_polozka, which is matched as text in
            // SmazPolozku.
            String idcko = ((Button)sender).Tag.ToString();
            SmazPolozku(idcko);

        }

        /// <summary>
        /// Metoda aktualizuje informace o totoal sume ceny polozek.V parametru se predava o czoa se mezi soucet vzrostl.
        /// S navazujici metodou volajici fci tato metoda kladne i zaporne zmeny castky pricitani i odecitani a DPH z toho vyvodi
        /// modifikuje promennou;cenaDPH...
        /// </summary>
        /// <param name="delta">Delta castky</param>
        /// <param name="druhDPH">je to DPH zakladni, snizene nebo 0</param>
        public void SouctyPridejDelta(decimal delta,TypDPH druhDPH) {
            // The exact total is kept unrounded, and the displayed total is derived from it again
            // on every change, rounded to whole units with halves away from zero: 137.50 gives 138
            // and 137.49 gives 137. Deriving it each time keeps rounding from piling up over many
            // additions and deletions.
            this.aktualniNakup.CenaNakupu += delta;
            this.aktualniNakup.CenaNakupuZaokrouhlena = Math.Round(this.aktualniNakup.CenaNakupu,0,MidpointRounding.AwayFromZero);
            // The delta also goes to the part for the matching VAT group; KonecNakupu saves those
            // parts and computes the tax from them.
            switch (druhDPH) {
                case TypDPH.DPH0:
                    this.aktualniNakup.cenaNakupuDPH0Private += delta;
                    break;
                case TypDPH.DPHsnizene10:
                    this.aktualniNakup.cenaNakupuDPHsnizenaPrivate += delta;
                    break;
                case TypDPH.DPHzakladni20:
                    this.aktualniNakup.cenaNakupuDPHzakladniPrivate += delta;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs a SELECT on its own short-lived connection and appends the result to the given
        /// table. Fill opens and closes the connection, and the using block disposes it. Rows
        /// already in the table are kept.
        /// </summary>
        public void SQLSelect(String dotaz, ref DataTable tabulka) //with output table
        {
            using (SqlConnection conn = new SqlConnection(connString)){
                SqlDataAdapter da = new SqlDataAdapter(dotaz, conn);
                da.Fill(tabulka);                
            } //ukončení spojení
 
        }


        public void NastavCenik(int IDcko) {
            // The filter compares id_produkt with IDcko as a number, without quotes.
            DataRow[] target_vhodnychkandidatu = tabulky.Tables["Cenik"].Select("id_produkt=" + IDcko);
            ICollectionView defaultView = CollectionViewSource.GetDefaultView(tabulky.Tables["Cenik"]);

        }


        #endregion

    }
}
