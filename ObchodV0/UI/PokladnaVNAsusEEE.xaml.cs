using System.Windows;
using System.Windows.Controls;

namespace ObchodV0.UI
{
    /// <summary>
    /// Interaction logic for PokladnaVNAsusEEE.xaml
    /// </summary>
    public  partial class PokladnaVNAsusEEE : Window
    {
        public  PokladnaVNAsusEEE()
        {
            // Named XAML controls exist only after this call.
            InitializeComponent();
        }
    }
}
