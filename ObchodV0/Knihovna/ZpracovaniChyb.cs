using System;

using System.Windows;
namespace ObchodV0.Knihovna
{
    static class ZpracovaniChyb
    {
        // obsluha chyb - aut.seznam

        public static void ChybaFatalni(string text)
        {
            string cislovka = "Doslo k kriticke chybe, je nutne kontaktovat spravce aplikace:";
            MessageBox.Show(cislovka+text);
            throw new Exception(cislovka + text);

        }
    }
}
