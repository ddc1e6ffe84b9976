/*
 * Code-behind for a window that only loads its XAML-defined layout.
 */
using System.Windows;

namespace ObchodV0.UI
{
    public partial class VolbaZboziZSeznamu : Window
    {
        public VolbaZboziZSeznamu()
        {
            InitializeComponent();
        }

    }
}
