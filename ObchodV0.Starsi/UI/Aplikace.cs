/*
 * Holds the point-of-sale state: the current step in the enumerated state sequence, the values
 * last read for an item and the amount received. It also exposes one instructions string as a WPF
 * dependency property, so bound controls see its changes.
 */
using System.Windows;
namespace ObchodV0.UI
{
   public class Aplikace : DependencyObject
    {
      public  enum StavyPOS
        {
            Start,
            A1_PolozkaIctiEAN,
            W1_cekejMnozstviNeboKOnec,
            A3_akumulujMnozstvi,
            K_konecNakupu,
            Kp_konecNakupuSPrijato,
            A4_akumulujCastkuPrijeti,
            A5_akumujCenu,
            A6_akumulujMnozstvi,
            A7_akumulujPolozkaID,
            A8_akumulujZbziID,
            A9_akumulujRetezecProHledani,
            W2_cekejNaKonec
        }

     public decimal prijato;
        public string nactenyEAN;
        public string nactenyIDproduktu;
        public decimal nactenaCena;
        public bool DPHZakladni;
        public StavyPOS stavPOS;

        public Aplikace()
        {
            stavPOS = StavyPOS.Start;
        } 

        /// <summary>
        /// Returns to Start and zeroes prijato only; the last EAN, product ID, price and
        /// DPHZakladni flag keep their values until overwritten.
        /// </summary>
        public void Inicializace()
        {
            stavPOS = StavyPOS.Start;
            prijato = 0;
        }

            public static DependencyProperty NacteneInstrukceProperty = DependencyProperty.Register("NacteneInstrukce", typeof(string), typeof(Aplikace));
        public string NacteneInstrukce
        {
            get { return (string)GetValue(NacteneInstrukceProperty); }
            set { SetValue(NacteneInstrukceProperty, value); }
        }
     }
}
