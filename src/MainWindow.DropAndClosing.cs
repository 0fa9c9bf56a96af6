/*
 * Handles dropping an image file onto the page canvas, closing the window, and selecting month
 * thumbnails or either of the two date controls in the main window. A drop checks the file's
 * extension and decodes it once as a test. It then takes the first collapsed entry of ArrayImages,
 * shows it, and resets the image's zoom, size, position, rotation, skew, corners, border, shadow,
 * frame, mirror and crop settings, both on the control and in the side-panel controls. Closing
 * saves settings, deletes the log file, saves a preview and can write a timestamped .dew export.
 * Clicks clear m_bHasFocus on every object array, focus the clicked object, then call
 * UpdateActivation and UpdateControls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using iColor = System.Windows.Media.Color;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Only the first path of a file drop, data[0], is used; any further dropped files are
        /// ignored. A drag that carries no file list makes the indexing throw, and the outer catch
        /// reports that as a load error.
        /// </summary>
        private void CanvasPage_Drop(object sender, DragEventArgs e)
        {

            try
            {

                String[] data = (String[])e.Data.GetData(DataFormats.FileDrop);

                FileInfo sourceinfo = new FileInfo(data[0]);
                // The extension is upper-cased before the lookup, so "photo.Png" becomes ".PNG"
                // and matches. A file with any other extension skips the whole block with no
                // message and only resets the cursor.
                var formats = new List<string> { ".JPG", ".JPE", ".JPEG", ".BMP", ".GIF", ".PNG", ".TIF", ".TIFF" };

                if (formats.Contains(sourceinfo.Extension.ToUpperInvariant()))
                {
                    BitmapFrame theBitmapFrame;
                    // The stream is opened only to test-decode the file and check its size.
                    // SetSource below receives the FileInfo, not this frame, and the stream is
                    // closed before any layout work starts.
                    using (Stream s = sourceinfo.OpenRead())
                    {
                        try
                        {
                            theBitmapFrame = BitmapFrame.Create(s);
                            // Rejects images under 2 pixels on either side, so a 1 x 500 image is
                            // refused with a message.
                            if (theBitmapFrame.PixelWidth < 2 || theBitmapFrame.PixelHeight < 2)
                            {
                                MessageBox.Show("Bild kann nicht geöffnet werden.", "Fehler beim Laden", MessageBoxButton.OK, MessageBoxImage.Hand);
                                return;
                            }

                        }
                        catch (Exception eee)

                        {
                            MessageBox.Show("Bild kann nicht geöffnet werden. Fehlermeldung vom System:" + "\n" + eee.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }
                    }
                    Cursor = Cursors.Wait;
                    DoEvents(true);

                    // The loop counts visible slots up to the first collapsed one, so nn becomes
                    // the index of the first free slot. With slots 0 and 1 visible and slot 2
                    // collapsed, nn is 2. An earlier slot that was collapsed again by a delete is
                    // reused first.
                    int nn = 0;

                    foreach (MyImageControl theImage in ArrayImages)
                    {

                        if (theImage.Visibility.Equals(Visibility.Collapsed)) { break; }
                        nn++;

                    }

                    // Runs before the new slot gets m_bHasFocus below, so the new image is the one
                    // left focused.
                    DeactivateAllObjects();

                    if (((MyImageControl)(ArrayImages.GetValue(nn))) != null)
                    {

                        MyImageControl theImage = (MyImageControl)(ArrayImages.GetValue(nn));
                        theImage.Visibility = Visibility.Visible;

                        theImage.m_bHasFocus = true;

                        // The PNG path is built from the project name, year, month and slot index,
                        // with no zero padding. Month 3 and slot 2 end in "_3_2.png", so a second
                        // drop into the same slot in the same month reuses that name.
                        string strImageFile = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + nn.ToString() + ".png";

                        theImage.m_bKeepImageRatio = true;

                        // Zoom and zoom offsets are reset both on the control and on the three
                        // sliders, and the offset sliders are hidden, so panel and image agree at
                        // zero.
                        theImage.m_nImageZoom = theImage.m_nImageZoomMoveH = theImage.m_nImageZoomMoveV = 0;
                        SliderImageZoom.Value = SliderImageZoomMoveH.Value = SliderImageZoomMoveV.Value = 0;
                        ImageZoomMoveH.Visibility = ImageZoomMoveV.Visibility = Visibility.Collapsed;


                        // The width calculation below reads m_dImageSizeRatio after this call, so
                        // this call must stay ahead of it.
                        theImage.SetSource(sourceinfo, m_strProjectName, strImageFile);


                        // Stays set while the panel controls below are written and is cleared
                        // again at the end of the block.
                        m_bUpdateControlsRunning = true;

                        // die Bildbreite: ein Bild kann max. die Hälfte vom Blatt einnehmen
                        double d = 50.0;
                        // Width in percent of page width. On a 600 x 800 (height x width) canvas,
                        // a ratio of 0.5 gives 600*0.8*0.5/800*100 = 30, and a ratio of 1.5 gives
                        // 90, which the next line caps at 50.
                        d = CanvasPage.Height * 0.8 * theImage.m_dImageSizeRatio / CanvasPage.Width * 100.0;
                        if (d > 50.0) { d = 50.0; }

                        // The same percentage goes into the up-down control and m_WidthRel, and
                        // SetWidth is then fed from the control's value.
                        UpDownImageWidth.Value = theImage.m_WidthRel = d;

                        theImage.SetWidth(Convert.ToDouble(UpDownImageWidth.Value));

                        // Zentrierung
                        CheckImageCenterX.IsChecked = CheckImageCenterY.IsChecked = false;
                        theImage.m_bCenterX = theImage.m_bCenterY = false;

                        // The drop point, in canvas coordinates, becomes the image's top-left
                        // corner. Relative positions are percentages: X 200 on an 800-wide canvas
                        // gives 25.
                        Point thePoint = e.GetPosition(CanvasPage);


                        theImage.m_PosX = thePoint.X;
                        UpDownImagePosX.Value = theImage.m_PosXRel = theImage.m_PosX / (CanvasPage.Width) * 100.0;

                        Canvas.SetLeft(theImage, theImage.m_PosX);


                        theImage.m_PosY = thePoint.Y;
                        UpDownImagePosY.Value = theImage.m_PosYRel = theImage.m_PosY / (CanvasPage.Height) * 100.0;

                        Canvas.SetTop(theImage, theImage.m_PosY);


                        // Each reset below writes the default to the panel control first and then
                        // passes that control's value to the image, so both show the same number.
                        UpDownImageRotationZ.Value = 0.0;
                        theImage.SetProjectionZ(Convert.ToDouble(UpDownImageRotationZ.Value), true);

                        CheckImageKeepRatio.IsChecked = true;
                        theImage.SetKeepImageRatio(true, false);

                        CheckImageSkew.IsChecked = false;
                        theImage.ShowSkew(false, true);

                        UpDownImageSkewX.Value = 0.0;
                        theImage.SetSkewX(Convert.ToDouble(UpDownImageSkewX.Value), true);
                        UpDownImageSkewY.Value = 0.0;
                        theImage.SetSkewY(Convert.ToDouble(UpDownImageSkewY.Value), true);


                        CheckImageCornerRadius.IsChecked = false;
                        theImage.ShowRoundedCorners(false, true);
                        // The radius of 20 is applied even though rounded corners were just
                        // switched off, so turning them on later starts from 20.
                        SliderImageCornerRadius.Value = 20;

                        theImage.SetRoundedCorners(Convert.ToDouble(SliderImageCornerRadius.Value), true);

                        // Randeinstellen zurücksetzen
                        CheckImageBorder.IsChecked = false;
                        theImage.ShowStroke(false, true);

                        UpDownImageBorderThickness.Value = 10.0;
                        theImage.SetStrokeThickness(Convert.ToDouble(UpDownImageBorderThickness.Value), true);

                        UpDownImageBorderDistance.Value = 0.0;
                        theImage.SetStrokeDistance(Convert.ToDouble(UpDownImageBorderDistance.Value), true);

                        ColorPickerImageBorder.Background = new SolidColorBrush(System.Windows.Media.Colors.Gray);
                        theImage.SetStrokeColor(System.Windows.Media.Colors.Gray);

                        // Schatteneinstellungen zurücksetzen
                        CheckImageEffektShadow.IsChecked = false;
                        theImage.ShowShadow(false, true);

                        UpDownImageEffektShadowDepth.Value = 20.0;
                        theImage.SetShadowDepth(Convert.ToDouble(UpDownImageEffektShadowDepth.Value));

                        UpDownImageEffektBlurRadius.Value = 0.0;
                        theImage.SetShadowBlurRadius(Convert.ToDouble(UpDownImageEffektBlurRadius.Value));

                        UpDownImageEffektDirection.Value = 45.0;
                        theImage.SetShadowDirection(Convert.ToDouble(UpDownImageEffektDirection.Value));

                        ColorPickerImageEffekt.Background = new SolidColorBrush(System.Windows.Media.Colors.Gray);
                        theImage.SetShadowColor(System.Windows.Media.Colors.Gray);


                        // Rahmen zurücksetzen
                        CheckImageEffektFrame.IsChecked = false;
                        ListImageFramesThumbs.SelectedIndex = 0;
                        UpDownImageFrameDistance.Value = 0.0;
                        // The frame is reset to thumbnail index 0 and the image "Frames/001.png",
                        // hidden, with a distance of 0.
                        theImage.ShowFrame(false, 0, "Frames/001.png", true);

                        // Spiegeleinstellungen zurücksetzen
                        CheckImageMirror.IsChecked = false;
                        theImage.ShowMirror(false, true);
                        UpDownImageMirrorAngle.Value = 0.0;
                        theImage.SetMirrorAngle(Convert.ToDouble(UpDownImageMirrorAngle.Value));
                        UpDownImageMirrorHeight.Value = 100.0;
                        theImage.SetMirrorHeight(Convert.ToDouble(UpDownImageMirrorHeight.Value));
                        UpDownImageMirrorDistance.Value = 10.0;
                        theImage.SetMirrorDistance(Convert.ToDouble(UpDownImageMirrorDistance.Value));
                        UpDownImageMirrorStrength.Value = 50.0;
                        theImage.SetMirrorStrength(Convert.ToDouble(UpDownImageMirrorStrength.Value));
                        UpDownImageMirrorGradientStop01.Value = 50.0;
                        theImage.SetMirrorGradientStop01(Convert.ToDouble(UpDownImageMirrorGradientStop01.Value));
                        UpDownImageMirrorGradientStop02.Value = 100.0;
                        theImage.SetMirrorGradientStop02(Convert.ToDouble(UpDownImageMirrorGradientStop02.Value));

                        // Zuschnitteinstellungen zurücksetzen
                        theImage.m_bIsCroppingFree = RadioCropImage_Free.IsChecked.Value;
                        theImage.m_bIsCroppingEllipse = RadioCropImage_Ellipse.IsChecked.Value;
                        theImage.m_bIsCroppingRect = RadioCropImage_Rect.IsChecked.Value;

                        BringObject2Front(theImage.m_nZIndex);
                        // Reads m_nZIndex after BringObject2Front, so the text shows the value
                        // left after that call.
                        InfoObjectZIndex.Text = "Z-Index: " + theImage.m_nZIndex;

                        m_bUpdateControlsRunning = false;
                    }

                    // Runs whether or not a slot was filled, so activation and the
                    // available-images state are refreshed in either case, and the wait cursor is
                    // cleared.
                    UpdateActivation(true);
                    GetAvailableIS();
                    Cursor = null;
                }

            }
            catch (Exception eeee)
            {
                // Any failure after the decode test, including while building the new image, ends
                // here. The return skips the cursor reset on the last line.
                MessageBox.Show("Bild kann nicht geöffnet werden. Fehlermeldung:\n" + eeee.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            Cursor = null;
        }

        /// <summary>
        /// An image reported a change: an undo snapshot is taken first, then the panel is refreshed
        /// from the current object state.
        /// </summary>
        private void theImage_MyEventDataChanged(object sender, MyImageControl.MyEventArgs02 e)
        {

            SaveUndoSettings(false);

            UpdateControls();
        }


        /// <summary>
        /// Cleanup runs only when a project is loaded. Otherwise the window closes with nothing
        /// saved.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (m_bProjectLoaded == false) { return; }

                if (m_bUploadRunning)
                {
                    // Answering No cancels the close and leaves the upload running. Yes calls
                    // DelteOrderFromServer and then continues closing.
                    if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Übertragung beenden?", "", MessageBoxButton.YesNo).Equals(MessageBoxResult.No)) { e.Cancel = true; return; }
                    DelteOrderFromServer();
                }

                // Settings are saved before the log file is deleted and the preview is saved.
                // These steps run even if the backup below is skipped.
                SaveSettings2XML(m_strProjectName, false);

                if (File.Exists(TextLoggingLocation.Text))
                {
                    File.Delete(TextLoggingLocation.Text);
                }

                SavePreviewImage();

                if (CheckExportProjektAuto.IsChecked.Value)
                {
                    // An invalid backup folder shows a message and returns without setting
                    // e.Cancel, so the window still closes without a backup.
                    if (CheckProjektAutoFolder() == false)
                    {
                        Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Kein gültiges Verzeichnis für automatische Sicherungskopie gewählt!", "automatische Sicherungskopie", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    string strFolder = TextExportProjektAutoFolder.Text;

                    DateTime ccNow = DateTime.Now;
                    string strYear = ccNow.Year.ToString();

                    string strMonth = ccNow.Month.ToString();
                    // Each date and time part shorter than two digits gets a leading zero, so
                    // month 4 becomes "04" and minute 5 becomes "05".
                    if (ccNow.Month < 10) { strMonth = "0" + strMonth; }

                    string strDay = ccNow.Day.ToString();
                    if (ccNow.Day < 10) { strDay = "0" + strDay; }


                    string strHour = ccNow.Hour.ToString();
                    if (ccNow.Hour < 10) { strHour = "0" + strHour; }

                    string strMinute = ccNow.Minute.ToString();
                    if (ccNow.Minute < 10) { strMinute = "0" + strMinute; }

                    string strSecond = ccNow.Second.ToString();
                    if (ccNow.Second < 10) { strSecond = "0" + strSecond; }

                    // The name is folder, backslash, project name, then
                    // year_month_day_hour_minute_second and ".dew". Backups made in different
                    // seconds therefore get different names.
                    string filename = strFolder + "\\" + m_strProjectName + "_" + strYear + "_" + strMonth + "_" + strDay + "_" + strHour + "_" + strMinute + "_" + strSecond + ".dew";

                    // Declining only skips the backup, and the window still closes. Accepting
                    // creates or overwrites the file and passes the open stream to ExportProjekt,
                    // which is closed when the using block ends.
                    if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Sicherungskopie\n" + filename + "\nerstellen?\nDas Programm wird danach automatisch beendet.", "automatische Sicherungskopie", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        using (FileStream fs = File.Create(filename))
                        {
                            ExportProjekt(fs);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than shown, and they do not cancel the close.
                AddError("Window_Closing", ex.Message);
            }
        }


        /// <summary>
        /// Clears focus on all seven object arrays and both date controls, then gives focus only to
        /// the clicked thumbnail. If the sender is not a MyMonthThumbControl, the cast throws and
        /// the error is logged.
        /// </summary>
        private void theMonthThumb_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles) { theRectangle.m_bHasFocus = false; }
                foreach (MyLineControl theLine in ArrayLines) { theLine.m_bHasFocus = false; }
                foreach (MyImageControl theImage in ArrayImages) { theImage.m_bHasFocus = false; }
                foreach (MyImageControl theStamp in ArrayStamps) { theStamp.m_bHasFocus = false; }
                foreach (MyClipArtControl theClipArt in ArrayClipArts) { theClipArt.m_bHasFocus = false; }
                foreach (MyTextControl theText in ArrayTexts) { theText.m_bHasFocus = false; }
                foreach (MyMonthThumbControl theThumb in ArrayMonthThumbs) { theThumb.m_bHasFocus = false; }


                m_DateControl.m_bHasFocus = false;
                m_DateControl02.m_bHasFocus = false;


                MyMonthThumbControl theObj = (MyMonthThumbControl)sender;
                theObj.m_bHasFocus = true;
                theObj.Focus();

                UpdateActivation(true);
                UpdateControls();

                // Marks the routed event handled so it does not bubble further to parent elements'
                // handlers.
                e.Handled = true;

            }
            catch (Exception eee)
            {
                AddError("theMonthThumb_MouseLeftButtonDown", eee.Message);
            }
        }

        /// <summary>
        /// The thumbnail's delete request is passed on with the sending control as the target.
        /// </summary>
        private void theMonthThumb_MyEventDeleteControl(object sender, MyMonthThumbControl.MyEventArgs02 e)
        {
            DeleteMonthThumb((MyMonthThumbControl)sender);
        }

        /// <summary>
        /// Unlike the image handler, this takes an undo snapshot without calling UpdateControls.
        /// </summary>
        private void theMonthThumb_MyEventDataChanged(object sender, MyMonthThumbControl.MyEventArgs02 e)
        {
            SaveUndoSettings(false);
        }

        /// <summary>
        /// Deletion only collapses the thumbnail and drops its focus; the control stays in
        /// ArrayMonthThumbs. ButtonAddMonthThumb is shown again so the field can be restored.
        /// Saying No leaves everything unchanged.
        /// </summary>
        private void DeleteMonthThumb(MyMonthThumbControl theMonthThumb)
        {
            try
            {
                if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Daten-Vorschaufeld aus der Ansicht entfernen?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {

                    theMonthThumb.Visibility = Visibility.Collapsed;
                    theMonthThumb.m_bHasFocus = false;

                    ButtonAddMonthThumb.Visibility = Visibility.Visible;

                    SaveUndoSettings(false);

                    // Called with false here, while the selection handlers call it with true.
                    UpdateActivation(false);
                }
            }
            catch (Exception eee)
            {
                AddError("DeleteMonthThumb", eee.Message);
            }

        }


        private void m_DateControl_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            // If neither date control flagged a day hit, both active-day strings are emptied. That
            // makes the check in the set-up method hide the day panel for a click outside any day.
            if (m_DateControl.m_bDayClicked == false && m_DateControl02.m_bDayClicked == false)
            {
                m_DateControl.m_ActiveDay.m_strDay = m_DateControl02.m_ActiveDay.m_strDay = "";
            }

            SetDateControlMouseLeftButtonDown();

            // Both flags are reset after the click is handled, so a day hit applies to this one
            // click only.
            m_DateControl.m_bDayClicked = m_DateControl02.m_bDayClicked = false;
        }
        

        /// <summary>
        /// Gives m_DateControl focus, takes it from m_DateControl02 and from every object array,
        /// and refreshes activation and controls. It then fills the active-day panel from the first
        /// date control.
        /// </summary>
        private void SetDateControlMouseLeftButtonDown()
        {
            try
            {
                m_DateControl.m_bHasFocus = true;
                m_DateControl.m_bMouseLeftButtonDown = true;
                m_DateControl.Focus();

                m_DateControl02.m_bHasFocus = false;


                foreach (MyRectangleControl theRectangle in ArrayRectangles) { theRectangle.m_bHasFocus = false; }
                foreach (MyLineControl theLine in ArrayLines) { theLine.m_bHasFocus = false; }
                foreach (MyImageControl theImage in ArrayImages) { theImage.m_bHasFocus = false; }
                foreach (MyImageControl theStamp in ArrayStamps) { theStamp.m_bHasFocus = false; }
                foreach (MyClipArtControl theClipArt in ArrayClipArts) { theClipArt.m_bHasFocus = false; }
                foreach (MyTextControl theText in ArrayTexts) { theText.m_bHasFocus = false; }
                foreach (MyMonthThumbControl theThumb in ArrayMonthThumbs) { theThumb.m_bHasFocus = false; }


                UpdateActivation(true);
                UpdateControls();


                // m_bUpdateControls is false only while the day panel's text, radio buttons,
                // checkbox and color picker are written, and it is set back to true afterwards.
                m_bUpdateControls = false;

                // The panel shows only when a day string is present and the control's m_bShow is
                // set. An empty string from the click handler always hides it.
                PanelActiveDay.Visibility = m_DateControl.m_ActiveDay.m_strDay.Length > 0 && m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
                if (PanelActiveDay.Visibility.Equals(Visibility.Visible))
                {
                    // For the EDATE product type the text is day and month, for example "5. "
                    // followed by m_strMonth. Other types append m_nYear after a space.
                    if (m_nProductType.Equals((byte)PRODUCT_TYPE.EDATE))
                            TextActiveDay.Text = m_DateControl.m_ActiveDay.m_strDay + ". " + m_DateControl.m_ActiveDay.m_strMonth;
                    else
                        TextActiveDay.Text = m_DateControl.m_ActiveDay.m_strDay + ". " + m_DateControl.m_ActiveDay.m_strMonth + " " + m_nYear.ToString();

                    // Each radio button is set from its own comparison. If m_nDayKind matches none
                    // of the four DAYS values, all four end up unchecked.
                    RadioDays_WorkingDay.IsChecked = m_DateControl.m_ActiveDay.m_nDayKind.Equals((byte)DAYS.WORKING);
                    RadioDays_FreeDay.IsChecked = m_DateControl.m_ActiveDay.m_nDayKind.Equals((byte)DAYS.FREE);
                    RadioDays_SpecialDay.IsChecked = m_DateControl.m_ActiveDay.m_nDayKind.Equals((byte)DAYS.SPECIAL);
                    RadioDays_SchoolHoliday.IsChecked = m_DateControl.m_ActiveDay.m_nDayKind.Equals((byte)DAYS.SCHOOLHOLIDAY);


                    // Day colors are read at index m_nNumber minus 1, so day 1 is index 0. A
                    // Transparent color means the day has no separate color, so the checkbox is
                    // cleared and the picker is hidden.
                    iColor theColor = m_DateControl.GetDayColor(m_DateControl.m_ActiveDay.m_nNumber - 1);
                    if (theColor.Equals(System.Windows.Media.Colors.Transparent) == true)
                    {
                        CheckSeparateColor4ThisDay.IsChecked = false;
                        ColorPicker_THIS_Day.Visibility = Visibility.Collapsed;
                    }


                    else
                    {
                        CheckSeparateColor4ThisDay.IsChecked = true;
                        ColorPicker_THIS_Day.Visibility = Visibility.Visible;
                        ColorPicker_THIS_Day.Background = new System.Windows.Media.SolidColorBrush(theColor);
                    }
                }

                m_bUpdateControls = true;
            }
            catch(Exception eee)
            {
                AddError("SetDateControlMouseLeftButtonDown", eee.Message);
            }
        }

        /// <summary>
        /// Same click logic as the first date control, but it runs the set-up for m_DateControl02.
        /// </summary>
        private void m_DateControl02_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_DateControl.m_bDayClicked == false && m_DateControl02.m_bDayClicked == false)
            {
                m_DateControl.m_ActiveDay.m_strDay = m_DateControl02.m_ActiveDay.m_strDay = "";
            }

            SetDateControl02MouseLeftButtonDown();

            m_DateControl.m_bDayClicked = m_DateControl02.m_bDayClicked = false;
        }

        /// <summary>
        /// Mirrors the first date control's set-up, with the roles of the two controls swapped.
        /// </summary>
        private void SetDateControl02MouseLeftButtonDown()
        {
            try
            {
                m_DateControl02.m_bHasFocus = true;
                m_DateControl02.m_bMouseLeftButtonDown = true;
                m_DateControl02.Focus();

                m_DateControl.m_bHasFocus = false;


                foreach (MyRectangleControl theRectangle in ArrayRectangles) { theRectangle.m_bHasFocus = false; }
                foreach (MyLineControl theLine in ArrayLines) { theLine.m_bHasFocus = false; }
                foreach (MyImageControl theImage in ArrayImages) { theImage.m_bHasFocus = false; }
                foreach (MyImageControl theStamp in ArrayStamps) { theStamp.m_bHasFocus = false; }
                foreach (MyClipArtControl theClipArt in ArrayClipArts) { theClipArt.m_bHasFocus = false; }
                foreach (MyTextControl theText in ArrayTexts) { theText.m_bHasFocus = false; }
                foreach (MyMonthThumbControl theThumb in ArrayMonthThumbs) { theThumb.m_bHasFocus = false; }


                UpdateActivation(true);
                UpdateControls();


                m_bUpdateControls = false;

                // Visibility depends on the second control's day string and m_bShow only. The
                // first control's state is not checked here.
                PanelActiveDay.Visibility = m_DateControl02.m_ActiveDay.m_strDay.Length > 0 && m_DateControl02.m_bShow ? Visibility.Visible : Visibility.Collapsed;
                if (PanelActiveDay.Visibility.Equals(Visibility.Visible))
                {

                    if (m_nProductType.Equals((byte)PRODUCT_TYPE.EDATE))
                        TextActiveDay.Text = m_DateControl02.m_ActiveDay.m_strDay + ". " + m_DateControl02.m_ActiveDay.m_strMonth;
                    else
                        TextActiveDay.Text = m_DateControl02.m_ActiveDay.m_strDay + ". " + m_DateControl02.m_ActiveDay.m_strMonth + " " + m_nYear.ToString();

                    RadioDays_WorkingDay.IsChecked = m_DateControl02.m_ActiveDay.m_nDayKind.Equals((byte)DAYS.WORKING);
                    RadioDays_FreeDay.IsChecked = m_DateControl02.m_ActiveDay.m_nDayKind.Equals((byte)DAYS.FREE);
                    RadioDays_SpecialDay.IsChecked = m_DateControl02.m_ActiveDay.m_nDayKind.Equals((byte)DAYS.SPECIAL);
                    RadioDays_SchoolHoliday.IsChecked = m_DateControl02.m_ActiveDay.m_nDayKind.Equals((byte)DAYS.SCHOOLHOLIDAY);



                    // Tagesfarben
                    iColor theColor = m_DateControl02.GetDayColor(m_DateControl02.m_ActiveDay.m_nNumber - 16);
                    if (theColor.Equals(System.Windows.Media.Colors.Transparent) == true)
                    {

                        CheckSeparateColor4ThisDay.IsChecked = false;
                        ColorPicker_THIS_Day.Visibility = Visibility.Collapsed;
                    }



                    else
                    {

                        CheckSeparateColor4ThisDay.IsChecked = true;
                        ColorPicker_THIS_Day.Visibility = Visibility.Visible;
                        ColorPicker_THIS_Day.Background = new System.Windows.Media.SolidColorBrush(theColor);

                    }

                }

                m_bUpdateControls = true;

            }
            catch (Exception eee)
            {
                AddError("SetDateControl02MouseLeftButtonDown", eee.Message);

            }
        }
    }
}
