/*
 * Dialog that gathers seven brushes. Each of the seven click handlers opens the main window's
 * m_cColorPicker, passing the matching m_sCurrentTextColor_DayNames_ value from that window, and
 * stores the result of showPicker in the matching public brush field. The handlers are
 * independent, so the buttons can be clicked in any order or not at all.
 */
using Designer.ControlHelper;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Designer.User_Tools
{
    /// <summary>
    /// Interaktionslogik für SeparateColors_DayNames.xaml
    /// </summary>
    public partial class SeparateColors_DayNames : Window
    {

        /// <summary>
        /// Each brush field stays null until its own button has been clicked, so code reading these
        /// fields after the dialog must expect null for any brush that was never picked.
        /// </summary>
        public Brush brush_dayname_mo;
        public Brush brush_dayname_di;
        public Brush brush_dayname_mi;
        public Brush brush_dayname_do;
        public Brush brush_dayname_fr;
        public Brush brush_dayname_sa;
        public Brush brush_dayname_so;
        
        
        
        public SeparateColors_DayNames()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// The cast requires the application's main window to be a MainWindow, or it throws
        /// InvalidCastException. The same pattern repeats in every handler below. The field
        /// receives whatever showPicker returns, and a second click overwrites the earlier value.
        /// </summary>
        private void SelectDayNames_MO_Click(object sender, RoutedEventArgs e)
        {
            brush_dayname_mo = ((MainWindow)Application.Current.MainWindow).m_cColorPicker.showPicker(((MainWindow)Application.Current.MainWindow).m_sCurrentTextColor_DayNames_MO);
        }

        private void SelectDayNames_DI_Click(object sender, RoutedEventArgs e)
        {
            brush_dayname_di = ((MainWindow)Application.Current.MainWindow).m_cColorPicker.showPicker(((MainWindow)Application.Current.MainWindow).m_sCurrentTextColor_DayNames_DI);
        }

        private void SelectDayNames_MI_Click(object sender, RoutedEventArgs e)
        {
            brush_dayname_mi = ((MainWindow)Application.Current.MainWindow).m_cColorPicker.showPicker(((MainWindow)Application.Current.MainWindow).m_sCurrentTextColor_DayNames_MI);
        }

        private void SelectDayNames_DO_Click(object sender, RoutedEventArgs e)
        {
            brush_dayname_do = ((MainWindow)Application.Current.MainWindow).m_cColorPicker.showPicker(((MainWindow)Application.Current.MainWindow).m_sCurrentTextColor_DayNames_DO);
        }

        private void SelectDayNames_FR_Click(object sender, RoutedEventArgs e)
        {
            brush_dayname_fr = ((MainWindow)Application.Current.MainWindow).m_cColorPicker.showPicker(((MainWindow)Application.Current.MainWindow).m_sCurrentTextColor_DayNames_FR);
        }

        private void SelectDayNames_SA_Click(object sender, RoutedEventArgs e)
        {
            brush_dayname_sa = ((MainWindow)Application.Current.MainWindow).m_cColorPicker.showPicker(((MainWindow)Application.Current.MainWindow).m_sCurrentTextColor_DayNames_SA);
        }

        private void SelectDayNames_SO_Click(object sender, RoutedEventArgs e)
        {
            brush_dayname_so =((MainWindow)Application.Current.MainWindow).m_cColorPicker.showPicker(((MainWindow)Application.Current.MainWindow).m_sCurrentTextColor_DayNames_SO);
        }
    }
}
