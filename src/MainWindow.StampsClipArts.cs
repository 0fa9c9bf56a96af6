/*
 * Handles the designer window's controls for month-thumbnail layout, stamps, clip arts and an
 * online image search. Each stamp or clip-art spinner handler finds the first element in
 * ArrayStamps or ArrayClipArts whose m_bHasFocus is set and applies the new value to it. Positions
 * are kept twice: as a percentage of the canvas page and as pixels passed to Canvas.SetLeft or
 * SetTop. The shared flags m_bUpdateControls and m_bUpdateControlsRunning stop the handlers from
 * acting while the window itself sets the spinner values. Most changes end with
 * SaveUndoSettings(false) so they can be undone. The online search downloads a JSON result, turns
 * each hit into a small thumbnail in ListImagesOnlineThumbs, and a double-click on a thumbnail
 * adds or replaces an image.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using WinForms = System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Renci.SshNet;
using PdfSharp.Drawing.Layout;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using PdfSharp.Pdf.Security;
using Ical.Net;
using Ical.Net.DataTypes;
using Ical.Net.CalendarComponents;
using ICSharpCode.SharpZipLib.Zip;
using WinSCP;
using System.Management;


namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Applies layout 2 to the month thumbnails in ArrayMonthThumbs, writing each value both
        /// into the sidebar spinner and into the thumbnail's relative field before calling the
        /// thumbnail's setter.
        /// </summary>
        private void ButtonMonthThumbLayout02_Click(object sender, RoutedEventArgs e)
        {
            // Clears the focus of every object first, so the spinner values written below are not
            // picked up as edits to a selected element.
            DeactivateAllObjects();
            double posX = 2;
            double posY = 10;
            // A portrait page uses 20 day rows and a landscape page 16, and only on a portrait
            // page does each thumbnail move further down.
            bool vertical = CanvasPage.Height > CanvasPage.Width;
            int rows = vertical ? 20 : 16;
            foreach (MyMonthThumbControl dayThumb in ArrayMonthThumbs)
            {
                // A null entry marks the end of the filled part of the array, so the loop stops
                // there.
                if (dayThumb is null)
                    break;
                // Leaves the whole handler at the first thumbnail already in layout 2, so
                // UpdateControls and the undo snapshot below do not run in that case.
                if (dayThumb.m_nLayout.Equals(2))
                    return;
                UpDownMonthThumbDaysRows.Value = rows;
                dayThumb.m_dRowHeightRel = rows;
                dayThumb.SetRowHeight(dayThumb.m_dRowHeightRel);
                NumericSizeMonthThumbsTitle.Value = 22;
                dayThumb.m_dFontSizeTitelRel = 22;
                // Font sizes scale with page height: on a page 1000 units high, 1000 / 2000 * 22
                // gives 11 for the title, and the day-name and working-day fonts below use the
                // same formula.
                dayThumb.m_dFontSizeTitel = CanvasPage.Height / 2000 * dayThumb.m_dFontSizeTitelRel;
                NumericSizeMonthThumbsDayNames.Value = 22;
                dayThumb.m_dFontSizeDayNamesRel = 22;
                dayThumb.m_dFontSizeDayNames = CanvasPage.Height / 2000 * dayThumb.m_dFontSizeDayNamesRel;
                NumericSizeMonthThumbsWorkingDays.Value = 22;
                dayThumb.m_dFontSizeWorkingDaysRel = 22;
                dayThumb.m_dFontSizeWorkingDays = CanvasPage.Height / 2000 * dayThumb.m_dFontSizeWorkingDaysRel;
                UpDownMonthThumbDaysPosY.Value = posY;
                dayThumb.m_PosYRel = posY;
                dayThumb.SetPosY(dayThumb.m_PosYRel);
                // Thumbnails step 7 percent to the right each time, so X runs 2, 9, 16 and so on;
                // on a portrait page Y also grows by 4 per thumbnail (10, 14, 18, ...).
                if (vertical)
                    posY += 4;
                dayThumb.m_PosXRel = posX;
                dayThumb.SetPosX(dayThumb.m_PosXRel);
                posX += 7;
                dayThumb.m_nLayout = 2;
                // SetDates is called last, after the row height, fonts, position and layout number
                // are all set on the thumbnail.
                dayThumb.SetDates(dayThumb.m_nYear, dayThumb.m_nMonth);
            }
            UpdateControls();
            SaveUndoSettings(false);
        }

        /// <summary>
        /// Shows the next hidden stamp from ArrayStamps and sets it up from the current values in
        /// the stamp sidebar controls.
        /// </summary>
        private void ButtonAddStamp_Click(object sender, RoutedEventArgs e)
        { 
            try
            {
    	        // Set while the spinners are written below, so that UpDownStampPosX_ValueChanged
    	        // and the other stamp handlers return early and do not act on the new value.
    	        m_bUpdateControlsRunning = true;
                int obj = 0;
                // Counts the visible stamps up to the first collapsed one, so obj ends up as the
                // index of the first free stamp slot.
                foreach (MyImageControl imgStamp in ArrayStamps)
                {
                    if (imgStamp.Visibility.Equals(Visibility.Collapsed))
                        break;
                    ++obj;
                }
                DeactivateAllObjects();
    	        // Once slot 19 is being filled, the add button is hidden so no further stamp can
    	        // be added.
    	        if (obj.Equals(19))
                {
           		    ButtonAddStamp.Visibility = Visibility.Hidden;
    	        }
                if (ArrayStamps.GetValue(obj) is MyImageControl img)
                {
                    img.Visibility = Visibility.Visible;
                    img.m_bHasFocus = true;
                    img.ShowStamp(true);
                    img.m_dCanvasPageWidth = CanvasPage.Width;
                    // The selected combo item's Content is the stamp text and its Tag is passed as
                    // the second argument, the same pair ComboStampText_SelectionChanged uses.
                    img.SetStampText((ComboStampText.SelectedItem as ComboBoxItem).Content.ToString(), (ComboStampText.SelectedItem as ComboBoxItem).Tag.ToString());
                    img.SetWidth(Convert.ToDouble(UpDownStampWidth.Value));
                    // From the second stamp on, X is moved by one percent so the new stamp does
                    // not sit exactly on top of the previous one: 30 becomes 29, while 1 or less
                    // becomes 2 so the value never goes below zero.
                    if (!obj.Equals(0))
                    {
                        UpDownStampPosX.Value = UpDownStampPosX.Value > 1 ? UpDownStampPosX.Value - 1 : UpDownStampPosX.Value + 1;
                    }
                    img.m_PosXRel = Convert.ToDouble(UpDownStampPosX.Value);
                    // Converts the percentage to pixels: on an 800-wide page, 25 percent gives a
                    // left edge at 200.
                    img.m_PosX = CanvasPage.Width * Convert.ToDouble(UpDownStampPosX.Value) / 100;
                    Canvas.SetLeft(img, img.m_PosX);
                    img.m_PosYRel = Convert.ToDouble(UpDownStampPosY.Value);
                    img.m_PosY = CanvasPage.Height * Convert.ToDouble(UpDownStampPosY.Value) / 100;
                    Canvas.SetTop(img, img.m_PosY);
                    img.SetProjectionZ(Convert.ToDouble(UpDownStampRotationZ.Value), true);
                    // The stamp color comes from the picker button's current background brush, so
                    // the button must hold a SolidColorBrush or the cast throws and the catch
                    // reports the error.
                    SolidColorBrush bgColor = (SolidColorBrush)ColorPickerStamp.Background;
                    img.SetStampTextColor(bgColor.Color);
                    img.ShowMirror(false, true);
          		    // Puts the new stamp above all other objects and shows its resulting Z index
          		    // in the info field.
          		    BringObject2Front(img.m_nZIndex);
          		    InfoObjectZIndex.Text = "Z-Index: " + img.m_nZIndex.ToString();
                }
                UpdateActivation(true);
                SaveUndoSettings(false);
    	    }
            catch (Exception ex)
            {
                AddError("ButtonAddStamp_Click", ex.Message);
            }
        	// Reset after the try/catch, so the flag is cleared even when setting up the stamp
        	// failed.
        	m_bUpdateControlsRunning = false;
        }

        /// <summary>
        /// Resizes the focused stamp when the width spinner changes.
        /// </summary>
        private void UpDownStampWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The handler can fire before the named elements exist, for example while the XAML is
            // loading, so a null CanvasPage or spinner means there is nothing to update yet.
            if (CanvasPage == null)
                return;
            if (UpDownStampWidth == null)
                return;
            // m_bUpdateControls must be set and m_bUpdateControlsRunning clear, so the handler
            // runs only for user edits and not while the window writes values itself.
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            // An emptied spinner gives a null value; the user is told to enter a valid value and
            // the old value is written back, which raises ValueChanged again with a value that is
            // not null.
            if (e.NewValue is null)
            {
                _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownStampWidth.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                // Only the first stamp with m_bHasFocus is changed, and the break stops the search
                // there.
                foreach (MyImageControl imgStamp in ArrayStamps)
                {
                    if (imgStamp.m_bHasFocus)
                    {
                        imgStamp.SetWidth(Convert.ToDouble(UpDownStampWidth.Value));
                        if (!m_bUpdateControlsRunning)
                            UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownStampWidth_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Moves the focused stamp horizontally to the spinner's percentage of the page width.
        /// </summary>
        private void UpDownStampPosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return;
            if (UpDownStampPosX == null)
                return;
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue is null)
            {
                _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownStampPosX.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl imgStamp in ArrayStamps)
                {
                    if (imgStamp.m_bHasFocus)
                    {
                        // While the focused stamp is being dragged, the spinner change is ignored
                        // and no undo snapshot is taken.
                        if (imgStamp.m_bIsDragging)
                            return;
                        imgStamp.m_PosXRel = Convert.ToDouble(UpDownStampPosX.Value);
                        // For example, 50 percent on a page 1200 wide places the left edge at 600.
                        imgStamp.m_PosX = CanvasPage.Width * Convert.ToDouble(UpDownStampPosX.Value) / 100;
                        Canvas.SetLeft(imgStamp, imgStamp.m_PosX);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownStampPosX_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Moves the focused stamp vertically, with the same guards and percent-to-pixel conversion
        /// as the X handler but based on the page height.
        /// </summary>
        private void UpDownStampPosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return;
            if (UpDownStampPosY == null)
                return;
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue is null)
            {
                _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownStampPosY.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl imgStamp in ArrayStamps)
                {
                    if (imgStamp.m_bHasFocus)
                    {
                        if (imgStamp.m_bIsDragging)
                            return;
                        imgStamp.m_PosYRel = Convert.ToDouble(UpDownStampPosY.Value);
                        // For example, 10 percent on a page 1700 high places the top edge at 170.
                        imgStamp.m_PosY = CanvasPage.Height * Convert.ToDouble(UpDownStampPosY.Value) / 100;
                        Canvas.SetTop(imgStamp, imgStamp.m_PosY);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownStampPosY_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Rotates the focused stamp through SetProjectionZ; unlike the width and position
        /// handlers, it does not call UpdateControls afterwards.
        /// </summary>
        private void UpDownStampRotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return;
            if (UpDownStampRotationZ == null)
                return;
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            // A null value restores the previous angle in the same way as the other spinners.
            if (e.NewValue is null)
            {
                _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownStampRotationZ.Value = Convert.ToDouble(e.OldValue);
                return;

            }
            try
            {
                foreach (MyImageControl imgStamp in ArrayStamps)
                {
                    if (imgStamp.m_bHasFocus)
                    {
                        imgStamp.SetProjectionZ(Convert.ToDouble(UpDownStampRotationZ.Value), true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownStampRotationZ_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Stores 30 in the shared m_nColorButtonPressed field, then opens the color selection with
        /// the stamp button's current background color.
        /// </summary>
        private void ColorPickerStamp_Click(object sender, RoutedEventArgs e)
        {
            m_nColorButtonPressed = 30;
            SolidColorBrush bgColor = (SolidColorBrush)ColorPickerStamp.Background;
            SetSelectedColor(bgColor.Color);
        }

        /// <summary>
        /// Changes the text of the focused stamp to the selected combo entry.
        /// </summary>
        private void ComboStampText_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (MyImageControl imgStamp in ArrayStamps)
            {
                // The guards sit inside the loop, so they are checked against the first stamp; a
                // null first entry or an update in progress ends the handler.
                if (imgStamp is null)
                    return;
                if (!m_bUpdateControls)
                    return;
                if (m_bUpdateControlsRunning)
                    return;

                // The combo shows its text in the font named by the selected item's Tag; this
                // happens on every pass, before the focus check, so it also applies when no stamp
                // has focus.
                ComboStampText.FontFamily = new FontFamily((ComboStampText.SelectedItem as ComboBoxItem).Tag.ToString());

                if (imgStamp.m_bHasFocus)
                {
                    imgStamp.SetStampText((ComboStampText.SelectedItem as ComboBoxItem).Content.ToString(), (ComboStampText.SelectedItem as ComboBoxItem).Tag.ToString());
                    SaveUndoSettings(false);
                    break;
                }
            }
        }


        /// <summary>
        /// Resizes the focused clip art; unlike the stamp version, it also stores the relative
        /// width in m_WidthRel before calling SetWidth.
        /// </summary>
        private void UpDownClipArtWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return;
            if (UpDownClipArtWidth == null)
                return;
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            // A null value restores the old width, just as the stamp spinners do.
            if (e.NewValue is null)
            {
                _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownClipArtWidth.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyClipArtControl clip in ArrayClipArts)
                {
                    if (clip.m_bHasFocus)
                    {
                        clip.m_WidthRel = Convert.ToDouble(UpDownClipArtWidth.Value);
                        clip.SetWidth(Convert.ToDouble(UpDownClipArtWidth.Value));
                        if (!m_bUpdateControlsRunning)
                            UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownClipArtWidth_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Moves the focused clip art horizontally; the width percentage becomes a pixel left edge.
        /// </summary>
        private void UpDownClipArtPosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return;
            if (UpDownClipArtPosX == null)
                return;
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue is null)
            {
                _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownClipArtPosX.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyClipArtControl clip in ArrayClipArts)
                {
                    if (clip.m_bHasFocus)
                    {
                        // A clip art that is being dragged is left alone, and no undo snapshot is
                        // taken.
                        if (clip.m_bIsDragging)
                            return;
                        clip.m_PosXRel = Convert.ToDouble(UpDownClipArtPosX.Value);
                        // For example, 20 percent on a page 900 wide gives a left edge of 180.
                        clip.m_PosX = CanvasPage.Width * Convert.ToDouble(UpDownClipArtPosX.Value) / 100;
                        Canvas.SetLeft(clip, clip.m_PosX);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownClipArtPosX_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Moves the focused clip art vertically, using the page height for the conversion.
        /// </summary>
        private void UpDownClipArtPosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return;
            if (UpDownClipArtPosY == null)
                return;
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue is null)
            {
                _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownClipArtPosY.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyClipArtControl clip in ArrayClipArts)
                {
                    if (clip.m_bHasFocus)
                    {
                        if (clip.m_bIsDragging)
                            return;
                        clip.m_PosYRel = Convert.ToDouble(UpDownClipArtPosY.Value);
                        // For example, 40 percent on a page 1000 high gives a top edge of 400.
                        clip.m_PosY = CanvasPage.Height * Convert.ToDouble(UpDownClipArtPosY.Value) / 100;
                        Canvas.SetTop(clip, clip.m_PosY);
                        UpdateControls();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownClipArtPosY_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Rotates the focused clip art; SetProjectionZ here takes only the angle, while the stamp
        /// version also passes true.
        /// </summary>
        private void UpDownClipArtRotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return;
            if (UpDownClipArtRotationZ == null)
                return;
            if (!m_bUpdateControls)
                return;
            if (m_bUpdateControlsRunning)
                return;
            if (e.NewValue is null)
            {
                _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownClipArtRotationZ.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyClipArtControl clip in ArrayClipArts)
                {
                    if (clip.m_bHasFocus)
                    {
                        clip.SetProjectionZ(Convert.ToDouble(UpDownClipArtRotationZ.Value));
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownClipArtRotationZ_ValueChanged", ex.Message);
            }
        }


        /// <summary>
        /// Swaps the content of the focused clip art for the content of the entry picked in the
        /// combo box.
        /// </summary>
        private void ComboClips_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CanvasPage == null)
                return;
            if (!m_bUpdateControls)
                return;
            // Also waits for m_bInitReady, so selection changes made while the window is still
            // initialising are ignored.
            if (!m_bInitReady)
                return;
            if (m_bUpdateControlsRunning)
                return;

            try
            {
                // The combo's items are MyClipArtControl instances themselves, and only their
                // m_strContent string is copied to the focused clip art.
                string strContent = ((MyClipArtControl)((ComboBox)sender).SelectedItem).m_strContent;
                foreach (MyClipArtControl clip in ArrayClipArts)
                {
                    if (clip.m_bHasFocus)
                    {
                        clip.SetContent(strContent);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("ComboClips_SelectionChanged", ex.Message);
            }
        }


        /// <summary>
        /// Searches pixabay for images and fills ListImagesOnlineThumbs with small previews, each
        /// remembering the URL of its large image.
        /// </summary>
        private void ButtonImagesOnlineSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                // DoEvents is called after each status-text change so the wait cursor and progress
                // text are drawn while the download blocks the UI thread.
                DoEvents(true);
                string downloadedString = "";
                string pixaSearch = "";
                int amount = 0;
                string lang = "en";
                // A standard theme uses the combo item's Tag as the search term with English as
                // the query language, while free text from the text box is sent with German.
                if (RadioImagesOnline_ThemaStandard.IsChecked == true)
                    pixaSearch = (ComboImagesOnline_Selection.SelectedItem as ComboBoxItem).Tag.ToString();
                else
                {
                    pixaSearch = TextBoxImagesOnline_Selection.Text;
                    lang = "de";
                }
                if (pixaSearch.Length < 1)
                {
                    _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte Thema vorgeben", "Suche", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                using (WebClient webClient = new WebClient())
                {
                    try
                    {
                        TextBoxImagesOnline_DownloadInfo.Text = "Verbinde mit https://pixabay.com";
                        DoEvents(true);
                        // Forces TLS 1.2 for the process-wide ServicePointManager before the HTTPS
                        // request is opened.
                        ServicePointManager.Expect100Continue = true;
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                        // The search term is URL-escaped, and the number of results per page comes
                        // from the amount spinner.
                        using (Stream stream = webClient.OpenRead("https://pixabay.com/api/?key=YOUR_PIXABAY_API_KEY&q=" + Uri.EscapeDataString(pixaSearch) + "&lang=" + lang + "&per_page=" + UpDownImagesOnlineAmount.Value.ToString()))
                        {
                            TextBoxImagesOnline_DownloadInfo.Text = "Öffne https://pixabay.com";
                            DoEvents(true);
                            using (StreamReader sr = new StreamReader(stream))
                            {
                                TextBoxImagesOnline_DownloadInfo.Text = "Lese Daten von https://pixabay.com";
                                DoEvents(true);
                                downloadedString = sr.ReadToEnd();
                            }
                        }
                    }
                    catch (WebException ex)
                    {
                        this.Cursor = null;
                        _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, ex.Message, "Bilder herunterladen", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    catch (Exception ex)
                    {
                        this.Cursor = null;
                        _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, ex.Message, "Bilder herunterladen", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return; //  general error, stop search
                    }
                }
                // The JSON reader presents the response as XML: each property becomes an element
                // with the property's name, and each array entry becomes an element named "item".
                XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(downloadedString), new XmlDictionaryReaderQuotas());
                string totalHitsString = "";
                int totalHits = 0;
                // Reads forward only as far as totalHits; the reader stays at that point, so the
                // loop below sees only the items that come after totalHits in the response.
                while (reader.Read())
                {
                    if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals("totalHits"))
                    {
                        reader.Read();
                        totalHitsString = reader.Value.ToString();
                        try
                        {
                            // If totalHits is missing, totalHits stays 0 and the loop below adds
                            // no thumbnails, which leads to the "no images" message.
                            totalHits = Convert.ToInt32(totalHitsString);
                            break;
                        }
                        catch (Exception)
                        {
                            this.Cursor = null;
                            _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Anzahl der Treffer kann nicht gelesen werden", "Bilder herunterladen", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }
                    }
                }
                ListImagesOnlineThumbs.Items.Clear();
                ListImagesOnlineThumbs.Visibility = Visibility.Visible;
                bool bResponseFound = false, bImageFound = false;
                string previewURL = "", largeImageURL = "";
                // Stops at whichever comes first: the amount requested in the spinner, the total
                // hit count, or the end of the response.
                while (amount < Convert.ToInt32(UpDownImagesOnlineAmount.Value) && amount < totalHits)
                {
                    if (!reader.Read())
                        break;
                    if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals("item"))
                    {
                        TextBoxImagesOnline_DownloadInfo.Text = "Lese Bild Nr. " + (amount + 1).ToString();
                        // The two flags are reset for each item, and a thumbnail is added only
                        // after that item has supplied both a previewURL and a largeImageURL
                        // longer than two characters.
                        bResponseFound = bImageFound = false;
                        while (reader.Read()) // following to "item"
                        {
                            if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals("previewURL"))
                            {
                                TextBoxImagesOnline_DownloadInfo.Text = "Lese Bild Nr. " + (amount + 1).ToString() + " previewURL";
                                // The element's text is a child node, so one more Read is needed
                                // before Value holds the URL.
                                reader.Read();
                                previewURL = reader.Value.ToString();
                                if (previewURL.Length > 2)
                                    bResponseFound = true;
                            }
                            else if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals("largeImageURL"))
                            {
                                reader.Read();
                                TextBoxImagesOnline_DownloadInfo.Text = "Lese Bild Nr. " + (amount + 1).ToString() + " largeImageURL";
                                largeImageURL = reader.Value.ToString();
                                if (largeImageURL.Length > 2)
                                    bImageFound = true;
                            }
                            if (bResponseFound & bImageFound)
                            {
                                amount++;
                                TextBoxImagesOnline_DownloadInfo.Text = "Lese Bild Nr. " + amount.ToString() + " Vorschaubild";
                                BitmapImage bmpImage = new BitmapImage();
                                bmpImage.BeginInit();
                                // Decoding to a width of 70 pixels keeps memory small for a
                                // 72-pixel thumbnail, and OnLoad loads the full image during
                                // EndInit instead of on first render.
                                bmpImage.DecodePixelWidth = 70;
                                bmpImage.CacheOption = BitmapCacheOption.OnLoad;
                                RenderOptions.SetBitmapScalingMode(bmpImage, BitmapScalingMode.LowQuality);
                                bmpImage.UriSource = new Uri(previewURL);
                                bmpImage.EndInit();
                                // Waits for the remote download while still pumping messages, so
                                // the window stays responsive until the preview has arrived.
                                while (bmpImage.IsDownloading)
                                {
                                    DoEvents(true);
                                }
                                // Freezing makes the finished bitmap read-only once its download
                                // is done.
                                bmpImage.Freeze();
                                Image imgThumb = new Image
                                {
                                    Width = 72,
                                    Height = 72,
                                    Stretch = System.Windows.Media.Stretch.Uniform,
                                    Source = bmpImage,
                                    Tag = largeImageURL
                                };
                                ListImagesOnlineThumbs.Items.Add(imgThumb);
                                ListImagesOnlineThumbs.ScrollIntoView(ListImagesOnlineThumbs.Items[ListImagesOnlineThumbs.Items.Count - 1]);
                                TextBoxImagesOnline_DownloadInfo.Text = "Lese Bild Nr. " + amount.ToString() + " fertig";
                                // Leaves the inner loop after one thumbnail, so the outer loop
                                // continues with the next "item" element.
                                break;
                            }
                        }
                    }
                }
                TextBoxImagesOnline_DownloadInfo.Text = "";
                this.Cursor = null;
                // An empty list tells the user that nothing was found; otherwise the last
                // thumbnail is selected.
                if (ListImagesOnlineThumbs.Items.Count.Equals(0))
                {
                    _ = Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Keine Bilder für dieses Thema gefunden.", "Online-Bilder", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    ListImagesOnlineThumbs.SelectedIndex = ListImagesOnlineThumbs.Items.Count - 1; // scroll to last image to show progress
                }
            }
            catch (Exception ex)
            {
                // Any other failure resets the cursor and is logged through AddError;
                // UpdateControlsImagesOnline runs after both success and this catch, but not after
                // the early returns above.
                this.Cursor = null;
                AddError("ButtonImagesOnlineSearch_Click", ex.Message);
            }
            UpdateControlsImagesOnline();
        }

        /// <summary>
        /// A double-click acts on exactly one selected thumbnail; with none or several selected,
        /// nothing happens.
        /// </summary>
        private void ListImagesOnlineThumbs_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ListImagesOnlineThumbs.SelectedItems.Count.Equals(1))
                    return;
                bool bImageMarked = false;
                // If any image in ArrayImages has focus, the online image replaces it; otherwise
                // it is added as a new image.
                foreach (MyImageControl mImage in ArrayImages)
                {
                    if (mImage.m_bHasFocus)
                    {
                        bImageMarked = true;
                        break;
                    }
                }
                if (bImageMarked)
                    ReplaceImageOnline();
                else
                    AddImageOnline();
            }
            catch (Exception ex)
            {
                AddError("ListImagesOnlineThumbs_MouseDoubleClick", ex.Message);
            }
        }

        /// <summary>
        /// Calls ReplaceImageOnline directly, without the selection and focus checks that the
        /// double-click handler makes first.
        /// </summary>
        private void ButtonReplaceOnlineImage_Click(object sender, RoutedEventArgs e)
        {
            ReplaceImageOnline();
        }
    }
}
