using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media;
using Designer.Properties;
using Xceed.Wpf.Toolkit;
using System.Windows.Threading;
using Ical.Net;
using Ical.Net.DataTypes;
using Ical.Net.CalendarComponents;

namespace Designer
{
    #region MainWindow

    public partial class MainWindow : Window
    {
        // ####################################################################################################
        // #  
        // #  method: AddStamps
        // #  method calls: 
        // #
        // ####################################################################################################
        private void AddStamps()
        {
            try
            {
                // 223 Webdings items use code points 33..255 (i + 33). The Wingdings loop runs one
                // fewer time, so it uses 33..254.
                Int32 nNrOfWebdingsStamps = 223;
                String aChar = "";

                for (var i = 0; i < nNrOfWebdingsStamps; i++)
                {
                    aChar = char.ConvertFromUtf32(i + 33);          // add all valid Webdings-Stamps (decimal value from 33 - 255)
                    
                    ComboBoxItem tmpItem = new ComboBoxItem();      // new ComboBoxItem,Set FontSize and String/Char
                    tmpItem.FontSize = 24;                          // Set Fontsize to 24 (resulting in a final size of approx. 10 mm)
                    tmpItem.Content = aChar;
                    // Tag keeps the font family name next to the character. The next line builds
                    // the item's FontFamily from it, so Tag and font always match.
                    tmpItem.Tag = "Webdings";
                    tmpItem.FontFamily = new FontFamily(tmpItem.Tag.ToString());
                    // Order matters. The list holds Webdings first (223), then Wingdings (222),
                    // then three Arial items (448 in all). An item's index depends on this order.
                    ComboStampText.Items.Add(tmpItem);              // add it to the Webdings-ComboBoxItem (to list of drop down list)
                }
                
                for (var i = 0; i < (nNrOfWebdingsStamps - 1); i++) 
                {
                    aChar = char.ConvertFromUtf32(i + 33);          // add all valid Wingdings-Stamps (decimal value from 33 - 254)

                    ComboBoxItem tmpItem = new ComboBoxItem();      // new ComboBoxItem,Set FontSize and String/Char
                    tmpItem.FontSize = 24;                          // Set Fontsize to 24 (resulting in a final size of approx. 10 mm)
                    tmpItem.Content = aChar;
                    tmpItem.Tag = "Wingdings";
                    tmpItem.FontFamily = new FontFamily(tmpItem.Tag.ToString());
                    ComboStampText.Items.Add(tmpItem);              // add it to the Wingdings-ComboBoxItem (to list of drop down list)
                }

                // These three characters are shown in Arial and are appended after the two symbol
                // fonts.
                aChar = char.ConvertFromUtf32(169);                 // add a ArialSymbol etc.
                ComboBoxItem Item1 = new ComboBoxItem();
                Item1.FontSize = 24;                                // Set Fontsize to 24 (resulting in a final size of approx. 10 mm)
                Item1.Content = aChar;
                Item1.Tag = "Arial";
                Item1.FontFamily = new FontFamily(Item1.Tag.ToString());
                ComboStampText.Items.Add(Item1);

                aChar = char.ConvertFromUtf32(9675);                // add a ArialSymbol etc.
                ComboBoxItem Item2 = new ComboBoxItem();
                Item2.FontSize = 24;                                // Set Fontsize to 24 (resulting in a final size of approx. 10 mm)
                Item2.Content = aChar;
                Item2.Tag = "Arial";
                Item2.FontFamily = new FontFamily(Item2.Tag.ToString());
                ComboStampText.Items.Add(Item2);

                aChar = char.ConvertFromUtf32(9788);                // add a ArialSymbol etc.
                ComboBoxItem Item3 = new ComboBoxItem();
                Item3.FontSize = 24;                                // Set Fontsize to 24 (resulting in a final size of approx. 10 mm)
                Item3.Content = aChar;
                Item3.Tag = "Arial";
                Item3.FontFamily = new FontFamily(Item3.Tag.ToString());
                ComboStampText.Items.Add(Item3);
 
            }
            catch (Exception e)
            {
                // Any failure stops the fill where it happened. Items added so far stay in the
                // list, and the user sees the message.
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei AddStamps:\n" + e.Message);       // show usual execption-message box 
            }
        }
        
        // ####################################################################################################
        // #  
        // #  method: AddClipArts
        // #  method calls: 
        // # 
        // ####################################################################################################
        private void AddClipArts()
        {
            try
            {
                // Control updates are switched off while the combo boxes are filled and their
                // SelectedIndex is set, so those changes do not run the update handlers.
                m_bUpdateControls = false;

                // Every clip art entry is drawn as a 50 by 50 square in its list.
                double tmpLength = 50;
                MyClipArtControl clip_1_1 = new MyClipArtControl();                             // pattern 1, predefined style 1
                clip_1_1.SetAsItem("fish01", tmpLength);
                clip_1_1.Width = clip_1_1.Height = tmpLength;
                ComboClips_Animals.Items.Add(clip_1_1);
                
                MyClipArtControl clip_1_2 = new MyClipArtControl();                             // pattern 1, predefined style 2
                clip_1_2.SetAsItem("turtle01", tmpLength);
                clip_1_2.Width = clip_1_2.Height = tmpLength;
                ComboClips_Animals.Items.Add(clip_1_2);

                MyClipArtControl clip_1_3 = new MyClipArtControl();                             // pattern 1, predefined style 3
                clip_1_3.SetAsItem("pig01", tmpLength);
                clip_1_3.Width = clip_1_3.Height = tmpLength;
                ComboClips_Animals.Items.Add(clip_1_3);

                MyClipArtControl clip_1_4 = new MyClipArtControl();                             // pattern 1, predefined style 4
                clip_1_4.SetAsItem("penguin01", tmpLength);
                clip_1_4.Width = clip_1_4.Height = tmpLength;
                ComboClips_Animals.Items.Add(clip_1_4);

                MyClipArtControl clip_1_5 = new MyClipArtControl();                             // pattern 1, predefined style 5
                clip_1_5.SetAsItem("ladybug01", tmpLength);
                clip_1_5.Width = clip_1_5.Height = tmpLength;
                ComboClips_Animals.Items.Add(clip_1_5);

                MyClipArtControl clip_1_6 = new MyClipArtControl();                             // pattern 1, predefined style 6
                clip_1_6.SetAsItem("butterfly01", tmpLength);
                clip_1_6.Width = clip_1_6.Height = tmpLength;
                ComboClips_Animals.Items.Add(clip_1_6);
                // The first entry of each category is preselected once its items are added.
                // UpdateLayout is called right after, so the items are measured immediately.
                ComboClips_Animals.SelectedIndex = 0;
                ComboClips_Animals.UpdateLayout();

                MyClipArtControl clip_3_1 = new MyClipArtControl();                             // pattern 3, predefined style 1
                clip_3_1.SetAsItem("heart01", tmpLength);
                clip_3_1.Width = clip_3_1.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_1);

                MyClipArtControl clip_3_2 = new MyClipArtControl();                             // pattern 3, predefined style 2
                clip_3_2.SetAsItem("heart02", tmpLength);
                clip_3_2.Width = clip_3_2.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_2);

