/*
 * Partial MainWindow code that edits a page's background and its text fields. The background
 * handlers rotate the stored background PNG, with snapshots in numbered undo folders. They also
 * re-read gradient, transparency and border controls and redraw through SetBackgroundColor or
 * DrawBG_Border. The text handlers take a hidden control from the ArrayTexts pool for a new field,
 * or change the focused control's style, size, color or position. Almost every handler first
 * checks m_bUpdateControls and m_bUpdateControlsRunning, so values that code writes into the
 * controls do not trigger edits again. Most edits end with SaveUndoSettings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Automation;
using System.Windows.Input;
using System.Windows.Ink;
using System.Runtime.Serialization.Json;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using System.Reflection;
using System.Resources;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel.DataAnnotations;

using Assembly = System.Reflection.Assembly;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;
using Rectangle = System.Windows.Shapes.Rectangle;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Microsoft.Win32;

namespace Designer {
    public partial class MainWindow : Window {
        /// <summary>
        /// Rotates the current month's background image by dAngle and writes the result back over
        /// the same file. A copy of the old image goes to undo folder m_nUndoStep and a copy of the
        /// new one to folder m_nUndoStep + 1, so both undo and redo have a file. Any exception is
        /// passed to AddError rather than thrown.
        /// </summary>
        private void RotateBackgroundImage(double dAngle) {
            // Skipped while controls are disabled or being filled by code, so a programmatic
            // refresh never rotates the image.
            if(!m_bUpdateControls || m_bUpdateControlsRunning)
                return;
            try {
                // create undo files
                using(IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication()) {
                    // The images folder holds the live file, and the undo folder gets a subfolder
                    // per step.
                    string undoPath = m_strProjectName + "/images/";
                    string undoPathUndo = m_strProjectName + "/undo/";
                    string sFileNumber = "";
                    // Pads the step to four digits, so step 7 becomes "0007" and step 42 becomes
                    // "0042". A step not below NR_OF_MAX_UNDO_STEPS leaves the number empty.
                    if(m_nUndoStep < 10)
                        sFileNumber = "000" + m_nUndoStep.ToString();
                    else if(m_nUndoStep < 100)
                        sFileNumber = "00" + m_nUndoStep.ToString();
                    else if(m_nUndoStep < 1000)
                        sFileNumber = "0" + m_nUndoStep.ToString();
                    else if(m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                        sFileNumber = m_nUndoStep.ToString();
                    undoPathUndo = undoPathUndo + sFileNumber + "/";

                    if(!file.DirectoryExists(undoPathUndo))
                        file.CreateDirectory(undoPathUndo);

                    // The file name is built from year and month, so each month page has its own
                    // background file, e.g. image_2_5_bg.png for m_nYear 2 and m_nMonth 5.
                    string strName = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_bg.png";
                    string strFilePng = undoPath + strName;
                    string strFilePngUndo = undoPathUndo + strName;
                    // The snapshot is taken before the rotation below overwrites the file. An
                    // existing snapshot for this step is overwritten.
                    if(file.FileExists(strFilePng))
                        file.CopyFile(strFilePng, strFilePngUndo, true);
                }

                using(IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication()) {
                    string strFilePng = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_bg.png";
                    if(file.FileExists(strFilePng)) {
                        using(IsolatedStorageFileStream stream = file.OpenFile(strFilePng, FileMode.Open, FileAccess.Read)) {
                            BitmapImage bitmapImage = new BitmapImage();
                            bitmapImage.BeginInit();
                            // OnLoad decodes the whole image at EndInit, so the stream can be
                            // closed and the same path rewritten further down.
                            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                            bitmapImage.StreamSource = stream;
                            bitmapImage.EndInit();

                            // WPF's TransformedBitmap accepts only rotations by multiples of 90
                            // degrees. Any other angle throws and ends in the catch block.
                            TransformedBitmap tb = new TransformedBitmap();
                            tb.BeginInit();
                            tb.Source = bitmapImage;
                            RotateTransform transform = new RotateTransform(dAngle);
                            tb.Transform = transform;
                            tb.EndInit();

                            // Stores the rotated size, so a 800×600 image turned by 90 degrees
                            // records 600×800.
                            m_SizeBGImage.Width = tb.Width;
                            m_SizeBGImage.Height = tb.Height;

                            // The read stream must be closed before CreateFile reopens the same
                            // path for writing.
                            stream.Close();

                            var encoder = new PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(tb));
                            using(var filestream = file.CreateFile(strFilePng)) {
                                encoder.Save(filestream);
                            }
                        }
                    }
                }

                // save for redo
                using(IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication()) {
                    string undoPath = m_strProjectName + "/images/";
                    string undoPathRedo = m_strProjectName + "/undo/";
                    string sFileNumber = "";
                    // The redo snapshot goes one step ahead, so redoing step n restores the
                    // rotated image saved here. It is padded the same way as above.
                    int nRedoStep = m_nUndoStep + 1;
                    if(nRedoStep < 10)
                        sFileNumber = "000" + nRedoStep.ToString();
                    else if(nRedoStep < 100)
                        sFileNumber = "00" + nRedoStep.ToString();
                    else if(nRedoStep < 1000)
                        sFileNumber = "0" + nRedoStep.ToString();
                    else if(nRedoStep < NR_OF_MAX_UNDO_STEPS)
                        sFileNumber = nRedoStep.ToString();
                    undoPathRedo = undoPathRedo + sFileNumber + "/";

                    if(!file.DirectoryExists(undoPathRedo))
                        file.CreateDirectory(undoPathRedo);

                    string strName = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_bg.png";
                    string strFilePng = undoPath + strName;
                    string strFilePngUndo = undoPathRedo + strName;
                    if(file.FileExists(strFilePng)) {
                        // CopyFile is called without overwrite here, so an older file in that slot
                        // is deleted first.
                        if(file.FileExists(strFilePngUndo))
                            file.DeleteFile(strFilePngUndo);
                        file.CopyFile(strFilePng, strFilePngUndo);
                    }
                }
                // Redraws the background from the rewritten file. The first argument false means
                // no undo settings are saved here; the PNG copies above serve instead.
                SetBackgroundColor(false, false);
            } catch(Exception ex) {
                AddError("RotateBackgroundImage", ex.Message);
            }
        }

        /// <summary>
        /// Redraws the background when the linear gradient start X changes. The six gradient
        /// handlers below follow the same pattern for their own control.
        /// </summary>
        private void LinearGradientStartX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            // Skipped before a project is loaded or while code is setting control values.
            if(!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if(e.NewValue == null) {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                LinearGradientStartX.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            // SetBackgroundColor reads the gradient values from the controls itself, so nothing is
            // passed here.
            SetBackgroundColor(false, false);
        }

        /// <summary>
        /// Same checks as the start X handler, for the start Y control.
        /// </summary>
        private void LinearGradientStartY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            if(!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if(e.NewValue == null) {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                LinearGradientStartY.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            SetBackgroundColor(false, false);
        }

        /// <summary>
        /// Same checks as the start X handler, for the end X control.
        /// </summary>
        private void LinearGradientEndX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            if(!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if(e.NewValue == null) {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                LinearGradientEndX.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            SetBackgroundColor(false, false);
        }

        /// <summary>
        /// Same checks as the start X handler, for the end Y control.
        /// </summary>
        private void LinearGradientEndY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            if(!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if(e.NewValue == null) {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                LinearGradientEndY.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            SetBackgroundColor(false, false);
        }


        /// <summary>
        /// Same checks as the linear handlers, for the radial gradient center X.
        /// </summary>
        private void RadialGradientCenterX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            if(!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if(e.NewValue == null) {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                RadialGradientCenterX.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            SetBackgroundColor(false, false);
        }


        /// <summary>
        /// Same checks for the radial gradient center Y.
        /// </summary>
        private void RadialGradientCenterY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            if(!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if(e.NewValue == null) {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                RadialGradientCenterY.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            SetBackgroundColor(false, false);
        }


        /// <summary>
        /// Same checks for the radial gradient radius X.
        /// </summary>
        private void RadialGradientRadiusX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            if(!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if(e.NewValue == null) {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                RadialGradientRadiusX.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            SetBackgroundColor(false, false);
        }

        /// <summary>
        /// Same checks for the radial gradient radius Y.
        /// </summary>
        private void RadialGradientRadiusY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            if(!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if(e.NewValue == null) {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                RadialGradientRadiusY.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            SetBackgroundColor(false, false);
        }

        /// <summary>
        /// Handles the background image transparency. Unlike the gradient handlers, it asks
        /// SetBackgroundColor to save undo settings.
        /// </summary>
        private void BGImageTransparenz_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            if(!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if(e.NewValue == null) {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                BGImageTransparenz.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            SetBackgroundColor(true, false); // bUndo=True
        }

        private void CheckBackgroundBorder_Click(object sender, RoutedEventArgs e) {
            if(!m_bProjectLoaded || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            // IsChecked.Value assumes a two-state checkbox; a null state would throw here.
            m_bBG_Border = CheckBackgroundBorder.IsChecked.Value;
            DrawBG_Border();

            SaveUndoSettings();
        }

        /// <summary>
        /// Unlike the handlers above, this one checks that CanvasPage and the control exist.
        /// ValueChanged can fire while the window is still being built and those fields are still
        /// null.
        /// </summary>
        private void UpDownBG_BorderWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            if(CanvasPage == null || UpDownBG_BorderWidth == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if(e.NewValue == null) {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownBG_BorderWidth.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            // Stores the width as a percent of the page width. DrawBG_Border converts it to
            // pixels.
            m_dBG_BorderWidth = Convert.ToDouble(e.NewValue);
            DrawBG_Border();

            SaveUndoSettings();
        }

        /// <summary>
        /// Stores 52 in m_nColorButtonPressed before SetSelectedColor starts from the current
        /// border color. The text color pickers below store 4 and 32 the same way.
        /// </summary>
        private void ColorPickerBG_Border_Click(object sender, RoutedEventArgs e) {
            m_nColorButtonPressed = 52;
            SetSelectedColor(m_colorBG_Border);
        }

        /// <summary>
        /// Applies the border flag, width and color to m_BG_Border and sets which border controls
        /// are shown. The thickness scales with the page, so a 1000-pixel-wide page with width 2
        /// gets a 20-pixel border. When the border is off, the thickness is 0 but the color is
        /// still set.
        /// </summary>
        private void DrawBG_Border() {
            if(m_bBG_Border) {
                double border = CanvasPage.Width * m_dBG_BorderWidth / 100;
                m_BG_Border.BorderThickness = new Thickness(border);
            }
            else
                m_BG_Border.BorderThickness = new Thickness(0);
            m_BG_Border.BorderBrush = new SolidColorBrush(m_colorBG_Border);

            Panel_BG_BorderSettings.Visibility = m_bBG_Border ? Visibility.Visible : Visibility.Collapsed;
            // Box calendars hide the checkbox and the settings panel. Hidden rather than Collapsed
            // keeps their layout space.
            if(m_bIsBoxCalendar) {
                CheckBackgroundBorder.Visibility = Panel_BG_BorderSettings.Visibility = Visibility.Hidden;
            }
            else
                CheckBackgroundBorder.Visibility = Visibility.Visible;
        }

        private void ButtonAddText_Click(object sender, RoutedEventArgs e) {
            AddTextField("Hier Text einfügen");
        }

        /// <summary>
        /// Shows the first collapsed control in the ArrayTexts pool as a new, focused text field
        /// with default position, size, style, font, color and shadow. The matching panel controls
        /// are set at the same time. m_bUpdateControlsRunning is set first, so these control writes
        /// do not trigger their own ValueChanged handlers.
        /// </summary>
        private void AddTextField(string strText, bool bIsFreeDaysTextField = false) {
            try {
                m_bUpdateControlsRunning = true;
                m_DateControl.m_bHasFocus = m_DateControl02.m_bHasFocus = false;
                // Both date controls and all other objects lose focus, so the new field is the
                // only focused one. The bold, size and position handlers rely on that.
                DeactivateAllObjects();
                // Counts visible controls until the first collapsed one. Its index is the pool
                // slot to reuse and also offsets the default position.
                int i = 0;
                foreach(MyTextControl textControl in ArrayTexts) {
                    if(textControl.Visibility.Equals(Visibility.Collapsed))
                        break;
                    i++;
                }
                if(ArrayTexts.GetValue(i) != null) {
                    MyTextControl myTextControl = (MyTextControl)ArrayTexts.GetValue(i);
                    myTextControl.Visibility = Visibility.Visible;
                    myTextControl.m_bHasFocus = true;
                    myTextControl.m_bIsFreeDaysTextField = bIsFreeDaysTextField;

                    myTextControl.m_bCenterX = false;
                    CheckTextCenterX.IsChecked = false;
                    // Each slot starts a bit further right and down. Slot 0 is placed at 2% / 10%
                    // of the page and slot 3 at 5% / 13%, so new fields don't stack exactly.
                    UpDownTextPosX.Value = myTextControl.m_PosXRel = 2 + i;
                    myTextControl.SetPosX(CanvasPage.Width * myTextControl.m_PosXRel / 100);
                    Canvas.SetLeft(myTextControl, myTextControl.m_PosX);

                    UpDownTextPosY.Value = myTextControl.m_PosYRel = 10 + i;
                    myTextControl.m_PosY = CanvasPage.Height * myTextControl.m_PosYRel / 100;
                    Canvas.SetTop(myTextControl, myTextControl.m_PosY);

                    myTextControl.m_bFixedWidth = false;
                    CheckTextFixedWidth.IsChecked = false;
                    UpDownTextWidth.IsEnabled = false;

                    myTextControl.m_dFontSizeRel = 50;
                    // Pages more than twice as wide as tall get a larger relative size. A 1500×600
                    // page gets 80, i.e. 600 / 2000 × 80 = 24 points.
                    if(CanvasPage.Width / CanvasPage.Height > 2.0)
                        myTextControl.m_dFontSizeRel = 80;

                    // Font-size in points:
                    double new_font_size = CanvasPage.Height / 2000 * myTextControl.m_dFontSizeRel;
                    // Point size is page height / 2000 × relative size, so a 1000-pixel-high page
                    // at 50 gives 25 points. NumericTextSize_ValueChanged uses the same formula.
                    myTextControl.SetText(strText, new_font_size);

                    NumericTextSize.Value = myTextControl.m_dFontSizeRel;

                    // font bold / italic / underline
                    myTextControl.SetBold(false, true);
                    myTextControl.SetItalic(false, true);
                    myTextControl.SetUnderline(false, true);

                    // text alignment
                    myTextControl.SetTextAlignment(TextAlignment.Left, true);
                    // The toggle buttons are read back from the control after the setters, so they
                    // show the state the control actually holds.
                    ButtonTextBold.IsChecked = myTextControl.m_bFont_Bold;
                    ButtonTextItalic.IsChecked = myTextControl.m_bFont_Italic;
                    ButtonTextUnderline.IsChecked = myTextControl.m_bFont_Underline;

                    ButtonTextAlignmentLeft.IsChecked = (myTextControl.m_Font_TextAlignment == TextAlignment.Left);
                    ButtonTextAlignmentCenter.IsChecked = (myTextControl.m_Font_TextAlignment == TextAlignment.Center);
                    ButtonTextAlignmentRight.IsChecked = (myTextControl.m_Font_TextAlignment == TextAlignment.Right);
                    ButtonTextAlignmentBlock.IsChecked = (myTextControl.m_Font_TextAlignment == TextAlignment.Justify);

                    // font and color
                    myTextControl.SetFont("Arial", true);
                    myTextControl.SetColor(Colors.Red);
                    ColorPickerText1.Background = new SolidColorBrush(Colors.Red);
                    // Sets a second color now so that a later switch to a linear gradient has two
                    // colors to blend.
                    myTextControl.m_Font_Color2 = Colors.Green;

                    CheckTextEffektShadow.IsChecked = false;
                    myTextControl.ShowShadow(false);

                    // Each shadow value is written to its panel control and then read back from
                    // it, so the control and the panel start out equal.
                    UpDownTextEffektShadowDepth.Value = 20;
                    myTextControl.SetShadowDepth(Convert.ToDouble(UpDownTextEffektShadowDepth.Value));

                    UpDownTextEffektBlurRadius.Value = 30;
                    myTextControl.SetShadowBlurRadius(Convert.ToDouble(UpDownTextEffektBlurRadius.Value));

                    UpDownTextEffektDirection.Value = 45;
                    myTextControl.SetShadowDirection(Convert.ToDouble(UpDownTextEffektDirection.Value));

                    ColorPickerTextEffekt.Background = new SolidColorBrush(Colors.Gray);
                    myTextControl.SetShadowColor(Colors.Gray);


                    // Puts the reused control above the other page objects.
                    BringObject2Front(myTextControl.m_nZIndex);
                }

                // The refresh, activation and undo save run even when no pool slot was found.
                UpdateControls();
                UpdateActivation(true);
                SaveUndoSettings();
            } catch(Exception ex) {
                AddError("AddTextField", ex.Message);
            }
        }

        /// <summary>
        /// Toggles bold on the first focused text control only and records undo. The italic and
        /// underline handlers below work the same way.
        /// </summary>
        private void ButtonTextBold_Click(object sender, RoutedEventArgs e) {
            foreach(MyTextControl myTextControl in ArrayTexts) {
                if(myTextControl.m_bHasFocus) {
                    myTextControl.SetBold(!myTextControl.m_bFont_Bold, true);
                    SaveUndoSettings();
                    return;
                }
            }
        }

        private void ButtonTextItalic_Click(object sender, RoutedEventArgs e) {
            foreach(MyTextControl myTextControl in ArrayTexts) {
                if(myTextControl.m_bHasFocus) {
                    myTextControl.SetItalic(!myTextControl.m_bFont_Italic, true);
                    SaveUndoSettings();
                    return;
                }
            }
        }

        private void ButtonTextUnderline_Click(object sender, RoutedEventArgs e) {
            foreach(MyTextControl myTextControl in ArrayTexts) {
                // A null slot ends the search, so controls after it are never checked.
                if(myTextControl == null)
                    return;
                if(myTextControl.m_bHasFocus) {
                    SaveUndoSettings();
                    myTextControl.SetUnderline(!myTextControl.m_bFont_Underline, true);
                    return;
                }
            }
        }

        /// <summary>
        /// Sets left alignment on the first focused text control. Center and right below are
        /// identical apart from the value.
        /// </summary>
        private void ButtonTextAlignmentLeft_Click(object sender, RoutedEventArgs e) {
            foreach(MyTextControl myTextControl in ArrayTexts) {
                if(myTextControl == null)
                    return;
                if(myTextControl.m_bHasFocus) {
                    myTextControl.SetTextAlignment(TextAlignment.Left, true);
                    SaveUndoSettings();
                    return;
                }
            }
        }

        private void ButtonTextAlignmentCenter_Click(object sender, RoutedEventArgs e) {
            foreach(MyTextControl myTextControl in ArrayTexts) {
                if(myTextControl == null)
                    return;
                if(myTextControl.m_bHasFocus) {
                    myTextControl.SetTextAlignment(TextAlignment.Center, true);
                    SaveUndoSettings();
                    return;
                }
            }
        }

        private void ButtonTextAlignmentRight_Click(object sender, RoutedEventArgs e) {
            foreach(MyTextControl myTextControl in ArrayTexts) {
                if(myTextControl == null)
                    return;
                if(myTextControl.m_bHasFocus) {
                    myTextControl.SetTextAlignment(TextAlignment.Right, true);
                    SaveUndoSettings();
                    return;
                }
            }
        }

        /// <summary>
        /// Justified text is applied only when the text field has a fixed width. Otherwise the
        /// fixed-width panel is shown next to an error box.
        /// </summary>
        private void ButtonTextAlignmentBlock_Click(object sender, RoutedEventArgs e) {
            if(CheckTextFixedWidth.IsChecked.Value) {
                MessageBox.Show(Application.Current.MainWindow, "Blocksatz wird nur auf Zeilen ohne Zeilenumbruch angewendet. Bitte entfernen Sie ggfl. vorhandene Zeilenumbrüche.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                foreach(MyTextControl myTextControl in ArrayTexts) {
                    if(myTextControl == null)
                        return;
                    if(myTextControl.m_bHasFocus) {
                        myTextControl.SetTextAlignment(TextAlignment.Justify, true);
                        SaveUndoSettings();
                        return;
                    }
                }
            } else {
                // MessageBox.Show is modal, so the panel stays visible only while the box is open,
                // pointing the user to the fixed-width option, and is collapsed again afterwards.
                PanelCheckTextFixedWidth.Visibility = Visibility.Visible;
                MessageBox.Show(Application.Current.MainWindow, "Blocksatz ist nur bei fester Beite des Textfeldes möglich", "Aktion erforderlich", MessageBoxButton.OK, MessageBoxImage.Error);
                PanelCheckTextFixedWidth.Visibility = Visibility.Collapsed;
                return;
            }
        }

        /// <summary>
        /// Applies solid or linear gradient coloring to every focused text control, depending on
        /// the radio buttons. The gradient's second color picker and coordinate grid are shown only
        /// in gradient mode. If neither radio is checked, nothing changes.
        /// </summary>
        private void SetTextColor() {
            if(!m_bProjectLoaded || !m_bUpdateControls)
                return;
            try {
                if(RadioTextBackgroundSolid.IsChecked.Value) {
                    foreach(MyTextControl myTextControl in ArrayTexts) {
                        if(myTextControl.m_bHasFocus) {
                            myTextControl.SetColor(myTextControl.m_Font_Color);
                        }
                    }
                    ColorPickerText2.Visibility = GridFontColorSettings_LinearGradient.Visibility = Visibility.Collapsed;
                }
                else if(RadioTextBackgroundLinearGradient.IsChecked.Value) {
                    foreach(MyTextControl myTextControl in ArrayTexts) {
                        if(myTextControl.m_bHasFocus) {
                            // The gradient takes both stored colors and the start and end points
                            // from the four font gradient controls.
                            myTextControl.SetColorLinearGradient(myTextControl.m_Font_Color, myTextControl.m_Font_Color2, Convert.ToDouble(FontLinearGradientStartX.Value), Convert.ToDouble(FontLinearGradientStartY.Value), Convert.ToDouble(FontLinearGradientEndX.Value), Convert.ToDouble(FontLinearGradientEndY.Value));
                        }
                    }
                    ColorPickerText2.Visibility = GridFontColorSettings_LinearGradient.Visibility = Visibility.Visible;
                }
            } catch(Exception ex) {
                AddError("SetTextColor", ex.Message);
            }
        }

        /// <summary>
        /// Runs when the color mode changes. It fills empty gradient coordinates first, so
        /// SetTextColor never reads a blank box.
        /// </summary>
        private void OnSetTextColor(object sender, RoutedEventArgs e) {
            if(!m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            // init linear gradient settings, if necessary
            if(FontLinearGradientStartX.Value.HasValue == false)
                FontLinearGradientStartX.Value = 0;
            if(FontLinearGradientStartY.Value.HasValue == false)
                FontLinearGradientStartY.Value = 0;
            if(FontLinearGradientEndX.Value.HasValue == false)
                FontLinearGradientEndX.Value = 100;
            if(FontLinearGradientEndY.Value.HasValue == false)
                FontLinearGradientEndY.Value = 100;

            SetTextColor();
            SaveUndoSettings();
        }

        /// <summary>
        /// Stores 4 in m_nColorButtonPressed and opens the picker with the focused control's first
        /// font color. Unlike the style toggles, the loop does not stop at the first focused
        /// control.
        /// </summary>
        private void ColorPickerText1_Click(object sender, RoutedEventArgs e) {
            try {
                foreach(MyTextControl myTextControl in ArrayTexts) {
                    if(myTextControl.m_bHasFocus) {
                        m_nColorButtonPressed = 4;
                        SetSelectedColor(myTextControl.m_Font_Color);
                    }
                }
            } catch(Exception ex) {
                AddError("ColorPickerText1_Click", ex.Message);
            }
        }

        /// <summary>
        /// Same as the first color picker, but stores 32 and starts from the second gradient color.
        /// </summary>
        private void ColorPickerText2_Click(object sender, RoutedEventArgs e) {
            try {
                foreach(MyTextControl myTextControl in ArrayTexts) {
                    if(myTextControl.m_bHasFocus) {
                        m_nColorButtonPressed = 32;
                        SetSelectedColor(myTextControl.m_Font_Color2);
                    }
                }
            } catch(Exception ex) {
                AddError("ColorPickerText1_Click", ex.Message);
            }
        }

        /// <summary>
        /// Stores 0 in m_nFontButtonPressed and opens the font selector with the focused control's
        /// current font family.
        /// </summary>
        private void ButtonSelectFont_TextBox_Click(object sender, RoutedEventArgs e) {
            try {
                foreach(MyTextControl myTextControl in ArrayTexts) {
                    if(myTextControl == null)
                        break;
                    if(myTextControl.m_bHasFocus) {
                        m_nFontButtonPressed = 0;
                        ShowFontSelector(myTextControl.m_strFont_Family);
                    }
                }
            } catch(Exception ex) {
                AddError("ButtonSelectFont_TextBox_Click", ex.Message);
            }
        }

        /// <summary>
        /// Resizes every focused text control from the relative size. An 800-pixel-high page with
        /// 60 gives 800 / 2000 × 60 = 24 points. The relative value is passed along so it can be
        /// stored.
        /// </summary>
        private void NumericTextSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            if(CanvasPage == null || NumericTextSize == null || !m_bUpdateControls || m_bUpdateControlsRunning)
                return;

            if(e.NewValue == null) {
                MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                NumericTextSize.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            foreach(MyTextControl myTextControl in ArrayTexts) {
                if(myTextControl == null)
                    return;
                if(myTextControl.m_bHasFocus) {
                    double new_value = Convert.ToDouble(e.NewValue);
                    myTextControl.SetSize(CanvasPage.Height / 2000 * new_value, new_value, true);
                    SaveUndoSettings();
                }
            }
        }

        /// <summary>
        /// Moves the focused text control horizontally. The value is a percent of the page width,
        /// so 25 on a 1200-pixel page gives 300 pixels.
        /// </summary>
        private void UpDownTextPosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            try {
                // m_bInitReady is checked as well, so values set during window setup don't move
                // any control.
                if(CanvasPage == null || UpDownTextPosX == null || !m_bInitReady || !m_bUpdateControls || m_bUpdateControlsRunning || !m_bProjectLoaded)
                    return;

                if(e.NewValue == null) {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    UpDownTextPosX.Value = Convert.ToDouble(e.OldValue);
                    return;
                }

                foreach(MyTextControl myTextControl in ArrayTexts) {
                    if(myTextControl == null)
                        break;
                    if(myTextControl.m_bHasFocus) {
                        // do not apply update while dragging
                        if(myTextControl.m_bIsDragging)
                            return;
                        // The relative value is stored, so the control can be placed again when
                        // the page size changes.
                        myTextControl.m_PosXRel = Convert.ToDouble(UpDownTextPosX.Value);
                        double temp_pos_X = CanvasPage.Width * myTextControl.m_PosXRel / 100;
                        myTextControl.SetPosX(temp_pos_X);
                        // UpdateControls fills the panel from the moved control, and the guard
                        // keeps a refresh from starting inside another one.
                        if(!m_bUpdateControlsRunning)
                            UpdateControls();
                        SaveUndoSettings();
                    }
                }
            } catch(Exception ex) {
                AddError("UpDownTextPosX_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// Refreshes the panel through UpdateControls unless a refresh is already running, then
        /// records undo. The centering state itself is not written to any text control here.
        /// </summary>
        private void CheckTextCenterX_Click(object sender, RoutedEventArgs e) {
            if(!m_bUpdateControlsRunning)
                UpdateControls();
            SaveUndoSettings();
        }
    }
}
