/*
 * Keeps a calendar project in the per-user isolated store. SaveSettings2XML rewrites
 * <project>/CalendarSettings.xml with shared header values plus one page_<year>_<month> element
 * per page, and for ordinary saves it also renders a JPEG thumbnail of CanvasPage.
 * SaveUndoSettings numbers each save and copies the file to undo/<NNNN>.xml. Undo and Redo copy a
 * numbered snapshot, and any image_*.png files stored with it, back over the live files and reload
 * the editor. Project copy saves first, copies the folder tree under a new name, switches to it
 * and restarts the undo history. The readers report the last opened page and whether a page
 * exists.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml;
using System.Xml.Serialization;
using System.Resources;
using System.Globalization;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Renders the current page into &lt;project&gt;/thumbs/&lt;year&gt;_&lt;MM&gt;.jpg at 200
        /// px wide and quality 90, or into large_thumbs at 500 px and quality 100 when bLargeThumb
        /// is set. An existing file for the same year and month is replaced, because the stream
        /// opens with FileMode.Create.
        /// </summary>
        private void SaveThumbnailImage(bool bLargeThumb = false)
        {
            string strFolder = m_strProjectName + "/thumbs";
            if (bLargeThumb)
            {
                strFolder = m_strProjectName + "/large_thumbs";
            }
            string strImage = m_nMonth.ToString();
            // Pads single-digit months, e.g. month 3 becomes "03", so the file name always carries
            // two month digits.
            if (m_nMonth < 10)
            {
                strImage = "0" + strImage;
            }
            string strImageThumb = strFolder + "/" + m_nYear.ToString() + "_" + strImage + ".jpg";

            try
            {
                // All paths, including the folder check, are relative to this application's
                // per-user isolated store, and the folder is created on first use.
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!storage.DirectoryExists(strFolder))
                    {
                        storage.CreateDirectory(strFolder);
                    }
                    // The binding overlay, smart guides and object selection are hidden before
                    // rendering so that they do not appear in the image.
                    CanvasBinding.Visibility = System.Windows.Visibility.Collapsed; 
                    MakeSmartGuidesVisible(false);
                    DeactivateAllObjects();
                    double dWidthTumb = bLargeThumb ? 500 : 200;
                    // The height keeps the page's aspect ratio: a 1000 x 700 canvas rendered 200
                    // px wide gives 140 px.
                    double dHeightThmub = dWidthTumb * CanvasPage.Height / CanvasPage.Width;
                    // RenderTargetBitmap draws one device-independent unit as dpi/96 pixels, so a
                    // dpi of 96 divided by the scale shrinks the whole canvas into the target.
                    // With a 1000-wide canvas the scale is 5 and the dpi is 19.2, so 1000 units
                    // map to 200 pixels.
                    double dWidthScale = CanvasPage.Width / dWidthTumb;
                    RenderTargetBitmap renderBitmap = new RenderTargetBitmap(Convert.ToInt32(dWidthTumb), Convert.ToInt32(dHeightThmub),
                        96d / dWidthScale, 96d / dWidthScale, PixelFormats.Default);
                    renderBitmap.Render(CanvasPage);

                    using (IsolatedStorageFileStream fstream = storage.OpenFile(strImageThumb, FileMode.Create, FileAccess.Write))
                    {
                        var encoder = new JpegBitmapEncoder { QualityLevel = bLargeThumb ? 100 : 90 };
                        encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                        encoder.Save(fstream);
                    }
                    // Restores the editor view. The binding overlay stays collapsed while an
                    // upload is running.
                    CanvasBinding.Visibility = m_bUploadRunning ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible; 
                    MakeSmartGuidesVisible(true);
                }
            }
            catch (IsolatedStorageException e)
            {
                // Storage errors are shown to the user at once; any other failure is only passed
                // to AddError.
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "SaveThumbnailImage / IsolatedStorageException:\n" + e.Message);
            }
            catch (Exception e)
            {
                AddError("SaveThumbnailImage", e.Message);
            }
        }
        /// <summary>
        /// Renders a 100 px wide JPEG of the current page to &lt;project&gt;/preview/preview.jpg.
        /// Unlike the thumbnails there is only one such file per project, and it is overwritten on
        /// every call whichever page is open.
        /// </summary>
        private void SavePreviewImage()
        {
            string strFolder = m_strProjectName + "/preview";
            string strImage = m_nMonth.ToString();
            double dWidthTumb = 100; // px
            if (m_nMonth < 10)
            {
                strImage = "0" + strImage;
            }
            string strImageThumb = strFolder + "/preview.jpg";

            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!storage.DirectoryExists(strFolder))
                    {
                        storage.CreateDirectory(strFolder);
                    }
                    CanvasBinding.Visibility = System.Windows.Visibility.Collapsed; 
                    MakeSmartGuidesVisible(false);
                    DeactivateAllObjects();
                    UpdateActivation(true);
                    // Uses the same scaling as the thumbnails: the scale is canvas width over 100,
                    // and a dpi of 96/scale squeezes the canvas into 100 pixels.
                    double dHeightThmub = dWidthTumb * CanvasPage.Height / CanvasPage.Width;
                    double dWidthScale = CanvasPage.Width / dWidthTumb;
                    RenderTargetBitmap renderBitmap = new RenderTargetBitmap(Convert.ToInt32(dWidthTumb), Convert.ToInt32(dHeightThmub),
                        96d / dWidthScale, 96d / dWidthScale, PixelFormats.Default);
                    renderBitmap.Render(CanvasPage);

                    using (IsolatedStorageFileStream fstream = storage.OpenFile(strImageThumb, FileMode.Create, FileAccess.Write))
                    {
                        var encoder = new JpegBitmapEncoder { QualityLevel = 90 };
                        encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                        encoder.Save(fstream);
                    }
                    CanvasBinding.Visibility = m_bUploadRunning ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible; 
                    MakeSmartGuidesVisible(true);
                    renderBitmap = null;
                }
            }
            catch (IsolatedStorageException e)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "SavePreviewImage / IsolatedStorageException:\n" + e.Message);
            }
            catch (Exception e)
            {
                AddError("SavePreviewImage", e.Message);
            }
        }
        /// <summary>
        /// Asks for confirmation, then saves the current page and opens EnterTextWindow for the new
        /// project name. The German text warns that this makes a copy of the open project and is
        /// not meant as a save, since changes are saved automatically. The copying itself happens
        /// in dlg_Closed_Copy_Project.
        /// </summary>
        private void ButtonCopySettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Mit dieser Funktion erstellen Sie eine KOPIE des geöffneten Projektes. Diese Funktion ist NICHT " +
                                                      "zum Speichern der Einstellungen vorgesehen. Ein manuelles Speichern ist nicht erforderlich, da alle Änderungen automatisch gespeichert werden. " +
                                                      "Fortfahren?", "Projektkopie erstellen",
                                                      MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // alles speichern...
                    SaveSettings2XML(m_strProjectName);
                    // The Closed handler is attached before ShowDialog, so it is in place when the
                    // dialog closes and can read the entered name from it.
                    EnterTextWindow dlg = new EnterTextWindow();
                    dlg.Closed += new EventHandler(dlg_Closed_Copy_Project);
                    dlg.ShowDialog();
                }
            }
            catch (IsolatedStorageException ex)
            {
                // Any isolated-storage error lands here and is reported as a need to enlarge the
                // application storage.
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "ButtonCopySettings_Click: Der Anwendungsspeicher muß erhöht werden.\n" + ex.Message);
            }
            catch (Exception ex)
            {

                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "ButtonCopySettings_Click" + ex.Message);
            }
        }
        /// <summary>
        /// Runs when the name dialog closes and uses m_strText01 as the new folder name inside the
        /// same store.
        /// </summary>
        private void dlg_Closed_Copy_Project(object sender, EventArgs e)
        {
            EnterTextWindow dlg = (EnterTextWindow)sender;
            // DialogResult is a nullable bool. Equals(true) is false for both false and null, so
            // cancelling or closing the window does nothing.
            if (dlg.DialogResult.Equals(true))
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                DoEvents(true);
                string strNewFolder = dlg.m_strText01;
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // On success the editor switches to the copy: project name, info text and
                    // window title all show the new folder.
                    if (CopyDirectory(m_strProjectName, strNewFolder, storage))
                    {
                        m_strProjectName = strNewFolder;
                        InfoOpenedProject.Text = m_strProjectName;
                        this.Title = m_strProgramTitle + " [" + m_strProjectName + "]";
                        // DeleteUndoFolder runs after m_strProjectName has been switched, so it
                        // removes the undo history copied into the new project while the source
                        // keeps its own. The counters are then reset, and SaveUndoSettings writes
                        // step 1 from the current state (unless an upload is running), so the copy
                        // starts with a fresh history.
                        DeleteUndoFolder(m_strProjectName);
                        m_nUndoStep = m_nRedoStepsAvailable = 0;
                        SaveUndoSettings();
                        Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Projektkopie erstellt und geöffnet. Sie arbeiten nun mit der Projektkopie.", "Projekt kopieren", MessageBoxButton.OK,
                            MessageBoxImage.Information);
                    }
                }

                // The cursor is reset whether or not the copy succeeded, since CopyDirectory
                // catches and shows its own errors.
                this.Cursor = null;
            }
        }
        /// <summary>
        /// Copies every file of sourceDir into destDir and recurses into each subfolder, creating
        /// target folders as needed. Paths are joined with "/" inside the same isolated store.
        /// Returns false when this call hits an exception, after showing a message box.
        /// </summary>
        bool CopyDirectory(string sourceDir, string destDir, IsolatedStorageFile isoFile)
        {
            bool bResult = true;
            try
            {
                string src = sourceDir + "/";
                string dest = destDir + "/";
                if (!isoFile.DirectoryExists(destDir))
                {
                    isoFile.CreateDirectory(destDir);
                }
                // GetFileNames returns bare names rather than paths, so both the source and target
                // paths are rebuilt with the folder prefix.
                var files = isoFile.GetFileNames(src + "*");
                if (files.Length > 0)
                {
                    foreach (var file in files)
                    {
                        isoFile.CopyFile(src + file, dest + file);
                    }
                }
                // Subfolders such as thumbs, large_thumbs, preview, images or undo are copied by
                // the recursive call with the same prefixes.
                var folders = isoFile.GetDirectoryNames(src + "*");
                if (folders.Length > 0)
                {
                    foreach (var folder in folders)
                    {
                        CopyDirectory(src + folder, dest + folder, isoFile);
                    }
                }
            }
            catch (IsolatedStorageException ex)
            {
                bResult = false;
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "CopyDirectory: Der Anwendungsspeicher muß erhöht werden.\n" + ex.Message);
            }
            catch (Exception ex)
            {
                bResult = false;
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "CopyDirectory" + ex.Message);
            }
            return (bResult);
        }
        /// <summary>
        /// Steps back one saved state. m_nUndoStep is the number of the snapshot that matches the
        /// current state, starting at 1, so undo needs at least step 2 and loads snapshot
        /// m_nUndoStep - 1.
        /// </summary>
        private void ButtonUndo_Click(object sender, RoutedEventArgs e)
        {
            if (m_nUndoStep < 2)
                return;
            // Both buttons are disabled and m_bUndoRunning is raised while files are copied and
            // the UI reloads. At the end they are re-enabled according to the new step.
            m_bUndoRunning = true;
            ButtonUndo.IsEnabled = false;
            ButtonRedo.IsEnabled = false;
            int nStep = m_nUndoStep - 1;
            string strStep = "";
            // Builds the four-digit name that SaveSettings2XML uses for the same step: 7 gives
            // "0007", 42 gives "0042", 512 gives "0512". A step of NR_OF_MAX_UNDO_STEPS or above
            // leaves the string empty.
            if (nStep < 10)
            {
                strStep = "000" + nStep.ToString();
            }
            else if (nStep < 100)
            {
                strStep = "00" + nStep.ToString();
            }
            else if (nStep < 1000)
            {
                strStep = "0" + nStep.ToString();
            }
            else if (nStep < NR_OF_MAX_UNDO_STEPS)
            {
                strStep = nStep.ToString();
            }

            string strFolder = strStep;
            strStep = "/undo/" + strStep + ".xml"; 
            // Images saved with a snapshot live in undo/<NNNN>/, next to undo/<NNNN>.xml.
            string undoFolderImages = m_strProjectName + "/undo/" + strFolder + "/";

            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (storage.DirectoryExists(undoFolderImages))
                {
                    // Each image_*.png of the snapshot replaces the file of the same name in
                    // <project>/images. The old file is deleted first because the two-argument
                    // CopyFile does not overwrite.
                    foreach (var image in storage.GetFileNames(undoFolderImages + "\\image_*.png"))
                    {
                        // FileInfo is used only to take the name part of each match.
                        var file = new System.IO.FileInfo(image);
                        string strImageFileName = file.Name;
                        string fullPath = m_strProjectName + "/images/" + strImageFileName;
                        if (storage.FileExists(fullPath))
                            storage.DeleteFile(fullPath);
                        storage.CopyFile(undoFolderImages + strImageFileName, fullPath);
                    }
                }
                string fullPathSettings = m_strProjectName + strStep;
                string strCurrentStepFilePath = m_strProjectName + "/CalendarSettings.xml";
                // The snapshot XML overwrites the live CalendarSettings.xml, so later normal saves
                // build on the restored state. If the snapshot is missing, the live file stays as
                // it was, and the reload below still reads from the snapshot path.
                if (storage.FileExists(fullPathSettings))
                {
                    storage.CopyFile(fullPathSettings, strCurrentStepFilePath, true);
                }
            }
            // The counter moves before the reload, so all of the code below already sees the
            // restored step.
            m_nUndoStep--;
            m_DateControl.m_bSchoolHolidays = false;
            CheckSchoolHolidays.IsChecked = false;
            // Year and month come first from the snapshot's lastOpened value, so the page shown is
            // the one that was open when the snapshot was saved. GetSettingsFromXML then reads the
            // snapshot's settings.
            GetLastOpenedPage(m_strProjectName + strStep);
            GetSettingsFromXML(strStep);
            LoadImageFromTemp();
            // Date-selection handling is off while the page selector is set in code and is turned
            // on again further down. The selector depends on m_nProductType: ComboPage is
            // zero-based, hence m_nMonth - 1; ComboDay and ComboMonth take m_nMonth directly; type
            // 10 rebuilds its page list instead.
            m_bHandleDateSelection = false;
            if (m_nProductType.Equals((byte)20))
            {
                ComboDay.SelectedIndex = m_nMonth;
            }
            else if (m_nProductType.Equals((byte)10))
            {
                AddPageItems();
            }
            else if (m_nProductType.Equals((byte)12))
            {
                ComboPage.SelectedIndex = m_nMonth - 1;
            }
            else
            {
                ComboMonth.SelectedIndex = m_nMonth;
            }
            // falls das gewünschte Zwischenspeicherevent "Apply Setting To Other..." war -> Bilder mit geändertem Schriftfarbe retten..
            if (m_nUndoStep < 9999 && (bool)ArrayUndoAppplySetting.GetValue(m_nUndoStep))
            {
                // SaveUndoSettings stores entry k when it moves from step k to k+1. So after
                // stepping back from 5 to 4, entry 4 tells whether the undone step was an
                // apply-to-other-pages change. In that case all thumbnails are redrawn, with
                // m_bApplySettingsRunning raised during the work.
                m_bApplySettingsRunning = true;
                SaveAllThumbnailImages();
                m_bApplySettingsRunning = false;
            }

            m_bHandleDateSelection = true;
            // The editor returns to its expander view with the colour and font pickers closed
            // before UpdateControlsAfterXML runs.
            PanelEditorSelectColors.Visibility = System.Windows.Visibility.Collapsed;
            PanelEditorSelectFont.Visibility = System.Windows.Visibility.Collapsed;
            PanelEditorExpanders.Visibility = Panel_ObjectCopyPaste.Visibility = System.Windows.Visibility.Visible;
            TabEditor.UpdateLayout();
            UpdateControlsAfterXML();
            // Undo stays available while a lower step exists. Redo stays available while the
            // counter is below m_nRedoStepsAvailable, which every new undo save lowers to the
            // current step.
            ButtonUndo.IsEnabled = m_nUndoStep > 1;
            ButtonRedo.IsEnabled = m_nUndoStep < m_nRedoStepsAvailable;
            m_bUndoRunning = false;
        }
        /// <summary>
        /// Moves forward one snapshot, mirroring ButtonUndo_Click: it loads snapshot m_nUndoStep +
        /// 1 and does nothing once the counter equals m_nRedoStepsAvailable.
        /// </summary>
        private void ButtonRedo_Click(object sender, RoutedEventArgs e)
        {
            if (m_nUndoStep == m_nRedoStepsAvailable)
                return;
            m_bUndoRunning = true;
            ButtonUndo.IsEnabled = false;
            ButtonRedo.IsEnabled = false;
            // Uses the same four-digit naming as undo, e.g. moving forward from step 8 loads
            // undo/0009.xml and the images in undo/0009/.
            int nStep = m_nUndoStep + 1;
            string strStep = "";
            if (nStep < 10)
            {
                strStep = "000" + nStep.ToString();
            }
            else if (nStep < 100)
            {
                strStep = "00" + nStep.ToString();
            }
            else if (nStep < 1000)
            {
                strStep = "0" + nStep.ToString();
            }
            else if (nStep < NR_OF_MAX_UNDO_STEPS)
            {
                strStep = nStep.ToString();
            }

            string strFolder = strStep;
            strStep = "/undo/" + strStep + ".xml";
            string undoFolderImages = m_strProjectName + "/undo/";
            undoFolderImages += strFolder + "/";
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (storage.DirectoryExists(undoFolderImages))
                {
                    foreach (var image in storage.GetFileNames(undoFolderImages + "\\image_*.png"))
                    {
                        var file = new System.IO.FileInfo(image);
                        string strImageFileName = file.Name;
                        string fullPath = m_strProjectName + "/images/" + strImageFileName;
                        if (storage.FileExists(fullPath))
                            storage.DeleteFile(fullPath);
                        storage.CopyFile(undoFolderImages + strImageFileName, fullPath);
                    }
                }
                string fullPathSettings = m_strProjectName + strStep;
                if (storage.FileExists(fullPathSettings))
                {
                    storage.CopyFile(fullPathSettings, m_strProjectName + "/CalendarSettings.xml", true);
                }
            }
            // The counter moves up before reloading, so GetLastOpenedPage and the selectors work
            // on the new step.
            m_nUndoStep++;
            m_DateControl.m_bSchoolHolidays = false;
            CheckSchoolHolidays.IsChecked = false;
            GetLastOpenedPage(m_strProjectName + strStep);
            GetSettingsFromXML(strStep);
            LoadImageFromTemp();
            m_bHandleDateSelection = false;
            if (m_nProductType.Equals((byte)20))
            {
                ComboDay.SelectedIndex = m_nMonth;
            }
            else if (m_nProductType.Equals((byte)10))
            {
                AddPageItems();
            }
            else if (m_nProductType.Equals((byte)12))
            {
                ComboPage.SelectedIndex = m_nMonth - 1;
            }
            else
            {
                ComboMonth.SelectedIndex = m_nMonth;
            }
            // As in Undo, the snapshot has been copied over CalendarSettings.xml. The loaded state
            // is then saved as a normal save, which also refreshes that page's thumbnail.
            SaveSettings2XML(m_strProjectName);
            m_bHandleDateSelection = true;
            PanelEditorSelectColors.Visibility = System.Windows.Visibility.Collapsed;
            PanelEditorSelectFont.Visibility = System.Windows.Visibility.Collapsed;
            PanelEditorExpanders.Visibility = Panel_ObjectCopyPaste.Visibility = System.Windows.Visibility.Visible;
            TabEditor.UpdateLayout();
            UpdateControlsAfterXML();
            ButtonUndo.IsEnabled = m_nUndoStep > 1;
            ButtonRedo.IsEnabled = m_nUndoStep < m_nRedoStepsAvailable;
            m_bUndoRunning = false;
        }
        /// <summary>
        /// Records a new undo step after a change; this is skipped while an upload runs and once
        /// the counter reaches 9999. The apply-settings flag goes to the old step index, the
        /// counter is raised, and m_nRedoStepsAvailable is cut to it so later steps can no longer
        /// be redone. Example: at step 3 the flag is stored at index 3 and the snapshot becomes
        /// undo/0004.xml.
        /// </summary>
        private void SaveUndoSettings(bool bIsApplySettingsSelected = false)
        {
            if (m_bUploadRunning)
                return;
            if (m_nUndoStep < 9999)
            {
                ArrayUndoAppplySetting.SetValue(bIsApplySettingsSelected, m_nUndoStep);
                m_nUndoStep++;  // aktueller Schritt
                m_nRedoStepsAvailable = m_nUndoStep;
                SaveSettings2XML(m_strProjectName, true);
                ButtonUndo.IsEnabled = m_nUndoStep > 1;
                ButtonRedo.IsEnabled = m_nUndoStep < m_nRedoStepsAvailable;
            }
        }
        /// <summary>
        /// Writes the current page's settings into &lt;strFolder&gt;/CalendarSettings.xml. The
        /// header elements (product type, box flag, card type, page size, template, lastOpened,
        /// holidays, day names) are always written from the current fields. Other pages are copied
        /// from the existing file, and the current page is written fresh at the end. With
        /// bIsUndoFile the result is also copied to the numbered undo file, and no thumbnail is
        /// drawn.
        /// </summary>
        private void SaveSettings2XML(string strFolder, bool bIsUndoFile = false)
        {
            // The invariant culture makes numbers such as the page size use a dot as decimal
            // separator whatever the user's locale. The setting stays on the calling thread after
            // this method returns.
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // strPosition records how far the rewrite got; the last catch shows it to locate a
            // failure.
            string strPosition = "00";
            try
            {
                if (!bIsUndoFile)
                {
                    // Only ordinary saves refresh the thumbnail of the open page, and only for
                    // product types 0, 1, 3, 4, 10 and 20.
                    if (m_nProductType.Equals((byte)0) || m_nProductType.Equals((byte)1) ||
                        m_nProductType.Equals((byte)3) || m_nProductType.Equals((byte)4))
                    {
                        SaveThumbnailImage();
                    }
                    else if (m_nProductType.Equals((byte)10))
                    {
                        SaveThumbnailImage();
                    }
                    else if (m_nProductType.Equals((byte)20))
                    {
                        SaveThumbnailImage();
                    }
                }
                // strFileOrig and strFileTemp are built before strFolder gets the undo suffix, so
                // they always point at the live project files.
                string strFileOrig = strFolder + "/CalendarSettings.xml";
                string strFileTemp = strFolder + "/CalendarSettingsTemp.xml";
                string strFileUndo = "";
                if (bIsUndoFile)
                {
                    if (bIsUndoFile)
                    {
                        // The undo folder becomes strFolder, so the directory check below creates
                        // it when needed.
                        strFolder += "/undo";
                    }
                    string strStep = "";
                    // Applies the same zero padding as Undo and Redo, here to the step that
                    // SaveUndoSettings has just counted up.
                    if (m_nUndoStep < 10)
                    {
                        strStep = "000" + m_nUndoStep.ToString();
                    }
                    else if (m_nUndoStep < 100)
                    {
                        strStep = "00" + m_nUndoStep.ToString();
                    }
                    else if (m_nUndoStep < 1000)
                    {
                        strStep = "0" + m_nUndoStep.ToString();
                    }
                    else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                    {
                        strStep = m_nUndoStep.ToString();
                    }
                    strFileUndo = strFolder + "/" + strStep + ".xml";
                }
                // The page element name has no padding, e.g. month 3 gives page_<year>_3. Readers
                // must build the name the same way, as IsPageInXML does.
                string element = "page_" + m_nYear.ToString() + "_" + m_nMonth.ToString();
                // bWrite is false while the reader is inside an element that is rewritten from
                // current state, so that element's text and nested elements are not copied.
                bool bWrite = true;
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!storage.DirectoryExists(strFolder))
                    {
                        storage.CreateDirectory(strFolder);
                    }
                    if (storage.FileExists(strFileOrig))
                    {
                        // For an existing file, it is read with FileShare.None and a new version
                        // is streamed into CalendarSettingsTemp.xml; only afterwards is the temp
                        // file copied over the original. A failure during the rewrite therefore
                        // leaves the original file unchanged.
                        using (IsolatedStorageFileStream stream = storage.OpenFile(strFileOrig, FileMode.Open, FileAccess.Read, FileShare.None))
                        {
                            strPosition = "01";
                            using (XmlReader reader = XmlReader.Create(stream))
                            {
                                strPosition = "02";
                                // CreateFile replaces any temp file left over from an earlier
                                // save.
                                using (IsolatedStorageFileStream fsDest = storage.CreateFile(strFileTemp)) // strFileTemp
                                {
                                    strPosition = "03";
                                    XmlWriterSettings objXmlWriterSettings = new XmlWriterSettings();
                                    objXmlWriterSettings.Indent = true;
                                    objXmlWriterSettings.NewLineOnAttributes = true;
                                    using (XmlWriter writer = XmlWriter.Create(fsDest, objXmlWriterSettings))
                                    {
                                        strPosition = "04";
                                        // The header is written first from the current fields, so
                                        // its values always come from the editor rather than from
                                        // the old file.
                                        writer.WriteStartElement("settings");
                                        writer.WriteStartElement("productType");
                                        writer.WriteString(m_nProductType.ToString());
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("isBox");
                                        writer.WriteString(m_bIsBoxCalendar ? "true" : "false");
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("cardType");
                                        writer.WriteString(m_nCardType.ToString());
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("sizeX");
                                        writer.WriteString(m_sizePage.Width.ToString());
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("sizeY");
                                        writer.WriteString(m_sizePage.Height.ToString());
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("templateName");
                                        writer.WriteString(m_strSelectedTemplate);
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("lastOpened");
                                        string strMonth = m_nMonth.ToString();
                                        if (m_nMonth < 10)
                                            strMonth = "0" + strMonth;
                                        // lastOpened is the year followed by a two-digit month,
                                        // six characters for a four-digit year, which is the
                                        // length GetLastOpenedPage checks for.
                                        writer.WriteString(m_nYear.ToString() + strMonth);
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("publicHolidays");
                                        // publicHolidays holds the two holiday values joined by
                                        // "yy", or "CustomerSize" for type 10 with a customer
                                        // size, or "n" when neither applies.
                                        string strTemp = "n";
                                        if (m_DateControl.m_bPublicHolidays)
                                        {
                                            strTemp = m_DateControl.m_strPublicHolidaysStaat + "yy" + m_DateControl.m_strPublicHolidaysCountry;
                                        }
                                        else if (m_nProductType.Equals((byte)10) && m_bCollageCustomerSize)
                                        {
                                            strTemp = "CustomerSize";
                                        }
                                        writer.WriteString(strTemp);
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("schoolHolidays");
                                        strTemp = "n";
                                        if (m_DateControl.m_bSchoolHolidays)
                                        {
                                            strTemp = m_DateControl.m_strSchoolHolidaysCountry;
                                        }
                                        writer.WriteString(strTemp);
                                        writer.WriteEndElement();
                                        writer.WriteStartElement("dayNamesText");
                                        string strDayNames = m_DateControl.m_DayNames.Serialize();
                                        writer.WriteString(strDayNames);
                                        writer.WriteEndElement();
                                        strPosition = "05";
                                        // In this copy pass only element, text and end-element
                                        // nodes are handled, so attributes and other node kinds of
                                        // the old file are not carried over.
                                        while (reader.Read())
                                        {
                                            switch (reader.NodeType)
                                            {
                                                case XmlNodeType.Element:
                                                    // Entering the current page or a header element
                                                    // switches copying off. The root settings element is
                                                    // never copied because the writer has already opened
                                                    // its own.
                                                    if (reader.Name.Equals(element))
                                                    {
                                                        bWrite = false;
                                                    }
                                                    else if (reader.Name.Equals("sw_version") || 
                                                             reader.Name.Equals("sizeX") || reader.Name.Equals("sizeY") ||
                                                             reader.Name.Equals("productType") || reader.Name.Equals("isBox") || reader.Name.Equals("templateName") || reader.Name.Equals("lastOpened") ||
                                                             reader.Name.Equals("publicHolidays") || reader.Name.Equals("schoolHolidays") || reader.Name.Equals("dayNamesText") || reader.Name.Equals("cardType"))
                                                    {
                                                        bWrite = false;
                                                    }
                                                    if (bWrite && !reader.Name.Equals("settings"))
                                                    {
                                                        writer.WriteStartElement(reader.Name);
                                                    }
                                                    break;
                                                case XmlNodeType.Text:
                                                    if (bWrite)
                                                    {
                                                        writer.WriteString(reader.Value);
                                                    }
                                                    break;
                                                case XmlNodeType.EndElement:
                                                    // Leaving a skipped element switches copying back
                                                    // on. Its own end tag is still filtered out by the
                                                    // name check below, so only end tags of copied
                                                    // elements are written.
                                                    if (reader.Name.Equals(element))
                                                    {
                                                        bWrite = true;
                                                    }
                                                    else if (reader.Name.Equals("sw_version") ||
                                                             reader.Name.Equals("sizeX") || reader.Name.Equals("sizeY") ||
                                                             reader.Name.Equals("productType") || reader.Name.Equals("isBox") || reader.Name.Equals("templateName") || reader.Name.Equals("lastOpened") ||
                                                             reader.Name.Equals("publicHolidays") || reader.Name.Equals("schoolHolidays") || reader.Name.Equals("dayNamesText") || reader.Name.Equals("cardType"))
                                                    {
                                                        bWrite = true;
                                                    }
                                                    if (bWrite &&
                                                        !reader.Name.Equals(element) && !reader.Name.Equals("settings") && !reader.Name.Equals("sw_version") &&
                                                        !reader.Name.Equals("sizeX") && !reader.Name.Equals("sizeY") &&
                                                        !reader.Name.Equals("productType") && !reader.Name.Equals("isBox") && !reader.Name.Equals("templateName") && !reader.Name.Equals("lastOpened") &&
                                                        !reader.Name.Equals("publicHolidays") && !reader.Name.Equals("schoolHolidays") && !reader.Name.Equals("dayNamesText") && !reader.Name.Equals("cardType"))
                                                    {
                                                        // WriteFullEndElement writes an explicit closing tag
                                                        // even for elements without content.
                                                        writer.WriteFullEndElement();
                                                    }
                                                    break;
                                            }
                                        }
                                        // The current page is appended after all other pages, with
                                        // WriteSettings filling its contents, and then the root is
                                        // closed.
                                        writer.WriteStartElement(element);
                                        WriteSettings(writer);
                                        writer.WriteEndElement();   // element
                                        writer.WriteEndElement();   // settings
                                        strPosition = "06";
                                        writer.Flush();
                                        writer.Close();
                                        strPosition = "07";
                                    }
                                    fsDest.Close();
                                    strPosition = "08";
                                }
                                reader.Close();
                                strPosition = "09";
                            }
                            stream.Close();
                            strPosition = "10";
                        }
                        try
                        {
                            strPosition = "11";
                            // The temp file replaces the original with overwrite. A failure here
                            // is shown in its own message and does not reach the outer handlers.
                            if (storage.FileExists(strFileTemp))
                            {
                                strPosition = "12";
                                AddLog("Info.. [SaveSettings2XML] kopiere temp. Datendatei [" + strFileTemp + "] nach [" + strFileOrig + "]");
                                storage.CopyFile(strFileTemp, strFileOrig, true);
                                strPosition = "13";
                            }
                        }
                        catch (Exception e)
                        {
                            Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Fehler bei SaveSettings2XML:\n" + e.Message + "\n\nstorage.CopyFile(strFileTemp, strFileOrig, true).");
                        }
                    }
                    else
                    { // Datei existiert nicht - neue erstellen...
                        // When no file exists yet, it is written directly with the header and the
                        // current page only.
                        using (IsolatedStorageFileStream fs = storage.CreateFile(strFileOrig)) // strFileOrig
                        {
                            AddLog("Info.. [SaveSettings2XML] erstelle Datendatei: " + strFileOrig);
                            XmlWriterSettings objXmlWriterSettings = new XmlWriterSettings();
                            objXmlWriterSettings.Indent = true;
                            objXmlWriterSettings.NewLineOnAttributes = true;
                            using (XmlWriter writer = XmlWriter.Create(fs, objXmlWriterSettings))
                            {
                                writer.WriteStartElement("settings");
                                writer.WriteStartElement("productType");
                                writer.WriteString(m_nProductType.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("isBox");
                                writer.WriteString(m_bIsBoxCalendar ? "true" : "false");
                                writer.WriteEndElement();
                                writer.WriteStartElement("cardType");
                                writer.WriteString(m_nCardType.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("sizeX");
                                writer.WriteString(m_sizePage.Width.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("sizeY");
                                writer.WriteString(m_sizePage.Height.ToString());
                                writer.WriteEndElement();
                                writer.WriteStartElement("templateName");
                                writer.WriteString(m_strSelectedTemplate);
                                writer.WriteEndElement();
                                writer.WriteStartElement("lastOpened");
                                string strMonth = m_nMonth.ToString();
                                if (m_nMonth < 10)
                                    strMonth = "0" + strMonth;
                                writer.WriteString(m_nYear.ToString() + strMonth);
                                writer.WriteEndElement();
                                writer.WriteStartElement("publicHolidays");
                                string strTemp = "n";
                                if (m_DateControl.m_bPublicHolidays)
                                {
                                    strTemp = m_DateControl.m_strPublicHolidaysStaat + "yy" + m_DateControl.m_strPublicHolidaysCountry;
                                }
                                else if (m_nProductType.Equals((byte)10) && m_bCollageCustomerSize)
                                {
                                    strTemp = "CustomerSize";
                                }
                                writer.WriteString(strTemp);
                                writer.WriteEndElement();
                                writer.WriteStartElement("schoolHolidays");
                                strTemp = "n";
                                if (m_DateControl.m_bSchoolHolidays)
                                {
                                    strTemp = m_DateControl.m_strSchoolHolidaysCountry;
                                }
                                writer.WriteString(strTemp);
                                writer.WriteEndElement();
                                writer.WriteStartElement("dayNamesText");
                                string strDayNames = m_DateControl.m_DayNames.Serialize();
                                writer.WriteString(strDayNames);
                                writer.WriteEndElement();
                                writer.WriteStartElement(element);
                                WriteSettings(writer);
                                writer.WriteEndElement();   // element
                                writer.WriteEndElement();   // settings
                                writer.Flush();
                                writer.Close();
                            }
                            fs.Close();
                        }
                    }
                    // The snapshot is a copy of the complete live file, so each undo file holds
                    // all pages as they were at that step.
                    if (bIsUndoFile)
                        storage.CopyFile(strFileOrig, strFileUndo, true);
                }
            }
            catch (ArgumentNullException e)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "SaveSettings2XML / ArgumentNullException:\n:" + e.Message);
            }
            catch (ArgumentException e)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "SaveSettings2XML / ArgumentException:\n:" + e.Message);
            }
            catch (DirectoryNotFoundException e)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "SaveSettings2XML / DirectoryNotFoundException:\n:" + e.Message);
            }
            catch (ObjectDisposedException e)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "SaveSettings2XML / ObjectDisposedException:\n:" + e.Message);
            }
            catch (FileNotFoundException e)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "SaveSettings2XML / FileNotFoundException:\n:" + e.Message);
            }
            catch (IsolatedStorageException e)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "SaveSettings2XML / IsolatedStorageException:\n:" + e.Message);
            }
            catch (Exception e)
            {
                // Exceptions not listed above report the last strPosition reached; for example,
                // "05" means the failure happened while copying the old file's nodes.
                Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "SaveSettings2XML Position: " + strPosition + "\n" + e.Message);
            }
        }
        /// <summary>
        /// Reads the lastOpened value from strFile and, if it has exactly six characters, sets
        /// m_nYear, the year combo and m_nMonth from it. Example: a value ending in "07" gives
        /// month 7. The default path has no project folder in front.
        /// </summary>
        private void GetLastOpenedPage(string strFile = "/CalendarSettings.xml")
        {
            string element = "lastOpened";
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!storage.FileExists(strFile))
                    {
                        return;
                    }
                    using (IsolatedStorageFileStream stream = storage.OpenFile(strFile, FileMode.Open, FileAccess.Read))
                    {
                        using (XmlReader reader = XmlReader.Create(stream))
                        {
                            while (reader.Read())
                            {
                                if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals(element))
                                {
                                    // The node right after the start tag is taken as its text.
                                    if (reader.Read())
                                    {
                                        string lastOpened = reader.Value;
                                        if (lastOpened.Length == 6)
                                        {
                                            m_bUpdateControlsRunning = true;
                                            m_nYear = Convert.ToInt32(lastOpened.Substring(0, 4));
                                            m_bHandleDateSelection = false;
                                            // The year combo is matched on its item text. When no
                                            // item shows that year, the selection stays as it was,
                                            // while m_nYear is still set.
                                            foreach (ComboBoxItem item in ComboYear.Items)
                                            {
                                                if (item.Content.ToString().Equals(m_nYear.ToString()))
                                                {
                                                    ComboYear.SelectedItem = item;
                                                    break;
                                                }
                                            }
                                            m_nMonth = Convert.ToInt32(lastOpened.Substring(4, 2));
                                            m_bHandleDateSelection = false;
                                            m_bUpdateControlsRunning = false;
                                        }
                                    }
                                }
                            }
                            reader.Close();
                        }
                        stream.Close();
                    }
                }
            }
            catch (Exception e)
            {
                AddError("GetLastOpenedPage", e.Message);
            }
            // This runs after the try finishes or an error is logged, but not after the early
            // return for a missing file.
            m_bHandleDateSelection = true;
        }
        /// <summary>
        /// Tells whether the project's CalendarSettings.xml already holds an element for the given
        /// page, named the way SaveSettings2XML names it (page_&lt;year&gt;_&lt;month&gt;, month
        /// unpadded). A missing file or a read error gives false, and errors are logged through
        /// AddError.
        /// </summary>
        private bool IsPageInXML(int nYear, int nMonth)
        {
            bool bResult = false;
            string strFile = m_strProjectName + "/CalendarSettings.xml";
            string element = "page_" + nYear.ToString() + "_" + nMonth.ToString();
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!storage.FileExists(strFile))
                    {
                        return (false);
                    }
                    using (IsolatedStorageFileStream stream = storage.OpenFile(strFile, FileMode.Open, FileAccess.Read))
                    {
                        using (XmlReader reader = XmlReader.Create(stream))
                        {
                            while (reader.Read())
                            {
                                if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals(element))
                                {
                                    bResult = true;
                                    break;
                                }
                            }
                            reader.Close();
                        }
                        stream.Close();
                    }
                }
            }
            catch (Exception e)
            {
                AddError("IsPageInXML", e.Message);
            }
            return (bResult);
        }
        /// <summary>
        /// Runs the same search as IsPageInXML, but in the file given by strFile, a path inside the
        /// isolated store.
        /// </summary>
        private bool IsPageInTemplate(int nYear, int nMonth, string strFile)
        {
            bool bResult = false;
            string element = "page_" + nYear.ToString() + "_" + nMonth.ToString();
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!storage.FileExists(strFile))
                    {
                        return (false);
                    }
                    using (IsolatedStorageFileStream stream = storage.OpenFile(strFile, FileMode.Open, FileAccess.Read))
                    {
                        using (XmlReader reader = XmlReader.Create(stream))
                        {
                            while (reader.Read())
                            {
                                if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals(element))
                                {
                                    bResult = true;
                                    break;
                                }
                            }
                            reader.Close();
                        }
                        stream.Close();
                    }
                }
            }
            catch (Exception e)
            {
                AddError("IsPageInXML", e.Message);
            }
            return (bResult);
        }

    }
}
