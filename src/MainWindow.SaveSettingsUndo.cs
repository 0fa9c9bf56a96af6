/*
 * Saves the calendar editor's state in per-user isolated storage: JPEG thumbnails and a preview
 * rendered from CanvasPage, the project's CalendarSettings.xml, numbered undo snapshots of that
 * file, and a recursive copy of a whole project folder. SaveSettings2XML is the central writer. It
 * regenerates the header fields, carries over the other pages' elements from the existing file,
 * and replaces the current page's element, writing through a temp file. SaveUndoSettings calls it
 * with the undo flag, so the saved file is also copied to undo/NNNN.xml. ButtonUndo_Click and
 * ButtonRedo_Click copy such a snapshot and its images back over the live project before reloading
 * it. The counters m_nUndoStep and m_nRedoStepsAvailable, with ArrayUndoAppplySetting, are the
 * state these methods share.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO.IsolatedStorage;
using System.IO;
using Ical.Net;
using Ical.Net.DataTypes;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using WinForms = System.Windows.Forms;
using Xceed.Wpf.Toolkit;
namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Renders the current page into a JPEG named &lt;year&gt;_&lt;MM&gt;.jpg in the project's
        /// thumbs folder, or in large_thumbs when bLargeThumb is set, and replaces any earlier file
        /// for that month. Isolated storage errors are shown in a message box on the main window;
        /// any other error only goes to AddError.
        /// </summary>
        private void SaveThumbnailImage(bool bLargeThumb = false)
        {
            // Speichere das thumbnail jetzt immer in unser internes IsolatedStorage-Verzeichnis:
            string strFolder = m_strProjectName + "/thumbs";
            if (bLargeThumb)
            {
                strFolder = m_strProjectName + "/large_thumbs";
            }

            // The month is zero-padded so the name always has two month digits: month 3 becomes
            // "03", while month 11 stays "11".
            string strMonth = m_nMonth.ToString();
            if (m_nMonth < 10)
            {
                strMonth = "0" + strMonth;
            }
            string strFileFullname = strFolder + "/" + m_nYear.ToString() + "_" + strMonth + ".jpg";

            try
            {

                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {

                    // The folder is created on first use, before the file is opened inside it.
                    if (!storage.DirectoryExists(strFolder))
                    {
                        storage.CreateDirectory(strFolder);
                    }

                    // The binding overlay, smart guides and object selection are hidden before
                    // rendering so they do not show in the thumbnail. The first two are restored
                    // after the file is written; objects stay deactivated.
                    CanvasBinding.Visibility = Visibility.Hidden;
                    MakeSmartGuidesVisible(false);
                    DeactivateAllObjects();

                    // The output is 200 pixels wide (500 for a large thumbnail), with the height
                    // kept in the page's aspect ratio. Dividing 96 DPI by the ratio of page width
                    // to output width shrinks the whole canvas to fit. For example, a page 1000
                    // units wide gives a factor of 5 and 19.2 DPI, so its 1000 units render as
                    // 1000 × 19.2 / 96 = 200 pixels.
                    double dWidthOutput = bLargeThumb ? 500 : 200;
                    double dHeightOutput = dWidthOutput * CanvasPage.Height / CanvasPage.Width;
                    double dScaleFactor = CanvasPage.Width / dWidthOutput;
                    RenderTargetBitmap rtb = new RenderTargetBitmap(Convert.ToInt32(dWidthOutput), Convert.ToInt32(dHeightOutput), 96 / dScaleFactor, 96 / dScaleFactor, PixelFormats.Default);
                    rtb.Render(CanvasPage);


                    // FileMode.Create truncates an existing file of the same name, so each month
                    // keeps a single thumbnail.
                    using (IsolatedStorageFileStream thumbFile = storage.OpenFile(strFileFullname, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                        // Large thumbnails are encoded at quality 100, small ones at 90.
                        encoder.QualityLevel = bLargeThumb ? 100 : 90;
                        encoder.Frames.Add(BitmapFrame.Create(rtb));
                        encoder.Save(thumbFile);
                    }

                    // The overlay comes back as Collapsed rather than Visible while an upload is
                    // running.
                    CanvasBinding.Visibility = m_bUploadRunning ? Visibility.Collapsed : Visibility.Visible;
                    MakeSmartGuidesVisible(true);
                }


            }
            catch (IsolatedStorageException ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "SaveThumbnailImage / IsolatedStorageException:\n" + ex.Message);
            }

            catch (Exception ex)
            {
                AddError("SaveThumbnailImage", ex.Message);
            }
        }


        /// <summary>
        /// Renders a small preview of the current page to preview/preview.jpg in the project
        /// folder, overwriting the previous one. There is one preview per project, not one per
        /// month. It uses the same scaling rule as SaveThumbnailImage.
        /// </summary>
        private void SavePreviewImage()
        {
            // Speichere das thumbnail jetzt immer in unser internes IsolatedStorage-Verzeichnis:
            string strFolder = m_strProjectName + "/preview";

            string strMonth = m_nMonth.ToString();
            if (m_nMonth < 10)
            {
                strMonth = "0" + strMonth;
            }
            string strFileFullname = strFolder + "/preview.jpg";

            try
            {

                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {

                    if (!storage.DirectoryExists(strFolder))
                    {
                        storage.CreateDirectory(strFolder);
                    }

                    CanvasBinding.Visibility = Visibility.Hidden;
                    MakeSmartGuidesVisible(false);
                    // Unlike SaveThumbnailImage, this also calls UpdateActivation(true) after
                    // deactivating all objects.
                    DeactivateAllObjects();
                    UpdateActivation(true);

                    // Fixed output width of 100 pixels: a page 1000 units wide gives a scale
                    // factor of 10 and 9.6 DPI, so the bitmap is 100 pixels wide with its height
                    // in proportion.
                    double dWidthOutput = 100;
                    double dHeightOutput = dWidthOutput * CanvasPage.Height / CanvasPage.Width;
                    double dScaleFactor = CanvasPage.Width / dWidthOutput;
                    RenderTargetBitmap rtb = new RenderTargetBitmap(Convert.ToInt32(dWidthOutput), Convert.ToInt32(dHeightOutput), 96 / dScaleFactor, 96 / dScaleFactor, PixelFormats.Default);
                    rtb.Render(CanvasPage);


                    using (IsolatedStorageFileStream previewFile = storage.OpenFile(strFileFullname, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                        encoder.QualityLevel = 90;
                        encoder.Frames.Add(BitmapFrame.Create(rtb));
                        encoder.Save(previewFile);
                    }

                    // Same restore as for thumbnails: the overlay is Collapsed during an upload
                    // and Visible otherwise, and the smart guides are shown again.
                    CanvasBinding.Visibility = m_bUploadRunning ? Visibility.Collapsed : Visibility.Visible;
                    MakeSmartGuidesVisible(true);
                    rtb = null;

                }

            }
            catch (IsolatedStorageException ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "SavePreviewImage / IsolatedStorageException:\n" + ex.Message);
            }

            catch (Exception ex)
            {
                AddError("SavePreviewImage", ex.Message);
            }
        }


        /// <summary>
        /// Asks for confirmation, saves the current page, then opens a modal EnterTextWindow for
        /// the name of the copy. The copy itself is done in dlg_Closed_Copy_Project when that
        /// dialog closes. Storage and other errors are shown in message boxes.
        /// </summary>
        private void ButtonCopySettings_Click(object sender, RoutedEventArgs e)
        {

            try
            {

                 
                    if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Mit dieser Funktion erstellen Sie eine KOPIE des geöffneten Projektes. Diese Funktion ist NICHT zum Speichern der Einstellungen vorgesehen. Ein manuelles Speichern ist nicht erforderlich, da alle Änderungen automatisch gespeichert werden. Fortfahren?",
                "Projektkopie erstellen", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // A normal save, not an undo snapshot, so CalendarSettings.xml (and, for
                        // some product types, the thumbnail) is current before the folder is
                        // copied.
                        SaveSettings2XML(m_strProjectName, false);

                        EnterTextWindow enterTextWindow = new EnterTextWindow();
                        // Closed is raised whether the dialog was confirmed or cancelled, so the
                        // handler checks DialogResult itself.
                        enterTextWindow.Closed += dlg_Closed_Copy_Project;
                        enterTextWindow.ShowDialog();
                    }
                

            }
            catch (IsolatedStorageException ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "ButtonCopySettings_Click: Der Anwendungsspeicher muß erhöht werden.\n" + ex.Message);
                return;
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "ButtonCopySettings_Click" + ex.Message);
                return;
            }

        }

        /// <summary>
        /// Runs when the project-name dialog closes. Only on a true DialogResult does it copy the
        /// whole project folder to a folder named by the entered text. If the copy succeeds, it
        /// switches the editor to that copy and starts a fresh undo history there.
        /// </summary>
        private void dlg_Closed_Copy_Project(object sender, EventArgs e)
        {
            EnterTextWindow dlg = (EnterTextWindow)sender;

            // DialogResult is a nullable bool. Equals(true) is false for both false and null, so
            // closing the dialog without confirming does nothing.
            if (dlg.DialogResult.Equals(true))
            {
                // The wait cursor is set and DoEvents lets the UI repaint before the copy blocks
                // the thread. The cursor is reset afterwards whether or not the copy succeeded.
                this.Cursor = Cursors.Wait;
                DoEvents(true);

                // The entered text becomes the destination folder name in the store root, next to
                // the current project folder.
                string strFolderNameDest = dlg.m_strText01;
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // CopyDirectory shows its own message box and returns false on failure; in
                    // that case the editor stays on the original project.
                    if (CopyDirectory(m_strProjectName, strFolderNameDest, isoFile))
                    {
                        m_strProjectName = strFolderNameDest;
                        InfoOpenedProject.Text = m_strProjectName;
                        Title = m_strProgramTitle + " [" + m_strProjectName + "]";
                        // The undo folder copied from the source is deleted and both counters are
                        // reset to 0. SaveUndoSettings then writes snapshot 0001 and sets
                        // m_nUndoStep to 1, so Undo stays disabled until the next change.
                        DeleteUndoFolder(m_strProjectName);
                        m_nUndoStep = m_nRedoStepsAvailable = 0;
                        SaveUndoSettings();
                        Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow,
                            "Projektkopie erstellt und geöffnet. Sie arbeiten nun mit der Projektkopie.", "Projekt kopieren",
                            MessageBoxButton.OK, MessageBoxImage.Information);

                    }
                }

                this.Cursor = null;

            }
        }

        /// <summary>
        /// Recursively copies every file and subfolder of sourceDir into destDir in the given
        /// store, creating destDir when needed. Returns false after showing a message box if this
        /// level throws; otherwise returns true.
        /// </summary>
        private bool CopyDirectory(string sourceDir, string destDir, IsolatedStorageFile isoFile)
        {
            bool ret = true;

            try
            {
                // Paths in the store are joined with '/'. The trailing slash lets the bare names
                // returned by the searches below be appended directly.
                string strDirOrig = sourceDir + "/";
                string strDirDest = destDir + "/";

                if (!isoFile.DirectoryExists(destDir))
                {
                    isoFile.CreateDirectory(destDir);
                }

                // Copy naive.
                string[] files = isoFile.GetFileNames(strDirOrig + "*");
                // GetFileNames returns names without their folder, which is why each name is
                // prefixed with the source and destination folders. The two-argument CopyFile does
                // not overwrite, so a destination that already holds a file of the same name lands
                // in the catch.
                if (files.Length != 0)
                {
                    foreach (string file in files)
                    {
                        // Create destination file.
                        isoFile.CopyFile(strDirOrig + file, strDirDest + file);
                    }

                }
                // Subfolders are handled by recursion, so the copy reaches any depth. For a
                // project this takes in folders such as thumbs, large_thumbs, preview, images and
                // undo.
                string[] directories = isoFile.GetDirectoryNames(strDirOrig + "*");
                if (directories.Length != 0)
                {
                    foreach (string directory in directories)
                    {
                        // Upcoming directory.

                        CopyDirectory(strDirOrig + directory, strDirDest + directory, isoFile);

                    }

                }
            }
            catch (IsolatedStorageException ex)
            {
                ret = false;
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "CopyDirectory: Der Anwendungsspeicher muß erhöht werden.\n" + ex.Message);
                return ret;
            }
            catch (Exception ex)
            {
                ret = false;
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "CopyDirectory" + ex.Message);
                return ret;
            }

            return ret;

        }

        /// <summary>
        /// Steps back one snapshot. It copies undo/NNNN.xml for m_nUndoStep - 1, and that
        /// snapshot's images, over the live project, decrements m_nUndoStep and reloads the editor.
        /// Snapshot 1 is the oldest, so with m_nUndoStep at 1 or 0 the click does nothing.
        /// </summary>
        private void ButtonUndo_Click(object sender, RoutedEventArgs e)
        {
            if (m_nUndoStep < 2)
            {
                return;
            }
            // m_bUndoRunning stays set and both buttons stay disabled until the reload at the end
            // is finished, so neither button can start a second restore midway.
            m_bUndoRunning = true;
            ButtonUndo.IsEnabled = false;
            ButtonRedo.IsEnabled = false;

            // The step is zero-padded to four digits to match the names SaveSettings2XML writes.
            // For example, m_nUndoStep 13 gives nStep 12, "0012", the file undo/0012.xml and the
            // image folder undo/0012/. A step at or above NR_OF_MAX_UNDO_STEPS leaves strStep
            // empty.
            int nStep = m_nUndoStep - 1;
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
            string strStepFileName = strStep;
            strStep = "/undo/" + strStep + ".xml";

            string strImageDirPattern = m_strProjectName + "/undo/" + strStepFileName + "/";

            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Kopiere Images auf das Originalprojektverzeichnis
                if (storage.DirectoryExists(strImageDirPattern))
                {
                    // Each image_*.png in the snapshot folder replaces the file of the same name
                    // in the project's images folder. The old file is deleted first because this
                    // CopyFile overload does not overwrite. Images that exist only in images/ are
                    // left as they are.
                    string[] files = storage.GetFileNames(strImageDirPattern + "\\image_*.png");
                    foreach (string itFile in files)
                    {
                        // FileInfo.Name strips any path part, leaving just the file name to join
                        // with the images folder and the snapshot folder.
                        string strFileName = (new System.IO.FileInfo(itFile)).Name;
                        string strNewImageSource = m_strProjectName + "/images/" + strFileName;

                        if (storage.FileExists(strNewImageSource))
                        {
                            storage.DeleteFile(strNewImageSource);
                        }
                        storage.CopyFile(strImageDirPattern + strFileName, strNewImageSource);
                    }

                }
                // kopiere die Settings Datei aus dem undo Verzeichnis auf die Original
                string strSrc = m_strProjectName + strStep;
                // The snapshot overwrites CalendarSettings.xml. If the snapshot file does not
                // exist, the live file is left unchanged.
                string strDest = m_strProjectName + "/CalendarSettings.xml";
                if (storage.FileExists(strSrc))
                {
                    storage.CopyFile(strSrc, strDest, true);
                }
            }



            // The counter moves only after the files are in place. m_nRedoStepsAvailable is not
            // touched, so Redo can walk forward again through the same snapshots.
            m_nUndoStep--;
            // School holidays are switched off in both the date control and its checkbox before
            // the snapshot is loaded.
            m_DateControl.m_bSchoolHolidays = false;
            CheckSchoolHolidays.IsChecked = false;

            // GetLastOpenedPage reads lastOpened straight from the snapshot file, so m_nYear and
            // m_nMonth already name the restored page when the settings are loaded.
            GetLastOpenedPage(m_strProjectName + strStep);

            GetSettingsFromXML(strStep, false, false, false);
            LoadImageFromTemp(false);

            // m_bHandleDateSelection is cleared while the page control is set from code and set
            // back afterwards, so code that checks it can tell these selections apart from the
            // user's.
            m_bHandleDateSelection = false;

            // The control that shows the current page depends on the product type. Type 20 uses
            // ComboDay at index m_nMonth, 10 rebuilds the page items, 12 uses ComboPage at
            // m_nMonth - 1, and every other type uses ComboMonth at m_nMonth.
            if (m_nProductType.Equals(20))
            {
                ComboDay.SelectedIndex = m_nMonth;
            }
            else if (m_nProductType.Equals(10))
            {
                AddPageItems();
            }
            else if (m_nProductType.Equals(12))
            {
                ComboPage.SelectedIndex = m_nMonth - 1;
            }
            else
            {
                ComboMonth.SelectedIndex = m_nMonth;
            }

            // SaveUndoSettings records ArrayUndoAppplySetting[k] when moving from step k to k + 1,
            // so after the decrement this entry holds the flag of the snapshot just undone. For
            // example, undoing from 5 to 4 reads index 4, the flag saved with snapshot 5. If that
            // change was an apply-settings change, all thumbnails are regenerated, with
            // m_bApplySettingsRunning set during the call.
            if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS - 1 && (bool)(ArrayUndoAppplySetting.GetValue(m_nUndoStep)))
            {

                m_bApplySettingsRunning = true;
                SaveAllThumbnailImages(false);
                m_bApplySettingsRunning = false;
            }

            m_bHandleDateSelection = true;

            // The colour and font pickers are hidden, the copy/paste and expander panels are
            // shown, and the layout is updated before UpdateControlsAfterXML runs.
            PanelEditorSelectColors.Visibility = Visibility.Hidden;
            PanelEditorSelectFont.Visibility = Visibility.Hidden;

            Panel_ObjectCopyPaste.Visibility = PanelEditorExpanders.Visibility = Visibility.Visible;
            TabEditor.UpdateLayout();

            UpdateControlsAfterXML();
            // Undo stays enabled while more than one snapshot exists up to the current step. Redo
            // stays enabled while the current step is below the last snapshot still reachable.
            ButtonUndo.IsEnabled = m_nUndoStep > 1;
            ButtonRedo.IsEnabled = m_nUndoStep < m_nRedoStepsAvailable;
            m_bUndoRunning = false;
        }

        /// <summary>
        /// Steps forward one snapshot after an undo. It does nothing when m_nUndoStep equals
        /// m_nRedoStepsAvailable; SaveUndoSettings makes them equal on every new snapshot, so a new
        /// edit after an undo ends the redo chain.
        /// </summary>
        private void ButtonRedo_Click(object sender, RoutedEventArgs e)
        {

            if (m_nUndoStep == m_nRedoStepsAvailable)
            {
                return;
            }
            m_bUndoRunning = true;
            ButtonUndo.IsEnabled = false;
            ButtonRedo.IsEnabled = false;


            // As in Undo, the next snapshot is copied over the live file before it is loaded.
            int nStep = m_nUndoStep + 1;
            // Example: at step 4 with 6 snapshots available, nStep 5 gives "0005", so
            // undo/0005.xml and the folder undo/0005/ are restored.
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

            string strStepFileName = strStep;
            strStep = "/undo/" + strStep + ".xml";
            string strImageDirPattern = m_strProjectName + "/undo/";
            strImageDirPattern = strImageDirPattern + strStepFileName + "/";


            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (storage.DirectoryExists(strImageDirPattern))
                {
                    // Same image restore as in Undo: each snapshot image replaces its namesake in
                    // images/ after the old one is deleted.
                    string[] files = storage.GetFileNames(strImageDirPattern + "\\image_*.png");
                    foreach (string itFile in files)
                    {
                        string strFileName = (new System.IO.FileInfo(itFile)).Name;
                        string strNewImageSource = m_strProjectName + "/images/" + strFileName;

                        if (storage.FileExists(strNewImageSource))
                        { storage.DeleteFile(strNewImageSource); }
                        storage.CopyFile(strImageDirPattern + strFileName, strNewImageSource);

                    }
                }
                string strSrc = m_strProjectName + strStep;
                // The snapshot's XML overwrites the live settings file only if the snapshot
                // exists.
                if (storage.FileExists(strSrc))
                {
                    storage.CopyFile(strSrc, m_strProjectName + "/CalendarSettings.xml", true);
                }
            }

            m_DateControl.m_bSchoolHolidays = false;
            CheckSchoolHolidays.IsChecked = false;

            // After the increment, m_nUndoStep names the snapshot just restored; the button states
            // at the end are computed from it.
            m_nUndoStep++;

            GetLastOpenedPage(m_strProjectName + strStep);
            GetSettingsFromXML(strStep, false, false, false);
            LoadImageFromTemp(false);

            m_bHandleDateSelection = false;

            // Same mapping from product type to page control as in Undo.
            if (m_nProductType.Equals(20))
            {
                ComboDay.SelectedIndex = m_nMonth;
            }
            else if (m_nProductType.Equals(10))
            {
                AddPageItems();
            }
            else if (m_nProductType.Equals(12))
            {
                ComboPage.SelectedIndex = m_nMonth - 1;
            }
            else
            {
                ComboMonth.SelectedIndex = m_nMonth;
            }
            // Unlike Undo, Redo writes the reloaded state back with a normal save. This rewrites
            // CalendarSettings.xml for the current page and, for some product types, its
            // thumbnail. No new snapshot is made and the counters stay unchanged. Redo also never
            // consults ArrayUndoAppplySetting.
            SaveSettings2XML(m_strProjectName); // hernehmen von redo als settings auf den Kalender
            m_bHandleDateSelection = true;

            PanelEditorSelectColors.Visibility = Visibility.Hidden;
            PanelEditorSelectFont.Visibility = Visibility.Hidden;

            Panel_ObjectCopyPaste.Visibility = PanelEditorExpanders.Visibility = Visibility.Visible;
            TabEditor.UpdateLayout();

            UpdateControlsAfterXML();
            // Button states are derived from the counters exactly as at the end of Undo.
            ButtonUndo.IsEnabled = m_nUndoStep > 1;
            ButtonRedo.IsEnabled = m_nUndoStep < m_nRedoStepsAvailable;
            m_bUndoRunning = false;
        }

        /// <summary>
        /// Records a new undo snapshot of the current state. Nothing is recorded while an upload is
        /// running or a slider is active, or once m_nUndoStep has reached NR_OF_MAX_UNDO_STEPS - 1.
        /// Otherwise it stores the apply-settings flag, advances the step and saves with the undo
        /// flag, which copies the live file to the new step's snapshot.
        /// </summary>
        private void SaveUndoSettings(bool bIsApplySettingsSelected = false)
        {
            if (m_bUploadRunning || m_bSliderActive)
            {
                return;
            }
            if (m_nUndoStep >= NR_OF_MAX_UNDO_STEPS - 1)
            {
                return;
            }
            // Index k stores whether the change leading to snapshot k + 1 was an apply-settings
            // change. ButtonUndo_Click reads this entry back after stepping down to k.
            ArrayUndoAppplySetting.SetValue(bIsApplySettingsSelected, m_nUndoStep);

            m_nUndoStep++;
            // Setting the redo limit to the new step discards any redo chain. For example, at step
            // 3 with 5 available, a new edit gives step 4 and available 4: snapshot 4 is
            // overwritten by this save, and snapshot 5 can no longer be reached.
            m_nRedoStepsAvailable = m_nUndoStep;

            // SaveSettings2XML names the snapshot from the already incremented m_nUndoStep, so the
            // first snapshot after a reset is 0001.xml.
            SaveSettings2XML(m_strProjectName, true);

            ButtonUndo.IsEnabled = m_nUndoStep > 1;

            ButtonRedo.IsEnabled = m_nUndoStep < m_nRedoStepsAvailable;
        }
        /// <summary>
        /// Writes the current page into strFolder/CalendarSettings.xml. The header elements are
        /// always rewritten from fields, and every other element of an existing file is streamed
        /// over except the old header and the current page's page_&lt;year&gt;_&lt;month&gt;
        /// element. The current page is then appended fresh from WriteSettings, through a temp file
        /// that is copied over the original. With bIsUndoFile, the finished file is also copied to
        /// undo/NNNN.xml for m_nUndoStep. Failures are shown in message boxes, not thrown.
        /// </summary>
        private void SaveSettings2XML(string strFolder, bool bIsUndoFile = false)
        {
            // texte aus den Textfeldern erst noch prüfen..
            foreach (MyTextControl txt in ArrayTexts)
            {
                try
                {
                    // VerifyXmlChars throws on any character not allowed in XML. The first such
                    // text box gets placeholder text and the whole save is abandoned, so nothing,
                    // not even the thumbnail, is written by this call.
                    XmlConvert.VerifyXmlChars(txt.TheTextBox.Text);
                }
                catch (System.Xml.XmlException ex)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, ex.Message, "XML-Datei Speicherfehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    txt.TheTextBox.Text = "Hier Text einfügen";
                    return; // Schluß 
                }
            }

            // Invariant culture makes numbers such as sizeX and sizeY use '.' as the decimal
            // separator whatever the user's locale. The setting stays on the calling thread after
            // this method returns.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            // strStep is a progress marker, running from "00" to "13", that the last catch reports
            // to show how far the save got.
            string strStep = "00";
            try
            {

                // Only normal saves refresh the thumbnail, and only for product types 0, 1, 3, 4,
                // 10 and 20. Undo snapshots skip it.
                if (!bIsUndoFile)
                {
                    if (m_nProductType.Equals(0) || m_nProductType.Equals(1) || m_nProductType.Equals(3)
                        || m_nProductType.Equals(4) || m_nProductType.Equals(10) || m_nProductType.Equals(20))
                    {
                        SaveThumbnailImage();
                    }
                }

                // Both paths are built before strFolder gets the undo suffix. The live and temp
                // files therefore always sit in the project folder itself, and only the snapshot
                // goes into undo/.
                string strOuputSettingsAbsoluteFileName = strFolder + "/CalendarSettings.xml";
                // create temp file with modified settings
                string strTempSettingsAbsoluteFileName = strFolder + "/CalendarSettingsTemp.xml";

                string strUndoFileAbsoluteFileName = "";
                if (bIsUndoFile)
                {
                    if (bIsUndoFile)
                    {
                        strFolder = strFolder + "/undo";
                    }

                    // Four-digit padding, as in Undo and Redo: step 7 gives 0007.xml and step 123
                    // gives 0123.xml.
                    string strStepName = "";
                    if (m_nUndoStep < 10)
                    {
                        strStepName = "000" + m_nUndoStep.ToString();
                    }
                    else if (m_nUndoStep < 100)
                    {
                        strStepName = "00" + m_nUndoStep.ToString();
                    }
                    else if (m_nUndoStep < 1000)
                    {
                        strStepName = "0" + m_nUndoStep.ToString();
                    }
                    else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                    {
                        strStepName = m_nUndoStep.ToString();
                    }

                    strUndoFileAbsoluteFileName = strFolder + "/" + strStepName + ".xml";
                }

                // The page element uses the unpadded month, e.g. month 3 gives page_<year>_3,
                // unlike the two-digit month in lastOpened and in thumbnail names.
                string strSearchYearMonth = "page_" + m_nYear.ToString() + "_" + m_nMonth.ToString();

                // Despite its name, bIsMonthToBeRemoved is true while input is being copied and
                // false inside an element being skipped. It starts true, so content is copied by
                // default.
                bool bIsMonthToBeRemoved = true;

                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // For an undo save this creates the undo folder; for a normal save, the
                    // project folder.
                    if (!storage.DirectoryExists(strFolder))
                    {
                        storage.CreateDirectory(strFolder);
                    }


                    // If a settings file exists it is read and rewritten; otherwise a new file is
                    // written holding only the header and the current page.
                    if (storage.FileExists(strOuputSettingsAbsoluteFileName))
                    {

                        // FileShare.None keeps any other open of the live file out until every
                        // stream here is closed.
                        using (var existingSettingsFileIS = storage.OpenFile(strOuputSettingsAbsoluteFileName, FileMode.Open, FileAccess.Read, FileShare.None))
                        {
                            strStep = "01";
                            using (XmlReader reader = XmlReader.Create(existingSettingsFileIS))
                            {
                                // Besonderheit: hier muss Datei von input gelesen, verändert und 
                                // anschließend auf output geschrieben werden
                                // da wir eine Datei hier nicht schreibend und lesend öffnen können.
                                strStep = "02";
                                using (var newSettingsFileOS = storage.CreateFile(strTempSettingsAbsoluteFileName))
                                {
                                    strStep = "03";

                                    XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                                    xmlWriterSettings.Indent = true;
                                    xmlWriterSettings.NewLineOnAttributes = true;
                                    using (XmlWriter writer = XmlWriter.Create(newSettingsFileOS, xmlWriterSettings))
                                    {
                                        strStep = "04";
                                        // The root and all header fields are written from the
                                        // current state before anything is read. The old root and
                                        // header fields are skipped in the loop below, so none of
                                        // them appears twice.
                                        writer.WriteStartElement("settings");

                                        // Schreibe productType:
                                        writer.WriteStartElement("productType");
                                        writer.WriteString(m_nProductType.ToString());
                                        writer.WriteEndElement();

                                        writer.WriteStartElement("sw_version");
                                        writer.WriteString(m_nSW_Version.ToString());
                                        writer.WriteEndElement();

                                        writer.WriteStartElement("isBox");
                                        // isBox is written as lower-case true or false.
                                        writer.WriteString(m_bIsBoxCalendar.Equals(true) ? "true" : "false");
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
                                        // lastOpened is the year followed by a two-digit month:
                                        // six characters for a four-digit year, which is the
                                        // length GetLastOpenedPage accepts.
                                        string strMonth = m_nMonth.ToString();
                                        if (m_nMonth < 10)
                                        {
                                            strMonth = "0" + strMonth;
                                        }
                                        writer.WriteString(m_nYear.ToString() + strMonth);
                                        writer.WriteEndElement();

                                        writer.WriteStartElement("publicHolidays");
                                        // publicHolidays holds "n" when off, or state and country
                                        // joined by "yy" when on. For product type 10 with
                                        // m_bCollageCustomerSize set and public holidays off, it
                                        // holds "CustomerSize"; the public-holiday value wins if
                                        // both apply.
                                        string strPublicHoliday = "n";
                                        if (m_DateControl.m_bPublicHolidays)
                                        {
                                            strPublicHoliday = m_DateControl.m_strPublicHolidaysStaat + "yy" + m_DateControl.m_strPublicHolidaysCountry;
                                        }
                                        else if (m_nProductType.Equals(10) && m_bCollageCustomerSize)
                                        {
                                            strPublicHoliday = "CustomerSize";
                                        }
                                        writer.WriteString(strPublicHoliday);
                                        writer.WriteEndElement();

                                        writer.WriteStartElement("schoolHolidays");
                                        // The same variable is reused for schoolHolidays: "n" when
                                        // off, otherwise the school-holiday country.
                                        strPublicHoliday = "n";
                                        if (m_DateControl.m_bSchoolHolidays)
                                        {
                                            strPublicHoliday = m_DateControl.m_strSchoolHolidaysCountry;
                                        }
                                        writer.WriteString(strPublicHoliday);
                                        writer.WriteEndElement();

                                        writer.WriteStartElement("dayNamesText");
                                        string strDayNames = m_DateControl.m_DayNames.Serialize();
                                        writer.WriteString(strDayNames);
                                        writer.WriteEndElement();

                                        strStep = "05";

                                        // Streams the old file node by node. Only elements and
                                        // text are handled; attributes, CDATA, comments and
                                        // whitespace nodes fall to default and are not copied.
                                        while (reader.Read())
                                        {
                                            switch (reader.NodeType)
                                            {
                                                case XmlNodeType.Element:
                                                    {
                                                        // Entering the current page's element or any header
                                                        // element turns copying off until an end tag of one
                                                        // of these names is met.
                                                        if (reader.Name.Equals(strSearchYearMonth))
                                                        {
                                                            // Element will nicht mit übernommen werden. ==> Achtung: gilt nur für Element.
                                                            bIsMonthToBeRemoved = false;
                                                        }
                                                        else if (reader.Name.Equals("sw_version") || reader.Name.Equals("sizeX") || reader.Name.Equals("sizeY")
                                                            || reader.Name.Equals("productType") || reader.Name.Equals("isBox") || reader.Name.Equals("templateName")
                                                            || reader.Name.Equals("lastOpened") || reader.Name.Equals("publicHolidays") || reader.Name.Equals("schoolHolidays")
                                                            || reader.Name.Equals("dayNamesText") || reader.Name.Equals("cardType")
                                                            )
                                                        {
                                                            bIsMonthToBeRemoved = false;
                                                        }

                                                        // The old root is never copied because the writer
                                                        // has already opened one; any other element's start
                                                        // tag is copied only while copying is on.
                                                        if (bIsMonthToBeRemoved && !reader.Name.Equals("settings"))
                                                        {
                                                            writer.WriteStartElement(reader.Name); // schreibe nur den Elementanfang!
                                                        }
                                                        // An empty element (<Text />) has no end tag of its
                                                        // own: it is ended at once, as its end tag would be,
                                                        // so it neither stays open nor starts a skip.
                                                        if (reader.IsEmptyElement)
                                                        {
                                                            goto case XmlNodeType.EndElement;
                                                        }
                                                        break;
                                                    }
                                                case XmlNodeType.Text:
                                                    {
                                                        if (bIsMonthToBeRemoved)
                                                        {
                                                            // Text is copied only outside skipped elements, so
                                                            // old header values and the old content of the
                                                            // current page are dropped.
                                                            writer.WriteString(reader.Value);
                                                        }
                                                        break;
                                                    }

                                                case XmlNodeType.EndElement:
                                                    {
                                                        // The end tag of the page element or of a header
                                                        // element turns copying back on. That end tag itself
                                                        // is not written, because its start tag never was.
                                                        if (reader.Name.Equals(strSearchYearMonth))
                                                        {
                                                            // Element will nicht mit übernommen werden. ==> Achtung: gilt nur für Element.
                                                            bIsMonthToBeRemoved = true;
                                                        }
                                                        else if (reader.Name.Equals("sw_version") || reader.Name.Equals("sizeX") || reader.Name.Equals("sizeY")
                                                            || reader.Name.Equals("productType") || reader.Name.Equals("isBox") || reader.Name.Equals("templateName")
                                                            || reader.Name.Equals("lastOpened") || reader.Name.Equals("publicHolidays") || reader.Name.Equals("schoolHolidays")
                                                            || reader.Name.Equals("dayNamesText") || reader.Name.Equals("cardType")
                                                            )
                                                        {
                                                            bIsMonthToBeRemoved = true;
                                                        }

                                                        if (bIsMonthToBeRemoved && !reader.Name.Equals(strSearchYearMonth) && !reader.Name.Equals("settings") &&
                                                            !reader.Name.Equals("sw_version") && !reader.Name.Equals("sizeX") && !reader.Name.Equals("sizeY")
                                                            && !reader.Name.Equals("productType") && !reader.Name.Equals("isBox") && !reader.Name.Equals("templateName")
                                                            && !reader.Name.Equals("lastOpened") && !reader.Name.Equals("publicHolidays") && !reader.Name.Equals("schoolHolidays")
                                                            && !reader.Name.Equals("dayNamesText") && !reader.Name.Equals("cardType")
                                                            )
                                                        {
                                                            // Only end tags of copied elements are written.
                                                            // WriteFullEndElement always writes an explicit end
                                                            // tag, so an empty input element comes out as
                                                            // <x></x> rather than <x />.
                                                            writer.WriteFullEndElement(); // schreibe nur das Elementende!
                                                        }
                                                        break;
                                                    }

                                                default:
                                                    break;
                                            }
                                        }
                                        // After the old content, the current page is appended with
                                        // fresh settings and the root is closed. The current page
                                        // therefore always ends up last, while other pages keep
                                        // their order.
                                        writer.WriteStartElement(strSearchYearMonth);
                                        WriteSettings(writer);
                                        writer.WriteEndElement();
                                        writer.WriteEndElement();
                                        strStep = "06";

                                        writer.Flush();
                                        writer.Close();
                                        strStep = "07";
                                    }
                                    newSettingsFileOS.Close();
                                    strStep = "08";
                                }
                                reader.Close();
                                strStep = "09";
                            }
                            existingSettingsFileIS.Close();
                            strStep = "10";
                        }
                        try
                        {
                            strStep = "11";
                            // The temp file overwrites the live one only if it exists. A copy
                            // failure gets its own message box and does not stop the undo copy
                            // below.
                            if (storage.FileExists(strTempSettingsAbsoluteFileName))
                            {
                                strStep = "12";
                                AddLog("Info.. [SaveSettings2XML] kopiere temp. Datendatei [" + strTempSettingsAbsoluteFileName + "] nach [" + strOuputSettingsAbsoluteFileName + "]");
                                storage.CopyFile(strTempSettingsAbsoluteFileName, strOuputSettingsAbsoluteFileName, true);
                                strStep = "13";
                            }

                        }
                        catch (Exception ex)
                        {
                            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Fehler bei SaveSettings2XML:\n" +
                                   ex.Message + "\n\n"
                                   + "storage.CopyFile(strFileTemp, strFileOrig, true).");
                        }

                    }
                    else
                    {
                        // With no earlier file, the same header fields and the current page are
                        // written straight to the live file, with no temp file.
                        using (var newSettingsFileOS = storage.CreateFile(strOuputSettingsAbsoluteFileName))
                        {
                            AddLog("Info.. [SaveSettings2XML] erstelle Datendatei: " + strOuputSettingsAbsoluteFileName);

                            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                            xmlWriterSettings.Indent = true;
                            xmlWriterSettings.NewLineOnAttributes = true;
                            using (XmlWriter writer = XmlWriter.Create(newSettingsFileOS, xmlWriterSettings))
                            {
                                writer.WriteStartElement("settings");

                                // schreibe productType
                                writer.WriteStartElement("productType");
                                writer.WriteString(m_nProductType.ToString());
                                writer.WriteEndElement();

                                // schreibe versionsnumemr
                                writer.WriteStartElement("sw_version");
                                writer.WriteString(m_nSW_Version.ToString());
                                writer.WriteEndElement();


                                writer.WriteStartElement("isBox");
                                writer.WriteString(m_bIsBoxCalendar.Equals(true) ? "true" : "false");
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
                                {
                                    strMonth = "0" + strMonth;
                                }
                                writer.WriteString(m_nYear.ToString() + strMonth);
                                writer.WriteEndElement();

                                writer.WriteStartElement("publicHolidays");
                                string strPublicHoliday = "n";
                                if (m_DateControl.m_bPublicHolidays)
                                {
                                    strPublicHoliday = m_DateControl.m_strPublicHolidaysStaat + "yy" + m_DateControl.m_strPublicHolidaysCountry;
                                }
                                else if (m_nProductType.Equals(10) && m_bCollageCustomerSize)
                                {
                                    strPublicHoliday = "CustomerSize";
                                }
                                writer.WriteString(strPublicHoliday);
                                writer.WriteEndElement();

                                writer.WriteStartElement("schoolHolidays");
                                strPublicHoliday = "n";
                                if (m_DateControl.m_bSchoolHolidays)
                                {
                                    strPublicHoliday = m_DateControl.m_strSchoolHolidaysCountry;
                                }
                                writer.WriteString(strPublicHoliday);
                                writer.WriteEndElement();

                                writer.WriteStartElement("dayNamesText");
                                string strDayNames = m_DateControl.m_DayNames.Serialize();
                                writer.WriteString(strDayNames);
                                writer.WriteEndElement();

                                // The element name here is the same page_<year>_<month> that a
                                // later save for this page looks for and replaces.
                                writer.WriteStartElement(strSearchYearMonth);
                                WriteSettings(writer);
                                writer.WriteEndElement();

                                writer.WriteEndElement();

                                writer.Flush();
                                writer.Close();
                            }
                            newSettingsFileOS.Close();
                        }
                    }
                    // For an undo save, the finished live file is copied, overwriting, to
                    // undo/NNNN.xml. Each snapshot is thus a full copy of CalendarSettings.xml as
                    // it stood after this save.
                    if (bIsUndoFile)
                    {
                        storage.CopyFile(strOuputSettingsAbsoluteFileName, strUndoFileAbsoluteFileName, true);
                    }

                } // end of using


            }
            catch (ArgumentNullException ex) { Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "SaveSettings2XML / ArgumentNullException:\n:" + ex.Message); }
            catch (ArgumentException ex) { Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "SaveSettings2XML / ArgumentException:\n:" + ex.Message); }
            catch (DirectoryNotFoundException ex) { Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "SaveSettings2XML / DirectoryNotFoundException:\n:" + ex.Message); }
            catch (ObjectDisposedException ex) { Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "SaveSettings2XML / ObjectDisposedException:\n:" + ex.Message); }
            catch (System.IO.FileNotFoundException ex) { Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "SaveSettings2XML / FileNotFoundException:\n:" + ex.Message); }
            catch (IsolatedStorageException ex) {Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "SaveSettings2XML / IsolatedStorageException:\n:" + ex.Message); }
            catch (Exception ex) { Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "SaveSettings2XML Position: " + strStep + "\n" + ex.Message); }

        }

        /// <summary>
        /// Sets m_nYear and m_nMonth from the lastOpened element of a settings file in the store
        /// and selects the matching year in ComboYear. The default path is relative to the store
        /// root; Undo and Redo pass a snapshot path. A value that is not exactly six characters is
        /// ignored, and if the file is missing nothing changes.
        /// </summary>
        private void GetLastOpenedPage(string strFile = "/CalendarSettings.xml")
        {
            string strElementName = "lastOpened";
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!storage.FileExists(strFile))
                    {
                        return;
                    }

                    using (IsolatedStorageFileStream settingsFile = storage.OpenFile(strFile, FileMode.Open, FileAccess.Read))
                    {
                        using (XmlReader reader = XmlReader.Create(settingsFile))
                        {
                            while (reader.Read())
                            {
                                // After the lastOpened start tag, Read moves to its text node,
                                // whose Value is the stored year and month. The loop keeps
                                // reading, so if several lastOpened elements exist the last valid
                                // one wins.
                                if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals(strElementName) && reader.Read())
                                {
                                    string strValue = reader.Value;
                                    // Example: a value ending in "07" gives the year from its
                                    // first four characters and month 7 from its last two.
                                    if (strValue.Length == 6)
                                    {
                                        // m_bUpdateControlsRunning is set and
                                        // m_bHandleDateSelection cleared while ComboYear is
                                        // changed from code.
                                        m_bUpdateControlsRunning = true;
                                        m_nYear = Convert.ToInt32(strValue.Substring(0, 4));
                                        m_bHandleDateSelection = false;
                                        // The year item is found by comparing its content text
                                        // with the year. If no item matches, the combo keeps its
                                        // selection while m_nYear still takes the new year.
                                        foreach (ComboBoxItem item in ComboYear.Items)
                                        {
                                            if (item.Content.ToString().Equals(m_nYear.ToString()))
                                            {
                                                ComboYear.SelectedItem = item;
                                                break;
                                            }
                                        }
                                        // The month is only stored in m_nMonth; selecting the page
                                        // control is left to the caller, as Undo and Redo do.
                                        m_nMonth = Convert.ToInt32(strValue.Substring(4, 2));
                                        m_bHandleDateSelection = false;
                                        m_bUpdateControlsRunning = false;
                                    }
                                }
                            }
                            reader.Close();
                        }
                        settingsFile.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("GetLastOpenedPage", ex.Message);
            }
            // m_bHandleDateSelection is set to true here after a read or an error. A missing file
            // returns early from inside the try and leaves the flag as it was.
            m_bHandleDateSelection = true;
        }

        /// <summary>
        /// Reports whether the project's live CalendarSettings.xml contains a
        /// page_&lt;year&gt;_&lt;month&gt; element for the given page, using the unpadded month as
        /// SaveSettings2XML does. A missing file gives false, and so does any read error, which is
        /// logged with AddError.
        /// </summary>
        private bool IsPageInXML(int nYear, int nMonth)
        {
            bool bFound = false;
            string strSettingsFile = m_strProjectName + "/CalendarSettings.xml";
            string strSearchYearMonth = "page_" + nYear.ToString() + "_" + nMonth.ToString();
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!storage.FileExists(strSettingsFile))
                    {
                        return false;
                    }

                    using (IsolatedStorageFileStream settingsFile = storage.OpenFile(strSettingsFile, FileMode.Open, FileAccess.Read))
                    {
                        using (XmlReader reader = XmlReader.Create(settingsFile))
                        {
                            while (reader.Read())
                            {
                                // Stops at the first matching element. Only element nodes are
                                // compared, so text that merely contains the name does not count.
                                if (reader.NodeType.Equals(XmlNodeType.Element) && reader.Name.Equals(strSearchYearMonth))
                                {
                                    bFound = true;
                                    break;
                                }
                            }
                            reader.Close();
                        }
                        settingsFile.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                AddError("IsPageInXML", ex.Message);
            }
            return bFound;
        }
    }
}
