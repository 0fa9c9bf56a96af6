/*
 * Holds the MainWindow handlers for importing a project, showing storage locations, switching
 * expert mode, exporting pages in batches, picking colors, placing guides and rulers, and logging.
 * The import reads the ZIP archive already chosen in m_OpenFileDialog twice. The first pass counts
 * entries for the progress bar, and the second unpacks each entry into an isolated-storage folder
 * named by the user, then reloads the settings. Batch export fills one image control and/or the
 * first two text controls from a folder or text files, renders the page after each change and
 * writes it as a PNG to a destination folder. The picker buttons and CheckBatches_UpdateControls
 * all go through Batches_UpdateControls, which shows the start button only once the needed paths
 * exist. Batch export and the pipette both change hit testing on the canvas controls and set it
 * back afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.SharpZipLib.Zip;

namespace Designer
{
    public partial class MainWindow
    {
        /// <summary>
        /// Runs when the project-name dialog closes and imports the archive picked earlier in
        /// m_OpenFileDialog into isolated storage under that name. A file must already be selected
        /// in that dialog, because OpenFile is called on it twice.
        /// </summary>
        private void dlg_Closed02(object sender, EventArgs e)
        {
            try
            {
                EnterTextWindow dlg = (EnterTextWindow)sender;
                // DialogResult is a nullable bool, so both false and null leave the window
                // unchanged and import nothing.
                if (dlg.DialogResult == true)
                {
                    m_strProjectName = dlg.m_strText01;
                    // The maximum starts at zero and is raised by one for each entry in the
                    // counting pass below. The value then goes up once per unpacked entry, so the
                    // bar ends full.
                    ProgressImportProject.Maximum = 0;
                    ProgressImportProject.Value = 0;
                    BoxNewProjects.Visibility = BoxOpenProject.Visibility = Visibility.Collapsed;
                    InfoImportProject01.Text = InfoImportProject02.Text = "";
                    BoxInfoImportProject.Visibility = Visibility.Visible;
                    // DoEvents follows each visible change in this handler so the progress box and
                    // texts can show while the import still runs on this thread.
                    DoEvents(true);

                    ZipEntry entry;
                    // This first pass only counts entries. A ZIP input stream cannot be rewound,
                    // so the archive is opened again for the actual copy.
                    using (ZipInputStream zipCount = new ZipInputStream(m_OpenFileDialog.OpenFile()))
                    {
                        while ((entry = zipCount.GetNextEntry()) != null)
                        {
                            ProgressImportProject.Maximum += 1;
                        }
                    }

                    // Both subfolders are relative to the project folder in the store, for example
                    // "Name/images" for a project called "Name".
                    string strImagesFolder = m_strProjectName + "/images";
                    string strThumbsFolder = m_strProjectName + "/thumbs";

                    using (ZipInputStream zip = new ZipInputStream(m_OpenFileDialog.OpenFile()))
                    {
                        using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // Existing folders are kept and reused, so importing under a name that
                            // already exists writes into the same folders.
                            if (!store.DirectoryExists(m_strProjectName))
                            {
                                store.CreateDirectory(m_strProjectName);
                            }
                            if (!store.DirectoryExists(strImagesFolder))
                            {
                                store.CreateDirectory(strImagesFolder);
                            }
                            if (!store.DirectoryExists(strThumbsFolder))
                            {
                                store.CreateDirectory(strThumbsFolder);
                            }

                            int nRead = 0;
                            // Entries are copied in chunks of 1024 bytes through this one buffer,
                            // which is reused for every entry.
                            byte[] buffer = new byte[1024];
                            while ((entry = zip.GetNextEntry()) != null)
                            {
                                InfoImportProject01.Text = "Erstelle Projekt [" + m_strProjectName + "]";
                                InfoImportProject02.Text = entry.Name;
                                ProgressImportProject.Value++;
                                DoEvents(true);

                                // The name is checked before any file is created. The first name
                                // that fails stops the whole import through the general catch
                                // below, and entries copied before it stay in the store.
                                if (!IsEntryPathInsideProject(entry.Name))
                                {
                                    throw new InvalidDataException("Ungültiger Eintrag im Archiv: " + entry.Name);
                                }

                                // CreateFile opens with FileMode.Create, so a file of the same
                                // name in the project is replaced.
                                using (IsolatedStorageFileStream fs = store.CreateFile(m_strProjectName + "/" + entry.Name))
                                {
                                    // Read returns the bytes of the current entry until it is used
                                    // up. For a 2500-byte entry the reads give 1024, 1024, 452 and
                                    // then 0, and the loop ends after the final write of zero
                                    // bytes.
                                    do
                                    {
                                        nRead = zip.Read(buffer, 0, buffer.Length);
                                        fs.Write(buffer, 0, nRead);
                                    } while (nRead > 0);
                                    fs.Flush();
                                    fs.Close();
                                }
                            }
                        }
                    }

                    // After the last entry the progress box is swapped back for the new and open
                    // project boxes.
                    InfoImportProject01.Text = InfoImportProject02.Text = "";
                    BoxInfoImportProject.Visibility = Visibility.Collapsed;
                    BoxNewProjects.Visibility = Visibility.Visible;
                    BoxOpenProject.Visibility = Visibility.Visible;
                    // Both selection flags stay false while LoadSettings, ShowPageSize and SetZoom
                    // run. They become true again only after the message box is closed.
                    m_bHandleDateSelection = false;
                    m_bHandleSizeSelection = false;
                    this.Cursor = Cursors.Wait;
                    DoEvents(true);
                    LoadSettings(false, true, true);
                    ShowPageSize();
                    SetZoom();
                    Xceed.Wpf.Toolkit.MessageBox.Show(
                        Application.Current.MainWindow,
                        "Projekt geladen",
                        "",
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                    m_bHandleDateSelection = true;
                    m_bHandleSizeSelection = true;
                    // The project counts as loaded only when every step above has finished without
                    // an exception.
                    m_bProjectLoaded = true;
                    this.Cursor = null;
                }
            }
            catch (IsolatedStorageException ex)
            {
                // A failed import puts the new and open project boxes back in place of the
                // progress box.
                BoxInfoImportProject.Visibility = Visibility.Collapsed;
                BoxNewProjects.Visibility = BoxOpenProject.Visibility = Visibility.Visible;
                Xceed.Wpf.Toolkit.MessageBox.Show(
                    Application.Current.MainWindow,
                    "dlg_Closed02: Nicht genügend Anwendungsspeicher!\n" + ex.Message,
                    "",
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
            catch (Exception ex)
            {
                // Any other failure, including an archive entry rejected by the path check,
                // restores the same boxes as the storage case and shows the exception message.
                BoxInfoImportProject.Visibility = Visibility.Collapsed;
                BoxNewProjects.Visibility = BoxOpenProject.Visibility = Visibility.Visible;
                Xceed.Wpf.Toolkit.MessageBox.Show(
                    Application.Current.MainWindow,
                    "Fehler beim Importieren.\nOriginale Fehlermeldung: " + ex.Message,
                    "",
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Tells whether a ZIP entry name stays inside the project folder once it is appended to
        /// it. Null, empty, drive-qualified, rooted and parent-segment names all return false.
        /// </summary>
        private static bool IsEntryPathInsideProject(string strEntryName)
        {
            // Examples: "images/a.png" passes, while "C:x.png" fails on the colon and "/a.png" or
            // "\a.png" fail as rooted paths.
            if (string.IsNullOrEmpty(strEntryName) || strEntryName.Contains(":") || Path.IsPathRooted(strEntryName))
            {
                return false;
            }
            // Both kinds of separator are split so that ".." is caught in either form.
            // "images/../x" and "images\..\x" both fail, but a name like "a..b" passes because no
            // whole segment equals "..".
            foreach (string strPart in strEntryName.Split('/', '\\'))
            {
                if (strPart == "..")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills the storage info for expert mode: the used size of the application's isolated
        /// store, the physical folder behind it, the program folder and the log file path. Any
        /// exception is passed to AddError, and fields not yet set keep their earlier text.
        /// </summary>
        private void GetAvailableIS()
        {
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // test.txt is created (or truncated) in the store only so there is an open
                    // stream whose path reveals the store folder.
                    using (IsolatedStorageFileStream fs = store.CreateFile("test.txt"))
                    {
                        long lUsedSize = store.UsedSize;
                        // Integer division drops the remainder. 1536 bytes shows as "1 kB", and
                        // anything under 1024 bytes shows as "0 kB".
                        InfoAvailableIS.Text = (lUsedSize / 1024L).ToString() + " kB";
                        // The physical folder of isolated storage is not exposed publicly, so it
                        // is read by reflection from the private _fullPath field of the stream
                        // just created. If that field were absent, GetField would return null and
                        // the exception would end up in AddError.
                        FileInfo fi = new FileInfo(fs.GetType()
                            .GetField("_fullPath", BindingFlags.Instance | BindingFlags.NonPublic)
                            .GetValue(fs).ToString());
                        IS_Speicherort.Text = fi.DirectoryName;
                    }
                }

                string strAppFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                Application_Speicherort.Text = strAppFolder;
                // AddLog appends to the path shown here, so logging writes next to the executing
                // assembly.
                TextLoggingLocation.Text = strAppFolder + "\\logging_syrirel_designer.txt";
            }
            catch (Exception ex)
            {
                AddError("GetAvailableIS", ex.Message);
            }
        }

        private void ButtonOpenExplorer_IS_Speicherort_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The folder is passed to explorer.exe with the /e switch and wrapped in quotes so
                // that paths with spaces stay one argument.
                Process.Start("explorer.exe", "/e,\"" + IS_Speicherort.Text + "\"");
            }
            catch (Exception ex)
            {
                AddError("ButtonOpenExplorer_IS_Speicherort_Click", ex.Message);
            }
        }

        /// <summary>
        /// Runs a command through "cmd /c" with no window and reads all of its standard output into
        /// the console.
        /// </summary>
        private void ExecuteCommandSync(string command)
        {
            try
            {
                ProcessStartInfo procStartInfo = new ProcessStartInfo("cmd", "/c " + command);
                procStartInfo.RedirectStandardOutput = true;
                procStartInfo.UseShellExecute = false;
                procStartInfo.CreateNoWindow = true;
                Process proc = new Process { StartInfo = procStartInfo };
                proc.Start();
                // ReadToEnd blocks the calling thread until the process closes its output stream,
                // which normally means until the command has finished.
                Console.WriteLine(proc.StandardOutput.ReadToEnd());
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Flips expert mode, tells the user, applies the new visibility, refreshes the storage
        /// info, saves the setting and closes every tool expander.
        /// </summary>
        private void ButtonExperte_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The new state is the negation of the saved setting. The setting is written back
                // only after SetExpertenModus and GetAvailableIS have run, and if either throws,
                // the saved value stays unchanged.
                bool bIsExperte = !Properties.Settings.Default.IsExperte;
                string strMessage = bIsExperte ? "Expertenmodus aktiviert" : "Expertenmodus deaktiviert";
                Xceed.Wpf.Toolkit.MessageBox.Show(
                    Application.Current.MainWindow,
                    strMessage,
                    "Expertenmodus",
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
                SetExpertenModus(bIsExperte);
                GetAvailableIS();
                Properties.Settings.Default.IsExperte = bIsExperte;
                Properties.Settings.Default.Save();
                // Objects are deactivated and every expander is collapsed, so no panel of the
                // previous mode stays open.
                DeactivateAllObjects();
                ExpanderBackground.IsExpanded = false;
                ExpanderFotos.IsExpanded = false;
                ExpanderText.IsExpanded = false;
                ExpanderDays.IsExpanded = false;
                ExpanderMonthThumbs.IsExpanded = false;
                ExpanderStamps.IsExpanded = false;
                ExpanderCliparts.IsExpanded = false;
                ExpanderRectangles.IsExpanded = false;
                ExpanderLines.IsExpanded = false;
                ExpanderApplySettings.IsExpanded = false;
            }
            catch (Exception ex)
            {
                AddError("ButtonExperte_Click", ex.Message);
            }
        }

        /// <summary>
        /// Shows or hides the expert-only buttons, tab and number panels, and updates the expert
        /// text and button caption for the given state.
        /// </summary>
        private void SetExpertenModus(bool bIsExperte)
        {
            ButtonImportProjekt.Visibility = TabTools.Visibility = ButtonCopySettings.Visibility =
                bIsExperte ? Visibility.Visible : Visibility.Collapsed;
            PanelImageNumber.Visibility = PanelTextNumber.Visibility =
                bIsExperte ? Visibility.Visible : Visibility.Collapsed;

            // Leaving expert mode always hides the empty-number hint. Entering it leaves that hint
            // as it was.
            if (!bIsExperte)
            {
                TextImageNumber_Empty.Visibility = Visibility.Collapsed;
            }

            // The open-project box stays visible outside expert mode when the existing-projects
            // expander is visible.
            BoxOpenProject.Visibility = (bIsExperte || ExpanderExistingProjects.Visibility == Visibility.Visible)
                ? Visibility.Visible
                : Visibility.Collapsed;

            InfoExpert.Text = bIsExperte ? "Expertenmodus ist aktiviert" : "Expertenmodus ist nicht aktiviert";
            ButtonExperte.Content = bIsExperte ? "Expertenmodus deaktivieren" : "Expertenmodus aktivieren";
        }

        /// <summary>
        /// Returns the input with each listed special character replaced by an ASCII-only form. The
        /// replacements run in sequence, and characters not in the list pass through unchanged. For
        /// example, "Grüße &amp; Co" becomes "Gruesse _und_ Co".
        /// </summary>
        private string UmlauteErsetzen(string strIn)
        {
            return strIn
                .Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue")
                .Replace("Ä", "Ae").Replace("Ö", "Oe").Replace("Ü", "Ue")
                .Replace("ß", "ss").Replace("é", "e").Replace("ó", "o")
                .Replace("å", "a").Replace("Ã", "A").Replace("Â", "A")
                .Replace("ñ", "n").Replace("¢", "c").Replace("€", "E")
                .Replace("%", "_").Replace("#", "_").Replace("&", "_und_")
                .Replace("@", "at").Replace("±", "_").Replace("±", "_")
                .Replace("´", "").Replace("“", "").Replace("”", "")
                .Replace("²", "2").Replace("³", "3").Replace("¬", "_")
                .Replace("®", "_").Replace("œ", "_").Replace("•", "_")
                .Replace("ƒ", "f").Replace("Ÿ", "Y").Replace("‘", "_")
                .Replace("°", "_").Replace("º", "_").Replace("(", "_")
                .Replace(")", "_").Replace("¡", "i").Replace("‚", "_")
                .Replace("–", "_");
        }

        /// <summary>
        /// Shared event handler for the batch checkboxes. It only forwards to
        /// Batches_UpdateControls.
        /// </summary>
        private void CheckBatches_UpdateControls(object sender, RoutedEventArgs e)
        {
            Batches_UpdateControls();
        }

        /// <summary>
        /// Syncs the batch panels with their checkboxes and decides whether the start button is
        /// shown. IsChecked.Value is read directly, so each checkbox is expected to hold true or
        /// false.
        /// </summary>
        private void Batches_UpdateControls()
        {
            PanelBatches_ReplaceImage01.Visibility = CheckBatches_ReplaceImage01.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            PanelBatches_ReplaceText01.Visibility = CheckBatches_ReplaceText01.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            PanelBatches_ReplaceText02.Visibility = CheckBatches_ReplaceText02.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;

            // The destination button is hidden only when none of the three modes is checked.
            ButtonBatchesSelectDestFolder.Visibility =
                (!CheckBatches_ReplaceImage01.IsChecked.Value &&
                 !CheckBatches_ReplaceText01.IsChecked.Value &&
                 !CheckBatches_ReplaceText02.IsChecked.Value)
                    ? Visibility.Collapsed
                    : Visibility.Visible;

            // The image mode takes precedence. When it is checked, only the image folder and the
            // destination are tested, even if a text mode is also checked, because the method
            // returns right away.
            if (CheckBatches_ReplaceImage01.IsChecked.Value)
            {
                ButtonBatchesStart.Visibility =
                    Directory.Exists(TextBatchesSourceFolder_Image01.Text) && Directory.Exists(TextBatchesDestFolder.Text)
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                return;
            }

            // The first text mode comes next. It needs its text file and the destination folder to
            // exist.
            if (CheckBatches_ReplaceText01.IsChecked.Value)
            {
                ButtonBatchesStart.Visibility =
                    File.Exists(TextBatchesSourceFile_Text01.Text) && Directory.Exists(TextBatchesDestFolder.Text)
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                return;
            }

            // When no mode is checked, none of these branches runs, and the start button keeps
            // whatever visibility it had before.
            if (CheckBatches_ReplaceText02.IsChecked.Value)
            {
                ButtonBatchesStart.Visibility =
                    File.Exists(TextBatchesSourceFile_Text02.Text) && Directory.Exists(TextBatchesDestFolder.Text)
                        ? Visibility.Visible
                        : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Stores the folder chosen for the image batch and re-evaluates the start button.
        /// Cancelling changes nothing.
        /// </summary>
        private void ButtonBatchesSelectSourceFolder_Image01_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.Description = "Quellverzeichnis für Bilder";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TextBatchesSourceFolder_Image01.Text = dlg.SelectedPath;
                Batches_UpdateControls();
            }
        }

        /// <summary>
        /// Stores the chosen output folder and re-evaluates the start button. Cancelling changes
        /// nothing.
        /// </summary>
        private void ButtonBatchesSelectDestFolder_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.Description = "Quellverzeichnis für Bilder";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TextBatchesDestFolder.Text = dlg.SelectedPath;
                Batches_UpdateControls();
            }
        }

        /// <summary>
        /// Picks the text file for the first text control. A cancelled dialog returns false, so
        /// nothing changes.
        /// </summary>
        private void ButtonBatchesSelectSourceFile_Text01_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Multiselect = false;
            dlg.Filter = "Textdateien (*.txt)|*.txt";
            if (dlg.ShowDialog().Value)
            {
                TextBatchesSourceFile_Text01.Text = dlg.FileName;
                Batches_UpdateControls();
            }
        }

        /// <summary>
        /// Picks the text file for the second text control. A cancelled dialog returns false, so
        /// nothing changes.
        /// </summary>
        private void ButtonBatchesSelectSourceFile_Text02_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Multiselect = false;
            dlg.Filter = "Textdateien (*.txt)|*.txt";
            if (dlg.ShowDialog().Value)
            {
                TextBatchesSourceFile_Text02.Text = dlg.FileName;
                Batches_UpdateControls();
            }
        }

        /// <summary>
        /// Renders one page per source item and saves each one as a PNG in the destination folder.
        /// The image mode loops over image files in the source folder, and the text modes loop over
        /// lines of the chosen text file.
        /// </summary>
        private void ButtonBatchesStart_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;

            // The mirror check looks at visible text controls first and only then at visible image
            // controls. Its result adds a four-second pause before each page is rendered.
            bool bMirrored = false;
            foreach (MyTextControl textControl in ArrayTexts)
            {
                if (textControl.Visibility == Visibility.Visible && textControl.m_bShowMirror)
                {
                    bMirrored = true;
                    break;
                }
            }
            if (!bMirrored)
            {
                foreach (MyImageControl imgControl in ArrayImages)
                {
                    if (imgControl.Visibility == Visibility.Visible && imgControl.m_bShowMirror)
                    {
                        bMirrored = true;
                        break;
                    }
                }
            }

            // Before rendering, the binding and guides are hidden, objects are deactivated, the
            // date control stops taking hits, the background corners are made square and the
            // editor tab is selected.
            CanvasBinding.Visibility = Visibility.Collapsed;
            MakeSmartGuidesVisible(false);
            DeactivateAllObjects();
            m_DateControl.IsHitTestVisible = false;
            m_RectangleBG.RadiusX = m_RectangleBG.RadiusY = 0;
            TabEditor.IsEnabled = true;
            TabEditor.IsSelected = true;
            UpdateActivation(true);

            string strDestFolder = TextBatchesDestFolder.Text;
            string text = "";
            // Text replacement always targets the first two entries of ArrayTexts. The first text
            // file feeds index 0 and the second feeds index 1.
            var tbFirst = (MyTextControl)ArrayTexts.GetValue(0);
            var tbSecond = (MyTextControl)ArrayTexts.GetValue(1);

            // Only one loop runs, in the order image, first text, second text. Text files checked
            // alongside a higher mode are read per page inside that loop.
            if (CheckBatches_ReplaceImage01.IsChecked.Value)
            {
                // The up-down shows numbers starting at 1, and 1 is subtracted to get the array
                // index. A value of 1 gives 0, 40 gives 39, and 41 gives 40, which fails the check
                // below.
                var intBatchesImageNumber = Convert.ToInt32(UpDownBatchesImageNumber.Value) - 1;

                if (intBatchesImageNumber < 0 || intBatchesImageNumber >= 40)
                {
                    Xceed.Wpf.Toolkit.MessageBox.Show(
                        Application.Current.MainWindow,
                        "Bild-Nummer nicht gefunden!",
                        "",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    // The cursor, guides, binding, corner radius and hit testing are restored
                    // before this early return.
                    this.Cursor = null;
                    CanvasBinding.Visibility = Visibility.Visible;
                    MakeSmartGuidesVisible(true);
                    // Product type 11 gets a corner radius of 30, and every other type gets 0. The
                    // same value is set again at the end of the method.
                    m_RectangleBG.RadiusX = m_RectangleBG.RadiusY = m_nProductType == 11 ? 30 : 0;
                    foreach (object item in ArrayImages)
                    {
                        ((MyImageControl)item).IsHitTestVisible = true;
                    }
                    foreach (object item in ArrayStamps)
                    {
                        ((MyImageControl)item).IsHitTestVisible = true;
                    }
                    foreach (object item in ArrayClipArts)
                    {
                        ((MyClipArtControl)item).IsHitTestVisible = true;
                    }
                    foreach (object item in ArrayTexts)
                    {
                        ((MyTextControl)item).IsHitTestVisible = true;
                    }
                    foreach (object item in ArrayMonthThumbs)
                    {
                        ((MyMonthThumbControl)item).IsHitTestVisible = true;
                    }
                    m_DateControl.IsHitTestVisible = true;
                    return;
                }

                var imageControl = (MyImageControl)ArrayImages.GetValue(intBatchesImageNumber);
                string strBatchesSourceFolder = TextBatchesSourceFolder_Image01.Text;
                int nCount = 0;

                // Files of other types in the folder are skipped and do not count toward nCount.
                foreach (string item in Directory.GetFiles(strBatchesSourceFolder))
                {
                    FileInfo fi = new FileInfo(item);

                    // The extension is lowercased only for this test, so ".JPG" and ".Png" also
                    // match.
                    if (fi.Extension.ToLower().Equals(".jpg") ||
                        fi.Extension.ToLower().Equals(".png") ||
                        fi.Extension.ToLower().Equals(".tif"))
                    {
                        // nCount is the 1-based position among matching images, and it picks the
                        // text line of the same number. The third image gets the third line.
                        nCount++;

                        // Every image in the batch is stored under this same project path, which
                        // is built from the project name, m_nYear, m_nMonth and the index. The
                        // path is replaced on each pass.
                        string strImagePath = m_strProjectName + "/images/image_" +
                                              m_nYear + "_" + m_nMonth + "_" +
                                              intBatchesImageNumber + ".png";

                        // Bild setzen
                        imageControl.SetSource(fi, m_strProjectName, strImagePath);

                        // --- OPTIONALER TEXTWECHSEL ---
                        if (CheckBatches_ReplaceText01.IsChecked.Value)
                        {
                            // The file is reread from the start for each image. If it has fewer
                            // lines than there are images, no line matches and the first text
                            // keeps its previous content.
                            using (StreamReader sr = new StreamReader(TextBatchesSourceFile_Text01.Text))
                            {
                                int nCountBatchText = 0;
                                while ((text = sr.ReadLine()) != null)
                                {
                                    nCountBatchText++;
                                    if (nCountBatchText == nCount)
                                    {
                                        tbFirst.SetText(text, -1d);
                                        break;
                                    }
                                }
                            }
                        }

                        if (CheckBatches_ReplaceText02.IsChecked.Value)
                        {
                            using (StreamReader sr = new StreamReader(TextBatchesSourceFile_Text02.Text))
                            {
                                int nCountBatchText = 0;
                                while ((text = sr.ReadLine()) != null)
                                {
                                    nCountBatchText++;
                                    if (nCountBatchText == nCount)
                                    {
                                        tbSecond.SetText(text, -1d);
                                        break;
                                    }
                                }
                            }
                        }

                        // DoEvents and UpdateLayout run before saving so the new image and text
                        // are laid out on the page that SaveAsImage renders.
                        DoEvents(true);

                        if (bMirrored)
                        {
                            System.Threading.Thread.Sleep(4000);
                        }

                        CanvasPage.UpdateLayout();
                        DoEvents(true);

                        // The output name is the source name with its extension removed plus
                        // ".png". "photo.JPG" in the source becomes "photo.png" in the destination
                        // and replaces any file of that name.
                        FileStream fs = new FileStream(
                            (strDestFolder + "/" + fi.Name).Replace(fi.Extension, "") + ".png",
                            FileMode.Create);
                        SaveAsImage(0, fs);
                    }
                }
            }
            else if (CheckBatches_ReplaceText01.IsChecked.Value)
            {
                // Each line of the first text file produces one page. Empty lines still count and
                // still produce a page.
                using (StreamReader sr = new StreamReader(TextBatchesSourceFile_Text01.Text))
                {
                    int nCount = 0;

                    while ((text = sr.ReadLine()) != null)
                    {
                        nCount++;

                        tbFirst.SetText(text, -1d);

                        // For each line, the second file is read again up to the same line number.
                        // Lines past its end leave the second text unchanged.
                        if (CheckBatches_ReplaceText02.IsChecked.Value)
                        {
                            using (StreamReader sr2 = new StreamReader(TextBatchesSourceFile_Text02.Text))
                            {
                                int nCountBatchText02 = 0;
                                string text02 = "";

                                while ((text02 = sr2.ReadLine()) != null)
                                {
                                    nCountBatchText02++;
                                    if (nCountBatchText02 == nCount)
                                    {
                                        tbSecond.SetText(text02, -1d);
                                        break;
                                    }
                                }
                            }
                        }

                        DoEvents(true);

                        if (bMirrored)
                        {
                            System.Threading.Thread.Sleep(4000);
                        }

                        CanvasPage.UpdateLayout();
                        DoEvents(true);

                        // Pages are named from AddNulls(nCount) plus ".png", with nCount counting
                        // lines from 1.
                        FileStream fs = new FileStream(
                            strDestFolder + "/" + AddNulls(nCount) + ".png",
                            FileMode.Create);
                        SaveAsImage(0, fs);
                    }
                }
            }
            else if (CheckBatches_ReplaceText02.IsChecked.Value)
            {
                // This mode runs only when neither of the other two is checked. It fills just the
                // second text control, one page per line.
                using (StreamReader sr2 = new StreamReader(TextBatchesSourceFile_Text02.Text))
                {
                    int nCount = 0;

                    while ((text = sr2.ReadLine()) != null)
                    {
                        nCount++;

                        tbSecond.SetText(text, -1d);

                        DoEvents(true);

                        if (bMirrored)
                        {
                            System.Threading.Thread.Sleep(4000);
                        }

                        CanvasPage.UpdateLayout();
                        DoEvents(true);

                        FileStream fs = new FileStream(
                            strDestFolder + "/" + AddNulls(nCount) + ".png",
                            FileMode.Create);
                        SaveAsImage(0, fs);
                    }
                }
            }

            // After every mode, the tools tab is selected again and the result message is shown.
            // Then the binding, the guides and the corner radius are restored.
            TabTools.IsSelected = true;
            this.Cursor = null;
            Xceed.Wpf.Toolkit.MessageBox.Show(
                Application.Current.MainWindow,
                "Die Seiten wurden als Bilddateien gespeichert",
                "",
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
            CanvasBinding.Visibility = Visibility.Visible;
            MakeSmartGuidesVisible(true);

            int nRadius = m_nProductType == 11 ? 30 : 0;
            m_RectangleBG.RadiusX = m_RectangleBG.RadiusY = nRadius;

            // Hit testing is switched on again for images, stamps, clip art, texts, month
            // thumbnails and the date control.
            foreach (object item in ArrayImages)
            {
                ((MyImageControl)item).IsHitTestVisible = true;
            }
            foreach (object item in ArrayStamps)
            {
                ((MyImageControl)item).IsHitTestVisible = true;
            }
            foreach (object item in ArrayClipArts)
            {
                ((MyClipArtControl)item).IsHitTestVisible = true;
            }
            foreach (object item in ArrayTexts)
            {
                ((MyTextControl)item).IsHitTestVisible = true;
            }
            foreach (object item in ArrayMonthThumbs)
            {
                ((MyMonthThumbControl)item).IsHitTestVisible = true;
            }
            m_DateControl.IsHitTestVisible = true;
        }

        /// <summary>
        /// Copies the chosen system color into the four channel up-downs. They are set before
        /// onAddSelfDefinedColor runs.
        /// </summary>
        private void ButtonShowColorDialog_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Each channel of the chosen color is a byte, so every up-down receives a value
                // from 0 to 255.
                UpDownColorAlpha.Value = (double)dlg.Color.A;
                UpDownColorRed.Value = (double)dlg.Color.R;
                UpDownColorGreen.Value = (double)dlg.Color.G;
                UpDownColorBlue.Value = (double)dlg.Color.B;
                onAddSelfDefinedColor();
            }
        }

        /// <summary>
        /// The hint is shown only when the pipette is about to be switched on. Passing the current
        /// state to ShowPipette then toggles it.
        /// </summary>
        private void ButtonColorPipette_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bPipetteEnabled)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(
                    Application.Current.MainWindow,
                    "Bitte klicken Sie auf die Stelle, deren Farbe Sie übernehmen möchten.",
                    "Pipette",
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
            }
            ShowPipette(m_bPipetteEnabled);
        }

        /// <summary>
        /// Receives the current pipette state and turns it around. Turning it on sets the pick-up
        /// cursor and turns off hit testing on all page objects. Turning it off sets the arrow
        /// cursor and turns hit testing back on.
        /// </summary>
        private void ShowPipette(bool bValue)
        {
            m_bPipetteEnabled = !bValue;
            TextButtonPipette.Text = m_bPipetteEnabled ? "Pipette deaktivieren" : "Pipette aktivieren";

            if (m_bPipetteEnabled)
            {
                string strCursorPath = "Images/pickup.cur";
                // The cursor comes from a resource in the Designer assembly. If the resource is
                // not found, the canvas keeps its current cursor.
                var resourceInfo = Application.GetResourceStream(new Uri("/Designer;component/" + strCursorPath, UriKind.Relative));
                if (resourceInfo != null)
                {
                    CanvasPage.Cursor = new Cursor(resourceInfo.Stream);
                }
            }
            else
            {
                CanvasPage.Cursor = Cursors.Arrow;
            }

            // Passing the old state means hit testing is false while the pipette is on, so page
            // objects stop receiving the mouse and the canvas gets it instead.
            ChangeHitTestVisible(bValue);
        }

        /// <summary>
        /// Sets hit testing to the same value on every image, text, month thumbnail, stamp, clip
        /// art and rectangle control, and on both date controls.
        /// </summary>
        private void ChangeHitTestVisible(bool bValue)
        {
            foreach (object item in ArrayImages)
            {
                ((MyImageControl)item).IsHitTestVisible = bValue;
            }
            foreach (object item in ArrayTexts)
            {
                ((MyTextControl)item).IsHitTestVisible = bValue;
            }
            foreach (object item in ArrayMonthThumbs)
            {
                ((MyMonthThumbControl)item).IsHitTestVisible = bValue;
            }
            foreach (object item in ArrayStamps)
            {
                ((MyImageControl)item).IsHitTestVisible = bValue;
            }
            foreach (object item in ArrayClipArts)
            {
                ((MyClipArtControl)item).IsHitTestVisible = bValue;
            }
            foreach (object item in ArrayRectangles)
            {
                ((MyRectangleControl)item).IsHitTestVisible = bValue;
            }
            m_DateControl.IsHitTestVisible = bValue;
            m_DateControl02.IsHitTestVisible = bValue;
        }

        /// <summary>
        /// Hiding turns off all four guide and ruler elements at once. Showing restores each one
        /// only if its checkbox is checked, so the user's choice survives a batch run.
        /// </summary>
        private void MakeSmartGuidesVisible(bool bVisible)
        {
            if (!bVisible)
            {
                m_SmartGuideV.Visibility = Visibility.Collapsed;
                m_SmartGuideH.Visibility = Visibility.Collapsed;
                m_RulerH.Visibility = Visibility.Collapsed;
                m_RulerV.Visibility = Visibility.Collapsed;
                return;
            }

            m_SmartGuideV.Visibility = CheckSmartGuideV.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            m_SmartGuideH.Visibility = CheckSmartGuideH.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            m_RulerH.Visibility = CheckRulerH.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            m_RulerV.Visibility = CheckRulerV.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The center checkbox is shown and hidden together with its guide.
        /// </summary>
        private void CheckSmartGuideV_Click(object sender, RoutedEventArgs e)
        {
            m_SmartGuideV.Visibility = CheckSmartGuideV_center.Visibility =
                CheckSmartGuideV.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
        }

        private void CheckSmartGuideV_center_Click(object sender, RoutedEventArgs e)
        {
            if (CheckSmartGuideV_center.IsChecked.Value)
            {
                // The guide is centered on its own width. With a page 800 wide and a guide 2 wide,
                // Left becomes 399.
                Canvas.SetLeft(m_SmartGuideV, CanvasPage.Width / 2d - m_SmartGuideV.Width / 2d);
            }
            // A centered guide has no resize cursor. Otherwise it shows the horizontal resize
            // cursor.
            m_SmartGuideV.Cursor = CheckSmartGuideV_center.IsChecked.Value ? null : Cursors.SizeWE;
        }

        private void CheckSmartGuideH_Click(object sender, RoutedEventArgs e)
        {
            m_SmartGuideH.Visibility = CheckSmartGuideH_center.Visibility =
                CheckSmartGuideH.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
        }

        private void CheckSmartGuideH_center_Click(object sender, RoutedEventArgs e)
        {
            if (CheckSmartGuideH_center.IsChecked.Value)
            {
                // The horizontal guide is centered on the page height the same way, using its own
                // height.
                Canvas.SetTop(m_SmartGuideH, CanvasPage.Height / 2d - m_SmartGuideH.Height / 2d);
            }
            m_SmartGuideH.Cursor = CheckSmartGuideH_center.IsChecked.Value ? null : Cursors.SizeNS;
        }

        private void CheckRulerH_Click(object sender, RoutedEventArgs e)
        {
            m_RulerH.Visibility = CheckRulerH.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            if (CheckRulerH.IsChecked.Value)
            {
                // SetZoom is called only when the ruler is switched on, presumably so it matches
                // the current zoom. Hiding it needs no refresh.
                SetZoom();
            }
        }

        private void CheckRulerV_Click(object sender, RoutedEventArgs e)
        {
            m_RulerV.Visibility = CheckRulerV.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            if (CheckRulerV.IsChecked.Value)
            {
                SetZoom();
            }
        }

        /// <summary>
        /// Appends one line to the file named in TextLoggingLocation, but only while logging is
        /// checked. StreamWriter in append mode creates the file if it does not exist.
        /// </summary>
        private void AddLog(string strText)
        {
            if (CheckEnableLogging.IsChecked.Value)
            {
                string strLogFile = TextLoggingLocation.Text;
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(strText);
                using (StreamWriter sw = new StreamWriter(strLogFile, true))
                {
                    sw.Write(sb.ToString());
                }
            }
        }

        /// <summary>
        /// Builds a text with the order line, the version line, a separator and then the text of
        /// each TextBlock in PanelUploadInfo, one per line.
        /// </summary>
        private string GetLoggingText()
        {
            string strText = "";
            try
            {
                strText = "Auftrag " + m_strOrderID + "\r\n";
                strText = strText + m_strVersion + "\r\n";
                strText += "***\r\n";
                // Every child of the panel is cast to TextBlock. Any other child throws, a message
                // is shown, and the lines collected up to that point are returned.
                foreach (TextBlock tb in PanelUploadInfo.Children)
                {
                    strText = strText + tb.Text + "\r\n";
                }
            }
            catch (Exception ex)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(
                    Application.Current.MainWindow,
                    "Ausnahme in GetLoggingText:\n" + ex.Message);
            }
            return strText;
        }
    }
}
