/************************************************
 * 2009/05/08
 * 
 * 
 * Třída slouží k nastavení konfiguraí
 * 
 * 
 * 
 ***********************************************/

namespace TabulkaAnalyza
{
    /// <summary>
    /// Both nested classes and their fields are private, so only code inside Konfigurace can reach
    /// them; connections elsewhere get their strings from SQLUtil.
    /// </summary>
    class Konfigurace
    {
        #region PRO ČTENÍ KONFIGURACE
        
        class Databaze
        {

            string connectionString;

        }

        class Tabulka
        {
            string nazevTabulky;
        }
        #endregion
    }

}
