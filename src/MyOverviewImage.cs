/*
 * Renders one page tile of an overview: either a page bitmap or a placeholder text, with a caption
 * built from the product type, year and a page or month index. SetImageSource and
 * SetImageSourceNull both store the product type first, because GetMonthName reads it from the
 * field to choose its naming scheme; they then set the caption and remember year and month.
 * ChangeSize rescales the tile from the base size in m_dWidth and m_dHeight. Clicking the delete
 * icon asks for confirmation and, on Yes, raises MyEventDeletePage so the host can remove the
 * page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MyOverviewImage.xaml
    /// </summary>
    public partial class MyOverviewImage : UserControl
    {
        /// <summary>
        /// Raised only after the user confirms deletion; the args carry no data, so handlers must
        /// use the sender tile, for example its m_nYear and m_nMonth, to find the page.
        /// </summary>
        public event EventHandler <MyEventArgs> MyEventDeletePage;
        /// <summary>
        /// m_nYear and m_nMonth hold the last values passed to SetImageSource or
        /// SetImageSourceNull; they stay 0 until one of them is called.
        /// </summary>
        public int m_nYear = 0;
        public int m_nMonth = 0;
        /// <summary>
        /// Base size that ChangeSize adds its delta to; nothing here changes these fields, so
        /// repeated ChangeSize calls do not accumulate.
        /// </summary>
        public double m_dWidth = 200;
        public double m_dHeight = 220;
        /// <summary>
        /// Selects the caption scheme in both setters and in GetMonthName; each setter assigns it
        /// before any caption is built.
        /// </summary>
        private int m_nProductType = 0;
        
        public class MyEventArgs : EventArgs
        {
            public MyEventArgs()
            {
            }
        }

        
        public MyOverviewImage()
        {
            InitializeComponent();

            // Caption and image area are derived from LayoutRoot's size: both 10 narrower, and the
            // image area and placeholder also 30 shorter than the root.
            this.m_Text.Width = this.LayoutRoot.Width - 10;

            this.Text_NoImage.Width = this.ViewBox_Image.Width = (this.LayoutRoot.Width - 10);
            this.Text_NoImage.Height = this.ViewBox_Image.Height = (this.LayoutRoot.Height - 30);
        }

        public void ChangeSize(double dChange)
        {
            // The same delta goes on both axes: dChange 50 gives a 250x270 root, a 240-wide
            // caption and a 240x240 image area. A negative dChange must keep the root wider than
            // 10 and taller than 30, since WPF rejects a negative Width or Height.
            this.LayoutRoot.Width = m_dWidth + dChange;
            this.LayoutRoot.Height = m_dHeight + dChange;

            this.m_Text.Width = this.LayoutRoot.Width - 10;

            this.Text_NoImage.Width = this.ViewBox_Image.Width = (this.LayoutRoot.Width - 10);
            this.Text_NoImage.Height = this.ViewBox_Image.Height = (this.LayoutRoot.Height - 30);
        }

        public void SetImageSource(BitmapImage bi, int nYear, int nMonth, int nProductType)
        {
            m_nProductType = nProductType;

            // Shows the bitmap and hides the placeholder; the delete icon is offered only for
            // product types below 9.
            Text_NoImage.Visibility = Visibility.Hidden;
            ViewBox_Image.Visibility = Visibility.Visible;
            if (m_nProductType < 9)
            {
                ImageDeletePage.Visibility = Visibility.Visible;
            }
            else {
                ImageDeletePage.Visibility = Visibility.Hidden;
            }

            this.m_Image.Source = bi;
            
            // Caption by product type: 20 and 1 use the bare GetMonthName text, 10 shows "Seite
            // n", 4 shows a calendar week, and any other type appends the year to GetMonthName,
            // which gives just a space plus the year for types it has no names for, such as 2.
            if (m_nProductType.Equals(20) || m_nProductType.Equals(1))
            {
                m_Text.Text = GetMonthName(nMonth);
            }
            else if (m_nProductType.Equals(10))
            {
                m_Text.Text = "Seite " + nMonth.ToString();
            }
            else if (m_nProductType.Equals(4))
            {
                //Woche des Jahres ermitteln
                int nWeek = 0;
                int nWeekALt = 0;
                int nCountMonth = 0;
                bool b = false;
                System.Globalization.Calendar calendar = System.Globalization.DateTimeFormatInfo.CurrentInfo.Calendar;
                // nMonth is read as a 1-based week index: the loop walks every day of nYear and
                // counts each change of week number (first-four-day rule, weeks start Monday).
                // Because nWeekALt starts at 0, 1 January counts as the first week, so when it
                // falls in the previous year's last week, nMonth 1 gives that number (such as 53)
                // and nMonth 2 gives week 1.
                for (int nMonthLocal = 1; nMonthLocal <= 12; nMonthLocal++)
                {
                    int nDaysInMonth = calendar.GetDaysInMonth(nYear, nMonthLocal); //Anzahl der Tage des Monats
                    //Tag-Schleife
                    for (int nDayInMonth = 1; nDayInMonth <= nDaysInMonth; nDayInMonth++)
                    {
                        DateTime dateTime = new DateTime(nYear, nMonthLocal, nDayInMonth);
                        nWeek = calendar.GetWeekOfYear(dateTime, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                        if (!nWeek.Equals(nWeekALt))
                        {
                            nCountMonth += 1;
                            if (nCountMonth.Equals(nMonth))
                            {
                                m_Text.Text = "Woche " + nWeek.ToString() + " / " + nYear.ToString();
                                b = true;
                                break;
                            }
                            nWeekALt = nWeek;
                        }
                    }
                    // b carries the inner break out of the month loop. If nMonth is 0 or exceeds
                    // the weeks counted, nothing matches and m_Text keeps its previous text.
                    if (b)
                    {
                        break;
                    }
                }                

            }
            else
            {
                m_Text.Text = GetMonthName(nMonth) + " " + nYear.ToString();
            }
            m_nMonth = nMonth;
            m_nYear = nYear;
        }

        public void SetImageSourceNull(int nYear, int nMonth, int nProductType)
        {
            m_nProductType = nProductType;

            // Placeholder shown, source cleared and delete icon hidden for every product type,
            // since there is no page bitmap to show.
            Text_NoImage.Visibility = Visibility.Visible;
            ViewBox_Image.Visibility = Visibility.Hidden;
            ImageDeletePage.Visibility = Visibility.Hidden;
            this.m_Image.Source = null;

            // Caption logic is identical to SetImageSource, including the week count for type 4; a
            // change to one must be repeated in the other.
            if (m_nProductType.Equals(20) || m_nProductType.Equals(1))
            {
                m_Text.Text = GetMonthName(nMonth);
            } else if (m_nProductType.Equals(10)) {
                m_Text.Text = "Seite " + nMonth.ToString();
            }
            else if (m_nProductType.Equals(4))
            {
                //Woche des Jahres ermitteln
                int nWeek = 0;
                int nWeekALt = 0;
                int nCountMonth = 0;
                bool b = false;
                System.Globalization.Calendar calendar = System.Globalization.DateTimeFormatInfo.CurrentInfo.Calendar;
                for (int nMonthLocal = 1; nMonthLocal <= 12; nMonthLocal++)
                {
                    int nDaysInMonth = calendar.GetDaysInMonth(nYear, nMonthLocal); //Anzahl der Tage des Monats
                    //Tag-Schleife
                    for (int nDayInMonth = 1; nDayInMonth <= nDaysInMonth; nDayInMonth++)
                    {
                        DateTime dateTime = new DateTime(nYear, nMonthLocal, nDayInMonth);
                        nWeek = calendar.GetWeekOfYear(dateTime, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                        if (!nWeek.Equals(nWeekALt))
                        {
                            nCountMonth += 1;
                            if (nCountMonth.Equals(nMonth))
                            {
                                m_Text.Text = "Woche " + nWeek.ToString() + " / " + nYear.ToString();
                                b = true;
                                break;
                            }
                            nWeekALt = nWeek;
                        }
                    }
                    if (b)
                    {
                        break;
                    }
                }                

            }
            else
            {
                m_Text.Text = GetMonthName(nMonth) + " " + nYear.ToString();
            }
            m_nMonth = nMonth;
            m_nYear = nYear;
        }

        /// <summary>
        /// Hover feedback: AliceBlue border on enter, Silver on leave, with a new brush created on
        /// each event.
        /// </summary>
        private void Border_Main_MouseEnter(object sender, MouseEventArgs e)
        {
            Border_Main.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.AliceBlue);
        }

        private void Border_Main_MouseLeave(object sender, MouseEventArgs e)
        {
            Border_Main.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Silver);
        }

        /// <summary>
        /// Maps a page index to a German name under the scheme of m_nProductType, which the caller
        /// must set first; unmatched types or indices give an empty string.
        /// </summary>
        private string GetMonthName(int nMonth)
        {
            string strMonth = "";

            // Types 0 and 1: index 0 is the cover ("Deckblatt"), 1 to 12 are the months.
            if (m_nProductType.Equals(0) || m_nProductType.Equals(1))
            {
                switch (nMonth)
                {
                    case 0:
                        strMonth = "Deckblatt";
                        break;

                    case 1:
                        strMonth = "Januar";
                        break;

                    case 2:
                        strMonth = "Februar";
                        break;

                    case 3:
                        strMonth = "März";
                        break;

                    case 4:
                        strMonth = "April";
                        break;

                    case 5:
                        strMonth = "Mai";
                        break;

                    case 6:
                        strMonth = "Juni";
                        break;

                    case 7:
                        strMonth = "Juli";
                        break;

                    case 8:
                        strMonth = "August";
                        break;

                    case 9:
                        strMonth = "September";
                        break;

                    case 10:
                        strMonth = "Oktober";
                        break;

                    case 11:
                        strMonth = "November";
                        break;

                    case 12:
                        strMonth = "Dezember";
                        break;
                }

            }
            else if (m_nProductType.Equals(3))
            {
                // Type 3 has two pages per month: indices 2m-1 and 2m both give month m, so 5 and
                // 6 give "März".
                switch (nMonth)
                {
                    case 0:
                        strMonth = "Deckblatt";
                        break;

                    case 1:
                    case 2:
                        strMonth = "Januar";
                        break;

                    case 3:
                    case 4:
                        strMonth = "Februar";
                        break;

                    case 5:
                    case 6:
                        strMonth = "März";
                        break;

                    case 7:
                    case 8:
                        strMonth = "April";
                        break;

                    case 9:
                    case 10:
                        strMonth = "Mai";
                        break;

                    case 11:
                    case 12:
                        strMonth = "Juni";
                        break;

                    case 13:
                    case 14:
                        strMonth = "Juli";
                        break;

                    case 15:
                    case 16:
                        strMonth = "August";
                        break;

                    case 17:
                    case 18:
                        strMonth = "September";
                        break;

                    case 19:
                    case 20:
                        strMonth = "Oktober";
                        break;

                    case 21:
                    case 22:
                        strMonth = "November";
                        break;

                    case 23:
                    case 24:
                        strMonth = "Dezember";
                        break;
                }
                
            }
            else if (m_nProductType.Equals(20))
            {
                // Type 20 counts days from the 6th: index 1 gives "6.Dezember", 19 gives
                // "24.Dezember"; no upper bound is checked.
                if (nMonth.Equals(0))
                {
                    strMonth = "Deckblatt";
                } else
                {
                    strMonth = ((nMonth + 5)).ToString() + ".Dezember";
                }
            }

            return strMonth;
        }

        private void ImageDeletePage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The dialog is owned by the main window; only on Yes is the click marked handled and
            // the event raised, so on No the mouse event keeps routing.
            if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Seite löschen?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                e.Handled = true;
                if (MyEventDeletePage != null)
                {       
                    MyEventDeletePage(this, new MyEventArgs());
                }
            }
        }



    }
}
