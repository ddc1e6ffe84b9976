/*
 * Shows daily sales totals for a date range and the grand total for that range in a window. The
 * constructor and the two shortcut handlers build month/day/year strings; the manual handler takes
 * the text box contents. Each path calls VypisTrzby, which runs two queries against CNakupy: one
 * grouped by day, which feeds the list, and one summed total, which feeds the label. A failed
 * query shows a message and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Data.SqlClient;
using System.Data;

namespace ObchodV0.UI
{
    /// <summary>
    /// Interaction logic for AnalyzaTrzby.xaml
    /// </summary>
    public partial class AnalyzaTrzby : Window
    {
        /// <summary>
        /// This initial value is overwritten in the constructor before any query runs.
        /// </summary>
        String connString = "Data Source=localhost\\DalteZo;Initial Catalog=ov00;Integrated Security=True";
        public AnalyzaTrzby()
        {
            InitializeComponent();
           
            // Dates are built as month/day/year without zero padding (for example 3/7/ followed by
            // the year), for yesterday and today, so a new window covers two calendar days.
            String datumOD = DateTime.Now.AddDays(-1).Month.ToString() + "/" + DateTime.Now.AddDays(-1).Day.ToString() + "/" + DateTime.Now.AddDays(-1).Year.ToString();
            String datumDO = DateTime.Now.Month.ToString() + "/" + DateTime.Now.Day.ToString() + "/" + DateTime.Now.Year.ToString();

            connString = KonfiguraceAplikace.connectionStringToDatabase;
            VypisTrzby(datumOD, datumDO);
        }
                
        public void VypisTrzby(String od, String do_datum)
        {
            DataTable dtbl = new DataTable();
            
            // The two DateDiff conditions compare whole days, so both end days are included
            // whatever the time of the purchase. Rows are summed per day and listed newest first.
            String Query = "select sum(cenaCelkemPoZaokrouhleni) as 'CenaCELKEMzaden',Year(datumCas) as'Rok', Month(datumCas)as'Mesic', Day(datumCas)as'Den'" +
                "from CNakupy " +
                " where DateDiff(dd, datumCas, @od) <= 0 and DateDiff(dd, datumCas, @do) >= 0 group by Year(datumCas), Month(datumCas), Day(datumCas) " +
                "order by Year(datumCas) desc, Month(datumCas) desc, Day(datumCas) desc";
            using (SqlConnection Sqlcon = new SqlConnection(connString))
            {
                SqlDataAdapter Sqlda = new SqlDataAdapter(Query, Sqlcon);
                // A null argument becomes SQL NULL; DateDiff then yields NULL, so no row matches
                // and the results are empty.
                Sqlda.SelectCommand.Parameters.AddWithValue("@od", (object)od ?? DBNull.Value);
                Sqlda.SelectCommand.Parameters.AddWithValue("@do", (object)do_datum ?? DBNull.Value);
                try
                {
                    Sqlda.Fill(dtbl);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Nepodarilo se nacist data.\nMozne priciny:\n neni pripojena databaze ov00\n jine\n\nKontaktujte spravce. Aplikace se sama ukonci.\n\n\nDetail:\n" + ex.Message);
                    // Close is queued rather than called, so it runs after the constructor or
                    // handler returns. The return skips the total query and the label update.
                    Dispatcher.BeginInvoke(new Action(Close));
                    return;
                }
            }

            // The list binds to this table through its DataContext.
            lvPolozky.DataContext = dtbl;

            // 2. cast = oddelene vypocteni celkove trzby, kvuli informacni zprave
            
            DataTable dtblTrzba = new DataTable();

            // SUM without GROUP BY always returns one row, even when no purchases match; the sum
            // is then NULL.
            Query = "select sum(cenaCelkemPoZaokrouhleni) as 'CenaCELKEM' from CNakupy where DateDiff(dd, datumCas, @od) <= 0 and DateDiff(dd, datumCas, @do) >= 0";

            using (SqlConnection Sqlcon = new SqlConnection(connString))
            {
                SqlDataAdapter Sqlda = new SqlDataAdapter(Query, Sqlcon);
                Sqlda.SelectCommand.Parameters.AddWithValue("@od", (object)od ?? DBNull.Value);
                Sqlda.SelectCommand.Parameters.AddWithValue("@do", (object)do_datum ?? DBNull.Value);
                try
                {
                    Sqlda.Fill(dtblTrzba);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Nepodarilo se nacist data.\nMozne priciny:\n neni pripojena databaze ov00\n jine\n\nKontaktujte spravce. Aplikace se sama ukonci.\n\n\nDetail:\n" + ex.Message);
                    Dispatcher.BeginInvoke(new Action(Close));
                    return;
                }
            }

            // A NULL sum is replaced with 0 so the parse below does not fail. The lookup uses
            // different letter case from the alias, which DataTable resolves case-insensitively.
            if (dtblTrzba.Rows[0]["cenaCELKEM"] == DBNull.Value)
            {
                dtblTrzba.Rows[0]["cenaCELKEM"] = 0;

            }

            decimal trzbaKc = decimal.Parse(dtblTrzba.Rows[0]["cenaCELKEM"].ToString());

            // This uses Czech currency formatting, so 1234.5 becomes "1 234,50 Kč".
            celkemTrzba.Content = "Tržba\t"+ trzbaKc.ToString("C", System.Globalization.CultureInfo.CreateSpecificCulture("cs-CZ"));

        }

        private void Prepocitej(object sender, RoutedEventArgs e)
        {
            // The user-typed range is passed unchecked, and text that SQL Server cannot convert to
            // a date ends in the error path.
            VypisTrzby(txtOD.Text, txtDO.Text);
        }

        /// <summary>
        /// From 14 days ago through today inclusive, this covers 15 calendar days.
        /// </summary>
        private void ShowLast14D(object sender, RoutedEventArgs e)
        {
            String datumOD = DateTime.Now.AddDays(-14).Month.ToString() + "/" + DateTime.Now.AddDays(-14).Day.ToString() + "/" + DateTime.Now.AddDays(-14).Year.ToString();
            String datumDO = DateTime.Now.Month.ToString() + "/" + DateTime.Now.Day.ToString() + "/" + DateTime.Now.Year.ToString();

            VypisTrzby(datumOD, datumDO);
        }
        /// <summary>
        /// This is the same range as the constructor: yesterday and today.
        /// </summary>
        private void ShowLast2D(object sender, RoutedEventArgs e)
        {
            String datumOD = DateTime.Now.AddDays(-1).Month.ToString() + "/" + DateTime.Now.AddDays(-1).Day.ToString() + "/" + DateTime.Now.AddDays(-1).Year.ToString();
            String datumDO = DateTime.Now.Month.ToString() + "/" + DateTime.Now.Day.ToString() + "/" + DateTime.Now.Year.ToString();

            VypisTrzby(datumOD, datumDO);

        }

        private void Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// F4 closes the window, F1 recalculates from the text boxes, C shows the 14-day range and
        /// D shows the two-day range. The handlers are called with null sender and arguments
        /// because none of them reads those values.
        /// </summary>
        private void ZpracovaniVstupuOdObsluhy(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    Close(null,null);
                    break;
                case Key.F1:
                    Prepocitej(null, null);
                    break;
                case Key.C:
                    ShowLast14D(null, null);
                    break;
                case Key.D:
                    ShowLast2D(null, null);
                    break;
            }
        }
    }
}
