/*
 * Modal dialog that stores one DateTime in StartDate when its button is clicked.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace Designer.User_Tools
{
    /// <summary>
    /// Interaktionslogik für StartDateBox.xaml
    /// </summary>
    public partial class StartDateBox : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public DateTime StartDate { get; set; }

        public StartDateBox()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // c.Value is nullable. With no value the click returns early, so the dialog stays open
            // and StartDate keeps its previous value.
            if (!c.Value.HasValue)
                return;
            StartDate = (DateTime)c.Value;

            // Setting DialogResult works only when the window was opened with ShowDialog. On a
            // non-modal window WPF throws InvalidOperationException.
            this.DialogResult = true;
            this.Close();
        }
    }
}
