/*
 * Handles the main window's events for adding and replacing page images, saving on close, and
 * moving focus to month thumbnails or the two date controls. Replacing an image first moves the
 * current working PNG in isolated storage into the undo folder of the current step. The control is
 * then given the new source, and the result is copied into the folder of the next step before
 * SaveUndoSettings runs. Every focus change clears m_bHasFocus on each object array and on both
 * date controls, sets it on the clicked control, and then refreshes the property panels through
 * UpdateActivation and UpdateControls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Linq.Expressions;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ICSharpCode.SharpZipLib.Zip;
using WinSCP;
using Xceed.Wpf.Toolkit;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using FileInfo = System.IO.FileInfo;
using Image = System.Drawing.Image;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;
using Orientation = System.Windows.Controls.Orientation;
using Path = System.Windows.Shapes.Path;
using Rectangle = System.Windows.Shapes.Rectangle;
using Size = System.Windows.Size;

namespace Designer
{
    public partial class MainWindow : Window, IComponentConnector, IStyleConnector
    {

        #region MyImageControl Events

        // ReSharper disable once InconsistentNaming
        private void theImage_MyEventDropCompleted(object sender, MyImageControl.MyEventArgs02 e)
        {
            // Replaces the picture of an existing image control with the file it reports in
            // m_strFilePathNameHDD. Any exception anywhere in the sequence shows the system
            // message and returns, so SaveUndoSettings at the end is reached only when every step
            // succeeds.
            try
            {
                var theImage = (MyImageControl)sender;
                // A missing source file ends the handler before any storage or undo folder is
                // touched.
                if (!File.Exists((theImage).m_strFilePathNameHDD))
                {
                    System.Windows.MessageBox.Show("Bild kann nicht geöffnet werden.", "Fehler beim Laden", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                var imageFile = new FileInfo((theImage).m_strFilePathNameHDD);
                
                // The file is decoded only to check that it is a readable image; an image narrower
                // or shorter than 2 pixels is rejected. The stream is disposed at the end of this
                // block, before SetSource gets the same FileInfo.
                using (Stream imageFileStream = imageFile.OpenRead())
                {
                    var frame = BitmapFrame.Create(imageFileStream);
                    if (frame.PixelWidth < 2 || frame.PixelHeight < 2)
                    {
                        System.Windows.MessageBox.Show("Bild kann nicht geöffnet werden.", "Fehler beim Laden", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }

                // The wait cursor set here is cleared only by the early return for a full page or
                // by the normal end after SaveUndoSettings.
                Cursor = Cursors.Wait;
                DoEvents(true);
                
                // Backup
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    var workingPath = m_strProjectName + "/images/";
                    var undoPath = m_strProjectName + "/undo/";
                    
                    // Zero-pads the undo step to four digits, for example 7 gives "0007", 42 gives
                    // "0042" and 123 gives "0123". If m_nUndoStep is not below
                    // NR_OF_MAX_UNDO_STEPS, no branch matches and folderName stays empty, so the
                    // path becomes the undo folder followed by "//".
                    var folderName = "";
                    if (m_nUndoStep < 10)
                    {
                        folderName = "000" + m_nUndoStep;
                    }
                    else if (m_nUndoStep < 100)
                    {
                        folderName = "00" + m_nUndoStep;
                    }
                    else if (m_nUndoStep < 1000)
                    {
                        folderName = "0" + m_nUndoStep;
                    }
                    else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                    {
                        folderName = "" + m_nUndoStep;
                    }

                    undoPath = undoPath + folderName + "/";
                    if (!isoStore.DirectoryExists(undoPath))
                    {
                        isoStore.CreateDirectory(undoPath);
                    }

                    // Built the same way as pathFile below, so this names the working file that
                    // SetSource is pointed at for this control's slot (m_nArrayNr).
                    var fileName = "image_" + m_nYear + "_" + m_nMonth + "_" + theImage.m_nArrayNr + ".png";
                    var fileSource = workingPath + fileName;
                    var fileUndo = undoPath + fileName;
                    
                    // MoveFile, not CopyFile, so the pre-replacement image is kept in the current
                    // step's undo folder and no longer sits at the working path when SetSource is
                    // called. An older copy already in that undo folder is deleted first.
                    if (isoStore.FileExists(fileSource))
                    {
                        if (isoStore.FileExists(fileUndo))
                        {
                            isoStore.DeleteFile(fileUndo);
                        }
                        isoStore.MoveFile(fileSource, fileUndo);
                    }
                }
                
                
                // copy original image
                var pathFile = m_strProjectName + "/images/image_" + m_nYear + "_" + m_nMonth + "_" + theImage.m_nArrayNr+".png";
                // m_dImageSizeRatio and m_bKeepImageRatio are read after this call to fit the
                // image onto the page.
                theImage.SetSource(imageFile, m_strProjectName, pathFile);

                // Größe anpassen
                var spaceY = CanvasPage.Height - theImage.m_PosY;
                // spaceY is the canvas height left below the image's top edge. If none is left,
                // the handler returns with the cursor cleared, and skips the second backup and
                // SaveUndoSettings.
                if (spaceY <= 0)
                {
                    Cursor = null;
                    return; // Page completely filled
                }

                // The width percentage from the spin box is turned into pixels and divided by the
                // size ratio, giving the height the image would need when the ratio is width over
                // height. For example, with a canvas 1000 wide, 40 percent and ratio 2, this gives
                // 1000*40/100/2 = 200.
                var width = CanvasPage.Width * Convert.ToDouble(UpDownImageWidth.Value) / 100 / theImage.m_dImageSizeRatio;
                // The width is reduced only when keep-ratio is on and the image would run past the
                // bottom. With spaceY = 150 and ratio 2, newWidth = 300 and the spin box becomes
                // 300/1000*100 = 30.
                if (spaceY < width && theImage.m_bKeepImageRatio)
                {
                    var newWidth = spaceY * theImage.m_dImageSizeRatio;
                    UpDownImageWidth.Value = (newWidth / CanvasPage.Width) * 100;
                }

                // Backup
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Second backup, for the state after the replacement. The new working image is
                    // copied into the folder of m_nUndoStep + 1, while the previous step's folder
                    // keeps the image moved there above. m_nUndoStep itself is not changed here.
                    var workingPath = m_strProjectName + "/images/";
                    var undoPath = m_strProjectName + "/undo/";

                    var folderName = "";
                    // Same four-digit padding applied to the next step, for example m_nUndoStep 9
                    // gives 10, which gives "0010".
                    var theNewUndoStep = m_nUndoStep + 1;
                    if (theNewUndoStep < 10)
                    {
                        folderName = "000" + theNewUndoStep;
                    }
                    else if (theNewUndoStep < 100)
                    {
                        folderName = "00" + theNewUndoStep;
                    }
                    else if (theNewUndoStep < 1000)
                    {
                        folderName = "0" + theNewUndoStep;
                    }
                    else if (theNewUndoStep < NR_OF_MAX_UNDO_STEPS)
                    {
                        folderName = "" + theNewUndoStep;
                    }

                    undoPath = undoPath + folderName + "/";
                    if (!isoStore.DirectoryExists(undoPath))
                    {
                        isoStore.CreateDirectory(undoPath);
                    }

                    var fileName = "image_" + m_nYear + "_" + m_nMonth + "_" + theImage.m_nArrayNr + ".png";
                    var fileSource = workingPath + fileName;
                    var fileUndo = undoPath + fileName;

                    if (isoStore.FileExists(fileSource))
                    {
                        if (isoStore.FileExists(fileUndo))
                        {
                            isoStore.DeleteFile(fileUndo);
                        }
                        // Copy rather than move, so the working image stays in place for the page.
                        isoStore.CopyFile(fileSource, fileUndo);
                    }
                }
            }
            catch (Exception ex)
            {
                // Returns without reaching SaveUndoSettings, so no undo settings are written for a
                // failed replacement.
                System.Windows.MessageBox.Show("Bild kann nicht geöffnet werden. Fehlermeldung vom System:\n" + ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Reached only when the new image fit below its top edge, that is, when spaceY was
            // positive.
            SaveUndoSettings(false);
            Cursor = null;
        }

        #endregion

        /// <summary>
        /// Adds a file dropped on the page as a new image control. Only the first dropped path is
        /// used, and its extension is compared case-insensitively against the list; any other
        /// extension is ignored without a message. The image is validated by decoding, placed in
        /// the first collapsed slot of ArrayImages at the drop point, and every image property and
        /// its panel control is reset to a default.
        /// </summary>
        private void CanvasPage_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // If the drop carries no file list, GetData returns null and the cast chain
                // throws, which ends in the outer catch's message.
                var imageFile = new FileInfo((string)((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0));
                // ToUpperInvariant lets ".jpg" and ".JPG" both match the upper-case list below.
                var extension = ((imageFile == null) ? "" : imageFile.Extension.ToUpperInvariant());

                if (new List<string> { ".JPG", ".JPE", ".JPEG", ".BMP", ".GIF", ".PNG", ".TIF", ".TIFF" }.Contains(extension))
                {
                    try
                    {
                        // Same validation as for a replaced image: an undecodable file or one
                        // under 2 pixels in width or height stops the drop before any control is
                        // changed.
                        using (Stream imageFileStream = imageFile.OpenRead())
                        {
                            var frame = BitmapFrame.Create(imageFileStream);
                            if (frame.PixelWidth < 2 || frame.PixelHeight < 2)
                            {
                                System.Windows.MessageBox.Show("Bild kann nicht geöffnet werden.", "Fehler beim Laden", MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show("Bild kann nicht geöffnet werden. Fehlermeldung vom System:\n" + ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    Cursor = Cursors.Wait;
                    DoEvents(true);

                    // Counts the visible slots up to the first collapsed one, so a collapsed slot
                    // after visible ones is reused before any later slot. When no slot is
                    // collapsed, the index equals the array length, GetValue throws, and the outer
                    // catch shows its message.
                    var theNewControlArrayNr = 0;
                    foreach (MyImageControl theImage in ArrayImages)
                    {
                        if (theImage.Visibility.Equals(Visibility.Collapsed))
                            break;
                        theNewControlArrayNr++;
                    }

                    // Every object is deactivated before the new image takes focus, so the new
                    // image is the only focused object.
                    DeactivateAllObjects();
                    // A null slot skips all setup, but UpdateActivation and GetAvailableIS below
                    // still run.
                    if (ArrayImages.GetValue(theNewControlArrayNr) != null)
                    {
                        // Array existiert
                        var theImage = (MyImageControl)ArrayImages.GetValue(theNewControlArrayNr);
                        theImage.Visibility = Visibility.Visible;
                        theImage.m_bHasFocus = true;

                        // Bild hochkopieren
                        var pathFile = m_strProjectName + "/images/image_" + m_nYear + "_" + m_nMonth + "_" + theNewControlArrayNr + ".png";

                        // Keep-ratio is set before SetSource and again through SetKeepImageRatio
                        // below, so a new image always starts with its proportions locked.
                        theImage.m_bKeepImageRatio = true;
                        theImage.SetSource(imageFile, m_strProjectName, pathFile);

                        // Stays true while the spin boxes and check boxes below are given their
                        // defaults, and is cleared at the end of this block.
                        m_bUpdateControlsRunning = true;

                        // Größe anpassen
                        Double ImageWidthRel = 50.0;
                        // Picks the width percentage at which the image height would be 80 percent
                        // of the canvas height, capped at 50. For example, on a 1000x700 canvas,
                        // ratio 0.5 gives 700*0.8*0.5/1000*100 = 28, while ratio 1.5 gives 84,
                        // which is capped to 50. The initial 50.0 is always overwritten.
                        ImageWidthRel = CanvasPage.Height * 0.8 * theImage.m_dImageSizeRatio / CanvasPage.Width * 100;
                        if (ImageWidthRel > 50.0)
                        {
                            ImageWidthRel = 50;
                        }
                        // The same percentage is written to the spin box, stored in m_WidthRel and
                        // applied through SetWidth.
                        UpDownImageWidth.Value = theImage.m_WidthRel = ImageWidthRel;
                        theImage.SetWidth(Convert.ToDouble(UpDownImageWidth.Value));

                        // OPTION Bild-Position auf die des Mauszeigers setzen
                        CheckImageCenterX.IsChecked = CheckImageCenterY.IsChecked = false;
                        theImage.m_bCenterX = theImage.m_bCenterY = false;
                        // The drop point becomes the image's top-left corner, stored both in
                        // pixels and as a percentage of the canvas. For example, a drop at (250,
                        // 140) on a 1000x700 canvas gives 25 and 20.
                        var position = e.GetPosition(CanvasPage);
                        theImage.m_PosX = position.X;
                        UpDownImagePosX.Value = theImage.m_PosXRel = theImage.m_PosX / CanvasPage.Width * 100;
                        Canvas.SetLeft(theImage, theImage.m_PosX);
                        theImage.m_PosY = position.Y;
                        UpDownImagePosY.Value = theImage.m_PosYRel = theImage.m_PosY / CanvasPage.Height * 100;
                        Canvas.SetTop(theImage, theImage.m_PosY);

                        // Rotation initialisieren
                        UpDownImageRotationZ.Value = 0;
                        // Each default below is written to its panel control first and then read
                        // back from it, so the control and the panel hold the same value.
                        theImage.SetProjectionZ(Convert.ToDouble(UpDownImageRotationZ.Value),true);

                        // Eigenschaften initialisieren
                        CheckImageKeepRatio.IsChecked = true;
                        theImage.SetKeepImageRatio(true);

                        CheckImageBorderNONE.IsChecked = true;
                        CheckImageBorder.IsChecked = false;
                        theImage.ShowStroke(false, true);
                        UpDownImageBorderThickness.Value = 10.0;
                        theImage.SetStrokeThickness(Convert.ToDouble(UpDownImageBorderThickness.Value),true);
                        UpDownImageBorderDistance.Value = 0;
                        theImage.SetStrokeDistance(Convert.ToDouble(UpDownImageBorderDistance.Value),true);
                        UpDownImageBorderRadius.Value = 0;
                        theImage.SetStrokeRadius(Convert.ToDouble(UpDownImageBorderRadius.Value),true);
                        ColorPickerImageBorder.Background = new SolidColorBrush(Colors.Gray);
                        theImage.SetStrokeColor(Colors.Gray);

                        CheckImageEffektShadow.IsChecked = false;
                        theImage.ShowShadow(false, true);
                        UpDownImageEffektShadowDepth.Value = 20.0;
                        theImage.SetShadowDepth(Convert.ToDouble(UpDownImageEffektShadowDepth.Value));
                        UpDownImageEffektBlurRadius.Value = 0;
                        theImage.SetShadowBlurRadius(Convert.ToDouble(UpDownImageEffektBlurRadius.Value));
                        UpDownImageEffektDirection.Value = 45.0;
                        theImage.SetShadowDirection(Convert.ToDouble(UpDownImageEffektDirection.Value));
                        ColorPickerImageEffekt.Background = new SolidColorBrush(Colors.Gray);
                        theImage.SetShadowColor(Colors.Gray);

                        CheckImageEffektFrame.IsChecked = false;
                        ListImageFramesThumbs.SelectedIndex = 0;
                        UpDownImageFrameDistance.Value = 0.0;
                        // The frame starts hidden, with index 0 and the first frame file, matching
                        // the list selection reset just above.
                        theImage.ShowFrame(false, 0, "Frames/001.png", true);
                        

                        CheckImageMirror.IsChecked = false;
                        theImage.ShowMirror(false, true);
                        UpDownImageMirrorAngle.Value = 0.0;
                        theImage.SetMirrorAngle(Convert.ToDouble(UpDownImageMirrorAngle.Value));
                        UpDownImageMirrorHeight.Value = 100;
                        theImage.SetMirrorHeight(Convert.ToDouble(UpDownImageMirrorHeight.Value));
                        UpDownImageMirrorDistance.Value = 10;
                        theImage.SetMirrorDistance(Convert.ToDouble(UpDownImageMirrorDistance.Value));
                        UpDownImageMirrorStrength.Value = 50;
                        theImage.SetMirrorStrength(Convert.ToDouble(UpDownImageMirrorStrength.Value));

                        UpDownImageMirrorGradientStop01.Value = 50;
                        theImage.SetMirrorGradientStop01(Convert.ToDouble(UpDownImageMirrorGradientStop01.Value));
                        UpDownImageMirrorGradientStop02.Value = 100;
                        theImage.SetMirrorGradientStop02(Convert.ToDouble(UpDownImageMirrorGradientStop02.Value));

                        // The cropping mode is not reset; it is copied from whichever radio button
                        // is currently checked.
                        theImage.m_bIsCroppingFree = RadioCropImage_Free.IsChecked.Value;
                        theImage.m_bIsCroppingEllipse = RadioCropImage_Ellipse.IsChecked.Value;
                        theImage.m_bIsCroppingRect = RadioCropImage_Rect.IsChecked.Value;
                        
                        // The new image is brought in front of the other objects, and its
                        // resulting Z index is shown in the info field.
                        BringObject2Front(theImage.m_nZIndex);
                        InfoObjectZIndex.Text = "Z-Index: " + theImage.m_nZIndex;
                        m_bUpdateControlsRunning = false;
                    }

                    // Runs even when the slot was null, so the panels are refreshed in every
                    // accepted drop.
                    UpdateActivation(true);
                    GetAvailableIS();
                    Cursor = null;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Bild kann nicht geöffnet werden. Fehlermeldung:\n" + ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            Cursor = null;
        }

        private void theImage_MyEventDataChanged(object sender, MyImageControl.MyEventArgs02 e)
        {
            // Any property change reported by an image control is saved as undo state before the
            // panels are refreshed from it.
            SaveUndoSettings(false);
            UpdateControls();
        }

        #region Border Events

        /// <summary>
        /// Runs when the window is closing, and does nothing unless a project is loaded. While an
        /// upload is running, the user can cancel the close, or confirm it, which removes the order
        /// from the server. After that, the settings are saved, the log file is deleted, a preview
        /// image is written, and an optional backup is exported. Exceptions are only logged through
        /// AddError and do not cancel the close.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs eventArgs)
        {
            try
            {
                if (!m_bProjectLoaded)
                    return;

                if (m_bUploadRunning)
                {
                    if (MessageBox.Show(Application.Current.MainWindow, "Übertragung beenden?", "", MessageBoxButton.YesNo).Equals(MessageBoxResult.No))
                    {
                        // Setting Cancel keeps the window open, and skips saving and the backup.
                        eventArgs.Cancel = true;
                        return;
                    }
                    else
                    {
                        DelteOrderFromServer();
                    }
                }

                SaveSettings2XML(m_strProjectName, false);

                // Fehlermeldungen PC-Log löschen
                if (File.Exists(TextLoggingLocation.Text))
                {
                    // Deletes the file whose path is shown in TextLoggingLocation, so the error
                    // log does not outlive the session.
                    File.Delete(TextLoggingLocation.Text);
                }

                // Vorschaubild erstellen und Projekt schließen
                SavePreviewImage();


                if (CheckExportProjektAuto.IsChecked.Value)
                {
                    // An invalid backup folder only produces a message; the window still closes
                    // without a backup.
                    if (!CheckProjektAutoFolder())
                    {
                        MessageBox.Show(Application.Current.MainWindow, "Kein gültiges Verzeichnis für automatische Sicherungskopie gewählt!", "automatische Sicherungskopie", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        // Builds a time-stamped backup name with each field zero-padded to two
                        // digits, for example month 3 becomes "03" while hour 14 stays "14",
                        // giving the project name followed by year, month, day, hour, minute and
                        // second, each joined with underscores, with ".dew" added.
                        var strFileName = TextExportProjektAutoFolder.Text;
                        var now = DateTime.Now;
                        var theYear = now.Year.ToString();
                        var theMonth = now.Month.ToString();
                        if (now.Month < 10) theMonth = @"0" + theMonth;
                        var theDay = now.Day.ToString();
                        if (now.Day < 10) theDay = @"0" + theDay;
                        var theHour = now.Hour.ToString();
                        if (now.Hour < 10) theHour = @"0" + theHour;
                        var theMinute = now.Minute.ToString();
                        if (now.Minute < 10) theMinute = @"0" + theMinute;
                        var theSeconds = now.Second.ToString();
                        if (now.Second < 10) theSeconds = @"0" + theSeconds;

                        var theExportFile = strFileName + @"\" + m_strProjectName + "_" + theYear + "_" + theMonth + "_" + theDay + "_" + theHour + "_" + theMinute + "_" + theSeconds + ".dew";
                        // Answering No skips the export, and the close continues either way.
                        if (MessageBox.Show(Application.Current.MainWindow, "Sicherungskopie\n" + theExportFile + "\nerstellen?\nDas Programm wird danach automatisch beendet.", "automatische Sicherungskopie", MessageBoxButton.YesNo).Equals(MessageBoxResult.Yes))
                        {
                            // File.Create overwrites a file of the same name, which can only
                            // happen for a second close within the same second.
                            using (FileStream outFile = File.Create(theExportFile))
                            {
                                ExportProjekt(outFile);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                AddError("Window_Closing", exception.Message);
            }
        }

        #endregion

        #region MyMonthThumbControl

        /// <summary>
        /// Gives keyboard and selection focus to the clicked month thumbnail after clearing
        /// m_bHasFocus on every object array and both date controls. The panels are then refreshed
        /// for the new selection.
        /// </summary>
        private void theMonthThumb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    theRectangle.m_bHasFocus = false;
                }

                foreach (MyLineControl theLine in ArrayLines)
                {
                    theLine.m_bHasFocus = false;
                }

                foreach (MyImageControl theImage in ArrayImages)
                {
                    theImage.m_bHasFocus = false;
                }

                foreach (MyImageControl theImage in ArrayStamps)
                {
                    theImage.m_bHasFocus = false;
                }

                foreach (MyClipArtControl theClipArt in ArrayClipArts)
                {
                    theClipArt.m_bHasFocus = false;
                }

                foreach (MyTextControl theText in ArrayTexts)
                {
                    theText.m_bHasFocus = false;
                }

                foreach (MyMonthThumbControl theMonthThumb in ArrayMonthThumbs)
                {
                    theMonthThumb.m_bHasFocus = false;
                }

                m_DateControl.m_bHasFocus = false;
                m_DateControl02.m_bHasFocus = false;

                var theSender = (MyMonthThumbControl)sender;
                theSender.m_bHasFocus = true;
                theSender.Focus();

                UpdateActivation(true);
                UpdateControls();

                // Marking the event handled stops the click from reaching parent elements such as
                // the page canvas.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                AddError("theMonthThumb_MouseLeftButtonDown", ex.Message);
            }
        }

        // ReSharper disable once InconsistentNaming
        private void theMonthThumb_MyEventDeleteControl(object sender, MyMonthThumbControl.MyEventArgs02 e)
        {
            // Deletion goes through the confirmation dialog in DeleteMonthThumb.
            DeleteMonthThumb((MyMonthThumbControl)sender);
        }

        // ReSharper disable once InconsistentNaming
        private void theMonthThumb_MyEventDataChanged(object sender, MyMonthThumbControl.MyEventArgs02 e)
        {
            // Unlike the image handler, this only saves undo state and does not call
            // UpdateControls.
            SaveUndoSettings(false);
        }

        /// <summary>
        /// The thumbnail is collapsed rather than removed, and ButtonAddMonthThumb is shown so that
        /// the user can bring it back. Nothing changes if the user answers No.
        /// </summary>
        private void DeleteMonthThumb(MyMonthThumbControl theMonthThumb)
        {
            try
            {
                if (MessageBox.Show(Application.Current.MainWindow, "Daten-Vorschaufeld aus der Ansicht entfernen?", "", MessageBoxButton.YesNo).Equals(MessageBoxResult.Yes))
                {
                    theMonthThumb.Visibility = Visibility.Collapsed;
                    theMonthThumb.m_bHasFocus = false;
                    ButtonAddMonthThumb.Visibility = Visibility.Visible;
                    SaveUndoSettings(false);
                    UpdateActivation(false);
                }
            }
            catch (Exception exception)
            {
                AddError("DeleteMonthThumb", exception.Message);
            }
        }
        #endregion
        #region MyDateControl

        // ReSharper disable once InconsistentNaming
        private void m_DateControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // wenn kurz vorher nicht auf den Kalender geclickt wurde muss hier der Tag gelöscht sein 
            if (!m_DateControl.m_bDayClicked && !m_DateControl02.m_bDayClicked)
            {
                // m_bDayClicked is expected to be set by a click on a day just before this handler
                // runs. Without it, the active day of both date controls is cleared, so the
                // active-day panel below stays collapsed.
                m_DateControl.m_ActiveDay.m_strDay = m_DateControl02.m_ActiveDay.m_strDay = "";
            }

            // Called between clearing the day and resetting the flags, so the panel sees the day
            // from this click only.
            SetDateControlMouseLeftButtonDown();

            // Both flags are reset so the next click on an empty area again clears the active day.
            m_DateControl.m_bDayClicked = m_DateControl02.m_bDayClicked = false; // wieder zurücksetzen

        }

        /// <summary>
        /// Gives focus to the first date control and clears it on the second one and on every
        /// object array, then refreshes the panels. The active-day panel is then filled from this
        /// control's m_ActiveDay.
        /// </summary>
        private void SetDateControlMouseLeftButtonDown()
        {
            try
            {
                m_DateControl.m_bHasFocus = true;
                m_DateControl.m_bMouseLeftButtonDown = true;
                m_DateControl.Focus();
                m_DateControl02.m_bHasFocus = false;

                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    theRectangle.m_bHasFocus = false;
                }

                foreach (MyLineControl theLine in ArrayLines)
                {
                    theLine.m_bHasFocus = false;
                }

                foreach (MyImageControl theImage in ArrayImages)
                {
                    theImage.m_bHasFocus = false;
                }

                foreach (MyImageControl theImage in ArrayStamps)
                {
                    theImage.m_bHasFocus = false;
                }

                foreach (MyClipArtControl theClipArt in ArrayClipArts)
                {
                    theClipArt.m_bHasFocus = false;
                }

                foreach (MyTextControl theText in ArrayTexts)
                {
                    theText.m_bHasFocus = false;
                }

                foreach (MyMonthThumbControl theMonthThumb in ArrayMonthThumbs)
                {
                    theMonthThumb.m_bHasFocus = false;
                }

                UpdateActivation(true);
                UpdateControls();

                // m_bUpdateControls is false only while the active-day controls are filled, and is
                // set back to true at the end of the try block.
                m_bUpdateControls = false;

                // The panel is shown only when a day is active and the date control itself is
                // shown.
                if (m_DateControl.m_ActiveDay.m_strDay.Length > 0 && m_DateControl.m_bShow)
                    PanelActiveDay.Visibility = Visibility.Visible;
                else
                    PanelActiveDay.Visibility = Visibility.Collapsed;

                if (PanelActiveDay.Visibility.Equals(Visibility.Visible))
                {
                    // For product type 1 the year is left out, for example "5. " and the month;
                    // any other type appends m_nYear.
                    if (m_nProductType.Equals(1))
                        TextActiveDay.Text = m_DateControl.m_ActiveDay.m_strDay + ". " + m_DateControl.m_ActiveDay.m_strMonth;
                    else
                        TextActiveDay.Text = m_DateControl.m_ActiveDay.m_strDay + ". " + m_DateControl.m_ActiveDay.m_strMonth + " " + m_nYear;

                    // Day kinds 0 to 3 each check one radio button; any other value leaves all
                    // four unchecked.
                    RadioDays_WorkingDay.IsChecked = m_DateControl.m_ActiveDay.m_nDayKind.Equals(0);
                    RadioDays_FreeDay.IsChecked = m_DateControl.m_ActiveDay.m_nDayKind.Equals(1);
                    RadioDays_SpecialDay.IsChecked = m_DateControl.m_ActiveDay.m_nDayKind.Equals(2);
                    RadioDays_SchoolHoliday.IsChecked = m_DateControl.m_ActiveDay.m_nDayKind.Equals(3);

                    // The first control's color lookup uses the day number minus 1, for example
                    // day 3 gives index 2. Transparent means the day has no color of its own, so
                    // the check box is cleared and the color picker hidden.
                    var color = m_DateControl.GetDayColor(m_DateControl.m_ActiveDay.m_nNumber - 1);
                    if (color.Equals(Colors.Transparent))
                    {
                        CheckSeparateColor4ThisDay.IsChecked = false;
                        ColorPicker_THIS_Day.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        CheckSeparateColor4ThisDay.IsChecked = true;
                        ColorPicker_THIS_Day.Visibility = Visibility.Visible;
                        ColorPicker_THIS_Day.Background = new SolidColorBrush(color);
                    }

                }

                m_bUpdateControls = true;
            }
            catch (Exception ex)
            {
                AddError("SetDateControlMouseLeftButtonDown", ex.Message);
            }
        }

        // ReSharper disable once InconsistentNaming
        private void m_DateControl02_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // wenn kurz vorher nicht auf den Kalender geclickt wurde muss hier der Tag gelöscht sein 
            if (!m_DateControl.m_bDayClicked && !m_DateControl02.m_bDayClicked)
            {
                m_DateControl.m_ActiveDay.m_strDay = m_DateControl02.m_ActiveDay.m_strDay = "";
            }

            SetDateControl02MouseLeftButtonDown();

            m_DateControl.m_bDayClicked = m_DateControl02.m_bDayClicked = false; // wieder zurücksetzen
        }

        /// <summary>
        /// Same steps as SetDateControlMouseLeftButtonDown, with the roles of the two date controls
        /// swapped.
        /// </summary>
        private void SetDateControl02MouseLeftButtonDown()
        {
            try
            {
                m_DateControl02.m_bHasFocus = true;
                m_DateControl02.m_bMouseLeftButtonDown = true;
                m_DateControl02.Focus();
                m_DateControl.m_bHasFocus = false;

                foreach (MyRectangleControl theRectangle in ArrayRectangles)
                {
                    theRectangle.m_bHasFocus = false;
                }

                foreach (MyLineControl theLine in ArrayLines)
                {
                    theLine.m_bHasFocus = false;
                }

                foreach (MyImageControl theImage in ArrayImages)
                {
                    theImage.m_bHasFocus = false;
                }

                foreach (MyImageControl theImage in ArrayStamps)
                {
                    theImage.m_bHasFocus = false;
                }

                foreach (MyClipArtControl theClipArt in ArrayClipArts)
                {
                    theClipArt.m_bHasFocus = false;
                }

                foreach (MyTextControl theText in ArrayTexts)
                {
                    theText.m_bHasFocus = false;
                }

                foreach (MyMonthThumbControl theMonthThumb in ArrayMonthThumbs)
                {
                    theMonthThumb.m_bHasFocus = false;
                }

                UpdateActivation(true);
                UpdateControls();

                // m_bUpdateControls stays false while the active-day controls are filled from the
                // second date control.
                m_bUpdateControls = false;

                if (m_DateControl02.m_ActiveDay.m_strDay.Length > 0 && m_DateControl02.m_bShow)
                    PanelActiveDay.Visibility = Visibility.Visible;
                else
                    PanelActiveDay.Visibility = Visibility.Collapsed;

                if (PanelActiveDay.Visibility.Equals(Visibility.Visible))
                {
                    if (m_nProductType.Equals(1))
                        TextActiveDay.Text = m_DateControl02.m_ActiveDay.m_strDay + ". " + m_DateControl02.m_ActiveDay.m_strMonth;
                    else
                        TextActiveDay.Text = m_DateControl02.m_ActiveDay.m_strDay + ". " + m_DateControl02.m_ActiveDay.m_strMonth + " " + m_nYear;

                    RadioDays_WorkingDay.IsChecked = m_DateControl02.m_ActiveDay.m_nDayKind.Equals(0);
                    RadioDays_FreeDay.IsChecked = m_DateControl02.m_ActiveDay.m_nDayKind.Equals(1);
                    RadioDays_SpecialDay.IsChecked = m_DateControl02.m_ActiveDay.m_nDayKind.Equals(2);
                    RadioDays_SchoolHoliday.IsChecked = m_DateControl02.m_ActiveDay.m_nDayKind.Equals(3);

                    // The second control's color lookup uses the day number minus 16, for example
                    // day 16 gives index 0 and day 20 gives index 4.
                    var color = m_DateControl02.GetDayColor(m_DateControl02.m_ActiveDay.m_nNumber - 16);
                    if (color.Equals(Colors.Transparent))
                    {
                        CheckSeparateColor4ThisDay.IsChecked = false;
                        ColorPicker_THIS_Day.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        CheckSeparateColor4ThisDay.IsChecked = true;
                        ColorPicker_THIS_Day.Visibility = Visibility.Visible;
                        ColorPicker_THIS_Day.Background = new SolidColorBrush(color);
                    }
                }

                // Restored only at the normal end; the catch only logs the error through AddError.
                m_bUpdateControls = true;
            }
            catch (Exception ex)
            {
                AddError("SetDateControl02MouseLeftButtonDown", ex.Message);
            }
        }

        #endregion
    }
}
