/*
 * Shows daily and overall sums of cenaCelkemPoZaokrouhleni from CNakupy for a date range, starting
 * with the last 14 days up to today. The constructor builds the default range and calls
 * VypisTrzby, and Prepocitej reruns it with the text box values. VypisTrzby runs two queries, each
 * on its own connection: per-day sums bound to lvPolozky, then the range total written into
 * celkemTrzba. If either load fails, a message is shown and the window closes.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Data.SqlClient;

namespace ObchodV0.UI
{
    /// <summary>
    /// Interaction logic for AnalyzaTrzby.xaml
    /// </summary>
    public partial class AnalyzaTrzby : Window
    {
        String connString = "Data Source=localhost\\DBTroja;Initial Catalog=ov00;Integrated Security=True";

        public AnalyzaTrzby()
        {
            InitializeComponent();

            // Strings are month/day/year without zero padding, e.g. the 6th of March gives "3/6/"
            // plus the year; the server converts them when comparing.
            String datumOD = (DateTime.Now.AddDays(- 14).Month) + "/" + (DateTime.Now.AddDays(- 14).Day) + "/" + (DateTime.Now.AddDays(- 14).Year);
            String datumDO = (DateTime.Now.Month) + "/" + (DateTime.Now.Day) + "/" + (DateTime.Now.Year);

            VypisTrzby(datumOD, datumDO);
        }

        public void VypisTrzby(String od, String do_datum)
        {
            String queryString;

            DataTable datatable = new DataTable();

            using (SqlConnection con = new SqlConnection(connString))
            {

                // The first DateDiff test keeps rows dated on or after @od, and the second keeps
                // rows on or before @doDatum. Both ends are inclusive, and only day boundaries
                // count, so the time of day does not matter.
                queryString = "select sum(cenaCelkemPoZaokrouhleni) as 'CenaCELKEMzaden',Year(datumCas) as'Rok', Month(datumCas)as'Mesic', Day(datumCas)as'Den'" +
                        "from CNakupy "+
                        "where DateDiff(dd, datumCas, @od) <= 0 " +
                        "and DateDiff(dd, datumCas, @doDatum) >= 0 " +
                        "group by Year(datumCas), Month(datumCas), Day(datumCas)"+
                        "order by Year(datumCas), Month(datumCas), Day(datumCas)";


                SqlDataAdapter adaptor = new SqlDataAdapter(queryString, con);
                // Both bounds are sent as strings, so the text box values in Prepocitej take the
                // same path.
                adaptor.SelectCommand.Parameters.AddWithValue("@od", od);
                adaptor.SelectCommand.Parameters.AddWithValue("@doDatum", do_datum);

                try
                {
                    adaptor.Fill(datatable);
                }
                catch (Exception eb)
                {
                    MessageBox.Show("Nepodarilo se nacist data.\nMozne priciny:\n neni pripojena databaze ov00\n jine\n\nKontaktujte spravce. Aplikace se sama ukonci.\n\n\nDetail:\n" + eb.Message);
                    // Close is deferred so it runs after the current call, such as the
                    // constructor, returns; the return also skips the total query.
                    Dispatcher.BeginInvoke(new Action(Close));
                    return;
                }
            }

            // The grid's XAML bindings read the day rows from this table.
            lvPolozky.DataContext = datatable;

            DataTable datatable1 = new DataTable();


            using (SqlConnection con = new SqlConnection(connString))
            {

                queryString = "select sum(cenaCelkemPoZaokrouhleni) as 'CenaCELKEM' from CNakupy " +
                            "where DateDiff(dd, datumCas, @od) <= 0 " +
                            "and DateDiff(dd, datumCas, @doDatum) >= 0 ";


                SqlDataAdapter adaptor1 = new SqlDataAdapter(queryString, con);
                adaptor1.SelectCommand.Parameters.AddWithValue("@od", od);
                adaptor1.SelectCommand.Parameters.AddWithValue("@doDatum", do_datum);

                try
                {
                    adaptor1.Fill(datatable1);
                }
                catch (Exception eb)
                {
                    MessageBox.Show("Nepodarilo se nacist data.\nMozne priciny:\n neni pripojena databaze ov00\n jine\n\nKontaktujte spravce. Aplikace se sama ukonci.\n\n\nDetail:\n" + eb.Message);
                    Dispatcher.BeginInvoke(new Action(Close));
                    return;
                }
            }
            // SUM without GROUP BY always returns one row, and its value is NULL when no purchases
            // match, so Rows[0] exists and gets 0 in place of NULL.
            if (datatable1.Rows[0]["cenaCELKEM"] == DBNull.Value)
            {
                datatable1.Rows[0]["cenaCELKEM"] = 0;
            }

            String cenaString = datatable1.Rows[0]["cenaCELKEM"].ToString();

            // Parsing and the "C" format below both use the current culture.
            decimal cenaDec = decimal.Parse(cenaString);


            celkemTrzba.Content = "Tržba\t" + cenaDec.ToString("C");
        }

        private void Prepocitej(object sender, RoutedEventArgs e)
        {

            // Unchecked text goes straight into the query, so an unreadable date ends in the
            // failure message and the window closing.
            VypisTrzby(txtOD.Text, txtDO.Text);
        }

    }
}
