/*
 * Event handlers that take the image transparency, opacity-mask, opacity-brush and crop settings
 * from the toolbox controls and apply them to the focused image. Most handlers walk ArrayImages,
 * act on the first MyImageControl whose m_bHasFocus is set, and then record the new state with
 * SaveUndoSettings(false). The m_bInitReady, m_bUpdateControls and m_bUpdateControlsRunning flags
 * let a handler act only when control updates are enabled and not already in progress. Starting a
 * crop copies the image file under the project's images folder into numbered undo folders in
 * isolated storage, once before the crop starts and once after. Exceptions are caught and passed
 * to AddError along with a handler name.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
  public partial class MainWindow : Window
  {
	// Image Transparency:
    private void UpDownImageTransparentBorder_Deepth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
      // Returns without effect while any named control it relies on is still null, which can
      // happen when WPF raises ValueChanged during XAML loading. It also returns when control
      // updates are disabled or already running.
      if      (CanvasPage                          == null)  return;
      else if (CheckImageOpacityTransparentBorder  == null)  return;
      else if (GridImageTransparentBorder          == null)  return;
      else if (!m_bUpdateControls)                           return;
      else if (m_bUpdateControlsRunning)                     return;

      if ( e.NewValue == null) {
        MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
        UpDownImageTransparentBorder_Deepth.Value = Convert.ToDouble(e.OldValue);
        return;
      }

      try {
        // The return on a null entry ends the whole handler. Images after an empty slot are never
        // reached, and no undo step is saved in that case.
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;

          if (myImage.m_bHasFocus) {
            // Takes the value from the control, not from e.NewValue. Both hold the same number
            // here because the null case has already returned.
            myImage.SetTransparentBorder_Deepth(Convert.ToDouble(UpDownImageTransparentBorder_Deepth.Value), true);
            // Runs after the image has changed, so the saved undo settings include the new depth.
            // The break limits the edit to the first focused image.
            SaveUndoSettings(false);
            break;
          }
        }
      } catch (Exception ex) {AddError("UpDownImageTransparentBorder_Deepth_ValueChanged",ex.Message);}
    }
    
    /// <summary>
    /// Uses the same guards, null restore, focus search and undo save as the depth handler, but
    /// sets the Abstufung value.
    /// </summary>
    private void UpDownImageTransparentBorder_Abstufung_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
      if      (CanvasPage                          == null)  return;
      else if (CheckImageOpacityTransparentBorder  == null)  return;
      else if (GridImageTransparentBorder          == null)  return;
      else if (!m_bUpdateControls)                           return;
      else if (m_bUpdateControlsRunning)                     return;

      if ( e.NewValue == null) {
        MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
        UpDownImageTransparentBorder_Abstufung.Value = Convert.ToDouble(e.OldValue);
        return;
      }

      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;

          if (myImage.m_bHasFocus) {
            myImage.SetTransparentBorder_Abstufung(Convert.ToDouble(UpDownImageTransparentBorder_Abstufung.Value), true);
            SaveUndoSettings(false);
            break;
          }
        }
      } catch (Exception ex) {AddError("UpDownImageTransparentBorder_Abstufung_ValueChanged",ex.Message);}
    }

    /// <summary>
    /// Uses the same pattern as the depth handler for the Rundung value.
    /// </summary>
    private void UpDownImageTransparentBorder_Rundung_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
      if      (CanvasPage                          == null)  return;
      else if (CheckImageOpacityTransparentBorder  == null)  return;
      else if (GridImageTransparentBorder          == null)  return;
      else if (!m_bUpdateControls)                           return;
      else if (m_bUpdateControlsRunning)                     return;

      if ( e.NewValue == null) {
        MessageBox.Show(System.Windows.Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
        UpDownImageTransparentBorder_Rundung.Value = Convert.ToDouble(e.OldValue);
        return;
      }

      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;

          if (myImage.m_bHasFocus) {
            myImage.SetTransparentBorder_Rundung(Convert.ToDouble(UpDownImageTransparentBorder_Rundung.Value), true);
            SaveUndoSettings(false);
            break;
          }
        }
      } catch (Exception ex) {AddError("UpDownImageTransparentBorder_Rundung_ValueChanged",ex.Message);}
    }

    /// <summary>
    /// Selects the combo item whose Tag text equals strImage exactly, using a case-sensitive
    /// ordinal comparison. If nothing matches, the current selection stays as it is. Every item
    /// must be a ComboBoxItem with a non-null Tag, or the loop throws. Setting SelectedItem raises
    /// SelectionChanged, and that handler is gated by the update flags.
    /// </summary>
    public void SelectImageOpacityBrushImage(string strImage) {
      foreach (ComboBoxItem item in ComboImageOpacityBrushFromImage.Items) {
        if (item.Tag.ToString().Equals(strImage)) {
          ComboImageOpacityBrushFromImage.SelectedItem = item;
          return;
        }
      }
    }

    /// <summary>
    /// Unlike the combo handler, the checkbox applies its setting without checking the init or
    /// update flags.
    /// </summary>
    private void CheckImageOpacityBrushFromImage_Click(object sender, RoutedEventArgs e) {
      SetImageOpacityBrushFromImage();
    }

    private void ComboImageOpacityBrushFromImage_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      // The flag checks keep a selection made by code, for example through
      // SelectImageOpacityBrushImage, from being applied to the image and saved as an undo step
      // while updates are blocked.
      if (!m_bInitReady) return;
      else if (!m_bUpdateControls) return;
      else if (m_bUpdateControlsRunning) return;

      SetImageOpacityBrushFromImage();
    }

    private void ButtonImageOpacityBrushFromImage_Click(object sender, RoutedEventArgs e) {
      if (CanvasPage                      == null) return;
      else if (ButtonImageOpacityBrushFromImage == null) return;

      try {
        // Lets the user pick a single image file. If the dialog is cancelled, ShowDialog returns
        // false and nothing changes.
        OpenFileDialog dlgImage = new OpenFileDialog();
        dlgImage.Multiselect = false;
        dlgImage.Filter = "Bilddateien (*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif";
        if (dlgImage.ShowDialog().Value) {
          foreach (MyImageControl myImage in ArrayImages) {
            if (myImage == null) return;

            if (myImage.m_bHasFocus) {
              // Applies the chosen file as the opacity brush. UpdateControls then refreshes the
              // panel before the undo settings are saved.
              myImage.ShowOpacityBrushFromImageOwn(dlgImage.FileName);
              UpdateControls();

              SaveUndoSettings(false);
              break;
            }
          }
        }
      } catch (Exception ex) {AddError("ButtonImageOpacityBrushFromImage_Click",ex.Message);}
    }
    
    private void SetImageOpacityBrushFromImage() {
      if (CanvasPage                      == null) return;
      else if (CheckImageOpacityBrushFromImage  == null) return;
      else if (ComboImageOpacityBrushFromImage  == null) return;

      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;

          if (myImage.m_bHasFocus) {
            // Passes the checkbox state and the Tag of the selected combo item as the brush name.
            // If no item is selected or IsChecked is null, an exception is thrown here and logged
            // by the catch.
            myImage.ShowOpacityBrushFromImage((bool)CheckImageOpacityBrushFromImage.IsChecked,(ComboImageOpacityBrushFromImage.SelectedItem as ComboBoxItem).Tag.ToString());
            UpdateControls();

            SaveUndoSettings(false);
            break;
          }
        }
      } catch (Exception ex) {AddError("SetImageOpacityBrushFromImage",ex.Message);}
    }
    
    /// <summary>
    /// Applies the setting, refreshes the controls and saves undo. SetImageOpacity checks the same
    /// three flags again, so the checks here only skip the refresh and the save.
    /// </summary>
    private void CheckImageOpacityWholeImage_Click(object sender, RoutedEventArgs e) {
      if (!m_bInitReady) return;
      else if (!m_bUpdateControls) return;
      else if (m_bUpdateControlsRunning) return;

      SetImageOpacity();
      UpdateControls();

      SaveUndoSettings(false);
    }

    /// <summary>
    /// Applies the new transparency without refreshing the other controls, then saves undo. The
    /// undo save happens even if SetImageOpacity returned early because a control was null.
    /// </summary>
    private void UpDownImageTransparency_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
      if (!m_bInitReady) return;
      else if (!m_bUpdateControls) return;
      else if (m_bUpdateControlsRunning) return;

      SetImageOpacity();

      SaveUndoSettings(false);
    }
    
    private void SetImageOpacity() {
      if (!m_bInitReady) return;
      else if (!m_bUpdateControls) return;
      else if (m_bUpdateControlsRunning) return;

      if (CanvasPage                      == null) return;
      else if (CheckImageOpacityWholeImage      == null) return;
      else if (UpDownImageTransparency          == null) return;

      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;

          if (myImage.m_bHasFocus) {
            // Sends the whole-image flag and the transparency as an integer. A null Value converts
            // to 0.
            myImage.SetOpacity((bool)CheckImageOpacityWholeImage.IsChecked,Convert.ToInt32(UpDownImageTransparency.Value));
            break;
          }
        }
      } catch (Exception ex) {AddError("SetImageOpacity",ex.Message);}
    }

    /// <summary>
    /// Shows the instructions for free cropping and sets exactly one of the three crop-mode flags.
    /// This loop has no break, so every focused image gets the mode. It also has no null check.
    /// </summary>
    private void RadioCropImage_Free_Checked(object sender, RoutedEventArgs e) {
      try {
        TextInfoCrop.Text = "Markieren Sie durch Ziehen mit der rechten Maustaste den Bereich, den Sie ausschneiden möchten.";
        
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage.m_bHasFocus) {
            myImage.m_bIsCroppingFree     = true;
            myImage.m_bIsCroppingEllipse  = false;
            myImage.m_bIsCroppingRect     = false;
          }
        }
      } catch (Exception ex) {AddError("RadioCropImage_Free_Checked",ex.Message);}
    }

    /// <summary>
    /// Works like the free-crop radio, but selects ellipse cropping.
    /// </summary>
    private void RadioCropImage_Ellipse_Checked(object sender, RoutedEventArgs e) {
      try {
        TextInfoCrop.Text = "Klicken Sie mit der rechten Maustaste auf den Mittelpunkt des gewünschten Ausschnitts und ziehen Sie die Ellipse mit gedrückter rechter Maustaste auf.";

        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage.m_bHasFocus) {
            myImage.m_bIsCroppingFree     = false;
            myImage.m_bIsCroppingEllipse  = true;
            myImage.m_bIsCroppingRect     = false;
          }
        }
      } catch (Exception ex) {AddError("RadioCropImage_Ellipse_Checked",ex.Message);}
    }

    /// <summary>
    /// Works like the free-crop radio, but selects rectangle cropping.
    /// </summary>
    private void RadioCropImage_Rect_Checked(object sender, RoutedEventArgs e) {
      try {
        TextInfoCrop.Text = "Klicken Sie mit der rechten Maustaste auf die linke obere Ecke des gewünschten Ausschnitts und ziehen Sie das Rechteck mit gedrückter rechter Maustaste auf.";

        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage.m_bHasFocus) {
            myImage.m_bIsCroppingFree     = false;
            myImage.m_bIsCroppingEllipse  = false;
            myImage.m_bIsCroppingRect     = true;
          }
        }
      } catch (Exception ex) {AddError("RadioCropImage_Rect_Checked",ex.Message);}
    }

    /// <summary>
    /// Snapshots the focused image's file into undo step m_nUndoStep and starts the crop that
    /// matches the checked radio. It then copies the file as it stands into step m_nUndoStep + 1,
    /// resets zoom and the crop UI, and saves the undo settings.
    /// </summary>
    private void ButtonImageStartCropping_Click(object sender, RoutedEventArgs e) {
      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;
          
          if (myImage.m_bHasFocus) {
            string strImagePath;
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication()) {
              // copy the image to the undo directory
              
              string strPath     = m_strProjectName + "/images/";
              
              // undo
              string strUndo     = m_strProjectName + "/undo/";

              // Make step numbers unique
              string strUndoSubDir = "";
              // Pads the step number to four digits so that folder names sort in order. For
              // example, 7 becomes "0007", 42 becomes "0042" and 123 becomes "0123". At or above
              // NR_OF_MAX_UNDO_STEPS the name stays empty, and the path becomes the undo folder
              // itself.
              if      (m_nUndoStep <    10)  strUndoSubDir = "000" + m_nUndoStep.ToString();
              else if (m_nUndoStep <   100)  strUndoSubDir =  "00" + m_nUndoStep.ToString();
              else if (m_nUndoStep <  1000)  strUndoSubDir =   "0" + m_nUndoStep.ToString();
              else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)  strUndoSubDir  = m_nUndoStep.ToString();

              strUndo = strUndo + strUndoSubDir + "/";

              // undo subdirectory may not yet exist: create it
              if (!isoStore.DirectoryExists(strUndo)) {
                isoStore.CreateDirectory(strUndo);
              }

              // The file name is built from year, month and the image's array number. It must
              // match the name under which the image is stored in the images folder, or the copy
              // below is skipped.
              string strImageFile = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + myImage.m_nArrayNr.ToString() + ".png";
              string strFrom      = strPath + strImageFile;
              string strTo        = strUndo + strImageFile;

              // The copy happens only when the source file exists. Any existing target is deleted
              // first, because IsolatedStorageFile.CopyFile without an overwrite flag throws when
              // the destination already exists.
              if (isoStore.FileExists(strFrom)) {
                if (isoStore.FileExists(strTo))
                  isoStore.DeleteFile(strTo);

                isoStore.CopyFile(strFrom, strTo);
              }
            }

            // Rebuilds the same path as strFrom above, because that variable exists only inside
            // the using block.
            strImagePath = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + myImage.m_nArrayNr.ToString() + ".png";

            // The radios are checked in the order free, ellipse, rectangle. If none is checked, no
            // crop starts, but the undo copies and the UI reset still run.
            if (RadioCropImage_Free.IsChecked.Value)
              myImage.StartCroppingFree(m_strProjectName, strImagePath);
            else if (RadioCropImage_Ellipse.IsChecked.Value)
              myImage.StartCroppingEllipse(m_strProjectName, strImagePath);
            else if (RadioCropImage_Rect.IsChecked.Value)
              myImage.StartCroppingRect(m_strProjectName, strImagePath);

            // Save Undo step
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication()) {
              // copy the image to the undo directory
              
              string strPath     = m_strProjectName + "/images/";
              
              // undo
              string strUndo     = m_strProjectName + "/undo/";

              // Make step numbers unique
              string strUndoSubDir = "";
              // Uses the next step number without changing m_nUndoStep. For example, a current
              // step of 9 gives folder "0010". The image as it is after the Start call lands in
              // that folder.
              int nUndoStepTemp    = m_nUndoStep + 1;
              if      (nUndoStepTemp <    10)  strUndoSubDir = "000" + nUndoStepTemp.ToString();
              else if (nUndoStepTemp <   100)  strUndoSubDir =  "00" + nUndoStepTemp.ToString();
              else if (nUndoStepTemp <  1000)  strUndoSubDir =   "0" + nUndoStepTemp.ToString();
              else if (nUndoStepTemp < NR_OF_MAX_UNDO_STEPS)  strUndoSubDir  = nUndoStepTemp.ToString();

              strUndo = strUndo + strUndoSubDir + "/";

              // undo subdirectory may not yet exist: create it
              if (!isoStore.DirectoryExists(strUndo)) {
                isoStore.CreateDirectory(strUndo);
              }

              string strImageFile = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + myImage.m_nArrayNr.ToString() + ".png";
              string strFrom      = strPath + strImageFile;
              string strTo        = strUndo + strImageFile;

              if (isoStore.FileExists(strFrom)) {
                if (isoStore.FileExists(strTo))
                  isoStore.DeleteFile(strTo);

                isoStore.CopyFile(strFrom, strTo);
              }
            }
            
            // Hides both crop buttons and re-enables the mode radios, so another crop can be set
            // up.
            ButtonImageStartCropping.Visibility = System.Windows.Visibility.Collapsed;
            ButtonImageNoCropping   .Visibility = System.Windows.Visibility.Collapsed;

            RadioCropImage_Free.IsEnabled = RadioCropImage_Ellipse.IsEnabled = RadioCropImage_Rect.IsEnabled = true;

            // Zoom and both offsets return to zero on the image and on the sliders alike, so the
            // cropped image is not zoomed a second time when it is loaded again.
            myImage.m_nImageZoom = myImage.m_nImageZoomMoveH = myImage.m_nImageZoomMoveV = 0;
            SliderImageZoom.Value = SliderImageZoomMoveH.Value = SliderImageZoomMoveV.Value = 0;
            // The move sliders are hidden because zoom is now 0.
            ImageZoomMoveH.Visibility = ImageZoomMoveV.Visibility = System.Windows.Visibility.Collapsed;
            break;
          }
        }
        
        // Runs outside the loop, so undo settings are saved even when no image has focus. They are
        // not saved when the loop returned on a null entry.
        SaveUndoSettings(false);
      } catch (Exception ex) {AddError("ButtonImageStartCropping_Click",ex.Message);}
    }

    /// <summary>
    /// Cancels cropping on the focused image and resets the crop buttons and radios. No undo files
    /// are copied and no undo settings are saved.
    /// </summary>
    private void ButtonImageNoCropping_Click(object sender, RoutedEventArgs e) {
      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;
          
          if (myImage.m_bHasFocus) {
            myImage.NoCropping();

            ButtonImageStartCropping.Visibility = System.Windows.Visibility.Collapsed;
            ButtonImageNoCropping   .Visibility = System.Windows.Visibility.Collapsed;
            RadioCropImage_Free.IsEnabled = RadioCropImage_Ellipse.IsEnabled = RadioCropImage_Rect.IsEnabled = true;
            break;
          }
        }
      } catch (Exception ex) {AddError("ButtonImageStartCropping_Click",ex.Message);}
    }

    /// <summary>
    /// Turns off the opacity mask, the brush from image (passing "mask01" as the name) and the
    /// transparent border. It then redraws the mirror with its current on/off state, so the
    /// reflection matches the now unmasked image.
    /// </summary>
    private void CheckImageOpacityNone_Click(object sender, RoutedEventArgs e) {
      if (CanvasPage                      == null) return;
      else if (CheckImageOpacityMask      == null) return;

      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;

          if (myImage.m_bHasFocus) {
            myImage.ShowOpacityMask(false);
            myImage.ShowOpacityBrushFromImage(false, "mask01");
            myImage.ShowTransparentBorder(false, true);
            myImage.ShowMirror(myImage.m_bShowMirror, true);
            UpdateControls();

            SaveUndoSettings(false);
            break;
          }
        }
      } catch (Exception ex) {AddError("CheckImageOpacityNone_Click",ex.Message);}
    }

    /// <summary>
    /// Switches the opacity mask to the checkbox state and then redraws the mirror, so the
    /// reflection shows the mask change.
    /// </summary>
    private void CheckImageOpacityMask_Click(object sender, RoutedEventArgs e) {
      if (CanvasPage                      == null) return;
      else if (CheckImageOpacityMask      == null) return;

      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;

          if (myImage.m_bHasFocus) {
            myImage.ShowOpacityMask((bool)CheckImageOpacityMask.IsChecked);
            myImage.ShowMirror(myImage.m_bShowMirror, true);
            UpdateControls();

            SaveUndoSettings(false);
            break;
          }
        }
      } catch (Exception ex) {AddError("CheckImageOpacityMask_Click",ex.Message);}
    }
    
    /// <summary>
    /// This handler and the gradient and radius handlers below check only m_bUpdateControls. They
    /// do not check m_bUpdateControlsRunning or a null NewValue, and a null Value converts to 0.
    /// Each one applies the value, redraws the mirror with its current state and saves undo.
    /// </summary>
    private void UpDownImageOpacityMaskGradientStop01_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
      if (CanvasPage                           == null) return;
      else if (UpDownImageOpacityMaskGradientStop01  == null) return;
      else if (!m_bUpdateControls) return;

      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;

          if (myImage.m_bHasFocus) {
            myImage.SetOpacityMaskGradientStop01(Convert.ToDouble(UpDownImageOpacityMaskGradientStop01.Value));
            myImage.ShowMirror(myImage.m_bShowMirror, true);

            SaveUndoSettings(false);
            break;
          }
        }
      } catch (Exception ex) {AddError("UpDownImageOpacityMaskGradientStop01_ValueChanged",ex.Message);}
    }
    
    /// <summary>
    /// Sets the second gradient stop. Here the undo settings are saved before the mirror is
    /// redrawn.
    /// </summary>
    private void UpDownImageOpacityMaskGradientStop02_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
      if (CanvasPage                            == null) return;
      else if (UpDownImageOpacityMaskGradientStop02  == null) return;
      else if (!m_bUpdateControls) return;

      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;

          if (myImage.m_bHasFocus) {
            myImage.SetOpacityMaskGradientStop02(Convert.ToDouble(UpDownImageOpacityMaskGradientStop02.Value));
            SaveUndoSettings(false);
            myImage.ShowMirror(myImage.m_bShowMirror, true);
            break;
          }
        }
      } catch (Exception ex) {AddError("UpDownImageOpacityMaskGradientStop02_ValueChanged",ex.Message);}
    }  

    /// <summary>
    /// Sets the horizontal radius of the opacity mask, then redraws the mirror and saves undo.
    /// </summary>
    private void UpDownImageOpacityMaskRadiusX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
      if (CanvasPage                      == null) return;
      else if (UpDownImageOpacityMaskRadiusX  == null) return;
      else if (!m_bUpdateControls) return;

      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;

          if (myImage.m_bHasFocus) {
            myImage.SetOpacityMaskRadiusX(Convert.ToDouble(UpDownImageOpacityMaskRadiusX.Value));
            myImage.ShowMirror(myImage.m_bShowMirror, true);

            SaveUndoSettings(false);
            break;
          }
        }
      } catch (Exception ex) {AddError("UpDownImageOpacityMaskRadiusX_ValueChanged",ex.Message);}
    }
    
    /// <summary>
    /// Sets the vertical radius of the opacity mask, then redraws the mirror and saves undo.
    /// </summary>
    private void UpDownImageOpacityMaskRadiusY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
      if (CanvasPage                      == null) return;
      else if (UpDownImageOpacityMaskRadiusY  == null) return;
      else if (!m_bUpdateControls) return;

      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;

          if (myImage.m_bHasFocus) {
            myImage.SetOpacityMaskRadiusY(Convert.ToDouble(UpDownImageOpacityMaskRadiusY.Value));
            myImage.ShowMirror(myImage.m_bShowMirror, true);

            SaveUndoSettings(false);
            break;
          }
        }
      } catch (Exception ex) {AddError("UpDownImageOpacityMaskRadiusY_ValueChanged",ex.Message);}
    }
    
    /// <summary>
    /// Sets the horizontal gradient origin, then redraws the mirror and saves undo.
    /// </summary>
    private void UpDownImageOpacityGradientOriginX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
      if (CanvasPage                          == null) return;
      else if (UpDownImageOpacityGradientOriginX  == null) return;
      else if (!m_bUpdateControls) return;

      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;

          if (myImage.m_bHasFocus) {
            myImage.SetOpacityGradientOriginX(Convert.ToDouble(UpDownImageOpacityGradientOriginX.Value));
            myImage.ShowMirror(myImage.m_bShowMirror, true);

            SaveUndoSettings(false);
            break;
          }
        }
      } catch (Exception ex) {AddError("UpDownImageOpacityGradientOriginX_ValueChanged",ex.Message);}
    }

    /// <summary>
    /// Sets the vertical gradient origin, then redraws the mirror and saves undo.
    /// </summary>
    private void UpDownImageOpacityGradientOriginY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
      if (CanvasPage                          == null) return;
      else if (UpDownImageOpacityGradientOriginY  == null) return;
      else if (!m_bUpdateControls) return;

      try {
        foreach (MyImageControl myImage in ArrayImages) {
          if (myImage == null) return;

          if (myImage.m_bHasFocus) {
            myImage.SetOpacityGradientOriginY(Convert.ToDouble(UpDownImageOpacityGradientOriginY.Value));
            myImage.ShowMirror(myImage.m_bShowMirror, true);
            
            SaveUndoSettings(false);
            break;
          }
        }
      } catch (Exception ex) {AddError("UpDownImageOpacityGradientOriginY_ValueChanged",ex.Message);}
    }
  }
}
