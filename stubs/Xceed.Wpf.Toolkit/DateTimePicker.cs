// Stand-in for Xceed.Wpf.Toolkit.DateTimePicker (Extended.Wpf.Toolkit), which is not served here:
// a WPF DatePicker; Value is the picked date, null until one is picked.
using System;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class DateTimePicker : UserControl
    {
        private readonly DatePicker m_DatePicker = new DatePicker();

        public DateTimePicker()
        {
            Content = m_DatePicker;
        }

        public DateTime? Value
        {
            get { return m_DatePicker.SelectedDate; }
        }
    }
}
