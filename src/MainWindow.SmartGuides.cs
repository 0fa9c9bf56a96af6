/*
 * Marks mouse-move events from M_SmartGuideV and M_SmartGuideH as handled, so WPF stops routing
 * them to ancestor elements.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives; 
using System.Windows.Input; 


namespace Designer
{ 
    public partial class MainWindow 
    { 

        #region Events_1





        private void M_SmartGuideV_MouseMove(object sender, MouseEventArgs e)
        {
            // Ancestors still get the event if their handlers were registered with
            // handledEventsToo.
            e.Handled = true; 
        }


        private void M_SmartGuideH_MouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true; 
        }

        #endregion

        #region Darsteller







        #endregion 

    } // class
} // Namespace