                MyClipArtControl clip_3_3 = new MyClipArtControl();                             // pattern 3, predefined style 3
                clip_3_3.SetAsItem("love01", tmpLength);
                clip_3_3.Width = clip_3_3.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_3);

                MyClipArtControl clip_3_4 = new MyClipArtControl();                             // pattern 3, predefined style 4
                clip_3_4.SetAsItem("love02", tmpLength);
                clip_3_4.Width = clip_3_4.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_4);

                MyClipArtControl clip_3_5 = new MyClipArtControl();                             // pattern 3, predefined style 5
                clip_3_5.SetAsItem("love03", tmpLength);
                clip_3_5.Width = clip_3_5.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_5);

                MyClipArtControl clip_3_6 = new MyClipArtControl();                             // pattern 3, predefined style 6
                clip_3_6.SetAsItem("love04", tmpLength);
                clip_3_6.Width = clip_3_6.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_6);

                MyClipArtControl clip_3_7 = new MyClipArtControl();                             // pattern 3, predefined style 7
                clip_3_7.SetAsItem("love05", tmpLength);
                clip_3_7.Width = clip_3_7.Height = tmpLength;
                ComboClips_Love.Items.Add(clip_3_7);
                ComboClips_Love.SelectedIndex = 0;
                ComboClips_Love.UpdateLayout();


                MyClipArtControl clip_2_1 = new MyClipArtControl();                             // pattern 2, predefined style 1
                clip_2_1.SetAsItem("christmas_tree01", tmpLength);
                clip_2_1.Width = clip_2_1.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_1);

                MyClipArtControl clip_2_2 = new MyClipArtControl();                             // pattern 2, predefined style 2
                clip_2_2.SetAsItem("christmas_light01", tmpLength);
                clip_2_2.Width = clip_2_2.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_2);

                MyClipArtControl clip_2_3 = new MyClipArtControl();                             // pattern 2, predefined style 3
                clip_2_3.SetAsItem("santaclaus01", tmpLength);
                clip_2_3.Width = clip_2_3.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_3);

                MyClipArtControl clip_2_4 = new MyClipArtControl();                             // pattern 2, predefined style 4
                clip_2_4.SetAsItem("santaclaus_hat01", tmpLength);
                clip_2_4.Width = clip_2_4.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_4);

                MyClipArtControl clip_2_5 = new MyClipArtControl();                             // pattern 2, predefined style 5
                clip_2_5.SetAsItem("christmas05", tmpLength);
                clip_2_5.Width = clip_2_5.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_5);

                MyClipArtControl clip_2_6 = new MyClipArtControl();                             // pattern 2, predefined style 6
                clip_2_6.SetAsItem("christmas06", tmpLength);
                clip_2_6.Width = clip_2_6.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_6);

                MyClipArtControl clip_2_7 = new MyClipArtControl();                             // pattern 2, predefined style 7
                clip_2_7.SetAsItem("christmas07", tmpLength);
                clip_2_7.Width = clip_2_7.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_7);

                MyClipArtControl clip_2_8 = new MyClipArtControl();                             // pattern 2, predefined style 8
                clip_2_8.SetAsItem("christmas08", tmpLength);
                clip_2_8.Width = clip_2_8.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_8);

                MyClipArtControl clip_2_9 = new MyClipArtControl();                             // pattern 2, predefined style 9
                clip_2_9.SetAsItem("christmas09", tmpLength);
                clip_2_9.Width = clip_2_9.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_9);

                MyClipArtControl clip_2_10 = new MyClipArtControl();                            // pattern 2, predefined style 10
                clip_2_10.SetAsItem("christmas10", tmpLength);
                clip_2_10.Width = clip_2_10.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_10);

                MyClipArtControl clip_2_11 = new MyClipArtControl();                            // pattern 2, predefined style 11
                clip_2_11.SetAsItem("christmas11", tmpLength);
                clip_2_11.Width = clip_2_11.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_11);

                MyClipArtControl clip_2_12 = new MyClipArtControl();                            // pattern 2, predefined style 12
                clip_2_12.SetAsItem("christmas12", tmpLength);
                clip_2_12.Width = clip_2_12.Height = tmpLength;
                ComboClips_Christmas.Items.Add(clip_2_12);
                ComboClips_Christmas.SelectedIndex = 0;
                ComboClips_Christmas.UpdateLayout();

                MyClipArtControl clip_4_1 = new MyClipArtControl();                             // pattern 4, predefined style 1
                clip_4_1.SetAsItem("easter01", tmpLength);
                clip_4_1.Width = clip_4_1.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_1);

                MyClipArtControl clip_4_2 = new MyClipArtControl();                             // pattern 4, predefined style 2
                clip_4_2.SetAsItem("easter02", tmpLength);
                clip_4_2.Width = clip_4_2.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_2);

                MyClipArtControl clip_4_3 = new MyClipArtControl();                             // pattern 4, predefined style 3
                clip_4_3.SetAsItem("easter03", tmpLength);
                clip_4_3.Width = clip_4_3.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_3);

                MyClipArtControl clip_4_4 = new MyClipArtControl();                             // pattern 4, predefined style 4
                clip_4_4.SetAsItem("easter04", tmpLength);
                clip_4_4.Width = clip_4_4.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_4);

                MyClipArtControl clip_4_5 = new MyClipArtControl();                             // pattern 4, predefined style 5
                clip_4_5.SetAsItem("easter05", tmpLength);
                clip_4_5.Width = clip_4_5.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_5);

                MyClipArtControl clip_4_6 = new MyClipArtControl();                             // pattern 4, predefined style 6
                clip_4_6.SetAsItem("easter06", tmpLength);
                clip_4_6.Width = clip_4_6.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_6);

                MyClipArtControl clip_4_7 = new MyClipArtControl();                             // pattern 4, predefined style 7
                clip_4_7.SetAsItem("easter07", tmpLength);
                clip_4_7.Width = clip_4_7.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_7);

                MyClipArtControl clip_4_8 = new MyClipArtControl();                             // pattern 4, predefined style 8
                clip_4_8.SetAsItem("easter08", tmpLength);
                clip_4_8.Width = clip_4_8.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_8);

                MyClipArtControl clip_4_9 = new MyClipArtControl();                             // pattern 4, predefined style 9
                clip_4_9.SetAsItem("easter09", tmpLength);
                clip_4_9.Width = clip_4_9.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_9);

                MyClipArtControl clip_4_10 = new MyClipArtControl();                            // pattern 4, predefined style 10
                clip_4_10.SetAsItem("easter10", tmpLength);
                clip_4_10.Width = clip_4_10.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_10);

                MyClipArtControl clip_4_11 = new MyClipArtControl();                            // pattern 4, predefined style 11
                clip_4_11.SetAsItem("easter11", tmpLength);
                clip_4_11.Width = clip_4_11.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_11);

                MyClipArtControl clip_4_12 = new MyClipArtControl();                            // pattern 4, predefined style 12
                clip_4_12.SetAsItem("easter12", tmpLength);
                clip_4_12.Width = clip_4_12.Height = tmpLength;
                ComboClips_Easter.Items.Add(clip_4_12);
                ComboClips_Easter.SelectedIndex = 0;
                ComboClips_Easter.UpdateLayout();

                MyClipArtControl clip_5_1 = new MyClipArtControl();                             // pattern 5, predefined style 1
                clip_5_1.SetAsItem("plant01", tmpLength);
                clip_5_1.Width = clip_5_1.Height = tmpLength;
                ComboClips_Plant.Items.Add(clip_5_1);

                MyClipArtControl clip_5_2 = new MyClipArtControl();                             // pattern 5, predefined style 2
                clip_5_2.SetAsItem("plant02", tmpLength);
                clip_5_2.Width = clip_5_2.Height = tmpLength;
                ComboClips_Plant.Items.Add(clip_5_2);

                MyClipArtControl clip_5_3 = new MyClipArtControl();                             // pattern 5, predefined style 3
                clip_5_3.SetAsItem("plant03", tmpLength);
                clip_5_3.Width = clip_5_3.Height = tmpLength;
                ComboClips_Plant.Items.Add(clip_5_3);

                MyClipArtControl clip_5_4 = new MyClipArtControl();                             // pattern 5, predefined style 4
                clip_5_4.SetAsItem("plant04", tmpLength);
                clip_5_4.Width = clip_5_4.Height = tmpLength;
                ComboClips_Plant.Items.Add(clip_5_4);

                MyClipArtControl clip_5_5 = new MyClipArtControl();                             // pattern 5, predefined style 5
                clip_5_5.SetAsItem("plant05", tmpLength);
                clip_5_5.Width = clip_5_5.Height = tmpLength;
                ComboClips_Plant.Items.Add(clip_5_5);

                MyClipArtControl clip_5_6 = new MyClipArtControl();                             // pattern 5, predefined style 6
                clip_5_6.SetAsItem("plant06", tmpLength);
                clip_5_6.Width = clip_5_6.Height = tmpLength;
                ComboClips_Plant.Items.Add(clip_5_6);
                ComboClips_Plant.SelectedIndex = 0;
                ComboClips_Plant.UpdateLayout();

                MyClipArtControl clip_6_1 = new MyClipArtControl();                             // pattern 6, predefined style 1
                clip_6_1.SetAsItem("school01", tmpLength);
                clip_6_1.Width = clip_6_1.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_1);

                MyClipArtControl clip_6_2 = new MyClipArtControl();                             // pattern 6, predefined style 2
                clip_6_2.SetAsItem("school02", tmpLength);
                clip_6_2.Width = clip_6_2.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_2);

                MyClipArtControl clip_6_3 = new MyClipArtControl();                             // pattern 6, predefined style 3
                clip_6_3.SetAsItem("school03", tmpLength);
                clip_6_3.Width = clip_6_3.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_3);

                MyClipArtControl clip_6_4 = new MyClipArtControl();                             // pattern 6, predefined style 4
                clip_6_4.SetAsItem("school04", tmpLength);
                clip_6_4.Width = clip_6_4.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_4);

                MyClipArtControl clip_6_5 = new MyClipArtControl();                             // pattern 6, predefined style 5
                clip_6_5.SetAsItem("school05", tmpLength);
                clip_6_5.Width = clip_6_5.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_5);

                MyClipArtControl clip_6_6 = new MyClipArtControl();                             // pattern 6, predefined style 6
                clip_6_6.SetAsItem("school06", tmpLength);
                clip_6_6.Width = clip_6_6.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_6);

                MyClipArtControl clip_6_7 = new MyClipArtControl();                             // pattern 6, predefined style 7
                clip_6_7.SetAsItem("school07", tmpLength);
                clip_6_7.Width = clip_6_7.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_7);

                MyClipArtControl clip_6_8 = new MyClipArtControl();                             // pattern 6, predefined style 8
                clip_6_8.SetAsItem("school08", tmpLength);
                clip_6_8.Width = clip_6_8.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_8);

                MyClipArtControl clip_6_9 = new MyClipArtControl();                             // pattern 6, predefined style 9
                clip_6_9.SetAsItem("school09", tmpLength);
                clip_6_9.Width = clip_6_9.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_9);

                MyClipArtControl clip_6_10 = new MyClipArtControl();                            // pattern 6, predefined style 10
                clip_6_10.SetAsItem("school10", tmpLength);
                clip_6_10.Width = clip_6_10.Height = tmpLength;
                ComboClips_School.Items.Add(clip_6_10);

                ComboClips_School.SelectedIndex = 0;
                ComboClips_School.UpdateLayout();
            }
            catch (Exception e)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ausnahme bei AddClipArts:\n" + e.Message);      // show usual execption-message box 
            }

            // This line is outside the try block, so updates are switched back on even after an
            // exception.
            m_bUpdateControls = true;
        }

        // ####################################################################################################
        // #  
        // #  Function ButtonTabLayout_Click
        // #  method is called by: MainWindow-Event
        // #  method call: GetExistingProjects
        // #
        // ####################################################################################################
        private void ButtonTabLayout_Click(object sender, RoutedEventArgs e)
        {
            // The layout tab opens and existing projects are listed only when isolated storage is
            // available. Otherwise the click does nothing.
            if (IsolatedStorageFile.IsEnabled == true)
            {
                MainTabControl.SelectedIndex = 0;
                GetExistingProjects(false);
            }
        }

        // ####################################################################################################
        // #  
        // #  Function ButtonTabTemplates_Click
        // #  method is called by: MainWindow-Event
        // #  method call: 
        // #
        // ####################################################################################################
        private void ButtonTabTemplates_Click(object sender, RoutedEventArgs e)
        {
            MainTabControl.SelectedIndex = 1;
        }

        // ####################################################################################################
        // #  
        // #  Function ButtonTabEditor_Click
        // #  method is called by: MainWindow-Event
        // #  method call: 
        // #
        // ####################################################################################################
        private void ButtonTabEditor_Click(object sender, RoutedEventArgs e)
        {
            MainTabControl.SelectedIndex = 2;
        }

        // ####################################################################################################
        // #  
        // #  Function ButtonTabOrder_Click
        // #  method is called by: MainWindow-Event
        // #  method call: UpdatePriceOverview
        // #
        // ####################################################################################################
        private void ButtonTabOrder_Click(object sender, RoutedEventArgs e)
        {
            MainTabControl.SelectedIndex = 3;
            // Prices are recalculated each time the order tab is opened through this button.
            UpdatePriceOverview();
        }

        // ####################################################################################################
        // #  
        // #  Function ButtonTabTools_Click
        // #  method is called by: MainWindow-Event
        // #  method call: 
        // #
        // ####################################################################################################
        private void ButtonTabTools_Click(object sender, RoutedEventArgs e)
        {
            MainTabControl.SelectedIndex = 4;
        }

        // ####################################################################################################
        // #  
        // #  Function ButtonTabItem_Overview_Click
        // #  method is called by: MainWindow-Event
        // #  method call: 
        // #
        // ####################################################################################################
        private void ButtonTabItem_Overview_Click(object sender, RoutedEventArgs e)
        {
            MainTabControl.SelectedIndex = 5;
        }

        // ####################################################################################################
        // #  
        // #  Function ButtonTabItem_More_Click
        // #  method is called by: MainWindow-Event
        // #  method call: 
        // #
        // ####################################################################################################
        private void ButtonTabItem_More_Click(object sender, RoutedEventArgs e)
        {
            // One flag drives the visibility of all seven extra tabs and the tooltip text, so they
            // always change together.
            m_bTabItemsShowAll = !m_bTabItemsShowAll;
            TabInfo.Visibility = m_bTabItemsShowAll? Visibility.Visible:Visibility.Collapsed;
            TabWiderruf.Visibility = m_bTabItemsShowAll ? Visibility.Visible : Visibility.Collapsed;
            TabAGB.Visibility = m_bTabItemsShowAll ? Visibility.Visible : Visibility.Collapsed;
            TabDatenschutz.Visibility = m_bTabItemsShowAll ? Visibility.Visible : Visibility.Collapsed;
            TabKontakt.Visibility = m_bTabItemsShowAll ? Visibility.Visible : Visibility.Collapsed;
            TabImpressum.Visibility = m_bTabItemsShowAll ? Visibility.Visible : Visibility.Collapsed;
            TabExperte.Visibility = m_bTabItemsShowAll ? Visibility.Visible : Visibility.Collapsed;
            
            TextTooltipButtonTabItem_More.Text = m_bTabItemsShowAll ? "Zusatzmenü verbergen" : "weitere Menüpunkte anzeigen";

            // Tabs with an index above 4 belong to the extra menu. When it is hidden while one of
            // them is open, the selection goes back to tab 0 so no collapsed tab stays selected.
            if ((m_bTabItemsShowAll == false) && (MainTabControl.SelectedIndex > 4))    // reset to first tabItem otherwise
            {
                MainTabControl.SelectedIndex = 0;
            }
        }

        #region MyEvents
        // ####################################################################################################
        // #  
        // #  Function theStamp_MyEventDeleteControl
        // #  method is called by: from MyImageControl
        // #  method calls: - DeleteStamp
        // #
        // ####################################################################################################
        private void theStamp_MyEventDeleteControl(object sender, MyImageControl.MyEventArgs02 e)
        {
            DeleteStamp((MyImageControl)sender);
        }

        // ####################################################################################################
        // #  
        // #  Function DeleteStamp
        // #  method is called by: - from theStamp_MyEventDeleteControl
        // #  method calls: - SaveUndoSettings
        // #                - UpdateActivation
        // #
        // #  Deletes a stamp
        // # 
        // ####################################################################################################
        private void DeleteStamp(MyImageControl theStamp)
        {
            try
            {
                // Nothing changes unless the user answers Yes.
                if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Stempel aus der Ansicht entfernen?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {                                                   // start of If-Statement
                    // A stamp is hidden, not removed, so array indices stay stable. Its add button
                    // is shown again.
                    theStamp.Visibility = Visibility.Collapsed;            // hide MyImageControl sent as method's parameter
                    theStamp.m_bHasFocus = false;                       // set its Focus to false

                    ButtonAddStamp.Visibility = Visibility.Visible;   // show ButtonAddStamp
                    
                    // The undo step is saved after the control is hidden, so the step records the
                    // deletion. UpdateActivation(false) then refreshes the panels with nothing
                    // focused.
                    SaveUndoSettings(false);
                    UpdateActivation(false);
                }                                                   // end of If-Statement;

            }                                                       // end of Try-Part
            catch (Exception e)
            {
                AddError("DeleteStamp", e.Message);
            }
        }

        // ####################################################################################################
        // #  
        // #  Function theClip_MyEventDeleteControl
        // #  method is called by: from MyClipArtControl
        // #  method calls: - DeleteClipart
        // #
        // ####################################################################################################
        private void theClip_MyEventDeleteControl(object sender, MyClipArtControl.MyEventArgs02 e)
        {
            DeleteClipart((MyClipArtControl)sender);
        }

        // ####################################################################################################
        // #  
        // #  Function DeleteClipart
        // #  method is called by: - from theClip_MyEventDeleteControl
        // #  method calls: - SaveUndoSettings
        // #                - UpdateActivation
        // #
        // #  Deletes a Clipart
        // # 
        // ####################################################################################################
        private void DeleteClipart(MyClipArtControl theClip)
        {
            try
            {
                if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Clipart aus der Ansicht entfernen?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {                                                   // start of If-Statement
                    // A clip art item is hidden, not removed, and its add button is shown again.
                    // Undo is saved after the change.
                    theClip.Visibility = Visibility.Collapsed;             // hide MyClipArtControl sent as method's parameter
                    theClip.m_bHasFocus = false;                        // set its Focus to false

                    ButtonAddClipArt.Visibility = Visibility.Visible;  // show ButtonAddClipArt

                    SaveUndoSettings(false);
                    UpdateActivation(false);
                }                                                   // end of If-Statement;
            }                                                       // end of Try-Part
            catch (Exception e)
            {
                AddError("DeleteClipartp", e.Message);
            }
        }


        // ####################################################################################################
        // #  
        // #  Function theText_MyEventSizeChanged
        // #  method is called by: from MyTextControl
        // #  method calls: - UpdateControls
        // # 
        // #  Updates Textposition -
        // # 
        // ####################################################################################################
        private void theText_MyEventSizeChanged(object sender, MyTextControl.MyEventArgs02 e)
        {
            // This handler is skipped until init is done, a project is loaded and updates are
            // enabled. It is also skipped while UpdateControls is running, because moving the text
            // from inside that pass would re-enter it.
            if (!m_bInitReady || !m_bUpdateControls || m_bUpdateControlsRunning || !m_bProjectLoaded)
            {
                return;
            }

            try
            {
                MyTextControl tmpMyTextControl = (MyTextControl)sender;

                Double tmpPos = 0;                  // start position of page - max(0, ...) keeps it from getting negative

                if (tmpMyTextControl.m_bCenterX == true)            // center horizontally if flag is active
                {
                    // Centering is only attempted when the text is narrower than the page. A wider
                    // text keeps its current X.
                    if (CanvasPage.Width > tmpMyTextControl.m_dRTB_Width)
                    {
                        Double tmpRealX = 0;
                        // Only products of type 12 with card type 1 or 3 center text on one half
                        // of the page. Every other combination centers on the whole page width.
                        if ((m_nProductType == 12) && ((m_nCardType == 1) || (m_nCardType == 3)))
                        {
                            // The half is chosen by where the text already sits. For example, with
                            // a page 800 wide and text 200 wide, the middle is 400. Text on the
                            // left half gets X = (400 - 200) / 2 = 100. Text on the right half
                            // gets X = 400 + 100 = 500, which is stored as 62.5 percent.
                            Double tmpMidX = CanvasPage.Width / 2.0;        // center of page in pixel value - portrait/double page format
                            if (tmpMyTextControl.m_PosXRel < 50)            // user-generated content placed on left half of designer page
                            {
                                tmpRealX = Math.Max(tmpPos, (tmpMidX - tmpMyTextControl.m_dRTB_Width) / 2);                         // .. centered to midpoint in left half of designer page
                            }
                            else                                            // user-generated content placed on right half of designer page
                            {
                                tmpRealX = tmpMidX + ((tmpMidX - tmpMyTextControl.m_dRTB_Width) / 2);                               // .. centered to midpoint in right half of designer page
                            }

                            // The position is stored as a percentage of the page width, so it is
                            // independent of zoom. The spin box shows this same percentage.
                            tmpMyTextControl.m_PosXRel = tmpRealX / CanvasPage.Width * 100.0;
                            // Updates are switched off while the spin box is set. Otherwise its
                            // change handler would react as if the user had moved the text and
                            // feed the value back.
                            m_bUpdateControls = false;
                            UpDownTextPosX.Value = tmpMyTextControl.m_PosXRel;
                            m_bUpdateControls = true;

                            tmpMyTextControl.SetPosX(tmpRealX);
                        }
                        else
                        {
                            // Whole-page centering, for example (800 - 200) / 2 = 300. Max(0, ...)
                            // keeps the X from going below the page's left edge.
                            tmpRealX = Math.Max(tmpPos, (CanvasPage.Width - tmpMyTextControl.m_dRTB_Width) / 2);

                            tmpMyTextControl.m_PosXRel = tmpRealX / CanvasPage.Width * 100.0;
                            m_bUpdateControls = false;
                            UpDownTextPosX.Value = tmpMyTextControl.m_PosXRel;
                            m_bUpdateControls = true;

                            tmpMyTextControl.SetPosX(tmpRealX);
                        }
                    }
                }

                UpdateControls();
            }
            catch (Exception ex)
            {
                AddError("theText_MyEventSizeChanged", ex.Message);
            }
        }

        // ####################################################################################################
        // #  
        // #  Function theText_MyEventDataChanged
        // #  method is called by: from MyTextControl
        // #  method calls: - SaveUndoSettings
        // # 
        // ####################################################################################################
        private void theText_MyEventDataChanged(object sender, MyTextControl.MyEventArgs02 e)
        {
            // No undo step is recorded during init, while UpdateControls is running, before a
            // project is loaded, or while the page changes. Those changes come from code, not from
            // the user.
            if (!m_bInitReady || m_bUpdateControlsRunning || !m_bProjectLoaded || m_bChangingPage)
            {
                return;
            }

            SaveUndoSettings(false);
        }

        // ####################################################################################################
        // #  
        // #  Function m_DateControl_MyEventDataChanged
        // #  method is called by: from MyDateControl
        // #  method calls: - SaveUndoSettings
        // #
        // #  Copies the texts below the days of the second half of the month to m_DateControl02
        // # 
        // ####################################################################################################
        private void m_DateControl_MyEventDataChanged(object sender, MyDateControl.MyEventArgs02 e)
        {
            // The copy and the undo step happen only when m_bSplit is false. Otherwise the first
            // control's change records no undo step here.
            if (!m_DateControl.m_bSplit)
            {
                // aDay 0..15 covers 16 days, and each day has 10 rows. Entry 15 + aDay of the
                // first control lands in entry aDay of the second one. So the first control's days
                // 15..30 mirror into the second control's days 0..15.
                for (int aDay = 0; aDay <= 15; aDay++)
                {
                    for (int reihe = 0; reihe < 10; reihe++)
                    {
                        string tmpData = m_DateControl.GetTextBelowDay(aDay + 15, reihe);
                        m_DateControl02.SetTextBelowDay(aDay, reihe, tmpData);
                    }
                }

                SaveUndoSettings(false);
            }
        }

        // ####################################################################################################
        // #  
        // #  Function m_DateControl_MyEventTextBoxClicked
        // #  method is called by: from MyDateControl
        // # 
        // #  Resets the text of the active day if no day was clicked
        // # 
        // ####################################################################################################
        private void m_DateControl_MyEventTextBoxClicked(object sender, MyDateControl.MyEventArgs02 e)
        {
            // If a day was clicked in either control, that control set m_bDayClicked before this
            // event. Only a click on no day clears the active day text in both controls.
            if ((!m_DateControl.m_bDayClicked) && (!m_DateControl02.m_bDayClicked))
            {                                                                               // set both m_DateControl.m_ActiveDay.m_strDay and
                m_DateControl.m_ActiveDay.m_strDay = m_DateControl02.m_ActiveDay.m_strDay = "";      //   m_DateControl02.m_ActiveDay.m_strDay to ""
            }
            SetDateControlMouseLeftButtonDown();
            SetCanvasPageMouseLeftButtonDown();
            // Both flags are cleared after handling, so the next click starts unflagged.
            m_DateControl.m_bDayClicked = m_DateControl02.m_bDayClicked = false;            // set both m_bDayClicked-flag to false
        }

        // ####################################################################################################
        // #  
        // #  Function m_DateControl02_MyEventTextBoxClicked
        // #  method is called by: from MyDateControl
        // # 
        // #  Resets the text of the active day if no day was clicked
        // # 
        // ####################################################################################################
        private void m_DateControl02_MyEventTextBoxClicked(object sender, MyDateControl.MyEventArgs02 e)
        {
            // This uses the same rule as m_DateControl_MyEventTextBoxClicked. The only difference
            // is that the mouse-down setup is done for the second date control.
            if ((!m_DateControl.m_bDayClicked) && (!m_DateControl02.m_bDayClicked))
            {                                                                               // set both m_DateControl.m_ActiveDay.m_strDay and
                m_DateControl.m_ActiveDay.m_strDay = m_DateControl02.m_ActiveDay.m_strDay = "";      //   m_DateControl02.m_ActiveDay.m_strDay to ""
            }
            SetDateControl02MouseLeftButtonDown();
            SetCanvasPageMouseLeftButtonDown();
            m_DateControl.m_bDayClicked = m_DateControl02.m_bDayClicked = false;            // set both m_bDayClicked-flag to false
        }

        // ####################################################################################################
        // #  
        // #  Function m_DateControl02_MyEventDataChanged
        // #  method is called by: from MyDateControl
        // #  method calls: - SaveUndoSettings
        // # 
        // #  Copies the texts below the days of m_DateControl02 to the second half of m_DateControl
        // # 
        // ####################################################################################################
        private void m_DateControl02_MyEventDataChanged(object sender, MyDateControl.MyEventArgs02 e)
        {
            // This is the reverse of the copy in m_DateControl_MyEventDataChanged. Entry aDay of
            // the second control goes back to entry aDay + 15 of the first, so edits in either
            // control keep both in step.
            for (int aDay = 0; aDay <= 15; aDay++)
            {
                for (int reihe = 0; reihe < 10; reihe++)
                {
                    string tmpData = m_DateControl02.GetTextBelowDay(aDay, reihe);
                    m_DateControl.SetTextBelowDay(aDay + 15, reihe, tmpData);
                }
            }

            SaveUndoSettings(false);
        }


        // ####################################################################################################
        // #  
        // #  Function theRectangle_MyEventSizeChanged
        // #  method is called by: from MyRectangleControl
        // #  method calls: - UpdateControls
        // #
        // ####################################################################################################
        private void theRectangle_MyEventSizeChanged(object sender, MyRectangleControl.MyEventArgs02 e)
        {
            // This is skipped while UpdateControls runs, because resizes caused by that pass would
            // call it again.
            if (!m_bInitReady || m_bUpdateControlsRunning)
            {
                return;
            }
            UpdateControls();
        }

        // ####################################################################################################
        // #  
        // #  Function theImage_MyEventSizeChanged
        // #  method is called by: - Image-Control 
        // #  method calls: - CheckImageBlitzer
        // #                - UpdateControls
        // #  
        // ####################################################################################################
        private void theImage_MyEventSizeChanged(object sender, MyImageControl.MyEventArgs02 e)
        {
            if (!m_bInitReady)
            {
                return;
            }

            // CheckImageBlitzer runs on every resize after init, even during an update pass. Only
            // the UpdateControls refresh is skipped.
            CheckImageBlitzer();

            if (!m_bUpdateControlsRunning)
            {
                UpdateControls();
            }
        }

        // ####################################################################################################
        // #  
        // #  Function theStamp_MyEventSizeChanged
        // #  method is called by: - Stamp-Control 
        // #  method calls: - UpdateControls
        // #
        // ####################################################################################################
        private void theStamp_MyEventSizeChanged(object sender, MyImageControl.MyEventArgs02 e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
            {
                return;
            }

            UpdateControls();
        }

        // ####################################################################################################
        // #  
        // #  Function theClipOnline_MyEventSizeChanged
        // #  method is called by: - ClipOnline-Control 
        // #  method calls: - UpdateControls
        // #
        // ####################################################################################################
        private void theClipOnline_MyEventSizeChanged(object sender, MyImageControl.MyEventArgs02 e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
            {
                return;
            }

            UpdateControls();
        }

        // ####################################################################################################
        // #  
        // #  Function theClipOnline_MyEventDataChanged
        // #  method is called by: - ClipOnline-Control 
        // #  method calls: - SaveUndoSettings
        // #
        // ####################################################################################################
        private void theClipOnline_MyEventDataChanged(object sender, MyImageControl.MyEventArgs02 e)
        {
            // Every data change of this control records an undo step, with no guard flags.
            SaveUndoSettings(false);
        }

        // ####################################################################################################
        // #  
        // #  Function theStamp_MyEventDataChanged
        // #  method is called by: - Stamp-Control 
        // #  method calls: - SaveUndoSettings
        // #
        // ####################################################################################################
        private void theStamp_MyEventDataChanged(object sender, MyImageControl.MyEventArgs02 e)
        {
            SaveUndoSettings(false);
        }

        // ####################################################################################################
        // #  
        // #  Function theClip_MyEventSizeChanged
        // #  method is called by: - Clip-Control 
        // #  method calls: - UpdateControls
        // #
        // ####################################################################################################
        private void theClip_MyEventSizeChanged(object sender, MyClipArtControl.MyEventArgs02 e)
        {
            if (!m_bInitReady || m_bUpdateControlsRunning)
            {
                return;
            }

            UpdateControls();
        }

        // ####################################################################################################
        // #  
        // #  Function theClip_MyEventDataChanged
        // #  method is called by: - Clip-Control 
        // #  method calls: - SaveUndoSettings
        // #
        // ####################################################################################################
        private void theClip_MyEventDataChanged(object sender, MyClipArtControl.MyEventArgs02 e)
        {
            SaveUndoSettings(false);
        }

        // ####################################################################################################
        // #  
        // #  Function theText_MyEventMouseLeftButtonDown
        // #  method is called by: from MyTextControl
        // #  method calls: - _SetFocus 
        // # 
        // ####################################################################################################
        private void theText_MyEventMouseLeftButtonDown(object sender, MyTextControl.MyEventArgs02 e)
        {
            MyTextControl theText = (MyTextControl)sender;
            // A left click on a text moves keyboard focus to it. The text's GotFocus handler then
            // sets the focus flags.
            theText._SetFocus();
        }

        // ####################################################################################################
        // #  
        // #  Function theText_GotFocus
        // #  method is called by: from MyTextControl
        // #  method calls: UpdateActivation 
        // # 
        // ####################################################################################################
        private void theText_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // m_nArrayNr is taken to be the text's position in ArrayTexts. The loop below
                // gives focus to the entry at that position.
                int nr = ((MyTextControl)sender).m_nArrayNr;
                // All other element kinds lose focus first, so at most one text keeps m_bHasFocus.
                m_DateControl.m_bHasFocus = false;
                m_DateControl02.m_bHasFocus = false;

                foreach (MyRectangleControl aRectangle in ArrayRectangles)
                {
                    aRectangle.m_bHasFocus = false;
                }
                foreach (MyLineControl aLine in ArrayLines)
                {
                    aLine.m_bHasFocus = false;
                }
                foreach (MyImageControl anImage in ArrayImages)
                {
                    anImage.m_bHasFocus = false;
                }
                foreach (MyImageControl aStamp in ArrayStamps)
                {
                    aStamp.m_bHasFocus = false;
                }
                foreach (MyClipArtControl aClip in ArrayClipArts)
                {
                    aClip.m_bHasFocus = false;
                }
                foreach (MyMonthThumbControl aThumb in ArrayMonthThumbs)
                {
                    aThumb.m_bHasFocus = false;
                }

                int i = 0;

                foreach (MyTextControl p in ArrayTexts)
                {
                    if (nr == i)
                    {
                        p.m_bHasFocus = true;
                    }
                    else
                    {
                        p.m_bHasFocus = false;
                    }
                    i++;
                }

                // UpdateActivation runs after the focus flags are settled, because it reads them
                // to decide which panel to show.
                UpdateActivation(true);
            }
            catch (Exception ex)
            {
                AddError("theText_GotFocus", ex.Message);
            }
        }

        // ####################################################################################################
        // #  
        // #  Function theText_MyEventDeleteControl
        // #  method is called by: from MyTextControl
        // #  method calls: - DeleteText
        // # 
        // ####################################################################################################
        private void theText_MyEventDeleteControl(object sender, MyTextControl.MyEventArgs02 e)
        {
            try
            {
                MyTextControl theText = (MyTextControl)sender;
                DeleteText(theText);
            }
            catch (Exception ex) 
            {
                AddError("theText_MyEventDeleteControl", ex.Message);
            }
        }

        // ####################################################################################################
        // #  
        // #  Function DeleteText
        // #  method is called by: - from theText_MyEventDeleteControl
        // #  method calls: - SaveUndoSettings
        // #                - UpdateActivation
        // #
        // #  Deletes a text
        // # 
        // ####################################################################################################
        private void DeleteText(MyTextControl theText)
        {
            try
            {
                if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Textfeld aus der Ansicht entfernen?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {                                                   // start of If-Statement
                    // A text is hidden, not removed, so m_nArrayNr values of other texts still
                    // match their positions in ArrayTexts. Unlike stamps and clip art, no add
                    // button is shown again.
                    theText.Visibility = Visibility.Collapsed;              // hide MyTextControl sent as method's parameter
                    theText.m_bHasFocus = false;                        // set its Focus to false
                    
                    SaveUndoSettings(false);
                    UpdateActivation(false);
                }                                                   // end of If-Statement;
            }                                                       // end of Try-Part
            catch (Exception e)
            {
                AddError("DeleteText", e.Message);
            }
        }

        // ####################################################################################################
        // #  
        // #  Function theImage_MyEventDeleteControl
        // #  method is called by: from MyImageControl
        // #  method calls: - DeleteImage
        // # 
        // ####################################################################################################
        private void theImage_MyEventDeleteControl(object sender, MyImageControl.MyEventArgs02 e)
        {
            DeleteImage((MyImageControl)sender);
        }

        // ####################################################################################################
        // #  
        // #  Function DeleteImage
        // #  method is called by: - from theImage_MyEventDeleteControl
        // #  method calls: - UpdateControls
        // #                - SaveUndoSettings
        // #                - UpdateActivation
        // #
        // #  Enables user to delete an Image (the image file is moved to the undo folder)
        // # 
        // ####################################################################################################
        private void DeleteImage(MyImageControl theImage)
        {
            try
            {
                if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bild aus der Ansicht entfernen?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The control is hidden, not removed, so every other control keeps its array
                    // index. Index-based file names and m_nArrayNr lookups rely on this.
                    theImage.SetSourceNull();

                    theImage.m_bHasFocus = false;                            // set its Focus to false
                    theImage.Visibility = Visibility.Collapsed;                 // hide MyImageControl sent as method's parameter

                    // Controls are refreshed before the file is moved and before the undo step is
                    // saved, so the saved settings see the hidden image.
                    UpdateControls();

                    // Files live in the user's isolated storage under the project name, in
                    // "images" and "undo/<step>" subfolders.
                    using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        string isoPath = m_strProjectName + "/images/";
                        string undoPath = m_strProjectName + "/undo/";

                        string tmpStr = "";
                        // The undo step is padded to four digits so folder names sort in step
                        // order. For example, 7 becomes "0007", 42 becomes "0042" and 512 becomes
                        // "0512".
                        if (m_nUndoStep < 10)
                        {
                            tmpStr = "000" + m_nUndoStep.ToString();
                        }
                        else if (m_nUndoStep < 100)
                        {
                            tmpStr = "00" + m_nUndoStep.ToString();
                        }
                        else if (m_nUndoStep < 1000)
                        {
                            tmpStr = "0" + m_nUndoStep.ToString();
                        }
                        else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                        {
                            tmpStr = "" + m_nUndoStep.ToString();
                        }

                        undoPath += tmpStr + "/";
                        if (!store.DirectoryExists(undoPath))
                        {
                            store.CreateDirectory(undoPath);
                        }

                        // The file name is built from year, month and array index. For example,
                        // year 2024, month 3 and index 2 give "image_2024_3_2.png". The same name
                        // is used in the images and undo folders.
                        string aFileName = "image_" + m_nYear + "_" + m_nMonth + "_" + theImage.m_nArrayNr.ToString() + ".png";
                        string isoPath_and_FileName = isoPath + aFileName;
                        string undoPath_and_FileName = undoPath + aFileName;
                        // The file is moved only if one exists. An image with no stored file is
                        // still hidden and still gets an undo step.
                        if (store.FileExists(isoPath_and_FileName))
                        {
                            // An earlier file for this step is removed first, because
                            // IsolatedStorageFile.MoveFile throws when the destination already
                            // exists.
                            if (store.FileExists(undoPath_and_FileName))
                            {
                                store.DeleteFile(undoPath_and_FileName);
                            }
                            store.MoveFile(isoPath_and_FileName, undoPath_and_FileName);
                        }
                    }

                    // The undo step is saved after the file has moved into this step's undo
                    // folder.
                    SaveUndoSettings(false);
                    UpdateActivation(false);
                }
            }
            catch (Exception e)
            {
                AddError("DeleteImage", e.Message);
            }
        }

        // ####################################################################################################
        // #  
        // #  Function theImage_MyEventCropStarted
        // #  method is called by: from MyImageControl
        // #  method calls:- UpdateActivation
        // # 
        // # 
        // ####################################################################################################
        private void theImage_MyEventCropStarted(object sender, MyImageControl.MyEventArgs02 e)
        {
            try
            {
                // Every element loses focus before the cropped image gets it. This way the crop
                // panel, not another element's panel, is activated.
                foreach (MyRectangleControl aRectangle in ArrayRectangles)
                {
                    aRectangle.m_bHasFocus = false;
                }
                foreach (MyLineControl aLine in ArrayLines)
                {
                    aLine.m_bHasFocus = false;
                }
                foreach (MyImageControl anImage in ArrayImages)
                {
                    anImage.m_bHasFocus = false;
                }
                foreach (MyImageControl aStamp in ArrayStamps)
                {
                    aStamp.m_bHasFocus = false;
                }
                foreach (MyClipArtControl aClip in ArrayClipArts)
                {
                    aClip.m_bHasFocus = false;
                }
                foreach (MyTextControl aText in ArrayTexts)
                {
                    aText.m_bHasFocus = false;
                }
                foreach (MyMonthThumbControl aThumb in ArrayMonthThumbs)
                {
                    aThumb.m_bHasFocus = false;
                }
                m_DateControl.m_bHasFocus = false;
                m_DateControl02.m_bHasFocus = false;

                MyImageControl theImage = (MyImageControl)sender;
                theImage.m_bHasFocus = true;
                theImage.Focus();

                UpdateActivation(true);

                // The crop expander is opened after UpdateActivation, so the activation pass does
                // not undo the expansion.
                ExpanderImageCrop.IsExpanded = true;
            }
            catch (Exception ex)
            {
                AddError("theImage_MyEventCropStarted",ex.Message);
            }
        }

        // ####################################################################################################
        // #  
        // #  Function theImage_MyEventCropCompleted
        // #  method is called by: from MyImageControl
        // # 
        // ####################################################################################################

        private void theImage_MyEventCropCompleted(object sender, MyImageControl.MyEventArgs02 e)
        {
            // When cropping ends, both crop buttons are shown again and the crop shape choices are
            // locked until a new crop starts.
            ButtonImageStartCropping.Visibility = ButtonImageNoCropping.Visibility = Visibility.Visible;
            RadioCropImage_Free.IsEnabled = RadioCropImage_Ellipse.IsEnabled = RadioCropImage_Rect.IsEnabled = false;
        }

        #endregion
      }
    #endregion
}
