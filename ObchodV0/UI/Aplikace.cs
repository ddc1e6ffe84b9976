/*
 * Holds the state of the point-of-sale input flow: the current state from StavyPOS, the values
 * read so far (EAN, product ID, price, VAT flag, amount received) and a bindable instruction text.
 * Both the constructor and Inicializace set the state to Start.
 */
using System.Windows;
namespace ObchodV0.UI
{
   public class Aplikace: DependencyObject

    {
        // nastaveni stavu POS
            public enum StavyPOS
        {
            Start,
         A1_PolozkaIctiEAN, // komunikace ZXING -> A1, ne obracene
            W1_cekejMnozstviNeboKOnec, 
            A3_akumulujMnozstvi, 
            K_konecNakupu, // zadny nakup a je stisknute prijato nebo vratka -> nevyvijej
            Kp_konecNakupuSPrijato,
            A4_akumulujCastkuPrijeti, A5_akumujCenu, A6_akumulujMnozstvi, A7_akumulujPolozkaID, A8_akumulujZbziID, A9_akumulujRetezecProHledani, W2_cekejNaKonec,
            W_ctiOdberatele
        };

        public decimal prijato;
        public string nactenyEAN;
     
        public string nactenyIDproduktu;
        public decimal nactenaCena;

        //priznak druhu DPH polozky
        public bool DPHZakladni;

        /// <summary>
        /// The registered name must match the wrapper property's name so that bindings reach the
        /// same value.
        /// </summary>
        public static DependencyProperty NacteneInstrukceProperty = DependencyProperty.Register("NacteneInstrukce", typeof(string), typeof(Aplikace));
       // sledovani v aplikace levem stavu Aplikace
        public string NacteneInstrukce
        {
            get { return (string)GetValue(NacteneInstrukceProperty); }
            set { SetValue(NacteneInstrukceProperty, value); }
        }


        public StavyPOS stavPOS;

        public Aplikace()
        {
            stavPOS = StavyPOS.Start;
        }
        /// <summary>
        /// Only the state and the amount received are reset. The scanned EAN, product ID, price and
        /// VAT flag keep their previous values.
        /// </summary>
        public void Inicializace()
        {
            stavPOS = StavyPOS.Start;
            prijato = 0;
        }
    }

}
