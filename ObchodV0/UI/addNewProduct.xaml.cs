using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data.SqlClient;
using System.Data;

namespace ObchodV0.UI
{
    /// <summary>
    /// Interaction logic for addNewProduct.xaml
    /// </summary>
    public partial class addNewProduct : Window
    {
        string ean;
        string connString = "";
        bool ulozeno;
        /// <summary>
        /// ean comes from the failed search text and is inserted as given; only name, VAT, price
        /// and pieces are typed here.
        /// </summary>
        public addNewProduct(string EAN)
        {
            InitializeComponent();
            ean = EAN;
            KonfiguraceAplikace.inicializujKonfiguraci();
            connString = KonfiguraceAplikace.connectionStringToDatabase;
            txtNazev.Focus();
        }
        public addNewProduct()
        {
            InitializeComponent();
            ean = "1234567890123";
            KonfiguraceAplikace.inicializujKonfiguraci();
            connString = KonfiguraceAplikace.connectionStringToDatabase;
            txtNazev.Focus();
        }
        private void uloz(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            lbstav.Content = "Ukládám...";
            lbstav.Background = Brushes.BlueViolet;
            // Columns not listed here get their database defaults.
            const string insertJmenoZbozi =
                "insert into Cenik (tiskText,EAN13,dph,cenaProdejni,kusuVBaleni) values (@nazev,@ean,@dph,@cenaP,@kusu);";
            using (SqlConnection conn = new SqlConnection(connString))
            using (SqlCommand cmd = new SqlCommand(insertJmenoZbozi, conn))
            {
                // Text values go into typed parameters and are converted when the command runs, so
                // non-numeric input fails inside the try and is shown in lbstav.
                cmd.Parameters.Add("@nazev", SqlDbType.VarChar);
                cmd.Parameters["@nazev"].Value = this.txtNazev.Text;
                cmd.Parameters.Add("@ean", SqlDbType.Decimal);
                cmd.Parameters["@ean"].Value = ean;
                cmd.Parameters.Add("@dph", SqlDbType.Int);
                cmd.Parameters["@dph"].Value = this.txtDPH.Text;
                cmd.Parameters.Add("@cenaP", SqlDbType.Decimal);
                // An empty price or pieces box is stored as NULL.
                if (this.txtCenaP.Text == "") cmd.Parameters["@cenaP"].Value = DBNull.Value; else cmd.Parameters["@cenaP"].Value = this.txtCenaP.Text;
                cmd.Parameters.Add("@kusu", SqlDbType.Decimal);
                if (this.txtKusu.Text == "") cmd.Parameters["@kusu"].Value = DBNull.Value; else cmd.Parameters["@kusu"].Value = this.txtKusu.Text;
                try
                {
                    conn.Open();
                    cmd.ExecuteScalar();
                    // ulozeno decides whether ulozZavri closes the window.
                    ulozeno = true;
                    this.Cursor = null;
                    lbstav.Content = "Zboží bylo přidáno.";
                    lbstav.Background = Brushes.LightGreen;
                }
                catch (Exception exx)
                {
                    ulozeno = false;
                    this.Cursor = null;
                    lbstav.Content = "Zboží SE NEPODAŘILO přidat. Detail:\n" + exx.Message;
                    lbstav.Background = Brushes.Red;
                }

            }

        }

        private void ZpracovaniVstupuOdObsluhy(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                // F9 saves and closes, while F1 saves and keeps the window open.
                case Key.F9: this.ulozZavri(null, null); break;
                case Key.F1: this.uloz(null, null); break;

            }
        }

        private void ulozZavri(object sender, RoutedEventArgs e)
        {
            this.uloz(null, null);
            // On failure the window stays open with the error shown, so the entry can be
            // corrected.
            if (ulozeno) this.Close();
        }

    }
}
