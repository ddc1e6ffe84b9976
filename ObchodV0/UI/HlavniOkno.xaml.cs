/*
 * Main window whose code only loads the layout defined in its XAML.
 */
using System.Windows;

namespace ObchodV0.UI
{

    public partial class HlavniOkno : Window
    {
        public HlavniOkno()
        {
            InitializeComponent();
        }
    }
}
