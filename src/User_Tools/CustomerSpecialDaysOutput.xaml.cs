/*
 * Dialog window that loads its XAML in the constructor and exposes StartDate, which XmlSerializer
 * skips because of XmlIgnore.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Xml.Serialization;

namespace Designer.User_Tools
{
    /// <summary>
    /// Interaktionslogik für CustomerSpecialDaysOutput.xaml
    /// </summary>
    public partial class CustomerSpecialDaysOutput : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// StartDate is a plain auto-property, so assigning it does not raise this event by itself.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        [XmlIgnoreAttribute]
        public DateTime StartDate { get; set; }

        public CustomerSpecialDaysOutput()
        {
            InitializeComponent();
        }
    }
}
