/*
 * Column names shared by the SQL query aliases and the code that reads those columns back by name.
 */
namespace TabulkaAnalyza
{
    class slovnik
    {

        public class sloupec
        {
            public static string DenVTydnu = "DenVTydnu";
            public static string Rok = "Rok";
            public static string Mesic = "Mesic";
            public static string Den = "Den";
        }

    }
}
