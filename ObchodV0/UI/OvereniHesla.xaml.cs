/*
 * Password prompt that opens the sales analysis window and closes itself when the typed password
 * equals a stored constant.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObchodV0.UI
{
    public partial class OvereniHesla : Window
    {
        public OvereniHesla()
        {
            InitializeComponent();
        }
        private void Over(object sender, RoutedEventArgs e)
        {
            // On a mismatch the prompt stays open for another try.
            if (this.txtHeslo.Password == konstanty.hesloKAnalyzeTrzeb)
            {
                Window AnalyzaTrzby = new AnalyzaTrzby();
                AnalyzaTrzby.Show();
                this.Close();
            }
            else MessageBox.Show("Spatne heslo.");
        }


    }
}
