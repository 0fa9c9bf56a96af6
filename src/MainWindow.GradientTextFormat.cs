/*
 * Handles the designer's background and text-field edits: it rotates the stored background image,
 * reacts to gradient, transparency and border inputs, and creates and formats free text fields on
 * the page canvas. Most handlers share one guard: they return while m_bUpdateControls is false or
 * m_bUpdateControlsRunning is true, and many also require m_bProjectLoaded. This lets code fill
 * the input controls without each assignment being taken as a user edit. After a real change, the
 * handlers either call SetBackgroundColor or act on the focused MyTextControl entries in
 * ArrayTexts, and most then call SaveUndoSettings. Errors are caught per handler and passed to
 * AddError with the method's name.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using System.Xml.Serialization;
using Xceed.Wpf.Toolkit; // Controls für Farben schema
namespace Designer
{
    public partial class MainWindow : Window
    {
        #region Background

        /// <summary>
        /// Hintergrundbild drehen
        /// </summary>
        private void RotateBackgroundImage(double dAngle)
        {
            // Rotating is refused while controls are disabled for updates or being filled, so a
            // programmatic value change cannot rotate and overwrite the image file.
            if (!m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            // Three steps run in order: the current image is copied into the undo folder for
            // m_nUndoStep, the image is rotated in place, and the result is copied into the folder
            // for m_nUndoStep + 1. Any exception in any step skips the remaining steps, including
            // SetBackgroundColor, and is passed to AddError.
            try
            {
                // Aktuellen Zustand sichern
                using (IsolatedStorageFile isoFile2 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string m_strTempPath = m_strProjectName + "/images/";
                    string m_strTempPathUndo = m_strProjectName + "/undo/";

                    string strValue = "";
                    // The step number is zero-padded to four digits so the undo folders sort by
                    // name, e.g. 7 becomes "0007", 42 becomes "0042" and 512 becomes "0512". A
                    // step at or above NR_OF_MAX_UNDO_STEPS matches no branch and leaves strValue
                    // unchanged.
                    if (m_nUndoStep < 10)
                    {
                        strValue = "000" + m_nUndoStep.ToString();
                    }
                    else if (m_nUndoStep < 100)
                    {
                        strValue = "00" + m_nUndoStep.ToString();
                    }
                    else if (m_nUndoStep < 1000)
                    {
                        strValue = "0" + m_nUndoStep.ToString();
                    }
                    else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                    {
                        strValue = m_nUndoStep.ToString();
                    }
                    m_strTempPathUndo += strValue + "/";

                    // The undo folder is created on demand, so the copy below always has a target
                    // directory.
                    if (isoFile2.DirectoryExists(m_strTempPathUndo) == false)
                        isoFile2.CreateDirectory(m_strTempPathUndo);

                    // The background image name is built from the current year and month, so each
                    // month has its own background file within the project's images folder.
                    string strFileName = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + "bg" + ".png";
                    string strFile1 = m_strTempPath + strFileName;
                    string strFile2 = m_strTempPathUndo + strFileName;

                    // Without an existing background image there is nothing to back up; the
                    // overwrite flag replaces an earlier copy saved for the same step.
                    if (isoFile2.FileExists(strFile1) == true)
                    {
                        isoFile2.CopyFile(strFile1, strFile2, true);
                    }
                }

                // neues Bild speichern
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string m_strTempPath = m_strProjectName + "/images/";

                    string strFileName = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + "bg" + ".png";
                    string strFile = m_strTempPath + strFileName;

                    // Existenz prüfen
                    if (isoFile.FileExists(strFile))
                    {
                        // Bild laden
                        using (var fsSource = isoFile.OpenFile(strFile, FileMode.Open, FileAccess.Read))
                        {
                            // BitmapCacheOption.OnLoad decodes all pixels during EndInit, so the
                            // bitmap stays usable after the source stream is closed below.
                            var bitmapImage = new BitmapImage();
                            bitmapImage.BeginInit();
                            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                            bitmapImage.StreamSource = fsSource;
                            bitmapImage.EndInit();

                            // TransformedBitmap applies the RotateTransform by dAngle degrees to
                            // the loaded image without changing the source bitmap.
                            var transformedBitmap = new TransformedBitmap();
                            transformedBitmap.BeginInit();
                            transformedBitmap.Source = bitmapImage;
                            RotateTransform transform = new RotateTransform(dAngle);
                            transformedBitmap.Transform = transform;
                            transformedBitmap.EndInit();

                            // Image-Size neu setzen
                            m_SizeBGImage.Width = transformedBitmap.Width;
                            m_SizeBGImage.Height = transformedBitmap.Height;

                            // The read stream is closed before CreateFile opens the same path for
                            // writing, so the file can be recreated while the outer using block is
                            // still open.
                            fsSource.Close();

                            // Save
                            var encoder = new PngBitmapEncoder();
                            // The rotated frame is PNG-encoded and written over the original file,
                            // so the image on disk now holds the rotated pixels.
                            encoder.Frames.Add(BitmapFrame.Create(transformedBitmap));
                            using (var stream = isoFile.CreateFile(strFile))
                            {
                                encoder.Save(stream);
                            }
                        }
                    }
                }

                using (IsolatedStorageFile isoFile2 = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string m_strTempPath = m_strProjectName + "/images/";
                    string m_strTempPathUndo = m_strProjectName + "/undo/";

                    string strValue = "";
                    // The rotated image is stored under the next step number, using the same
                    // four-digit padding as above, e.g. step 9 stores the new state in "0010".
                    int nTemp = m_nUndoStep + 1;
                    if (nTemp < 10)
                    {
                        strValue = "000" + nTemp.ToString();
                    }
                    else if (nTemp < 100)
                    {
                        strValue = "00" + nTemp.ToString();
                    }
                    else if (nTemp < 1000)
                    {
                        strValue = "0" + nTemp.ToString();
                    }
                    else if (nTemp < NR_OF_MAX_UNDO_STEPS)
                    {
                        strValue = nTemp.ToString();
                    }
                    m_strTempPathUndo += strValue + "/";

                    if (isoFile2.DirectoryExists(m_strTempPathUndo) == false)
                        isoFile2.CreateDirectory(m_strTempPathUndo);

                    string strFileName = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + "bg" + ".png";
                    string strFile1 = m_strTempPath + strFileName;
                    string strFile2 = m_strTempPathUndo + strFileName;

                    if (isoFile2.FileExists(strFile1) == true)
                    {
                        // Any file already in that next step's folder is deleted first, because
                        // this CopyFile call is made without the overwrite flag.
                        if (isoFile2.FileExists(strFile2) == true)
                            isoFile2.DeleteFile(strFile2);

                        isoFile2.CopyFile(strFile1, strFile2);
                    }
                }

                // Einstellungen sichern
                SetBackgroundColor(false, false);
            }
            catch (Exception excep)
            {
                AddError("RotateBackgroundImage", excep.Message);
            }
        }

        /// <summary>
        /// StartX für Farbverlauf ändern
        /// </summary>
        private void LinearGradientStartX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Each gradient handler ignores events until a project is loaded and while controls
            // are being filled, so only user edits reach SetBackgroundColor.
            if (!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                LinearGradientStartX.Value = Convert.ToDouble(e.OldValue);
            }
            else
            {
                // Any valid value redraws the background from the current control values; the
                // handler itself stores nothing.
                SetBackgroundColor(false, false);
            }
        }

        /// <summary>
        /// StartY für Farbverlauf ändern
        /// </summary>
        private void LinearGradientStartY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Same guard and null handling as the StartX handler, applied to the vertical start
            // coordinate of the linear gradient.
            if (!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                LinearGradientStartY.Value = Convert.ToDouble(e.OldValue);
            }
            else
            {
                SetBackgroundColor(false, false);
            }
        }

        /// <summary>
        /// EndX für Farbverlauf ändern
        /// </summary>
        private void LinearGradientEndX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Same guard and null handling as the StartX handler, applied to the horizontal end
            // coordinate of the linear gradient.
            if (!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                LinearGradientEndX.Value = Convert.ToDouble(e.OldValue);
            }
            else
            {
                SetBackgroundColor(false, false);
            }
        }

        /// <summary>
        /// EndY für Farbverlauf ändern
        /// </summary>
        private void LinearGradientEndY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Same guard and null handling as the StartX handler, applied to the vertical end
            // coordinate of the linear gradient.
            if (!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                LinearGradientEndY.Value = Convert.ToDouble(e.OldValue);
            }
            else
            {
                SetBackgroundColor(false, false);
            }
        }

        /// <summary>
        /// CenterX für Farbverlauf ändern
        /// </summary>
        private void RadialGradientCenterX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The radial gradient inputs use the same guard and restore-on-null pattern as the
            // linear ones.
            if (!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                RadialGradientCenterX.Value = Convert.ToDouble(e.OldValue);
            }
            else
            {
                SetBackgroundColor(false, false);
            }
        }

        /// <summary>
        /// CenterY für Farbverlauf ändern
        /// </summary>
        private void RadialGradientCenterY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                RadialGradientCenterY.Value = Convert.ToDouble(e.OldValue);
            }
            else
            {
                SetBackgroundColor(false, false);
            }
        }

        /// <summary>
        /// RadiusX für Farbverlauf ändern
        /// </summary>
        private void RadialGradientRadiusX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Same pattern for the horizontal radius of the radial gradient.
            if (!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                RadialGradientRadiusX.Value = Convert.ToDouble(e.OldValue);
            }
            else
            {
                SetBackgroundColor(false, false);
            }
        }

        /// <summary>
        /// RadiusY für Farbverlauf ändern
        /// </summary>
        private void RadialGradientRadiusY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Same pattern for the vertical radius of the radial gradient.
            if (!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                RadialGradientRadiusY.Value = Convert.ToDouble(e.OldValue);
            }
            else
            {
                SetBackgroundColor(false, false);
            }
        }

        /// <summary>
        /// Transparence bei Bildern ändern
        /// </summary>
        private void BGImageTransparenz_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                BGImageTransparenz.Value = Convert.ToDouble(e.OldValue);
            }
            else
            {
                // Unlike the gradient handlers, the transparency change passes true as the first
                // argument to SetBackgroundColor.
                SetBackgroundColor(true, false);
            }
        }

        /// <summary>
        /// Hintergrundrand, Hintergrund
        /// </summary>
        private void CheckBackgroundBorder_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            // The checkbox state is stored first, because DrawBG_Border reads m_bBG_Border.
            // SaveUndoSettings runs last, so the undo entry captures the new state.
            m_bBG_Border = CheckBackgroundBorder.IsChecked.Value;
            DrawBG_Border();
            SaveUndoSettings();
        }

        /// <summary>
        /// Breite des Randes, Hintergrund
        /// </summary>
        private void UpDownBG_BorderWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The early returns cover the handler running before CanvasPage or the control exist,
            // e.g. while the window is still being built. This handler does not check
            // m_bProjectLoaded.
            if (CanvasPage == null)
                return;

            if (UpDownBG_BorderWidth == null)
                return;

            if (!m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownBG_BorderWidth.Value = Convert.ToDouble(e.OldValue);
            }
            else
            {
                // The width is stored as a percentage of the page width, which DrawBG_Border turns
                // into pixels.
                m_dBG_BorderWidth = Convert.ToDouble(e.NewValue);
                DrawBG_Border();
                SaveUndoSettings();
            }
        }

        /// <summary>
        /// Farbe des Randes, Hintergrund
        /// </summary>
        private void ColorPickerBG_Border_Click(object sender, RoutedEventArgs e)
        {
            // m_nColorButtonPressed records that the border colour is the one being edited. It is
            // set before SetSelectedColor is given the current border colour.
            m_nColorButtonPressed = (int)CONSTANTS.BACKGROUND_BORDER_COLOR;
            SetSelectedColor(m_colorBG_Border);
        }

        /// <summary>
        /// Rand um Kalender zeichnen oder ausbelden
        /// </summary>
        private void DrawBG_Border()
        {
            // The border thickness scales with the page, e.g. a 2000-pixel-wide canvas and
            // m_dBG_BorderWidth 1.5 give 2000 * 1.5 / 100 = 30 pixels on every side.
            if (m_bBG_Border)
            {
                double dBorderWidth = CanvasPage.Width * m_dBG_BorderWidth / 100;
                m_BG_Border.BorderThickness = new Thickness(dBorderWidth);
            }
            else
            {
                m_BG_Border.BorderThickness = new Thickness(0);
            }
            // The brush is reset even when the border is off, so a colour change takes effect as
            // soon as the border is switched on again.
            m_BG_Border.BorderBrush = new SolidColorBrush(m_colorBG_Border);

            // Controls für Einstellung aktivieren oder deaktivieren
            Panel_BG_BorderSettings.Visibility = (m_bBG_Border) ? Visibility.Visible : Visibility.Collapsed;

            // Bering bei iCal ist immer aktiv, hier müssen Control ausgeblendet werden
            if (m_bIsBoxCalendar)
            {
                // For box calendars both the checkbox and the settings panel are set to Hidden,
                // which keeps their layout space, rather than Collapsed.
                CheckBackgroundBorder.Visibility = Panel_BG_BorderSettings.Visibility = Visibility.Hidden;
            }
            else
            {
                CheckBackgroundBorder.Visibility = Visibility.Visible;
            }
        }

        #endregion

        #region Text

        /// <summary>
        /// Text einfügen
        /// </summary>
        private void ButtonAddText_Click(object sender, RoutedEventArgs e)
        {
            // The button always inserts the fixed placeholder text; AddTextField applies all
            // default settings.
            AddTextField("Hier Text einfügen");
        }

        /// <summary>
        /// neues Textfeld hinzufügen.
        /// In Optionpage wird isFreeDaysTextField direkt gesetzt!
        /// </summary>
        private void AddTextField(string strText, bool bIsFreeDaysTextField = false)
        {
            try
            {
                // Setting this flag first makes the ValueChanged handlers that check it ignore the
                // control values assigned below, e.g. UpDownTextPosX, so filling the panel does
                // not move text or save undo steps.
                m_bUpdateControlsRunning = true;

                // Both date controls and every other object lose focus, so the new text becomes
                // the only focused object that the text handlers act on.
                m_DateControl.m_bHasFocus = false;
                m_DateControl02.m_bHasFocus = false;

                DeactivateAllObjects();

                // freie Textfeld suchen
                int nFreeTextField = 0;
                // The first collapsed entry in ArrayTexts is the free slot; nFreeTextField counts
                // the visible entries before it. If every entry is visible, the index equals the
                // array length, GetValue throws, and the catch passes the error to AddError.
                foreach (MyTextControl MyText in ArrayTexts)
                {
                    if (MyText.Visibility.Equals(Visibility.Collapsed))
                        break;

                    nFreeTextField++;
                }

                if (((MyTextControl)ArrayTexts.GetValue(nFreeTextField)) != null)
                {
                    // gefundenes Datumsfeld einrichten
                    MyTextControl newText = (MyTextControl)ArrayTexts.GetValue(nFreeTextField);
                    newText.Visibility = Visibility.Visible;

                    newText.m_bHasFocus = true;
                    newText.m_bIsFreeDaysTextField = bIsFreeDaysTextField;

                    // Position
                    newText.m_bCenterX = false;
                    CheckTextCenterX.IsChecked = false;
                    // Each slot gets its own default offset: slot 0 starts at 2 % across and 10 %
                    // down, slot 3 at 5 % and 13 %. On a 1000 x 700 canvas slot 3 is placed at 50,
                    // 91.
                    UpDownTextPosX.Value = newText.m_PosXRel = 2 + nFreeTextField;
                    // The X position goes through SetPosX, and Canvas.SetLeft then reads the
                    // m_PosX value it produced; Y is written to m_PosY directly.
                    newText.SetPosX(CanvasPage.Width * newText.m_PosXRel / 100);
                    Canvas.SetLeft(newText, newText.m_PosX);

                    UpDownTextPosY.Value = newText.m_PosYRel = 10 + nFreeTextField;
                    newText.m_PosY = CanvasPage.Height * newText.m_PosYRel / 100;
                    Canvas.SetTop(newText, newText.m_PosY);

                    // Breite
                    newText.m_bFixedWidth = false;
                    CheckTextFixedWidth.IsChecked = false;
                    UpDownTextWidth.IsEnabled = false;

                    // Format
                    newText.m_dFontSizeRel = 50;

                    // wenn Seite zb. 49,6cm x 21cm, dann ist der Standard-Wert zu klein, daher wird dieser hier erhöht
                    if (CanvasPage.Width / CanvasPage.Height > 2)
                    {
                        newText.m_dFontSizeRel = 80;
                    }

                    // The font size is relative to page height, e.g. a 1000-pixel-high page gives
                    // 1000 / 2000 * 50 = 25. On a 49.6 x 21 page the ratio is about 2.36, so 80 is
                    // used instead.
                    double dFontSize = CanvasPage.Height / 2000 * newText.m_dFontSizeRel;
                    newText.SetText(strText, dFontSize);
                    NumericTextSize.Value = newText.m_dFontSizeRel;

                    // Schreibsatz
                    newText.SetBold(false, true);
                    newText.SetItalic(false, true);
                    newText.SetUnderline(false, true);
                    newText.SetTextAlignment(TextAlignment.Left, true);

                    ButtonTextBold.IsChecked = newText.m_bFont_Bold;
                    ButtonTextItalic.IsChecked = newText.m_bFont_Italic;
                    ButtonTextUnderline.IsChecked = newText.m_bFont_Underline;
                    ButtonTextAlignmentLeft.IsChecked = (newText.m_Font_TextAlignment == TextAlignment.Left);
                    ButtonTextAlignmentCenter.IsChecked = (newText.m_Font_TextAlignment == TextAlignment.Center);
                    ButtonTextAlignmentRight.IsChecked = (newText.m_Font_TextAlignment == TextAlignment.Right);
                    ButtonTextAlignmentBlock.IsChecked = (newText.m_Font_TextAlignment == TextAlignment.Justify);

                    // Font
                    newText.SetFont("Arial", true);

                    // The first colour is applied at once; the second colour is only stored and is
                    // used when the linear gradient fill is selected in SetTextColor.
                    newText.SetColor(Colors.Red);
                    ColorPickerText1.Background = new SolidColorBrush(Colors.Red);
                    newText.m_Font_Color2 = Colors.Green;

                    // Schriftschatten
                    CheckTextEffektShadow.IsChecked = false;
                    newText.ShowShadow(false);

                    // Each shadow value is written to its control first and then read back into
                    // the text, so the control and the text start with the same depth, blur radius
                    // and direction.
                    UpDownTextEffektShadowDepth.Value = 20;
                    newText.SetShadowDepth(Convert.ToDouble(UpDownTextEffektShadowDepth.Value));

                    UpDownTextEffektBlurRadius.Value = 30;
                    newText.SetShadowBlurRadius(Convert.ToDouble(UpDownTextEffektBlurRadius.Value));

                    UpDownTextEffektDirection.Value = 45;
                    newText.SetShadowDirection(Convert.ToDouble(UpDownTextEffektDirection.Value));

                    ColorPickerTextEffekt.Background = new SolidColorBrush(Colors.Gray);
                    newText.SetShadowColor(Colors.Gray);

                    // Z-Index immer vorne
                    BringObject2Front(newText.m_nZIndex);
                    InfoObjectZIndex.Text = "Z-Index: " + newText.m_nZIndex.ToString();
                }

                // These calls run after the slot search, so the panel, activation and undo history
                // are refreshed even when the slot lookup did not set up a text.
                UpdateControls();
                UpdateActivation(true);
                SaveUndoSettings();
            }
            catch (Exception excep)
            {
                AddError("AddTextField", excep.Message);
            }
        }

        /// <summary>
        /// Text Bold (Fett) an- oder ausschalten
        /// </summary>
        private void ButtonTextBold_Click(object sender, RoutedEventArgs e)
        {
            // Only the first focused text is toggled; break stops the search, and one undo entry
            // is saved after the change.
            foreach (MyTextControl MyText in ArrayTexts)
            {
                if (MyText.m_bHasFocus)
                {
                    MyText.SetBold(!MyText.m_bFont_Bold, true);

                    SaveUndoSettings();
                    break;
                }
            }
        }

        /// <summary>
        /// Text Italic (Kursiv) an- oder ausschalten
        /// </summary>
        private void ButtonTextItalic_Click(object sender, RoutedEventArgs e)
        {
            foreach (MyTextControl MyText in ArrayTexts)
            {
                if (MyText.m_bHasFocus)
                {
                    MyText.SetItalic(!MyText.m_bFont_Italic, true);

                    SaveUndoSettings();
                    break;
                }
            }
        }

        /// <summary>
        /// Text Underline (Unterstrichen) an- oder ausschalten
        /// </summary>
        private void ButtonTextUnderline_Click(object sender, RoutedEventArgs e)
        {
            // A null entry ends the whole handler. Here SaveUndoSettings runs before the toggle,
            // whereas the bold and italic handlers save after it.
            foreach (MyTextControl MyText in ArrayTexts)
            {
                if (MyText == null)
                    return;

                if (MyText.m_bHasFocus)
                {
                    SaveUndoSettings();
                    MyText.SetUnderline(!MyText.m_bFont_Underline, true);

                    break;
                }
            }
        }

        /// <summary>
        /// Text linksbündig ausrichten
        /// </summary>
        private void ButtonTextAlignmentLeft_Click(object sender, RoutedEventArgs e)
        {
            // Each alignment handler sets the first focused text and then saves an undo entry; a
            // null entry in ArrayTexts ends the handler.
            foreach (MyTextControl MyText in ArrayTexts)
            {
                if (MyText == null)
                    return;

                if (MyText.m_bHasFocus)
                {
                    MyText.SetTextAlignment(TextAlignment.Left, true);

                    SaveUndoSettings();

                    break;
                }
            }
        }

        /// <summary>
        /// Text mittig ausrichten
        /// </summary>
        private void ButtonTextAlignmentCenter_Click(object sender, RoutedEventArgs e)
        {
            foreach (MyTextControl MyText in ArrayTexts)
            {
                if (MyText == null)
                    return;

                if (MyText.m_bHasFocus)
                {
                    MyText.SetTextAlignment(TextAlignment.Center, true);

                    SaveUndoSettings();

                    break;
                }
            }
        }

        /// <summary>
        /// Text hsendbündig ausrichten
        /// </summary>
        private void ButtonTextAlignmentRight_Click(object sender, RoutedEventArgs e)
        {
            foreach (MyTextControl MyText in ArrayTexts)
            {
                if (MyText == null)
                    return;

                if (MyText.m_bHasFocus)
                {
                    MyText.SetTextAlignment(TextAlignment.Right, true);

                    SaveUndoSettings();

                    break;
                }
            }
        }

        /// <summary>
        /// Text im Blockatz ausrichten, nur möglich bei fester Breite des Textfeldes
        /// </summary>
        private void ButtonTextAlignmentBlock_Click(object sender, RoutedEventArgs e)
        {
            // Justify is only applied when the fixed-width checkbox is on; the message first warns
            // that lines with breaks are not justified.
            if (CheckTextFixedWidth.IsChecked.Value)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Blocksatz wird nur auf Zeilen ohne Zeilenumbruch angewendet. Bitte entfernen Sie ggfl. vorhandene Zeilenumbrüche.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);

                foreach (MyTextControl MyText in ArrayTexts)
                {
                    if (MyText == null)
                        return;

                    if (MyText.m_bHasFocus)
                    {
                        MyText.SetTextAlignment(TextAlignment.Justify, true);

                        SaveUndoSettings();

                        break;
                    }
                }
            }
            else
            {
                // The message box waits until the user closes it, so the fixed-width panel is
                // visible only while the error is shown and is collapsed again afterwards.
                PanelCheckTextFixedWidth.Visibility = Visibility.Visible;
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Blocksatz ist nur bei fester Beite des Textfeldes möglich", "Aktion erforderlich", MessageBoxButton.OK, MessageBoxImage.Error);
                PanelCheckTextFixedWidth.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Schriftfarbe bearbeiten
        /// </summary>
        private void SetTextColor()
        {
            // Unlike the event handlers, this method does not check m_bUpdateControlsRunning, so
            // it can run while controls are being filled.
            if (!m_bProjectLoaded || !m_bUpdateControls)
                return;

            try
            {
                // Farbe
                if (RadioTextBackgroundSolid.IsChecked == true)
                {
                    // Every focused text is updated; the loop has no break. The solid fill reuses
                    // each text's stored first colour.
                    foreach (MyTextControl MyText in ArrayTexts)
                    {
                        if (MyText.m_bHasFocus)
                        {
                            MyText.SetColor(MyText.m_Font_Color);
                        }
                    }

                    ColorPickerText2.Visibility = GridFontColorSettings_LinearGradient.Visibility = Visibility.Collapsed;
                }
                else if (RadioTextBackgroundLinearGradient.IsChecked == true)
                {
                    foreach (MyTextControl MyText in ArrayTexts)
                    {
                        if (MyText.m_bHasFocus)
                        {
                            // The gradient uses both stored colours and the four gradient inputs.
                            // OnSetTextColor fills any empty input before calling this method.
                            MyText.SetColorLinearGradient(MyText.m_Font_Color, MyText.m_Font_Color2,
                                            Convert.ToDouble(FontLinearGradientStartX.Value), Convert.ToDouble(FontLinearGradientStartY.Value), Convert.ToDouble(FontLinearGradientEndX.Value), Convert.ToDouble(FontLinearGradientEndY.Value));
                        }
                    }

                    // The second colour picker and the gradient grid are shown only for the
                    // gradient fill. If neither radio button is checked, no text or control
                    // changes.
                    ColorPickerText2.Visibility = GridFontColorSettings_LinearGradient.Visibility = Visibility.Visible;
                }
            }
            catch (Exception excep)
            {
                AddError("SetTextColor", excep.Message);
            }
        }

        /// <summary>
        /// Hintergrungbedingungen für Schrift ändern, Farbverlauf oder Farbe
        /// </summary>
        private void OnSetTextColor(object sender, RoutedEventArgs e)
        {
            if (!m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            // Empty gradient inputs get defaults before the colour is applied: start 0, 0 and end
            // 100, 100, so the gradient spans from one corner of the text to the opposite one.
            if (FontLinearGradientStartX.Value == null)
            {
                FontLinearGradientStartX.Value = 0;
            }
            if (FontLinearGradientStartY.Value == null)
            {
                FontLinearGradientStartY.Value = 0;
            }
            if (FontLinearGradientEndX.Value == null)
            {
                FontLinearGradientEndX.Value = 100;
            }
            if (FontLinearGradientEndY.Value == null)
            {
                FontLinearGradientEndY.Value = 100;
            }

            SetTextColor();
            SaveUndoSettings();
        }

        /// <summary>
        /// Farbe der Schrift ändern
        /// </summary>
        private void ColorPickerText1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The loop has no break, so SetSelectedColor is called once for each focused text,
                // each time with that text's first colour.
                foreach (MyTextControl MyText in ArrayTexts)
                {
                    if (MyText.m_bHasFocus)
                    {
                        m_nColorButtonPressed = (int)CONSTANTS.TEXTFIELD_FONT_COLOR;
                        SetSelectedColor(MyText.m_Font_Color);
                    }
                }
            }
            catch (Exception excep)
            {
                AddError("ColorPickerText1_Click", excep.Message);
            }
        }

        /// <summary>
        /// Farbe der Schrift ändern
        /// </summary>
        private void ColorPickerText2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same pattern as the first colour picker, but for the second gradient colour.
                foreach (MyTextControl MyText in ArrayTexts)
                {
                    if (MyText.m_bHasFocus)
                    {
                        m_nColorButtonPressed = (int)CONSTANTS.TEXTFIELD_FONT_COLOR2;
                        SetSelectedColor(MyText.m_Font_Color2);
                    }
                }
            }
            catch (Exception excep)
            {
                AddError("ColorPickerText2_Click", excep.Message);
            }
        }

        /// <summary>
        /// Schriftart für Textfeld einstellen
        /// </summary>
        private void ButtonSelectFont_TextBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null entry ends the search. The font selector is given the focused text's
                // current font family, and FONT_TEXTFIELD marks where the result belongs.
                foreach (MyTextControl MyText in ArrayTexts)
                {
                    if (MyText == null)
                        break;

                    if (MyText.m_bHasFocus)
                    {
                        m_nFontButtonPressed = (int)FONTBUTTON.FONT_TEXTFIELD;
                        ShowFontSelector(MyText.m_strFont_Family);
                    }
                }
            }
            catch (Exception excep)
            {
                AddError("ButtonSelectFont_TextBox_Click", excep.Message);
            }
        }

        /// <summary>
        /// Größe des Textes ändern
        /// </summary>
        private void NumericTextSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null)
                return;

            if (NumericTextSize == null)
                return;

            if (!m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            // A cleared entry is refused and the old value is put back, as in the background
            // handlers.
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                NumericTextSize.Value = Convert.ToDouble(e.OldValue);
            }
            else
            {
                // Every focused text is resized, and an undo entry is saved for each. The size
                // follows page height, e.g. height 1400 and value 60 give 1400 / 2000 * 60 = 42.
                foreach (MyTextControl MyText in ArrayTexts)
                {
                    if (MyText == null)
                        return;

                    if (MyText.m_bHasFocus)
                    {
                        double dSizeRel = Convert.ToDouble(e.NewValue);
                        MyText.SetSize(CanvasPage.Height / 2000 * dSizeRel, dSizeRel, true);

                        SaveUndoSettings();
                    }
                }
            }
        }

        /// <summary>
        /// Textfeldposition ändern
        /// </summary>
        private void UpDownTextPosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (CanvasPage == null)
                    return;

                if (UpDownTextPosX == null)
                    return;

                // Besides the usual guards, this handler also waits for m_bInitReady.
                if ((m_bInitReady == false) || (m_bUpdateControls == false) || (m_bUpdateControlsRunning == true) || (m_bProjectLoaded == false))
                    return;

                if (e.NewValue == null)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    UpDownTextPosX.Value = Convert.ToDouble(e.OldValue);
                    return;
                }

                foreach (MyTextControl MyText in ArrayTexts)
                {
                    if (MyText == null)
                        break;

                    if (MyText.m_bHasFocus)
                    {
                        // While the focused text is being dragged, the handler returns without
                        // moving it or saving an undo step.
                        if (MyText.m_bIsDragging)
                            return;

                        // The value is a percentage of page width, e.g. 25 on a 1200-pixel-wide
                        // canvas places the text at 300.
                        MyText.m_PosXRel = Convert.ToDouble(UpDownTextPosX.Value);
                        double dPos = CanvasPage.Width * MyText.m_PosXRel / 100;
                        MyText.SetPosX(dPos);

                        if (!m_bUpdateControlsRunning)
                            UpdateControls();

                        // Einstellungen sichern
                        SaveUndoSettings();
                    }
                }
            }
            catch (Exception excep)
            {
                AddError("UpDownTextPosX_ValueChanged", excep.Message);

            }
        }

        /// <summary>
        /// Text zentrieren
        /// </summary>
        private void CheckTextCenterX_Click(object sender, RoutedEventArgs e)
        {
            // The handler changes no text field itself: it refreshes through UpdateControls when
            // no update is running and then records an undo step.
            if (!m_bUpdateControlsRunning)
                UpdateControls();

            SaveUndoSettings();
        }

        #endregion
    }
}
