/*
 * Shared constants: purchase end types with fixed numeric values, the two DPH rates, their recap
 * coefficients and a password read from application settings.
 */
namespace ObchodV0.UI
{
    public static class konstanty
    {
        public enum typyUkonceniNakupu
        {
            prodej = 0,
            prijemka = 1,
            vlastni_spotreba = 2,
            odpisy = 3,
            inventura = 4
        }
        public static int konstantaDPHSnizenaSazba = 10;
        public static int konstantaDPHZakladniSazba = 20;

        /// <summary>
        /// 0.0909 equals 10/110 and 0.1667 equals 20/120, each rounded to four places.
        /// </summary>
        public static decimal konstantaDPHSnizenaSazbaKoeficientReapitulace = 0.0909M;
        public static decimal konstantaDPHZakladniSazbaKoeficientReapitulace = 0.1667M;

        /// <summary>
        /// Read once when the class is first used; null if the hesloKAnalyzeTrzeb key is absent.
        /// </summary>
        public static string hesloKAnalyzeTrzeb = System.Configuration.ConfigurationManager.AppSettings["hesloKAnalyzeTrzeb"];

    }
}
