/*
 * Lets the user replace the picture of the focused image control with a file from disk, and keeps
 * before-and-after copies for undo in isolated storage. The flow goes from the file dialog, to a
 * test decode, to moving the current project picture into the folder for the current undo step,
 * then to `SetSource`, an optional width fit, and a copy of the new picture into the next step's
 * folder. Other handlers here set the focused image's position as a percentage of the page,
 * refresh after the centering checkboxes are clicked, and clear focus on every object. They share
 * `ArrayImages`, `m_nUndoStep`, `m_strProjectName`, `m_nYear`, `m_nMonth` and the update guard
 * flags, and each change ends with `SaveUndoSettings(false)`.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.Mime;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents.Serialization;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Ical.Net;
using Microsoft.Win32;
using Renci.SshNet;
using WinSCP;
using Xceed.Wpf.Toolkit;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {


        /// <summary>
        /// Only the first image control in `ArrayImages` with `m_bHasFocus` set is changed, because
        /// every path through the loop body ends in return or break. If no image has focus, only
        /// the folder setting is stored and `SaveUndoSettings` still runs.
        /// </summary>
        private void OnOpenImage()
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                openFileDialog.Filter = "Bilddateien (*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif";
                // The last folder used is reused only while it still exists; otherwise the dialog
                // opens in its own default folder.
                if (Directory.Exists(Properties.Settings.Default.Default_OpenImage))
                {
                    openFileDialog.InitialDirectory = Properties.Settings.Default.Default_OpenImage;
                }
                // `ShowDialog` returns a nullable bool, and `Value` is true only when the user
                // confirms a file. Cancelling skips everything, including `SaveUndoSettings`.
                if (openFileDialog.ShowDialog().Value)
                {
                    FileInfo fileInfo = new FileInfo(openFileDialog.FileName);
                    // The folder is remembered before the file is checked, so a file that is later
                    // rejected still updates it.
                    Properties.Settings.Default.Default_OpenImage = fileInfo.DirectoryName;
                    Properties.Settings.Default.Save();
                    foreach (MyImageControl mImg in ArrayImages)
                    {
                        if (mImg.m_bHasFocus)
                        {
                            string strImageFile;
                            try
                            {
                                // The file is decoded once only as a test, and the stream is
                                // closed again before `SetSource` receives the `FileInfo`. A
                                // picture under 2 pixels on either side, or one that fails to
                                // decode, returns before any undo folder or project picture is
                                // touched.
                                using (Stream imageStreamSource = fileInfo.OpenRead())
                                {
                                    BitmapFrame bMap = BitmapFrame.Create(imageStreamSource);
                                    if (bMap.PixelWidth < 2 || bMap.PixelHeight < 2)
                                    {
                                        System.Windows.MessageBox.Show("Bild kann nicht geöffnet werden.", "Fehler beim Laden", MessageBoxButton.OK, MessageBoxImage.Hand);
                                        return;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                System.Windows.MessageBox.Show(
                                    "Bild kann nicht geöffnet werden. Fehlermeldung vom System:\n" +
                                    ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
                                return;
                            }
                            // The wait cursor is set here, after every early return, so those
                            // returns never leave it stuck. `DoEvents` lets the cursor show before
                            // the storage work starts.
                            this.Cursor = Cursors.Wait;
                            DoEvents ();
                            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                // Undo speichern
                                string sTemplatePath = "" + m_strProjectName + "/images/";
                                string sUndoPath = "" + m_strProjectName + "/undo/";
                                string sStep = "";
                                // The step folder name is the current step padded to four digits:
                                // 7 gives "0007", 42 gives "0042" and 123 gives "0123". A step at
                                // or above `NR_OF_MAX_UNDO_STEPS` leaves `sStep` empty.
                                if (m_nUndoStep < 10)
                                {
                                    sStep = "000" + m_nUndoStep.ToString();
                                }
                                else if (m_nUndoStep < 100)
                                {
                                    sStep = "00" + m_nUndoStep.ToString();
                                }
                                else if (m_nUndoStep < 1000)
                                {
                                    sStep = "0" + m_nUndoStep.ToString();
                                }
                                else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                                {
                                    sStep = m_nUndoStep.ToString();
                                }
                                sUndoPath = sUndoPath + sStep + "/";
                                if (!isf.DirectoryExists(sUndoPath))
                                {
                                    isf.CreateDirectory(sUndoPath);
                                }

                                // Remove old Undo Image
                                string strImageFileName = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + mImg.m_nArrayNr.ToString() + ".png";
                                string strImageFileNameSource = sTemplatePath + strImageFileName;
                                string strImageFileNameTarget = sUndoPath + strImageFileName;
                                // The current picture is moved, not copied, so this step's folder
                                // keeps the state from before the change. Any file already there
                                // is deleted first so the move has a free target. If the project
                                // has no picture yet, nothing is moved.
                                if (isf.FileExists(strImageFileNameSource))
                                {
                                    if (isf.FileExists(strImageFileNameTarget))
                                    {
                                        isf.DeleteFile(strImageFileNameTarget);
                                    }
                                    isf.MoveFile(strImageFileNameSource, strImageFileNameTarget);
                                }
                            }

                            // Zoom and pan are cleared on the control and on the three sliders,
                            // and the pan sliders are hidden, so the new picture starts unzoomed.
                            mImg.m_nImageZoom = (mImg.m_nImageZoomMoveH = (mImg.m_nImageZoomMoveV = 0));
                            SliderImageZoom.Value = (SliderImageZoomMoveH.Value = (SliderImageZoomMoveV.Value = 0.0));
                            ImageZoomMoveH.Visibility = (ImageZoomMoveV.Visibility = Visibility.Collapsed);
                            // This target path equals the images-folder path built above.
                            // `SetSource` receives both the chosen file and this path inside the
                            // project.
                            strImageFile = string.Concat(new string[]
                            {
                                m_strProjectName,
                                "/images/image_" ,m_nYear.ToString() , "_" , m_nMonth.ToString() , "_", mImg.m_nArrayNr.ToString(),".png"
                            });
                            mImg.SetSource(fileInfo, m_strProjectName, strImageFile);
                            // `pAvailHeight` is the page height left below the image's top edge.
                            // `pAvailWidth` is the height the current width percentage would need:
                            // on a 1000-wide page at 50% with ratio 2, it is 500 / 2 = 250. With
                            // 200 left and keep-ratio on, the new width is 200 × 2 = 400, which is
                            // 40%.
                            double pAvailHeight = CanvasPage.Height - mImg.m_PosY;
                            if (pAvailHeight > 0.0)
                            {
                                double pAvailWidth = CanvasPage.Width * Convert.ToDouble(UpDownImageWidth.Value) / 100.0 / mImg.m_dImageSizeRatio;
                                if (pAvailHeight < pAvailWidth && mImg.m_bKeepImageRatio)
                                {
                                    double pNewWidth = pAvailHeight * mImg.m_dImageSizeRatio;
                                    UpDownImageWidth.Value = pNewWidth / CanvasPage.Width * 100.0;
                                }
                            }
                            else
                            {
                                // If the image's top is at or below the page bottom, the width fit
                                // and the next-step undo copy are skipped, but `SaveUndoSettings`
                                // still runs after the loop.
                                break;
                            }

                            // Undo speichern
                            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                string sTemplatePath = "" + m_strProjectName + "/images/";
                                string sUndoPath = "" + m_strProjectName + "/undo/";
                                string sStep = "";
                                int nStep = m_nUndoStep + 1;
                                if (nStep < 10)
                                {
                                    sStep = "000" + nStep.ToString();
                                }
                                else if (nStep < 100)
                                {
                                    sStep = "00" + nStep.ToString();
                                }
                                else if (nStep < 1000)
                                {
                                    sStep = "0" + nStep.ToString();
                                }
                                else if (nStep < NR_OF_MAX_UNDO_STEPS)
                                {
                                    sStep = nStep.ToString();
                                }
                                sUndoPath = sUndoPath + sStep + "/";
                                if (!isf.DirectoryExists(sUndoPath))
                                {
                                    isf.CreateDirectory(sUndoPath);
                                }

                                // Remove old Undo Image
                                string strImageFileName = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + mImg.m_nArrayNr.ToString() + ".png";
                                string strImageFileNameSource = sTemplatePath + strImageFileName;
                                string strImageFileNameTarget = sUndoPath + strImageFileName;
                                if (isf.FileExists(strImageFileNameSource))
                                {
                                    if (isf.FileExists(strImageFileNameTarget))
                                    {
                                        isf.DeleteFile(strImageFileNameTarget);
                                    }
                                    isf.CopyFile(strImageFileNameSource, strImageFileNameTarget);
                                }
                            }
                            break;
                        }
                    }
                    // This runs once per confirmed dialog, whether or not an image had focus.
                    SaveUndoSettings(false);
                    this.Cursor = null;
                }
            }
            catch (Exception ex)
            {
                this.Cursor = null;
                AddError("ButtonOpenImage_Click", ex.Message);
            }
        }



        /// <summary>
        /// The guards return while the canvas or the up-down control does not exist yet, while
        /// `m_bUpdateControls` is off, or while an update is running. An emptied field gives a null
        /// `NewValue`; a message is then shown and the previous value is written back.
        /// </summary>
        private void UpDownImagePosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImagePosX == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownImagePosX.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                // The scan stops at the first null entry, so focused controls after a null slot
                // are never reached.
                foreach (MyImageControl mImg in ArrayImages)
                {
                    if (mImg == null)
                    {
                        break;
                    }
                    if (mImg.m_bHasFocus)
                    {
                        // While the focused image is being dragged, the typed value is ignored and
                        // nothing is saved.
                        if (mImg.m_bIsDragging)
                        {
                            return;
                        }
                        // The value is a percentage of the page width, and both the relative and
                        // the pixel position are kept. For example, 25 on an 800-wide page gives
                        // `m_PosX` = 200, which is also set as the canvas left.
                        mImg.m_PosXRel = Convert.ToDouble(UpDownImagePosX.Value);
                        mImg.m_PosX = CanvasPage.Width * Convert.ToDouble(UpDownImagePosX.Value) / 100.0;
                        Canvas.SetLeft(mImg, mImg.m_PosX);
                        // After the move, the controls are refreshed, `CheckImageBlitzer` runs,
                        // and the undo settings are saved, in that order.
                        UpdateControls();
                        CheckImageBlitzer();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImagePosX_ValueChanged", ex.Message);
            }
        }

        /// <summary>
        /// This mirrors the X handler but uses the page height: 10 on a 1200-high page gives
        /// `m_PosY` = 120 and the canvas top 120.
        /// </summary>
        private void UpDownImagePosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CanvasPage == null || UpDownImagePosY == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                UpDownImagePosY.Value = Convert.ToDouble(e.OldValue);
                return;
            }
            try
            {
                foreach (MyImageControl mImg in ArrayImages)
                {
                    if (mImg == null)
                    {
                        break;
                    }
                    if (mImg.m_bHasFocus)
                    {
                        if (mImg.m_bIsDragging)
                        {
                            return;
                        }
                        mImg.m_PosYRel = Convert.ToDouble(UpDownImagePosY.Value);
                        mImg.m_PosY = CanvasPage.Height * Convert.ToDouble(UpDownImagePosY.Value) / 100.0;
                        Canvas.SetTop(mImg, mImg.m_PosY);
                        UpdateControls();
                        CheckImageBlitzer();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("UpDownImagePosY_ValueChanged", ex.Message);
            }
        }



        /// <summary>
        /// The checkbox's own state is not read here; the handler only refreshes the controls,
        /// saves undo settings, and then runs `CheckImageBlitzer`.
        /// </summary>
        private void CheckImageCenterX_Click(object sender, RoutedEventArgs e)
        {
            UpdateControls();
            SaveUndoSettings(false);
            CheckImageBlitzer();
        }

        /// <summary>
        /// This is the same sequence as the X checkbox, with undo settings saved before
        /// `CheckImageBlitzer`.
        /// </summary>
        private void CheckImageCenterY_Click(object sender, RoutedEventArgs e)
        {
            UpdateControls();
            SaveUndoSettings(false);
            CheckImageBlitzer();
        }



        /// <summary>
        /// Clears the focus flag on every object list and on both date controls. `UpdateActivation`
        /// follows each flag change so every control shows its unfocused state. Stamps are
        /// `MyImageControl`s kept in `ArrayStamps`. None of these loops skip null entries.
        /// </summary>
        private void DeactivateAllObjects()
        {
            foreach (MyImageControl mImg in ArrayImages)
            {
                mImg.m_bHasFocus = false;
                mImg.UpdateActivation();
            }
            foreach (MyTextControl mTxt in ArrayTexts)
            {
                mTxt.m_bHasFocus = false;
                mTxt.UpdateActivation();
            }
            foreach(MyMonthThumbControl mThumb in ArrayMonthThumbs)
            {
                mThumb.m_bHasFocus = false;
                mThumb.UpdateActivation();
            }
            foreach (MyImageControl mImg in ArrayStamps)
            {
                mImg.m_bHasFocus = false;
                mImg.UpdateActivation();
            }
            foreach(MyClipArtControl mClipArt in ArrayClipArts)
            {
                mClipArt.m_bHasFocus = false;
                mClipArt.UpdateActivation();
            }
            foreach(MyRectangleControl mRect in ArrayRectangles)
            {
                mRect.m_bHasFocus = false;
                mRect.UpdateActivation();
            }
            foreach (MyLineControl mLine in ArrayLines)
            {
                mLine.m_bHasFocus = false;
                mLine.UpdateActivation();
            }
            m_DateControl.m_bHasFocus = false;
            m_DateControl.UpdateActivation();
            m_DateControl02.m_bHasFocus = false;
            m_DateControl02.UpdateActivation();            
        }
    }
}
