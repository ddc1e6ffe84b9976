/*
 * Shows a fatal error message in a message box, then throws an exception with the same combined
 * text.
 */
using System;

using System.Windows;
namespace ObchodV0.Knihovna
{
    static class ZpracovaniChyb
    {
        // obsluha chyb - aut.seznam

        public static void ChybaFatalni(string text)
        {
            string uvodZpravy = "Doslo k kriticke chybe, je nutne kontaktovat spravce aplikace:";
            MessageBox.Show(uvodZpravy+text);
            // The box is modal, so the exception is thrown only after the user dismisses it.
            throw new Exception(uvodZpravy + text);

        }
    }
}
