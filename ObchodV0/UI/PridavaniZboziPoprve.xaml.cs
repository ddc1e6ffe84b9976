/*
 * Searches the Cenik table by EAN13 code or print text, shows the matching rows for editing and
 * writes the edits back. Each search handler puts SQL text in dotaz and its parameters in
 * parametryDotazu, then calls Najdi. Najdi builds a fresh connection and adapter, fills tabZbozi
 * and binds it to oblastZbozi. Uloz saves through that same adapter, so it acts only on the last
 * search. The second constructor runs one search at once for rows marked for printing and checks
 * their count against a given number of printed labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ObchodV0.Knihovna;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Threading;

namespace ObchodV0.UI
{
    /// <summary>
    /// Interaction logic for PridavaniZboziPoprve.xaml
    /// </summary>
    public partial class PridavaniZboziPoprve : Window
    {
        public enum stavyPOSAddArticle
        {
            Start = 0,
            A1_PolozkaIctiEAN = 1,
        }

        /// <summary>
        /// True only around the search in the counting constructor, so Najdi compares the hit count
        /// with pocetVytistenychStitku only there.
        /// </summary>
        bool kontrolujPocetVytistenych = false;
        string connString;
        SqlDataAdapter daZbozi;
        SqlConnection conZbozi;
        DataTable tabZbozi;
        stavyPOSAddArticle aktStav;
        string zasobnik;
        string dotaz;
        /// <summary>
        /// Named parameters for dotaz. Each search replaces the whole dictionary, so keys from an
        /// earlier search never carry into the next one.
        /// </summary>
        Dictionary<string, object> parametryDotazu = new Dictionary<string, object>();
        int pocetVytistenychStitku;
        #region INICIALIZACE
        public PridavaniZboziPoprve()
        {
            InitializeComponent();
            connString = KonfiguraceAplikace.connectionStringToDatabase;
            NastavVychoziStav();
            klic1.Focus();
        }
        /// <summary>
        /// Vypln pro skryte atributy.
        /// </summary>
        private void NastavVychoziStav()
        {
            aktStav = stavyPOSAddArticle.Start;
            zasobnik = "";
        }
        public PridavaniZboziPoprve(int pocetVytistenych)
        {
            InitializeComponent();
            connString = KonfiguraceAplikace.connectionStringToDatabase;
            NastavVychoziStav();
            pocetVytistenychStitku = pocetVytistenych;
            // SQL Server converts the string 'True' to bit 1, so this selects the rows flagged for
            // printing.
            dotaz = "SELECT  * from Cenik where        tiskni='True'";
            parametryDotazu = new Dictionary<string, object>();
            kontrolujPocetVytistenych = true;
            // The flag is switched on just for this call and off right after, so later searches
            // skip the label count check.
            this.Najdi(false);
            kontrolujPocetVytistenych = false;
        }
        #endregion
        #region OVLADANI-KLAVESNICI/TLACITKA
        private void ROZPRACOVANEnefunkcniZpracovaniVstupuOdObsluhy(object sender, System.Windows.Input.KeyEventArgs e)
        {
            throw new Exception("Kontaktujte spravce.(DETAIL:Vadna metoda, nelze volat)");
        }
        /// <summary>
        /// Metoda obsluhujici veskere klavesy pri obsluze noveho zbozi
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OvladaniKlavesnici(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                // F7 runs the EAN substring search, F9 saves and F3 runs the text search; F8 and
                // all other keys do nothing.
                case Key.F7: bNajdiT.Focus(); this.NajdiE(null, null); break;
                case Key.F9: bUloz.Focus(); this.Uloz(null, null); break;
                case Key.F3: bNajdiE.Focus(); this.NajdiT(null, null); break;
                case Key.F8: break;

                default: break;
            }
        }
        private void NajdiE(object sender, RoutedEventArgs e)
        {
            dotaz = "SELECT  * from Cenik where        Upper(EAN13) like Upper(@klic1)";
            parametryDotazu = new Dictionary<string, object>();
            // Wildcards on both sides make this a case-insensitive substring match; for example,
            // 859 matches 8594001234567.
            parametryDotazu["@klic1"] = "%" + klic1.Text + "%";
            // Passing true lets an empty result open the add-product dialog for the typed code.
            Najdi(true);

        }
        private void NajdiEPresne(object sender, RoutedEventArgs e)
        {
            dotaz = "SELECT  * from Cenik where        EAN13=@klic1";
            parametryDotazu = new Dictionary<string, object>();
            // Exact match with no wildcards, and false, so a miss opens no add dialog.
            parametryDotazu["@klic1"] = klic1.Text;
            Najdi(false);

        }

        private void SetNetisknout(object sender, RoutedEventArgs e)
        {
            bool existujeNetisknout = false;
            if (tabZbozi == null) return;
            foreach (DataRow radek in tabZbozi.Rows)
            {
                // Flags change only in tabZbozi; the database sees them after Uloz. A DBNull in
                // tiskni would make this cast throw.
                if ((bool)radek["tiskni"] == true)
                {
                    radek["tiskni"] = false;
                }
                else existujeNetisknout = true;
            }
            //Test zda lze ulozit
            if (existujeNetisknout)
                MessageBox.Show("V seznamu jsou polozky, ktere nemaji nastaveno tisk,Doporucujeme neukladat zmeny. Kontaktujte spravce.");

        }


        private void NajdiT(object sender, RoutedEventArgs e)
        {
            // All three keys must occur somewhere in tiskText, in any order. An empty box becomes
            // %%, which matches any non-null text, so one filled box searches by that word alone.
            dotaz = "SELECT  * from Cenik where        Upper(tiskText) like Upper(@klic1) AND   Upper(tiskText) like Upper(@klic2) AND   Upper(tiskText) like Upper(@klic3)";
            parametryDotazu = new Dictionary<string, object>();
            parametryDotazu["@klic1"] = "%" + klic1.Text + "%";
            parametryDotazu["@klic2"] = "%" + klic2.Text + "%";
            parametryDotazu["@klic3"] = "%" + klic3.Text + "%";
            Najdi(false);
        }



        #endregion
        #region OBSLUHA
        public void Najdi(bool hledaniDleEANpodvyraz)
        {
            vysledekInfo.Background = Brushes.LightGray;
            vysledekInfo.FontSize = 12;
            vysledekInfo.Text = "Najdi  zbozi a prirad kod.";
            conZbozi = new SqlConnection(connString);
            daZbozi = new SqlDataAdapter(dotaz, conZbozi);
            foreach (KeyValuePair<string, object> parametr in parametryDotazu)
                daZbozi.SelectCommand.Parameters.AddWithValue(parametr.Key, parametr.Value);
            // The builder is never used by name, but creating it generates the insert, update and
            // delete commands that daZbozi.Update in Uloz relies on. This needs a primary key
            // among the selected columns.
            SqlCommandBuilder builder = new SqlCommandBuilder(daZbozi);
            // Populate a new data table and bind it to the goods area.
            tabZbozi = new DataTable();
            // Fill opens and closes the connection itself, which is why it is never opened here.
            daZbozi.Fill(tabZbozi);
            oblastZbozi.DataContext = tabZbozi;
            if (tabZbozi.Rows.Count == 0)
            {
                vysledekInfo.FontSize = 40;
                vysledekInfo.Background = Brushes.Tomato;
                vysledekInfo.Text = ":-( Nenasel jsem zadny zaznam, zmente hledany vyraz";
                if (hledaniDleEANpodvyraz)
                {
                    addNewProduct ads = new addNewProduct(klic1.Text);
                    ads.ShowDialog();
                    // After the dialog closes, the same query runs again with false. A newly added
                    // item then shows up, and the dialog cannot reopen in a loop.
                    Najdi(false);
                }
                klic1.Focus();

            }
            else
            {
                vysledekInfo.FontSize = 30;
                vysledekInfo.Background = Brushes.LightBlue;

                if (kontrolujPocetVytistenych)
                {
                    // Example: 5 labels printed but 4 flagged rows found gives the warning text.
                    if (pocetVytistenychStitku != tabZbozi.Rows.Count)
                        vysledekInfo.Text = "POZOR! Vytisklo se " + pocetVytistenychStitku + " ale nyni jsem nasel " + tabZbozi.Rows.Count + " zaznamu, ktere meli byt vytisteny, kontaktujte spravce.";
                    else vysledekInfo.Text = "HURÁ!!! :-) Nasel jsem celkem " + tabZbozi.Rows.Count + " zaznamu.";

                }
                else vysledekInfo.Text = "HURÁ!!! :-) Nasel jsem celkem " + tabZbozi.Rows.Count + " zaznamu.";
                lvZbozi.Focus();
            }
        }




        public void Uloz(object sender, RoutedEventArgs e)
        {
            if (daZbozi == null) return;
            // Writes the added, changed and deleted rows of tabZbozi back to Cenik.
            daZbozi.Update(tabZbozi);
            // Clear removes rows without marking them deleted, so a second save writes nothing and
            // the database rows stay.
            tabZbozi.Rows.Clear();
            vysledekInfo.FontSize = 30;
            vysledekInfo.Background = Brushes.LightGreen;
            vysledekInfo.Text = "HURÁ!!! :-) Uloženo, vyhledej další.";
            klic1.Text = "";
            klic1.Focus();
        }

        #endregion
    }
}
