/*
 * Holds the running totals of one purchase. The full and rounded prices are dependency properties
 * so the XAML can bind to them. The per-VAT-rate subtotals, the amount received and the last item
 * ID are plain fields. NovyNakupInicializace zeroes all of these, including both bound prices,
 * when a new purchase starts.
 */
using System.Windows;

namespace ObchodV0.UI
{
    // propagace do UI nakupu - xaml
    public class Nakup : DependencyObject
    {
        public int posledniIDpolozky;
        public static DependencyProperty CenaNakupuProperty = DependencyProperty.Register("CenaNakupu", typeof(decimal), typeof(Nakup));

        public decimal CenaNakupu
        {
            get { return (decimal)GetValue(CenaNakupuProperty); }
            set { SetValue(CenaNakupuProperty, value); }
        }

        public static DependencyProperty CenaNakupuZaokrouhlenaProperty = DependencyProperty.Register("CenaNakupuZaokrouhlena", typeof(decimal), typeof(Nakup));

        public decimal CenaNakupuZaokrouhlena
        {
            get { return (decimal)GetValue(CenaNakupuZaokrouhlenaProperty); }
            set { SetValue(CenaNakupuZaokrouhlenaProperty, value); }
        }

        /// <summary>
        /// The three subtotals keep the purchase split by reduced, standard and zero VAT rate.
        /// </summary>
        public decimal cenaNakupuDPHsnizenaPrivate;
        public decimal cenaNakupuDPHzakladniPrivate;
        public decimal cenaNakupuDPH0Private;

        public decimal prijato;


        public Nakup()
        {
          
            cenaNakupuDPHsnizenaPrivate = 0;
            cenaNakupuDPHzakladniPrivate = 0;
            cenaNakupuDPH0Private = 0;

            prijato = 0;

            posledniIDpolozky = 0;
        }

        public void NovyNakupInicializace()
        {
            cenaNakupuDPHsnizenaPrivate = 0;
            cenaNakupuDPHzakladniPrivate = 0;
            cenaNakupuDPH0Private = 0;

            // Setting both bound properties pushes zero to any UI bound to them.
            this.CenaNakupu = this.CenaNakupuZaokrouhlena = 0;

            prijato = 0;

            posledniIDpolozky = 0;
        }

    }
}
