/*
 * Starts the WPF program on an STA thread and opens the UI/PokladnaCZ.xaml window first.
 */
using System;
using System.Windows;

namespace ObchodV0
{
    public partial class App : Application
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        public void InitializeComponent()
        {
            this.StartupUri = new System.Uri("UI/PokladnaCZ.xaml", UriKind.Relative);
        }
   
        [System.STAThread()]
        [System.Diagnostics.DebuggerNonUserCode()]
        public static void Main()
        {
            ObchodV0.App app = new ObchodV0.App();
            // StartupUri must be set here, before Run opens that window.
            app.InitializeComponent();
            app.Run();
        }
    }
}
