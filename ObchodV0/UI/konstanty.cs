/*
 * Shared constants: ways a purchase can end, VAT rates in percent and matching coefficients, plus
 * a password read from the application configuration.
 */
namespace ObchodV0.UI
{
    public static class konstanty
    {

        public enum typyUkonceniNakupu { prodej, prijemka, mimoProdej, inventura };


        public static int konstantaDPHSnizenaSazba = 10; // v %
        public static int konstantaDPHZakladniSazba = 20; // v %

        /// <summary>
        /// 0.0909 equals 10/110 and 0.1667 equals 20/120, matching the rates above; for example,
        /// 110 × 0.0909 ≈ 10.
        /// </summary>
        public static decimal konstantaDPHSnizenaSazbaKoeficientReapitulace = 0.0909m;
        public static decimal konstantaDPHZakladniSazbaKoeficientReapitulace = 0.1667m;

        /// <summary>
        /// This is read once when the class is first used, and it is null if the key is missing
        /// from appSettings.
        /// </summary>
        public static string hesloKAnalyzeTrzeb = System.Configuration.ConfigurationManager.AppSettings["hesloKAnalyzeTrzeb"];

    }
}
