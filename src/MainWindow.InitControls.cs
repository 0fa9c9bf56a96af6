/*
 * Builds and refreshes the designer's page canvas and its navigation combo boxes for the main
 * window. InitControls empties CanvasPage and adds back the background, every non-null object held
 * in the per-kind arrays, the date controls, a binding strip, rulers and smart guides, resetting
 * each helper to hidden. The number-picker handlers give focus to the object in the chosen array
 * slot and refresh activation, and the drag handlers move the smart guides within the page. The
 * AddPage, AddDays and AddMonth methods fill ComboPage, ComboDay and ComboMonth from the product
 * or card type, the year and m_nMonth, and most of them report exceptions through AddError.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Globalization;
using System.Xml.Serialization;
using Microsoft.Win32;
using Xceed.Wpf.Toolkit;
using System.Windows.Media.Effects;


namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Puts focus on the image in the slot chosen by the up-down, but only when that image is
        /// visible; otherwise every object stays deactivated and a placeholder label is shown
        /// instead.
        /// </summary>
        private void UpDown_ImageNumber_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The up-down is 1-based and the array is 0-based, so a value of 3 selects ArrayImages
            // slot 2.
            int nIndex = Convert.ToInt16(UpDown_ImageNumber.Value) - 1;
            MyImageControl ImgControl = (MyImageControl)ArrayImages.GetValue(nIndex);

            // Clearing every object's focus first leaves at most this one image focused when
            // UpdateActivation reads the flags.
            DeactivateAllObjects();
            if (ImgControl.Visibility.Equals(Visibility.Visible))
            {
                ImgControl.m_bHasFocus = true;
            }
            UpdateActivation(false);

            // The placeholder shows exactly when the selected slot's control is not visible, so it
            // signals an unused slot.
            TextImageNumber_Empty.Visibility = ImgControl.Visibility.Equals(Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Same steps as the image handler, applied to the text array and its own placeholder
        /// label.
        /// </summary>
        private void UpDown_TextNumber_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A value of 1 maps to ArrayTexts slot 0.
            int nIndex = Convert.ToInt16(UpDown_TextNumber.Value) - 1;
            MyTextControl TextControl = (MyTextControl)ArrayTexts.GetValue(nIndex);

            DeactivateAllObjects();
            if (TextControl.Visibility.Equals(Visibility.Visible))
            {
                TextControl.m_bHasFocus = true;
            }
            UpdateActivation(false);
            TextTextNumber_Empty.Visibility = TextControl.Visibility.Equals(Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Rebuilds CanvasPage from scratch, and the order of the Add calls sets the drawing order:
        /// later children are drawn over earlier ones when no z-index is set. The background sits
        /// at the bottom, then images, texts, month thumbs, stamps, cliparts, rectangles and lines,
        /// then the date controls, with the binding strip, rulers and guides on top.
        /// </summary>
        void InitControls() 
        {
             try
            {
                // Clearing first is required because WPF throws when an element that is still a
                // child of a panel is added again, which would happen on a second run.
                CanvasPage.Children.Clear();

                m_RenderTargetBitmap = null;

                CanvasPage.Children.Add(m_RectangleBG);          
                CanvasPage.Children.Add(m_BG_Border);

                //images
                for (int iControl = 0; iControl < 40; iControl++)
                {
                    // Slots may be empty, so only filled ones are placed. The fixed bound of 40
                    // must not exceed the array length; otherwise GetValue throws, the catch
                    // reports it and the canvas stays partly filled.
                    if (ArrayImages.GetValue(iControl) != null)
                    {
                        MyImageControl ImageControl = (MyImageControl)ArrayImages.GetValue(iControl);
                        CanvasPage.Children.Add(ImageControl);
                    }
                }

                //texts
                for (int iControl = 0; iControl < 30; iControl++)
                {
                    if (ArrayTexts.GetValue(iControl) != null)
                    {
                        MyTextControl TextControl = (MyTextControl)ArrayTexts.GetValue(iControl);
                        CanvasPage.Children.Add(TextControl);
                    }
                }

                // Month thumbnails use a fixed bound of 12 slots.
                for (int iControl = 0; iControl < 12; iControl++)
                {
                    if (ArrayMonthThumbs.GetValue(iControl) != null)
                    {
                        MyMonthThumbControl MonthThumbControl = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(iControl);
                        CanvasPage.Children.Add(MonthThumbControl);
                    }
                }

                //stamps
                for (int iControl = 0; iControl < 20; iControl++)
                {
                    if (ArrayStamps.GetValue(iControl) != null)
                    {
                        MyImageControl ImageControl = (MyImageControl)ArrayStamps.GetValue(iControl);
                        CanvasPage.Children.Add(ImageControl);
                    }
                }

                //clipart
                for (int iControl = 0; iControl < 20; iControl++)
                {
                    if (ArrayClipArts.GetValue(iControl) != null)
                    {
                        MyClipArtControl ClipArtControl = (MyClipArtControl)ArrayClipArts.GetValue(iControl);
                        CanvasPage.Children.Add(ClipArtControl);
                    }
                }

                //rectangle
                for (int iControl = 0; iControl < 30; iControl++)
                {
                    if (ArrayRectangles.GetValue(iControl) != null)
                    {
                        MyRectangleControl RectangleControl = (MyRectangleControl)ArrayRectangles.GetValue(iControl);
                        CanvasPage.Children.Add(RectangleControl);
                    }
                }

                //line
                for (int iControl = 0; iControl < 30; iControl++)
                {
                    if (ArrayLines.GetValue(iControl) != null)
                    {
                        MyLineControl LineControl = (MyLineControl)ArrayLines.GetValue(iControl);
                        CanvasPage.Children.Add(LineControl);
                    }
                }



                // Both date controls are always added, but the second starts hidden and with
                // m_bShow false, so only the first is shown until something turns the second on.
                CanvasPage.Children.Add(m_DateControl);
                CanvasPage.Children.Add(m_DateControl02);
                m_DateControl02.Visibility = System.Windows.Visibility.Hidden;
                m_DateControl02.m_bShow = false;

                // The binding strip is rebuilt empty, 100 units high and as wide as the page, and
                // pinned to the page's top-left corner.
                CanvasBinding.Children.Clear();
                CanvasBinding.Width = CanvasPage.Width;
                CanvasBinding.Height = 100;
                // The strip ignores hit testing, so clicks on its area reach the objects beneath
                // it.
                CanvasBinding.IsHitTestVisible = false;
                SolidColorBrush brush = new SolidColorBrush(Colors.Transparent);
                CanvasBinding.Background = brush;

                Canvas.SetTop(CanvasBinding, 0);
                Canvas.SetLeft(CanvasBinding, 0);
                CanvasPage.Children.Add(CanvasBinding);                
                          
                                         
                // The horizontal ruler is placed 120 units down and the vertical one 120 units
                // across. Both start hidden with their checkboxes unchecked, so the UI and the
                // rulers agree after a rebuild.
                Canvas.SetTop(m_RulerH, 120);
                Canvas.SetLeft(m_RulerH, 0);
                CanvasPage.Children.Add(m_RulerH);
                m_RulerH.Visibility = System.Windows.Visibility.Hidden;
                CheckRulerH.IsChecked = false;

                Canvas.SetTop(m_RulerV, 0);
                Canvas.SetLeft(m_RulerV, 120);
                CanvasPage.Children.Add(m_RulerV);
                m_RulerV.Visibility = System.Windows.Visibility.Hidden;
                CheckRulerV.IsChecked = false;


                // Only the left coordinate is set for the vertical guide; its unset top reads as
                // NaN, which a Canvas places at 0.
                Canvas.SetLeft(m_SmartGuideV, 100);
                CanvasPage.Children.Add(m_SmartGuideV);
                m_SmartGuideV.Visibility = System.Windows.Visibility.Hidden;
                CheckSmartGuideV.IsChecked = false;
                CheckSmartGuideV_center.IsChecked = false;
                // The centre option is unchecked and hidden along with the guide itself, so it
                // cannot be chosen while the guide is off.
                CheckSmartGuideV_center.Visibility = System.Windows.Visibility.Hidden;


                // The horizontal guide mirrors the vertical one: only its top is set at 100 and
                // its left falls back to 0.
                Canvas.SetTop(m_SmartGuideH, 100);
                CanvasPage.Children.Add(m_SmartGuideH);
                m_SmartGuideH.Visibility = System.Windows.Visibility.Hidden;
                CheckSmartGuideH.IsChecked = false;
                CheckSmartGuideH_center.IsChecked = false;
                CheckSmartGuideH_center.Visibility = System.Windows.Visibility.Hidden;
 
            }
            catch (Exception our_Exception) 
            {
                AddError("InitControls",our_Exception.Message); 
            }
        }

        /// <summary>
        /// Moves the vertical guide sideways by the drag amount unless its centre option is
        /// checked, which keeps it where it is. A step that would put the guide at or below 0, or
        /// at or past the page width minus the guide width, is dropped whole rather than clamped.
        /// For example, with a page 800 wide, a guide 2 wide at 790 and a drag of +10, the result
        /// of 800 is not below 798, so the guide stays at 790.
        /// </summary>
        private void theSmartGuideV_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (!CheckSmartGuideV_center.IsChecked.Value)
            {
                Thumb ExternalObject = (Thumb)sender;
                double dTop = Canvas.GetLeft(ExternalObject);
                dTop = dTop + e.HorizontalChange;
                if ((dTop > 0) && (dTop < (CanvasPage.Width - ExternalObject.Width)))
                    Canvas.SetLeft(ExternalObject, dTop);
            }
        }
        /// <summary>
        /// Vertical counterpart of the handler above: it uses VerticalChange and the page height,
        /// with the same strict bounds and the same skip while centred.
        /// </summary>
        private void theSmartGuideH_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (!CheckSmartGuideH_center.IsChecked.Value)
            {
                Thumb ExternalObject = (Thumb)sender;
                double dTop = Canvas.GetTop(ExternalObject);
                dTop = dTop + e.VerticalChange;
                if ((dTop > 0) && (dTop < (CanvasPage.Height - ExternalObject.Height)))
                    Canvas.SetTop(ExternalObject, dTop);
            }
        }
        /// <summary>
        /// Counts the pages stored for m_nYear by probing numbers 1 to 99 and stopping at the first
        /// missing one, then lists one numbered entry per page. If pages 1 to 3 exist and 4 does
        /// not, the combo shows 1, 2 and 3 even if page 5 exists.
        /// </summary>
        void AddPageItems()
        {
            try
            {
                m_nNrOfPages = 0;
                for (int i = 1; i < 100; i++)
                {
                    if (IsPageInXML(m_nYear, i) == false)
                        break;
                    else
                        m_nNrOfPages++;
                }

                // With no stored page the combo still gets one entry, and m_nMonth is reset to 1
                // so that the selection below is index 0.
                if (m_nNrOfPages == 0)
                {
                    m_nNrOfPages = 1;
                    m_nMonth = 1;
                }

                // The flag is true only while the old items are removed, so code that reads it can
                // tell that clearing apart from the refill and reselection that follow.
                m_bUpdateControlsRunning = true;
                ComboPage.Items.Clear();
               
                m_bUpdateControlsRunning = false;
                for (int t = 1; t <= m_nNrOfPages; t++)
                {
                    ComboBoxItem ComboBoxItem = new ComboBoxItem();
                    TextBlock TextBlock = new TextBlock();
                    TextBlock.Text = t.ToString();
                    ComboBoxItem.Content = TextBlock;
                    ComboPage.Items.Add(ComboBoxItem);
                }

                // The selection is 1-based m_nMonth minus one; an m_nMonth beyond the page count
                // gives an index with no item.
                ComboPage.SelectedIndex = m_nMonth - 1;
            }
            catch (Exception our_Exception)
            {
                AddError("AddPageItems",our_Exception.Message); 
            }
        }

        /// <summary>
        /// Fills the page combo with exactly two fixed entries, "Vorderseite" and "Rückseite", and
        /// sets the page count to 2. m_bHandleDateSelection is set to false here and stays false
        /// when this method returns.
        /// </summary>
        void AddPageItemsPVC()
        {
            m_bHandleDateSelection = false;
            try
            {
                ComboPage.Items.Clear();
                ComboBoxItem ComboBoxItem1 = new ComboBoxItem();
                TextBlock TextBlock1 = new TextBlock();
                TextBlock1.Text = "Vorderseite";
                ComboBoxItem1.Content = TextBlock1;
                ComboPage.Items.Add(ComboBoxItem1);

                ComboBoxItem ComboBoxItem2 = new ComboBoxItem();
                TextBlock TextBlock2 = new TextBlock();
                TextBlock2.Text = "Rückseite";
                ComboBoxItem2.Content = TextBlock2;
                ComboPage.Items.Add(ComboBoxItem2);
                
                // m_nMonth 1 selects the first entry and 2 the second.
                ComboPage.SelectedIndex = m_nMonth - 1;
                m_nNrOfPages = 2;
            }
            catch (Exception our_Exception)
            {
                AddError("AddPageItemsPVC", our_Exception.Message);
            }
        }

        /// <summary>
        /// Builds the same two-entry page list for greeting cards, with labels taken from
        /// m_nCardType: type 2 gives "Vorderseite" and "Rückseite", and type 3 gives "Außenseite"
        /// and "Innenseite". For any other type both entries are added with empty text.
        /// </summary>
        void AddPageItemsGreetingCard()
        {
            try
            {
                ComboPage.Items.Clear();
                ComboBoxItem ComboBoxItem1 = new ComboBoxItem();
                TextBlock TextBlock1 = new TextBlock();

                if (m_nCardType.Equals(2))
                {
                    TextBlock1.Text = "Vorderseite";
                }
                else if (m_nCardType.Equals(3))
                {
                    TextBlock1.Text = "Außenseite";

                }

                ComboBoxItem1.Content = TextBlock1;
                ComboPage.Items.Add(ComboBoxItem1);

                ComboBoxItem ComboBoxItem2 = new ComboBoxItem();
                TextBlock TextBlock2 = new TextBlock();
                if (m_nCardType.Equals(2))
                {
                    TextBlock2.Text = "Rückseite";
                }
                else if (m_nCardType.Equals(3))
                {
                    TextBlock2.Text = "Innenseite";
                }

                ComboBoxItem2.Content = TextBlock2;
                ComboPage.Items.Add(ComboBoxItem2);

                ComboPage.SelectedIndex = m_nMonth - 1;
                m_nNrOfPages = 2;
            }
            catch (Exception our_Exception)
            {
                AddError("AddPageItemsGreetingCard", our_Exception.Message);
            }
        }

        /// <summary>
        /// Builds the day combo as a cover entry followed by the numbers 6 to 24, which makes 20
        /// entries: index 0 is the cover and index 1 is 6. It then always rebuilds the month combo.
        /// </summary>
        void AddDaysItems()
        {
            try
            {
                ComboDay.Items.Clear();

                //cover page first 
                ComboBoxItem ComboBoxItem = new ComboBoxItem();
                TextBlock TextBlock = new TextBlock();
                TextBlock.Text = "Deckblatt";
                ComboBoxItem.Content = TextBlock;
                ComboDay.Items.Add(ComboBoxItem);

                for (int t = 6; t <= 24; t++)
                {
                    ComboBoxItem = new ComboBoxItem();
                    TextBlock = new TextBlock();
                    TextBlock.Text = t.ToString();
                    ComboBoxItem.Content = TextBlock;
                    ComboDay.Items.Add(ComboBoxItem);
                }
                AddMonthItems();
            }
            catch (Exception our_Exception)
            {
                AddError("AddDaysItems",our_Exception.Message); 
            }
        }

        /// <summary>
        /// Fills ComboMonth according to m_nProductType. Types 0, 1 and 20 get a cover plus the 12
        /// months, type 3 gets a cover plus two entries per month, and type 4 gets a cover plus one
        /// entry per calendar week. Type 2 leaves the combo untouched, and any other type leaves it
        /// empty. Index 0 is always the cover, so m_nMonth is used directly as the index.
        /// </summary>
        void AddMonthItems()
        {
            if (m_nProductType.Equals(2))
                return;

            // Date selection handling is switched off while items are rebuilt and only switched
            // back on after the selection is set. An exception therefore leaves it off.
            m_bHandleDateSelection = false;
            try
            {
                ComboMonth.Items.Clear();
                if (m_nProductType.Equals(0) || m_nProductType.Equals(1) || m_nProductType.Equals(20))
                {
                    for (int iValue = 0; iValue <= 12; iValue++)
                    {
                        ComboBoxItem ComboBoxItem = new ComboBoxItem();
                        TextBlock TextBlock = new TextBlock();
                        switch (iValue)
                        {
                            case 0: TextBlock.Text = "Deckblatt"; break;
                            case 1: TextBlock.Text = "Januar"; break;
                            case 2: TextBlock.Text = "Februar"; break;
                            case 3: TextBlock.Text = "März"; break;
                            case 4: TextBlock.Text = "April"; break;
                            case 5: TextBlock.Text = "Mai"; break;
                            case 6: TextBlock.Text = "Juni"; break;
                            case 7: TextBlock.Text = "Juli"; break;
                            case 8: TextBlock.Text = "August"; break;
                            case 9: TextBlock.Text = "September"; break;
                            case 10: TextBlock.Text = "Oktober"; break;
                            case 11: TextBlock.Text = "November"; break;
                            case 12: TextBlock.Text = "Dezember"; break;
                        }
                        ComboBoxItem.Content = TextBlock;
                        ComboMonth.Items.Add(ComboBoxItem);
                    }
                }
                else if (m_nProductType.Equals(3))
                {
                    // In this layout each month takes two entries, so month n is at index 2n-1 and
                    // its second page at 2n; for example March is 5 and "März 2" is 6.
                    for (int iValue = 0; iValue <= 24; iValue++)
                    {
                        ComboBoxItem ComboBoxItem = new ComboBoxItem();
                        TextBlock TextBlock = new TextBlock();
                        switch (iValue)
                        {
                            case 0: TextBlock.Text = "Deckblatt"; break;
                            case 1: TextBlock.Text = "Januar"; break;
                            case 2: TextBlock.Text = "Januar 2"; break;
                            case 3: TextBlock.Text = "Februar"; break;
                            case 4: TextBlock.Text = "Februar 2"; break;
                            case 5: TextBlock.Text = "März"; break;
                            case 6: TextBlock.Text = "März 2"; break;
                            case 7: TextBlock.Text = "April"; break;
                            case 8: TextBlock.Text = "April 2"; break;
                            case 9: TextBlock.Text = "Mai"; break;
                            case 10: TextBlock.Text = "Mai 2"; break;
                            case 11: TextBlock.Text = "Juni"; break;
                            case 12: TextBlock.Text = "Juni 2"; break;
                            case 13: TextBlock.Text = "Juli"; break;
                            case 14: TextBlock.Text = "Juli 2"; break;
                            case 15: TextBlock.Text = "August"; break;
                            case 16: TextBlock.Text = "August 2"; break;
                            case 17: TextBlock.Text = "September"; break;
                            case 18: TextBlock.Text = "September 2"; break;
                            case 19: TextBlock.Text = "Oktober"; break;
                            case 20: TextBlock.Text = "Oktober 2"; break;
                            case 21: TextBlock.Text = "November"; break;
                            case 22: TextBlock.Text = "November 2"; break;
                            case 23: TextBlock.Text = "Dezember"; break;
                            case 24: TextBlock.Text = "Dezember 2"; break;
                        }
                        ComboBoxItem.Content = TextBlock;
                        ComboMonth.Items.Add(ComboBoxItem);
                    }

                }
                else if (m_nProductType.Equals(4))
                {
                    //cover page first 
                    ComboBoxItem CoverItem = new ComboBoxItem();
                    TextBlock CoverText = new TextBlock();
                    CoverText.Text = "Deckblatt";
                    CoverItem.Content = CoverText;
                    ComboMonth.Items.Add(CoverItem);

                    // The week count is rebuilt on every call, so it always matches the entries
                    // added below.
                    m_nNumberOfWeeks = 0;
                    int tweek = 0;
                    int ttweek = 0;


                    // Week numbers come from the current culture's calendar, using weeks that
                    // start on Monday where the first week of the year is the first one with at
                    // least four days in that year.
                    System.Globalization.Calendar myCal = DateTimeFormatInfo.CurrentInfo.Calendar;
                    for (int month = 1; month <= 12; month++)
                    {
                        int nbDaysInMonth = myCal.GetDaysInMonth(m_nYear, month);
                        for (int day = 1; day <= nbDaysInMonth; day++)
                        {
                            DateTime ashdate = new DateTime(m_nYear, month, day);
                            tweek = myCal.GetWeekOfYear(ashdate, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                            // Days are walked in order and an entry is added only when the week
                            // number changes from the previous day, so each week appears once.
                            // Days in early January can carry the last week number of the previous
                            // year, so the list can start with a high week number before week 1.
                            if (tweek != ttweek)
                            {
                                ttweek = tweek;
                                m_nNumberOfWeeks++;
                                ComboBoxItem ComboBoxItem = new ComboBoxItem();
                                TextBlock TextBlock = new TextBlock();
                                TextBlock.Text = "Woche " + tweek.ToString();
                                ComboBoxItem.Content = TextBlock;
                                ComboMonth.Items.Add(ComboBoxItem);
                            }
                        }
                    }
                }

                // For a two-per-month list, m_nMonth is still used unchanged as the index, so the
                // value stored there must already be on that scale.
                ComboMonth.SelectedIndex = m_nMonth;
                // UpdateLayout forces a layout pass, so the combo shows the new selection before
                // date handling is switched back on.
                ComboMonth.UpdateLayout();
                m_bHandleDateSelection = true;
            }
            catch (Exception our_Exception)
            {
                AddError("AddMonthItems",our_Exception.Message); 
            }
        }
    }
}
