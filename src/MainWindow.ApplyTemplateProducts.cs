/*
 * Builds a new project from a chosen template, with one method per product family plus
 * GetTemplates, which fills the template gallery. GetTemplates picks a folder from m_nProductType,
 * m_strPageRatio, m_nCardType and m_bIsBoxCalendar and rebuilds the gallery only when one of these
 * changed. Each _ApplyTemplate_ method takes the first selected preview in its gallery and builds
 * the template path from a folder prefix, the page ratio and the preview's file name. A .dwv
 * template goes through OpenTemplateFromZip and is then read from templates/temp; an .xml template
 * is read where it is. The settings and images are then copied into the m_strProjectName folder in
 * the user's isolated storage. The methods share m_nMonth, m_nYear, m_nProductType and
 * m_strSelectedTemplate, start m_TimerAfterXML once loading is done, and send any exception to
 * AddError under their own name.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO.Compression;
using Microsoft.Win32;
using System.Windows.Media.Animation;
using System.Net.Mail;
using System.IO.IsolatedStorage;
using System.ComponentModel;
using System.Windows.Threading;
using Renci.SshNet.Common;
using Renci.SshNet;
using System.Security.Cryptography.X509Certificates;
using WinSCP;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Applies the selected calendar template from ViewerTemplates, or from
        /// ViewerTemplates_BoxCalendar when m_bIsBoxCalendar is set. Month, year and school-holiday
        /// state are reset both before and after loading, because the loading calls run in between.
        /// If no preview is selected, only the shared tail from UpdateOrderSettings onward runs.
        /// </summary>
        private void _ApplyTemplate_Calendar()
        {
            try
            {
                // Cleared before anything is loaded, so the project counts as not loaded while the
                // template is applied.
                m_bProjectLoaded = false;

                ComboMonth.SelectedIndex = 0;
                // Selects the year item whose text equals m_nYearDefault; if no item matches,
                // ComboYear keeps its current selection.
                foreach (ComboBoxItem item in ComboYear.Items)
                {
                    if (item.Content.ToString().Equals(m_nYearDefault.ToString()))
                    {
                        ComboYear.SelectedItem = item;
                        break;
                    }
                }

                m_nMonth = 1;
                m_nYear = m_nYearDefault;
                // This reads the product type as it stands before the loop below reassigns it from
                // ComboProductType.
                if (m_nProductType == 1)
                    m_nYear = 2014;

                m_DateControl.m_bSchoolHolidays = false;
                CheckSchoolHolidays.IsChecked = false;

                if (!m_bIsBoxCalendar)
                {
                    // Only the first selected preview is applied, because each pass that gets past
                    // the check ends with break.
                    foreach (MyPreviewImage preview in ViewerTemplates.Children)
                    {
                        if (!preview.m_bIsSelected)
                            continue;

                        TabEditor.IsEnabled = TabOrder.IsEnabled = TabTools.IsEnabled = true;
                        TabEditor.IsSelected = true;

                        // Every image control gets the current canvas width before any settings
                        // are loaded into it.
                        foreach (MyImageControl image in ArrayImages)
                            image.m_dCanvasPageWidth = CanvasPage.Width;

                        // From here on the product type is the combo's index; type 2 skips
                        // AddMonthItems.
                        m_nProductType = Convert.ToByte(ComboProductType.SelectedIndex);
                        if (m_nProductType != 2)
                            AddMonthItems();

                        // Example: with m_strPageRatio "4_3" and file "t.dwv", the path is
                        // "templates/4_3\t.dwv"; product type 4 gives "templates/week_4_3\t.dwv".
                        string strFolder = "templates/" + m_strPageRatio;
                        if (m_nProductType == 4)
                            strFolder = "templates/week_" + m_strPageRatio;
                        m_strSelectedTemplate = strFolder + "\\" + preview.m_strTemplateFile;

                        string strTempFolder = "templates/temp";
                        FileInfo fiTemplate = new FileInfo(m_strSelectedTemplate);
                        // string.Equals is case-sensitive, so an extension such as ".DWV" matches
                        // neither branch and nothing is loaded from the template.
                        if (fiTemplate.Extension.Equals(".dwv"))
                        {
                            // The calls that follow read templates/temp/CalendarSettings.xml, so
                            // OpenTemplateFromZip must run first; GetLastOpenedPage reads that
                            // file before the settings are applied.
                            OpenTemplateFromZip(m_strSelectedTemplate);
                            GetLastOpenedPage(strTempFolder + "/CalendarSettings.xml");
                            GetSettingsFromXML(strTempFolder + "/CalendarSettings.xml", true, false, false);
                        }
                        else if (fiTemplate.Extension.Equals(".xml"))
                        {
                            // An .xml template is read directly, and each visible image control
                            // then falls back to its default source.
                            GetSettingsFromXML(m_strSelectedTemplate, true, false, false);
                            foreach (MyImageControl image in ArrayImages)
                            {
                                if (image.Visibility == Visibility.Visible)
                                    image.SetSourceDefault();
                            }
                        }

                        // m_nMonth is 1 either way, but the month combo shows index 0 for product
                        // type 2 and index 1 for every other type.
                        m_nMonth = 1;
                        if (m_nProductType == 2)
                            ComboMonth.SelectedIndex = 0;
                        else
                            ComboMonth.SelectedIndex = 1;

                        m_nYear = m_nYearDefault;
                        if (m_nProductType == 1)
                            m_nYear = 2014;

                        foreach (ComboBoxItem item in ComboYear.Items)
                        {
                            if (item.Content.ToString().Equals(m_nYear.ToString()))
                            {
                                ComboYear.SelectedItem = item;
                                break;
                            }
                        }

                        m_DateControl.m_bSchoolHolidays = false;
                        CheckSchoolHolidays.IsChecked = false;
                        // MonthChanged runs only after the month, the year combo and the holiday
                        // flag are all set, so it sees the final page selection.
                        MonthChanged();

                        // Template images are copied into the project and renamed to the current
                        // page. IsolatedStorageFile.CopyFile without the overwrite flag throws
                        // when the target exists, so an existing target is deleted first.
                        if (fiTemplate.Extension.Equals(".dwv"))
                        {
                            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                string strTempImages = strTempFolder + "/images";
                                if (isoStore.DirectoryExists(strTempImages))
                                {
                                    foreach (string strFile in isoStore.GetFileNames(strTempImages + "\\image_*.png"))
                                    {
                                        FileInfo fiImage = new FileInfo(strFile);
                                        string strImageDir = m_strProjectName + "/images";
                                        if (!isoStore.DirectoryExists(strImageDir))
                                            isoStore.CreateDirectory(strImageDir);

                                        // Example: "image_2015_3_7.png" loses its extension and
                                        // splits on '_' into image, 2015, 3 and 7, so the index is
                                        // "7". With m_nYear 2016 and m_nMonth 1 the target is
                                        // "<project>/images/image_2016_1_7.png". A name with fewer
                                        // than four fields throws, which ends the whole apply in
                                        // the catch.
                                        string strIndex = fiImage.Name.Substring(0, fiImage.Name.Length - fiImage.Extension.Length).Split('_')[3];
                                        string strTarget = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + strIndex + ".png";
                                        if (isoStore.FileExists(strTarget))
                                            isoStore.DeleteFile(strTarget);
                                        isoStore.CopyFile(strTempImages + "/" + fiImage.Name, strTarget);
                                    }
                                }
                            }
                        }

                        // Tries years 2014 through 2099 and stops at the first one where
                        // IsPageInTemplate accepts month index 0 in the temp settings file.
                        if (m_nProductType == 0 || m_nProductType == 1 || m_nProductType == 3 || m_nProductType == 4)
                        {
                            for (int nYear = 2014; nYear < 2100; nYear++)
                            {
                                if (IsPageInTemplate(nYear, 0, strTempFolder + "/CalendarSettings.xml"))
                                {
                                    // The current page is saved before m_nMonth and m_nYear are
                                    // switched to month 0 of the found year and that page's
                                    // settings are read. Afterwards the year goes back to the
                                    // default (2014 for type 1), so MonthChanged runs on the
                                    // restored year with month 0.
                                    SaveSettings2XML(m_strProjectName, false);
                                    ComboMonth.SelectedIndex = 0;
                                    m_nMonth = 0;
                                    m_nYear = nYear;
                                    GetSettingsFromXML(strTempFolder + "/CalendarSettings.xml", true, false, false);
                                    m_nYear = m_nYearDefault;
                                    if (m_nProductType == 1)
                                        m_nYear = 2014;
                                    MonthChanged();
                                    break;
                                }
                            }
                        }

                        // This is the only caller in this file that passes false to
                        // LoadImageFromTemp; the other product paths pass true.
                        LoadImageFromTemp(false);
                        break;
                    }
                }
                else
                {
                    foreach (MyPreviewImage preview in ViewerTemplates_BoxCalendar.Children)
                    {
                        if (!preview.m_bIsSelected)
                            continue;

                        TabEditor.IsEnabled = TabOrder.IsEnabled = TabTools.IsEnabled = true;
                        TabEditor.IsSelected = true;

                        foreach (MyImageControl image in ArrayImages)
                            image.m_dCanvasPageWidth = CanvasPage.Width;

                        // Box templates always use product type 0, whatever ComboProductType
                        // shows.
                        m_nProductType = 0;

                        // Box templates come from "templates/box_" plus the page ratio, for
                        // example "templates/box_4_3\t.dwv".
                        string strFolder = "templates/box_" + m_strPageRatio;
                        m_strSelectedTemplate = strFolder + "\\" + preview.m_strTemplateFile;

                        string strTempFolder = "templates/temp";
                        FileInfo fiTemplate = new FileInfo(m_strSelectedTemplate);
                        if (fiTemplate.Extension.Equals(".dwv"))
                        {
                            // The month and year held before loading are kept here and written
                            // back after loading, which replaces whatever the loading calls leave
                            // in these fields.
                            int nMonth = m_nMonth;
                            int nYear = m_nYear;

                            OpenTemplateFromZip(m_strSelectedTemplate);
                            GetLastOpenedPage(strTempFolder + "/CalendarSettings.xml");
                            GetSettingsFromXML(strTempFolder + "/CalendarSettings.xml", true, false, false);
                            LoadImageFromTemp(true);

                            // m_nMonth and the combo index are both set to the saved month, and
                            // only when the combo has items, which avoids an out-of-range index on
                            // an empty combo.
                            if (ComboMonth.Items.Count > 0)
                                ComboMonth.SelectedIndex = m_nMonth = nMonth;

                            m_nYear = nYear;
                            foreach (ComboBoxItem item in ComboYear.Items)
                            {
                                if (item.Content.ToString().Equals(m_nYear.ToString()))
                                {
                                    ComboYear.SelectedItem = item;
                                    break;
                                }
                            }
                        }
                        else if (fiTemplate.Extension.Equals(".xml"))
                        {
                            // Unlike the other .xml branches, this call passes true as its second
                            // flag.
                            GetSettingsFromXML(m_strSelectedTemplate, true, true, false);
                            foreach (MyImageControl image in ArrayImages)
                            {
                                if (image.Visibility == Visibility.Visible)
                                    image.SetSourceDefault();
                            }
                        }

                        // Whichever branch ran, the page ends at month 0 of the default year
                        // before MonthChanged; this also replaces the values just restored in the
                        // .dwv branch.
                        m_nMonth = 0;
                        m_nYear = m_nYearDefault;
                        MonthChanged();
                        break;
                    }
                }

                // Shared tail: order settings, the layout-template option and the cursor are
                // updated, and m_TimerAfterXML is started only after all template data has been
                // read.
                UpdateOrderSettings();
                NewPageCalendar_LayoutTemplate.IsChecked = true;
                this.Cursor = null;
                m_TimerAfterXML.Start();

                InfoOpenedProject.Text = m_strProjectName;
                Title = m_strProgramTitle + " [" + m_strProjectName + "]";

                // Reflections are redrawn only for visible image and text controls, after their
                // content has been loaded.
                foreach (MyImageControl image in ArrayImages)
                {
                    if (image.Visibility == Visibility.Visible)
                        image.DrawReflection();
                }
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text.Visibility == Visibility.Visible)
                        text.DrawReflection();
                }
            }
            catch (Exception ex)
            {
                // Any exception skips the remaining steps, including the timer start and the title
                // update, and is passed to AddError with the method name.
                AddError("_ApplyTemplate_Calendar", ex.Message);
            }
        }

        /// <summary>
        /// Applies the selected countdown template from ViewerTemplatesCountdownCalendar. The page
        /// is month 0 of the year before m_nYearDefault, and the product type is forced to 20 after
        /// loading.
        /// </summary>
        private void _ApplyTemplate_CountdownCalendar()
        {
            try
            {
                ComboDay.SelectedIndex = 0;
                // The day and month combos start at index 0 and 12, and the year combo selects
                // m_nYearCountdown. This differs from m_nYear, which is set just below.
                ComboMonth.SelectedIndex = 12;
                foreach (ComboBoxItem item in ComboYear.Items)
                {
                    if (item.Content.ToString().Equals(m_nYearCountdown.ToString()))
                    {
                        ComboYear.SelectedItem = item;
                        break;
                    }
                }

                m_nMonth = 0;
                // Example: with m_nYearDefault 2016 the page year is 2015 and the month index is
                // 0.
                m_nYear = m_nYearDefault - 1;

                foreach (MyPreviewImage preview in ViewerTemplatesCountdownCalendar.Children)
                {
                    if (!preview.m_bIsSelected)
                        continue;

                    TabEditor.IsEnabled = TabOrder.IsEnabled = TabTools.IsEnabled = true;
                    TabEditor.IsSelected = true;

                    foreach (MyImageControl image in ArrayImages)
                        image.m_dCanvasPageWidth = CanvasPage.Width;

                    // Countdown templates are read from "templates/countdown_" plus the page
                    // ratio.
                    string strFolder = "templates/countdown_" + m_strPageRatio;
                    m_strSelectedTemplate = strFolder + "\\" + preview.m_strTemplateFile;

                    string strTempFolder = "templates/temp";
                    FileInfo fiTemplate = new FileInfo(m_strSelectedTemplate);
                    if (fiTemplate.Extension.Equals(".dwv"))
                    {
                        // As in the calendar path, the temp settings file is read only after
                        // OpenTemplateFromZip has run.
                        OpenTemplateFromZip(m_strSelectedTemplate);
                        GetLastOpenedPage(strTempFolder + "/CalendarSettings.xml");
                        GetSettingsFromXML(strTempFolder + "/CalendarSettings.xml", true, false, false);
                        LoadImageFromTemp(true);
                    }
                    else if (fiTemplate.Extension.Equals(".xml"))
                    {
                        GetSettingsFromXML(m_strSelectedTemplate, true, false, false);
                        foreach (MyImageControl image in ArrayImages)
                        {
                            if (image.Visibility == Visibility.Visible)
                                image.SetSourceDefault();
                        }
                    }

                    // Month, year and product type are set after loading, so these values hold
                    // whatever the loading calls left in the fields.
                    m_nMonth = 0;
                    m_nYear = m_nYearDefault - 1;
                    m_nProductType = 20;
                    // The controls are refreshed from the loaded settings before MonthChanged runs
                    // on the forced page.
                    UpdateControlsAfterXML();
                    MonthChanged();

                    if (fiTemplate.Extension.Equals(".dwv"))
                    {
                        using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string strTempImages = strTempFolder + "/images";
                            if (isoStore.DirectoryExists(strTempImages))
                            {
                                foreach (string strFile in isoStore.GetFileNames(strTempImages + "\\image_*.png"))
                                {
                                    FileInfo fiImage = new FileInfo(strFile);
                                    string strImageDir = m_strProjectName + "/images";
                                    if (!isoStore.DirectoryExists(strImageDir))
                                        isoStore.CreateDirectory(strImageDir);

                                    string strIndex = fiImage.Name.Substring(0, fiImage.Name.Length - fiImage.Extension.Length).Split('_')[3];
                                    // Example: with m_nYearDefault 2016, "image_2015_3_7.png" is
                                    // copied to "<project>/images/image_2015_0_7.png", which
                                    // matches the page set above.
                                    string strTarget = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + strIndex + ".png";
                                    if (isoStore.FileExists(strTarget))
                                        isoStore.DeleteFile(strTarget);
                                    isoStore.CopyFile(strTempImages + "/" + fiImage.Name, strTarget);
                                }
                            }
                        }
                    }
                    break;
                }

                // Runs even when no preview was selected, so prices, binding and the title are
                // updated in every case.
                UpdatePriceOverview();
                DrawBinding();
                NewPageCalendar_LayoutTemplate.IsChecked = true;
                // Unlike _ApplyTemplate_Calendar, this leaves the wait cursor set when the method
                // returns.
                this.Cursor = Cursors.Wait;
                m_TimerAfterXML.Start();

                InfoOpenedProject.Text = m_strProjectName;
                Title = m_strProgramTitle + " [" + m_strProjectName + "]";
            }
            catch (Exception ex)
            {
                AddError("_ApplyTemplate_CountdownCalendar", ex.Message);
            }
        }

        /// <summary>
        /// Applies the selected template from ViewerTemplatesCollage as product type 10, taken from
        /// "templates/card_" plus the page ratio. The template settings are written into the
        /// project folder as CalendarSettings.xml for both template formats.
        /// </summary>
        private void _ApplyTemplate_Collage()
        {
            try
            {
                m_nProductType = 10;

                foreach (MyPreviewImage preview in ViewerTemplatesCollage.Children)
                {
                    if (!preview.m_bIsSelected)
                        continue;

                    TabEditor.IsEnabled = TabOrder.IsEnabled = TabTools.IsEnabled = true;
                    TabEditor.IsSelected = true;

                    foreach (MyImageControl image in ArrayImages)
                        image.m_dCanvasPageWidth = CanvasPage.Width;

                    string strFolder = "templates/card_" + m_strPageRatio;
                    m_strSelectedTemplate = strFolder + "\\" + preview.m_strTemplateFile;

                    string strTempFolder = "templates/temp";
                    FileInfo fiTemplate = new FileInfo(m_strSelectedTemplate);
                    if (fiTemplate.Extension.Equals(".dwv"))
                    {
                        OpenTemplateFromZip(m_strSelectedTemplate);
                        // This path calls no GetLastOpenedPage; it reads the temp settings right
                        // after OpenTemplateFromZip and then loads the images.
                        GetSettingsFromXML(strTempFolder + "/CalendarSettings.xml", true, false, false);
                        LoadImageFromTemp(true);
                    }
                    else if (fiTemplate.Extension.Equals(".xml"))
                    {
                        GetSettingsFromXML(m_strSelectedTemplate, true, false, false);
                        foreach (MyImageControl image in ArrayImages)
                        {
                            if (image.Visibility == Visibility.Visible)
                                image.SetSourceDefault();
                        }

                        // The .xml template is copied into the project folder, overwriting any
                        // existing CalendarSettings.xml. The project folder is created first,
                        // because CopyFile does not create missing directories.
                        string strSettingsFile = m_strProjectName + "/CalendarSettings.xml";
                        using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            if (!isoStore.DirectoryExists(m_strProjectName))
                                isoStore.CreateDirectory(m_strProjectName);
                            isoStore.CopyFile(m_strSelectedTemplate, strSettingsFile, true);
                        }
                    }

                    if (fiTemplate.Extension.Equals(".dwv"))
                    {
                        using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string strSettingsFile = m_strProjectName + "/CalendarSettings.xml";
                            if (!isoStore.DirectoryExists(m_strProjectName))
                                isoStore.CreateDirectory(m_strProjectName);
                            // For .dwv the project settings come from the temp copy, again with
                            // overwrite enabled.
                            isoStore.CopyFile(strTempFolder + "/CalendarSettings.xml", strSettingsFile, true);

                            string strTempImages = strTempFolder + "/images";
                            if (isoStore.DirectoryExists(strTempImages))
                            {
                                foreach (string strFile in isoStore.GetFileNames(strTempImages + "\\image_*.png"))
                                {
                                    FileInfo fiImage = new FileInfo(strFile);
                                    string strImageDir = m_strProjectName + "/images";
                                    if (!isoStore.DirectoryExists(strImageDir))
                                        isoStore.CreateDirectory(strImageDir);

                                    string strIndex = fiImage.Name.Substring(0, fiImage.Name.Length - fiImage.Extension.Length).Split('_')[3];
                                    // This uses m_nYear and m_nMonth as they were before the call,
                                    // because this method does not set them before the copy. The
                                    // year is set to 2016 only at the end.
                                    string strTarget = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + strIndex + ".png";
                                    if (isoStore.FileExists(strTarget))
                                        isoStore.DeleteFile(strTarget);
                                    isoStore.CopyFile(strTempImages + "/" + fiImage.Name, strTarget);
                                }
                            }
                        }
                    }

                    // Controls are refreshed from the loaded settings only when a selected preview
                    // was processed.
                    UpdateControlsAfterXML();
                    break;
                }

                UpdatePriceOverview();
                this.Cursor = Cursors.Wait;
                m_TimerAfterXML.Start();

                InfoOpenedProject.Text = m_strProjectName;
                Title = m_strProgramTitle + " [" + m_strProjectName + "]";
                // Set after the timer has started and after the images are named, so it affects
                // only later steps.
                m_nYear = 2016;
            }
            catch (Exception ex)
            {
                AddError("_ApplyTemplate_Collage", ex.Message);
            }
        }

        /// <summary>
        /// Applies the selected template from ViewerTemplatesGreetingCard as product type 12 on
        /// month 1 of 2014. The template folder depends on the selected theme and on m_nCardType.
        /// </summary>
        private void _ApplyTemplate_GreetingCard()
        {
            try
            {
                m_nProductType = 12;
                m_nMonth = 1;
                m_nYear = 2014;

                foreach (MyPreviewImage preview in ViewerTemplatesGreetingCard.Children)
                {
                    if (!preview.m_bIsSelected)
                        continue;

                    TabEditor.IsEnabled = TabOrder.IsEnabled = TabTools.IsEnabled = true;
                    TabEditor.IsSelected = true;

                    foreach (MyImageControl image in ArrayImages)
                        image.m_dCanvasPageWidth = CanvasPage.Width;

                    // If no theme item is selected, the cast yields null and reading Content
                    // throws, which ends in the catch.
                    string strThema = (ComboProductThemaGreetingCard.SelectedItem as ComboBoxItem).Content.ToString();
                    string strFolder = "";
                    // Card types 0 and 2 read from "templates/gruss/<theme>/<ratio>", and types 1
                    // and 3 from "templates/gruss/gruss_klapp/<theme>/<ratio>". Any other value
                    // leaves the folder empty, and the path becomes "\" plus the file name.
                    if (m_nCardType == 0 || m_nCardType == 2)
                        strFolder = "templates/gruss/" + strThema + "/" + m_strPageRatio;
                    else if (m_nCardType == 1 || m_nCardType == 3)
                        strFolder = "templates/gruss/gruss_klapp/" + strThema + "/" + m_strPageRatio;
                    m_strSelectedTemplate = strFolder + "\\" + preview.m_strTemplateFile;

                    string strTempFolder = "templates/temp";
                    FileInfo fiTemplate = new FileInfo(m_strSelectedTemplate);
                    if (fiTemplate.Extension.Equals(".dwv"))
                    {
                        OpenTemplateFromZip(m_strSelectedTemplate);
                        GetSettingsFromXML(strTempFolder + "/CalendarSettings.xml", true, false, false);
                        LoadImageFromTemp(true);
                    }
                    else if (fiTemplate.Extension.Equals(".xml"))
                    {
                        GetSettingsFromXML(m_strSelectedTemplate, true, false, false);
                        foreach (MyImageControl image in ArrayImages)
                        {
                            if (image.Visibility == Visibility.Visible)
                                image.SetSourceDefault();
                        }

                        string strSettingsFile = m_strProjectName + "/CalendarSettings.xml";
                        using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            if (!isoStore.DirectoryExists(m_strProjectName))
                                isoStore.CreateDirectory(m_strProjectName);
                            // As with collages, the .xml template becomes the project's
                            // CalendarSettings.xml, overwriting any earlier copy.
                            isoStore.CopyFile(m_strSelectedTemplate, strSettingsFile, true);
                        }
                    }

                    if (fiTemplate.Extension.Equals(".dwv"))
                    {
                        using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string strSettingsFile = m_strProjectName + "/CalendarSettings.xml";
                            if (!isoStore.DirectoryExists(m_strProjectName))
                                isoStore.CreateDirectory(m_strProjectName);
                            isoStore.CopyFile(strTempFolder + "/CalendarSettings.xml", strSettingsFile, true);

                            string strTempImages = strTempFolder + "/images";
                            if (isoStore.DirectoryExists(strTempImages))
                            {
                                // For product type 12 the images keep their file names, so
                                // "image_2015_3_7.png" is copied as is. Any other type renames
                                // them to the current year and month, as the calendar path does.
                                if (m_nProductType == 12)
                                {
                                    foreach (string strFile in isoStore.GetFileNames(strTempImages + "\\image_*.png"))
                                    {
                                        string strName = new FileInfo(strFile).Name;
                                        string strImageDir = m_strProjectName + "/images";
                                        if (!isoStore.DirectoryExists(strImageDir))
                                            isoStore.CreateDirectory(strImageDir);

                                        string strTarget = m_strProjectName + "/images/" + strName;
                                        if (isoStore.FileExists(strTarget))
                                            isoStore.DeleteFile(strTarget);
                                        isoStore.CopyFile(strTempImages + "/" + strName, strTarget);
                                    }
                                }
                                else
                                {
                                    foreach (string strFile in isoStore.GetFileNames(strTempImages + "\\image_*.png"))
                                    {
                                        FileInfo fiImage = new FileInfo(strFile);
                                        string strImageDir = m_strProjectName + "/images";
                                        if (!isoStore.DirectoryExists(strImageDir))
                                            isoStore.CreateDirectory(strImageDir);

                                        // The index is the fourth underscore-separated field of
                                        // the name without its extension, as in the calendar path.
                                        string strIndex = fiImage.Name.Substring(0, fiImage.Name.Length - fiImage.Extension.Length).Split('_')[3];
                                        string strTarget = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + strIndex + ".png";
                                        if (isoStore.FileExists(strTarget))
                                            isoStore.DeleteFile(strTarget);
                                        isoStore.CopyFile(strTempImages + "/" + fiImage.Name, strTarget);
                                    }
                                }
                            }
                        }
                    }
                    break;
                }

                UpdatePriceOverview();
                this.Cursor = Cursors.Wait;
                m_TimerAfterXML.Start();

                InfoOpenedProject.Text = m_strProjectName;
                Title = m_strProgramTitle + " [" + m_strProjectName + "]";

                // The settings are loaded after the timer starts and the title is set. m_nCardType
                // is then re-read from the style combo, and the controls are refreshed last.
                LoadSettings(true, false, true);
                m_nCardType = Convert.ToByte(ComboProductGreetingCard_Style.SelectedIndex);
                UpdateControlsAfterXML();
            }
            catch (Exception ex)
            {
                AddError("_ApplyTemplate_GreetingCard", ex.Message);
            }
        }

        /// <summary>
        /// Applies a fixed PVC template chosen by radio button. Its XML is copied into the project
        /// folder as CalendarSettings.xml, and the settings are loaded from there.
        /// </summary>
        private void _ApplyTemplate_PVCCard()
        {
            try
            {
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // If neither radio button is checked, m_strSelectedTemplate keeps its previous
                    // value and that path is copied.
                    if (RadioPVCTemplate_Calendar.IsChecked.Value)
                        m_strSelectedTemplate = "pvc/01_classic.xml";
                    else if (RadioPVCTemplate_IDCard.IsChecked.Value)
                        m_strSelectedTemplate = "pvc/02_IDCard.xml";

                    // Example: with the first radio button checked, the source is
                    // "templates/pvc/01_classic.xml" and the target is
                    // "<project>/CalendarSettings.xml".
                    string strSource = "templates/" + m_strSelectedTemplate;
                    string strSettingsFile = m_strProjectName + "/CalendarSettings.xml";
                    if (!isoStore.DirectoryExists(m_strProjectName))
                        isoStore.CreateDirectory(m_strProjectName);
                    // The copy overwrites any existing project settings, so the PVC template
                    // always replaces the last settings file.
                    isoStore.CopyFile(strSource, strSettingsFile, true);
                }

                UpdatePriceOverview();
                this.Cursor = Cursors.Wait;
                m_TimerAfterXML.Start();

                InfoOpenedProject.Text = m_strProjectName;
                Title = m_strProgramTitle + " [" + m_strProjectName + "]";

                // Month and year are set before LoadSettings, so that call sees month 1 of 2014.
                m_nMonth = 1;
                m_nYear = 2014;
                LoadSettings(false, true, true);

                // After loading, every month thumb is moved to m_nYearDefault and its dates are
                // rebuilt from its own month.
                foreach (MyMonthThumbControl thumb in ArrayMonthThumbs)
                {
                    thumb.m_nYear = m_nYearDefault;
                    thumb.SetDates(thumb.m_nYear, thumb.m_nMonth);
                }
            }
            catch (Exception ex)
            {
                AddError("_ApplyTemplate_PVCCard", ex.Message);
            }
        }

        /// <summary>
        /// Shows the template tab for the current product and rebuilds the template gallery only
        /// when needed. The product, ratio, card and box values are stored afterwards, so the next
        /// call compares against them.
        /// </summary>
        private void GetTemplates()
        {
            try
            {
                m_bProjectLoaded = false;
                // The wait cursor and a hidden tab control cover the rebuild; both are restored at
                // the end only if no exception occurs.
                this.Cursor = Cursors.Wait;
                DoEvents(true);
                MainTabControl.Opacity = 0;

                // Product type 11 gets a background with corner radius 60; every other type gets
                // square corners.
                int nRadius = m_nProductType == 11 ? 60 : 0;
                m_RectangleBG.RadiusX = m_RectangleBG.RadiusY = nRadius;

                // The gallery is rebuilt when product type, page ratio, card type or box flag
                // changed since the last call. Type 12 always rebuilds, because its theme combo is
                // not among the tracked values.
                if (m_nProductType_Old != m_nProductType || !m_strPageRatio_Old.Equals(m_strPageRatio) || m_nCardType_Old != m_nCardType || m_bIsBoxCalendar_Old != m_bIsBoxCalendar || m_nProductType == 12)
                {
                    // Only the gallery for the current product is cleared. Types below 10 use the
                    // calendar or box gallery, depending on m_bIsBoxCalendar.
                    if (m_nProductType < 10)
                    {
                        if (!m_bIsBoxCalendar)
                            ViewerTemplates.Children.Clear();
                        else
                            ViewerTemplates_BoxCalendar.Children.Clear();
                    }
                    else if (m_nProductType == 10)
                        ViewerTemplatesCollage.Children.Clear();
                    else if (m_nProductType == 12)
                        ViewerTemplatesGreetingCard.Children.Clear();
                    else if (m_nProductType == 20)
                        ViewerTemplatesCountdownCalendar.Children.Clear();

                    TabEditor.IsEnabled = true;
                    TabEditor.IsSelected = true;
                    DeactivateAllObjects();
                    UpdateActivation(true);

                    // Type 4 is tested first because it is also below 10; without this order it
                    // would get the plain calendar folder. The folder prefixes match those the
                    // _ApplyTemplate_ methods use to build the template path.
                    if (m_nProductType == 4)
                    {
                        m_strTemplateFolder = "templates/week_" + m_strPageRatio;
                    }
                    else if (m_nProductType < 10)
                    {
                        if (!m_bIsBoxCalendar)
                            m_strTemplateFolder = "templates/" + m_strPageRatio;
                        else
                            m_strTemplateFolder = "templates/box_" + m_strPageRatio;
                    }
                    else if (m_nProductType == 20)
                    {
                        m_strTemplateFolder = "templates/countdown_" + m_strPageRatio;
                    }
                    else if (m_nProductType == 10)
                    {
                        m_strTemplateFolder = "templates/card_" + m_strPageRatio;
                    }
                    else if (m_nProductType == 12)
                    {
                        // The theme and card type choose the folder in the same way as
                        // _ApplyTemplate_GreetingCard, so the gallery and the applied template
                        // point to the same place.
                        string strThema = (ComboProductThemaGreetingCard.SelectedItem as ComboBoxItem).Content.ToString();
                        if (m_nCardType == 0 || m_nCardType == 2)
                            m_strTemplateFolder = "templates/gruss/" + strThema + "/" + m_strPageRatio;
                        else if (m_nCardType == 1 || m_nCardType == 3)
                            m_strTemplateFolder = "templates/gruss/gruss_klapp/" + strThema + "/" + m_strPageRatio;
                    }

                    // InfoPanel02 is stretched to the dock panel's height and shown only while
                    // GetTemplatesFromIS reads the folder.
                    InfoPanel02.Visibility = Visibility.Visible;
                    InfoPanel02.Height = MainDockPanel.ActualHeight;
                    GetTemplatesFromIS(m_strTemplateFolder);
                    InfoPanel02.Visibility = Visibility.Collapsed;
                }

                TabTemplates.IsEnabled = true;
                TabTemplates.IsSelected = true;

                // These values are recorded whether or not the gallery was rebuilt, so an
                // unchanged selection skips the rebuild next time.
                m_strPageRatio_Old = m_strPageRatio;
                m_nProductType_Old = m_nProductType;
                m_nCardType_Old = m_nCardType;
                m_bIsBoxCalendar_Old = m_bIsBoxCalendar;

                m_bProjectLoaded = false;
                this.Cursor = null;
                MainTabControl.Opacity = 1;
            }
            catch (Exception ex)
            {
                AddError("GetTemplates", ex.Message);
            }
        }
    }
}
