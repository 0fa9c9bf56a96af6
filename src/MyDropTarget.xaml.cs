using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MyDropTarget.xaml
    /// </summary>
    public partial class MyDropTarget : UserControl
    {
        //--- VARIABLES ---
        double m_dHeight = 220.0;
        public int m_nDestPage;

        //--- CONSTRUCTORS ---
        public MyDropTarget()
        {
            InitializeComponent();
        }

        //--- MEMBER FUNCTIONS ---
        public void ChangeSize(double dChange)
        {
            // The change is applied to the fixed 220 base rather than the current height, so
            // repeated calls do not add up.
            MainRect.Height = m_dHeight + dChange;
        }

        //--- HANDLERS ---
        private void MainRect_Drop(object sender, DragEventArgs e)
        {
            // Restores the grey set in the XAML, because DragLeave does not reset the colour after
            // a drop.
            GradientStop01.Color = Color.FromRgb(130,130,130);
        }

        private void MainRect_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                // A non-numeric string is ignored here. A null string gives 0.
                string sText = e.Data.GetData(DataFormats.Text) as string;
                int nSrcPage = 0;
                if (sText != null && !int.TryParse(sText, out nSrcPage))
                    return;
                bool bLegal = false;

                // Zones numbered nSrcPage and nSrcPage + 1 sit directly before and after the
                // dragged page, so dropping there changes nothing. With source page 3, only zones
                // 3 and 4 stay grey.
                if (m_nDestPage < nSrcPage) //cannot drop this item in targets above
                    bLegal = true;
                else if (m_nDestPage > (nSrcPage + 1)) //cannot drop this item in targets past one behind it
                    bLegal = true;

                if (bLegal == true)
                    GradientStop01.Color = Color.FromRgb(250, 250, 250);
            }
        }

        private void MainRect_DragLeave(object sender, DragEventArgs e)
        {
            GradientStop01.Color = Color.FromRgb(130, 130, 130);
        }
    }
}
