/*
 * Dialog window whose constructor loads its XAML through InitializeComponent. The XmlIgnore
 * attribute makes XmlSerializer skip StartDate when it writes or reads this type.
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
    /// Interaktionslogik für CustomerSpecialDays.xaml
    /// </summary>
    public partial class CustomerSpecialDays : Window
    {
        [XmlIgnoreAttribute]
        public DateTime StartDate { get; set; }

        public CustomerSpecialDays()
        {
            InitializeComponent();
        }
    }
}
