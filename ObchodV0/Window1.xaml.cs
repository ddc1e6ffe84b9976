/*
 * Code-behind for a window whose constructor only loads its XAML layout.
 */
using System.Windows;

namespace ObchodV0
{
    public partial class Window1 : Window
    {
        public Window1()
        {
            InitializeComponent();
        }
    }
}
