/*
 * Holds catalog names as static strings in the nested Instance class for passing to
 * PraceSDatabazi. The sales job uses vychoziDB, and the price-list export uses
 * PrahaPosledniMereniQ.
 */
namespace TabulkaAnalyza
{
    class SeznamKataloguDB
    {
        public class Instance
        {
            // ov00kopieZ0905131810 - inventura v ostrave
            public static string OstravaPoInventureQ = "ov00kopieZ0905131810";
            // ov00kopirZ0908181800 = posledni mereni 19.8.2009
            public static string PrahaPosledniMereniQ = "ov00kopirZ0908181800";
            public static string PrahaPosledniMereni20100325Q = "o100325k";

            public static string vychoziDB = "ov00";
        }
    }
}
