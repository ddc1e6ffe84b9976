/*
 * Checks the entered password against konstanty.hesloKAnalyzeTrzeb; on a match it opens
 * AnalyzaTrzby and closes itself, otherwise it reports a wrong password and stays open.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObchodV0.UI
{
    /// <summary>
    /// Interaction logic for OvereniHesla.xaml
    /// </summary>
    public partial class OvereniHesla : Window
    {
        public OvereniHesla()
        {
            InitializeComponent();
        }

        private void Over(object sender, RoutedEventArgs e)
        {
                if (txtHeslo.Password == konstanty.hesloKAnalyzeTrzeb)
                {
                    Window okno = new AnalyzaTrzby();
                    okno.Show();
                    Close();
                }
                else
                {
                    MessageBox.Show("Spatne heslo.");
                }

            }
        }
    }
