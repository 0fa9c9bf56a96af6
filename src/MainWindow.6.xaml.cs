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

        private void UpDown_ImageNumber_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            // The up-down shows 1-based numbers; the array is 0-based. Value must stay within
            // 1..array length.
            int zImg = System.Convert.ToInt16(UpDown_ImageNumber.Value) - 1;
            MyImageControl Img = (MyImageControl)ArrayImages.GetValue(zImg);

            // All objects are deactivated first, so at most the chosen one holds focus when
            // activation is updated.
            DeactivateAllObjects();
            // A hidden slot gets no focus, and the "empty" hint is shown instead.
            if (Img.Visibility == System.Windows.Visibility.Visible)  
            {
                Img.m_bHasFocus = true; 
            } 
            UpdateActivation(false); 

            TextImageNumber_Empty.Visibility = (Img.Visibility == System.Windows.Visibility.Visible) ? 
                 System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        private void UpDown_TextNumber_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            // The up-down shows 1-based numbers; the array is 0-based. Value must stay within
            // 1..array length.
            int zText = System.Convert.ToInt16(UpDown_TextNumber.Value) - 1;
            MyTextControl Text = (MyTextControl)ArrayTexts.GetValue(zText);

            // All objects are deactivated first, so at most the chosen one holds focus when
            // activation is updated.
            DeactivateAllObjects();
            if (Text.Visibility == System.Windows.Visibility.Visible)
            {
                Text.m_bHasFocus = true; 
            } 
            UpdateActivation(false);

            TextTextNumber_Empty.Visibility = (Text.Visibility == System.Windows.Visibility.Visible) ? 
                System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible; 
        }

        private void InitControls()
        {
            try
            {
                // Clearing detaches every child first, because a WPF element can have only one
                // visual parent and re-adding it would otherwise fail.
                CanvasPage.Children.Clear();
                m_RenderTargetBitmap = null;

                // Children added later draw on top: background and border at the bottom, then
                // images, texts, month thumbs, stamps, clip arts, rectangles, lines, date boxes,
                // the binding strip, and rulers and guides last.
                CanvasPage.Children.Add(m_RectangleBG);
                CanvasPage.Children.Add(m_BG_Border);

                //Images 
                for (int i = 0; i < 40; i++)
                {
                    if ((MyImageControl)ArrayImages.GetValue(i) != null)
                    {
                        MyImageControl Img = (MyImageControl)ArrayImages.GetValue(i);
                        CanvasPage.Children.Add(Img);
                    }
                }

                //Texts
                for (int i = 0; i < 30; i++)            
                { 
                    if ((MyTextControl)ArrayTexts.GetValue(i) != null)
                    {
                        MyTextControl Text = (MyTextControl)ArrayTexts.GetValue(i);
                        CanvasPage.Children.Add(Text); 
                    }
                }

                //Month_Thumbs
                for (int i = 0; i < 12; i++)
                {
                    if ((MyMonthThumbControl)ArrayMonthThumbs.GetValue(i) != null)
                    {
                        MyMonthThumbControl Text = (MyMonthThumbControl)ArrayMonthThumbs.GetValue(i);
                        CanvasPage.Children.Add(Text);
                    }
                }

                //Stamps 
                for (int i = 0; i < 20; i++)
                {
                    if ((MyImageControl)ArrayStamps.GetValue(i) != null)
                    {
                        MyImageControl Img = (MyImageControl)ArrayStamps.GetValue(i);
                        CanvasPage.Children.Add(Img);
                    }
                }

                //ClipArts
                for (int i = 0; i < 20; i++)
                {
                    if ((MyClipArtControl)ArrayClipArts.GetValue(i) != null)
                    {
                        MyClipArtControl MyClipArt = (MyClipArtControl)ArrayClipArts.GetValue(i);
                        CanvasPage.Children.Add(MyClipArt);
                    }
                }

                //Rectangles 
                for (int i = 0; i < 30; i++)
                {
                    if ((MyRectangleControl)ArrayRectangles.GetValue(i) != null)
                    {
                        MyRectangleControl Rect = (MyRectangleControl)ArrayRectangles.GetValue(i);
                        CanvasPage.Children.Add(Rect);
                    }
                }

                //Lines 
                for (int i = 0; i < 30; i++)
                {
                    if ((MyLineControl)ArrayLines.GetValue(i) != null)
                    {
                        MyLineControl MyLine = (MyLineControl)ArrayLines.GetValue(i);
                        CanvasPage.Children.Add(MyLine);
                    }
                }


                CanvasPage.Children.Add(m_DateControl);
                CanvasPage.Children.Add(m_DateControl02);

                // The second date box starts hidden, and m_bShow is kept in step with its
                // Visibility.
                m_DateControl02.Visibility = System.Windows.Visibility.Hidden;
                m_DateControl02.m_bShow = false;

                CanvasBinding.Children.Clear();

                // The width is copied once, so the strip does not follow later changes to the page
                // width.
                CanvasBinding.Width = CanvasPage.Width;
                CanvasBinding.Height = 100;
                // The strip sits above the page items but must not swallow their clicks.
                CanvasBinding.IsHitTestVisible = false;
                SolidColorBrush TransparentWhite = new SolidColorBrush(Colors.Transparent);
                CanvasBinding.Background = TransparentWhite;

                Canvas.SetTop(CanvasBinding, 0);
                Canvas.SetLeft(CanvasBinding, 0);
                CanvasPage.Children.Add(CanvasBinding);

                //The Rulers
                ////Ruler H
                Canvas.SetTop(m_RulerH, 120f);
                Canvas.SetLeft(m_RulerH, 0f);
                CanvasPage.Children.Add(m_RulerH);
                // Each ruler and guide starts hidden, and its checkbox is reset to match.
                m_RulerH.Visibility = System.Windows.Visibility.Hidden;
                CheckRulerH.IsChecked = false;

                ////Ruler V
                Canvas.SetTop(m_RulerV, 00f);
                Canvas.SetLeft(m_RulerV, 120f);
                CanvasPage.Children.Add(m_RulerV);
                m_RulerV.Visibility = System.Windows.Visibility.Hidden;
                CheckRulerV.IsChecked = false; 

                ////Vertical
                Canvas.SetLeft(m_SmartGuideV, 100f);
                CanvasPage.Children.Add(m_SmartGuideV);
                m_SmartGuideV.Visibility = System.Windows.Visibility.Hidden;
                CheckSmartGuideV.IsChecked = false; 
                CheckSmartGuideV_center.IsChecked = false;
                CheckSmartGuideV_center.Visibility = System.Windows.Visibility.Hidden;

                ////Horizontal
                Canvas.SetTop(m_SmartGuideH, 100f);
                CanvasPage.Children.Add(m_SmartGuideH);
                m_SmartGuideH.Visibility = System.Windows.Visibility.Hidden;
                CheckSmartGuideH.IsChecked = false;
                CheckSmartGuideH_center.IsChecked = false; 
                CheckSmartGuideH_center.Visibility = System.Windows.Visibility.Hidden;
            }
            catch(Exception ex)
            {
                AddError("InitControls", ex.Message); 
            } 
        }

        private void theSmartGuideV_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // While the centre option is checked, the guide ignores dragging.
            if (!CheckSmartGuideV_center.IsChecked.Value)
            {
                Thumb SmartThumb = (Thumb)sender;

                // A move that would land at or past either edge is dropped whole rather than
                // clamped, so a fast drag can leave the guide short of the edge.
                double aLeft = Canvas.GetLeft(SmartThumb) + e.HorizontalChange;
                if (aLeft > 0)
                {
                    if (aLeft < CanvasPage.Width - SmartThumb.Width)
                    { 
                        Canvas.SetLeft(SmartThumb, aLeft);
                    }
                }
            }
        }

        private void M_SmartGuideV_MouseMove(object sender, MouseEventArgs e)
        {
            // Marking the move as handled keeps it from bubbling to the page and window handlers
            // while the guide is under the mouse.
            e.Handled = true; 
        }

        private void theSmartGuideH_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (!CheckSmartGuideH_center.IsChecked.Value)
            {
                Thumb SmartThumb = (Thumb)sender;

                double aTop = Canvas.GetTop(SmartThumb) + e.VerticalChange;
                if (aTop > 0)
                {
                    if (aTop < CanvasPage.Height - SmartThumb.Height)
                    {
                        Canvas.SetTop(SmartThumb, aTop);
                    }
                }
            }
        }

        private void M_SmartGuideH_MouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true; 
        }

        #endregion

        #region Darsteller


        private void AddPageItems()
        {
            try
            {
  #region Kalender 
 
                m_nNrOfPages = 0;
                int zPage = 1;

                // Counts pages 1, 2, 3... present for the year and stops at the first gap, so
                // pages after a missing number are not listed. At most 99 are counted.
                for (zPage = 1; zPage < 100; zPage++) 
                {
                    if (IsPageInXML(m_nYear, zPage))
                    {
                        m_nNrOfPages += 1;
                        continue;
                    }
                    break;
                }

                // With no page found, one page is still offered and m_nMonth is forced to 1 so the
                // selection below lands on index 0.
                if (m_nNrOfPages.Equals(0))
                {
                    m_nNrOfPages = 1; 
                    m_nMonth = 1; 
                }

                // Only the Clear is wrapped by this flag, so the SelectedIndex assignment below
                // runs with it cleared.
                m_bUpdateControlsRunning = true;
                ComboPage.Items.Clear();
                m_bUpdateControlsRunning = false;

                for (zPage = 1; zPage <= m_nNrOfPages; zPage ++)
                {
                    ComboBoxItem Item = new ComboBoxItem();
                    TextBlock aTextBlock = new TextBlock();
                    aTextBlock.Text = zPage.ToString();
                    Item.Content = aTextBlock;
                    ComboPage.Items.Add(Item);
                }

                // Items are 1-based page numbers at 0-based indices, so m_nMonth must lie in
                // 1..m_nNrOfPages.
                ComboPage.SelectedIndex = m_nMonth - 1;
 
                #endregion

            }
            catch (Exception ex)
            {
                AddError("AddPageItems",ex.Message); 
            }
        } 

        private void AddPageItemsPVC()
        {
            // Selection handling is switched off before the combo is rebuilt.
            m_bHandleDateSelection = false;

            try
            {
                ComboPage.Items.Clear(); 

                ComboBoxItem ItemA = new ComboBoxItem();
                TextBlock TextA = new TextBlock();

                TextA.Text = "Vorderseite";
                ItemA.Content = TextA;
                ComboPage.Items.Add(ItemA);

                ComboBoxItem ItemB = new ComboBoxItem();
                TextBlock TextB = new TextBlock();

                TextB.Text = "Rückseite";
                ItemB.Content = TextB;
                ComboPage.Items.Add(ItemB);


                // m_nNrOfPages is set only after this, so a selection handler raised by this
                // assignment still sees the previous page count.
                ComboPage.SelectedIndex = m_nMonth - 1;

                m_nNrOfPages = 2;

            }
            catch (Exception ex)
            {
                AddError("AddPageItemsPVC", ex.Message);
            }
        }

        private void AddPageItemsGreetingCard()
        {
            try
            {
                ComboPage.Items.Clear();

                ComboBoxItem ItemA = new ComboBoxItem();
                TextBlock TextA = new TextBlock();

                // Card type 2 gets front and back, type 3 outside and inside.
                if (m_nCardType.Equals((byte)2))
                {
                    TextA.Text = "Vorderseite"; 
                }
                else  if(m_nCardType.Equals((byte)3))
                {
                    TextA.Text = "Außenseite";
                } 

                ItemA.Content = TextA;
                ComboPage.Items.Add(ItemA);

                ComboBoxItem ItemB = new ComboBoxItem();
                TextBlock TextB = new TextBlock();

                if (m_nCardType.Equals((byte)2))
                {
                    TextB.Text = "Rückseite";
                }
                else if (m_nCardType.Equals((byte)3))
                {
                    TextB.Text = "Innenseite";
                }

                ItemB.Content = TextB;
                ComboPage.Items.Add(ItemB);


                // Two fixed pages, so m_nMonth must be 1 or 2.
                ComboPage.SelectedIndex = m_nMonth - 1;


                m_nNrOfPages = 2;

            }
            catch (Exception ex)
            {
                AddError("AddPageItemsGreetingCard", ex.Message);
            }
        }

        private void AddDaysItems()
        {
            try
            {
                ComboDay.Items.Clear();

                ComboBoxItem Item = new ComboBoxItem();
                TextBlock Text = new TextBlock();
                Text.Text = "Deckblatt";
                Item.Content = Text;
                ComboDay.Items.Add(Item);

                // The cover sheet plus days 6 to 24 gives 20 entries.
                for (int zDay = 6; zDay <= 24; zDay++)
                {
                    Item = new ComboBoxItem();
                    Text = new TextBlock();
                    Text.Text = zDay.ToString(); ;
                    Item.Content = Text;
                    ComboDay.Items.Add(Item);
                }

                AddMonthItems();

            }
            catch(Exception ex)
            {
                AddError("AddDaysItems",ex.Message); 
            }
        }

        private void AddMonthItems()
        {
            // Product type 2 leaves the month combo and the selection flag untouched.
            if (m_nProductType.Equals((byte)2))
                return; 

            // Keeps selection handlers from reacting while items are cleared and refilled.
            m_bHandleDateSelection = false;

            try
            {
                ComboMonth.Items.Clear();

                if (m_nProductType.Equals((byte)0) ||
                     m_nProductType.Equals((byte)1) || 
                     m_nProductType.Equals ((byte)20))
                {
                    // Cover sheet plus 12 months gives 13 entries, with month n at index n.
                    for (int zMonth = 0; zMonth <= 12; zMonth++)
                    {
                        ComboBoxItem Item = new ComboBoxItem();
                        TextBlock Text = new TextBlock();

                        switch (zMonth)
                        {
                            case 0: Text.Text = "Deckblatt"; break; 
                            case 1: Text.Text = "Januar"; break; 
                            case 2: Text.Text = "Februar"; break; 
                            case 3: Text.Text = "März"; break; 
                            case 4: Text.Text = "April"; break; 
                            case 5: Text.Text = "Mai"; break; 
                            case 6: Text.Text = "Juni"; break; 
                            case 7: Text.Text = "Juli"; break; 
                            case 8: Text.Text = "August"; break; 
                            case 9: Text.Text = "September"; break; 
                            case 10: Text.Text = "Oktober";break;
                            case 11: Text.Text = "November";break; 
                            case 12: Text.Text = "Dezember";break;
                        }

                        Item.Content = Text;
                        ComboMonth.Items.Add(Item);
                    }
                }

                else if(m_nProductType.Equals((byte)3))
                {
                    // Two entries per month: month n is at index 2n-1 and its second part at 2n.
                    // For example, März is 5 and "März 2" is 6.
                    for (int zMonth = 0; zMonth <= 24; zMonth++)
                    {
                        ComboBoxItem Item = new ComboBoxItem();
                        TextBlock Text = new TextBlock();

                        switch (zMonth)
                        {
                            case 0: Text.Text = "Deckblatt"; break; 
                            case  1: Text.Text = "Januar"; break; 
                            case  2: Text.Text = "Januar 2"; break; 
                            case  3: Text.Text = "Februar"; break; 
                            case  4: Text.Text = "Februar 2"; break; 
                            case  5: Text.Text = "März"; break; 
                            case  6: Text.Text = "März 2"; break; 
                            case  7: Text.Text = "April"; break; 
                            case  8: Text.Text = "April 2"; break; 
                            case  9: Text.Text = "Mai"; break; 
                            case  10: Text.Text = "Mai 2"; break; 
                            case  11: Text.Text = "Juni"; break; 
                            case  12: Text.Text = "Juni 2"; break; 
                            case  13: Text.Text = "Juli"; break; 
                            case  14: Text.Text = "Juli 2"; break; 
                            case  15: Text.Text = "August"; break; 
                            case  16: Text.Text = "August 2"; break; 
                            case  17: Text.Text = "September"; break; 
                            case 18: Text.Text = "September 2"; break; 
                            case 19: Text.Text = "Oktober"; break; 
                            case 20: Text.Text = "Oktober 2"; break; 
                            case 21: Text.Text = "November"; break; 
                            case 22: Text.Text = "November 2"; break; 
                            case 23: Text.Text = "Dezember"; break; 
                            case 24: Text.Text = "Dezember 2"; break;  
                        }

                        Item.Content = Text;
                        ComboMonth.Items.Add(Item);
                    }
                }

                else if (m_nProductType.Equals((byte)4))
                {
                    ComboBoxItem Item = new ComboBoxItem();
                    TextBlock Text = new TextBlock();
                    Text.Text = "Deckblatt";
                    Item.Content = Text;
                    ComboMonth.Items.Add(Item);

                    m_nNumberOfWeeks = 0; 
                    int zAktWeek = 0;
                    int zLastWeek = 0; 
                    System.Globalization.Calendar aCal = System.Globalization.DateTimeFormatInfo.CurrentInfo.Calendar;
                    for (int zMonth = 1; zMonth <= 12; zMonth ++)
                    {
                        int zDays = aCal.GetDaysInMonth(m_nYear, zMonth);
                        for (int zDay = 1; zDay <= zDays; zDay ++)
                        {
                            DateTime NewDate = new DateTime(m_nYear, zMonth, zDay); 

                            // Weeks start on Monday and week 1 is the first with four days in the
                            // new year. Early January days can carry the previous year's last week
                            // number, so the first entry need not be "Woche 1".
                            zAktWeek =  aCal.GetWeekOfYear(NewDate, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                            // Days arrive in calendar order, so a change against the previous day
                            // marks a new week. m_nNumberOfWeeks counts only week entries, not the
                            // cover sheet.
                            if (!zAktWeek.Equals(zLastWeek))
                            {
                                zLastWeek = zAktWeek;
                                m_nNumberOfWeeks += 1;
                                ComboBoxItem WeekItem = new ComboBoxItem();
                                TextBlock WeekText = new TextBlock();
                                WeekText.Text = "Woche " + zAktWeek.ToString();
                                WeekItem.Content = WeekText;
                                ComboMonth.Items.Add(WeekItem);
                            }
                        }
                    }
                }

                // Index 0 is the cover sheet, so m_nMonth is used unshifted. Its meaning depends
                // on the product: month 1..12, half-month slot 1..24, or week slot
                // 1..m_nNumberOfWeeks.
                ComboMonth.SelectedIndex = m_nMonth;
                ComboMonth.UpdateLayout();

                // Reached only when no exception occurs. On failure or on the product-type-2 early
                // return, selection handling keeps its previous state.
                m_bHandleDateSelection = true; 

            }
            catch (Exception ex)
            {
                AddError("AddMonthItems",ex.Message); 
            }
        }

        #endregion 

    } // class
} // Namespace
