/*
 * Computes the mean, minimum, maximum and mean absolute deviation of one DataTable column, parsing
 * each cell's text with Double.Parse under the current culture. The mean and the deviation are
 * kept in static fields, so calls must go Prumer, then PrumernaOdchylka, then
 * PrumernaOdchylkaVProcentech, with each reading what the previous one stored.
 */
using System;
using System.Linq;
using System.Data;

namespace TabulkaAnalyza
{
    class Statistika
    {


        /// <summary>
        /// Shared between calls and 0 until Prumer runs.
        /// </summary>
        static double prumer;
        static double prumernaOdchylka;

        public static double Prumer(ref DataTable tabulka, string nadSloupcem)
        {
            double soucet = 0.0;

            for (int i = 0; i < tabulka.Rows.Count; i++)
            {
                // A DBNull cell becomes an empty string, and Double.Parse throws FormatException
                // on it.
                soucet += Double.Parse(tabulka.Rows[i][nadSloupcem].ToString());


            }

            // With zero rows this is 0.0/0, which gives NaN rather than an exception.
            prumer = (soucet / tabulka.Rows.Count);


            return prumer;
        }

        public static double Minimum(ref System.Data.DataTable tabulka, string nadSloupcem)
        {

            // Seeded from the first row, so an empty table throws before the loop starts; the loop
            // re-reads row 0 with no effect on the result.
            double minimum = Double.Parse(tabulka.Rows[0][nadSloupcem].ToString());

            for (int i = 0; i < tabulka.Rows.Count; i++)
            {
                if (Double.Parse(tabulka.Rows[i][nadSloupcem].ToString()) < minimum)
                    minimum = Double.Parse(tabulka.Rows[i][nadSloupcem].ToString());
            }


            return minimum;
        }

        public static double Maximum(ref System.Data.DataTable tabulka, string nadSloupcem)
        {

            double maximum = Double.Parse(tabulka.Rows[0][nadSloupcem].ToString());

            for (int i = 0; i < tabulka.Rows.Count; i++)
            {
                if (Double.Parse(tabulka.Rows[i][nadSloupcem].ToString()) > maximum)
                    maximum = Double.Parse(tabulka.Rows[i][nadSloupcem].ToString());
            }


            return maximum;
        }

        /// <summary>
        /// Prumerna Odchylka
        /// </summary>
        /// <param name="tabulka"></param>
        /// <param name="sloupec"></param>
        /// <returns></returns>
        public static double PrumernaOdchylka(ref System.Data.DataTable tabulka, string sloupec)
        {
            double soucetVsechOdchyleni = 0;

            for (int i = 0; i < tabulka.Rows.Count; i++)
            {
               // Example: for values 10, 20 and 30 the mean is 20, the absolute deviations are 10,
               // 0 and 10, and the result is 20/3 ≈ 6.67.
               double odchylka = Double.Parse(tabulka.Rows[i][sloupec].ToString()) - prumer;
                soucetVsechOdchyleni += Math.Abs(odchylka);
            }

            prumernaOdchylka = soucetVsechOdchyleni / tabulka.Rows.Count;


            return prumernaOdchylka;
        }


        /// <summary>
        /// Prumerna Odchylka V Procentech
        /// </summary>
        /// <returns></returns>
        public static double PrumernaOdchylkaVProcentech()
        {

            // Continuing the example, 6.67/20*100 ≈ 33.3. A stored mean of 0 gives infinity or
            // NaN.
            return (prumernaOdchylka / prumer) * 100;
        }
    }
}
