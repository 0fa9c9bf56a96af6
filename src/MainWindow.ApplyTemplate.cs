/*
 * Applies a chosen template to the current project for each product kind, and fills the template
 * gallery. Each _ApplyTemplate_ method finds the selected MyPreviewImage in its viewer and builds
 * the template path from a product folder plus m_strPageRatio. A .dwv template is opened with
 * OpenTemplateFromZip and read from templates/temp/CalendarSettings.xml, while an .xml template is
 * read directly and visible images are reset to their defaults. Images found under
 * templates/temp/images are copied in isolated storage into the folder named by m_strProjectName,
 * mostly renamed by m_nYear and m_nMonth. The methods share window fields such as m_nProductType,
 * m_nMonth, m_nYear and m_strSelectedTemplate, and each finishes by starting m_TimerAfterXML and
 * setting the window title. GetTemplates picks the folder that GetTemplatesFromIS lists, and every
 * method reports any exception to AddError.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using System.IO.IsolatedStorage;

using System.Drawing.Printing;

using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Drawing;
using PdfSharp.Drawing.BarCodes;

using WinSCP;
using System.Windows.Input;
using Microsoft.Win32;
using Ical.Net;
using Ical.Net.DataTypes;
using Ical.Net.CalendarComponents;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region template applyment

        /// <summary>
        /// Applies the selected template for the calendar products. It uses ViewerTemplates, or
        /// ViewerTemplates_BoxCalendar when m_bIsBoxCalendar is set. Only the first selected
        /// preview is used, because the loop breaks after handling it. When nothing is selected,
        /// only the shared steps after the branch run, such as the order update, the timer start
        /// and the title.
        /// </summary>
        private void _ApplyTemplate_Calendar()
        {
            // Any exception skips the remaining steps and is reported to AddError with the method
            // name. The window can then be left half updated, for example with the tabs enabled
            // but m_TimerAfterXML not started.
            try
            {
            m_bProjectLoaded = false;

            // setting first month
            ComboMonth.SelectedIndex = 0;

            // setting year
            foreach (ComboBoxItem _CBI_Year in ComboYear.Items)
            {
                // Years are matched by their text: when m_nYearDefault is 2025, the item whose
                // content reads "2025" is selected. If no item matches, the combo keeps its
                // previous selection.
                if (_CBI_Year.Content.ToString().Equals(m_nYearDefault.ToString()) == true)
                {
                    ComboYear.SelectedItem = _CBI_Year;
                    break;
                }
            }

            m_nMonth = 1;
            
            m_nYear = m_nYearDefault;
            // At this point m_nProductType still holds the value it had when the method was
            // entered. Type 1 takes the fixed year 2014 instead of the default year.
            if (m_nProductType.Equals(1))
            {
                m_nYear = 2014;
            }

            // The date control flag and the checkbox are both cleared so that they agree.
            m_DateControl.m_bSchoolHolidays = false;
            CheckSchoolHolidays.IsChecked = false;

            // treating files and settings according to users choice
            if (m_bIsBoxCalendar == false)
            {
                // Each child is cast to MyPreviewImage. A child of any other type throws
                // InvalidCastException, which ends in the catch below.
                foreach (MyPreviewImage _MPI in ViewerTemplates.Children)
                {
                    if (_MPI.m_bIsSelected == true)
                    {
                        // The chained assignment enables all three tabs, then the editor tab is
                        // brought to the front.
                        TabEditor.IsEnabled = TabOrder.IsEnabled = TabTools.IsEnabled = true;
                        TabEditor.IsSelected = true;

                        // Each image control receives the current canvas width before any template
                        // settings are loaded into it.
                        foreach (MyImageControl _MyImg in ArrayImages)
                        {
                            _MyImg.m_dCanvasPageWidth = CanvasPage.Width;
                        }

                        // The product type is taken from the combo's index. With no selection the
                        // index is -1, and Convert.ToByte(-1) throws OverflowException, which is
                        // caught below.
                        m_nProductType = Convert.ToByte(ComboProductType.SelectedIndex);

                        // Month items are added for every type except 2.
                        if (m_nProductType.Equals(2) == false)
                        {
                            AddMonthItems();
                        }

                        // For example, a ratio "a4" and a file "t1.dwv" give templates/a4\t1.dwv.
                        // For type 4 the same values give templates/week_a4\t1.dwv.
                        string strTemplateFolder = "templates/" + m_strPageRatio;
                        if (m_nProductType.Equals(4) == true)
                        {
                            strTemplateFolder = "templates/week_" + m_strPageRatio;
                        }
                        m_strSelectedTemplate = strTemplateFolder + "\\" + _MPI.m_strTemplateFile;
                        
                        // After OpenTemplateFromZip runs, the settings file and the images are
                        // read from this fixed folder.
                        string strFolder = "templates/temp";
                        
                        // FileInfo is used here only to get the extension of the path. The
                        // comparison is ordinal and case-sensitive, so ".DWV" or ".XML" takes
                        // neither branch.
                        var _FileInfo = new FileInfo(m_strSelectedTemplate);
                        if (_FileInfo.Extension.Equals(".dwv") == true)
                        {
                            OpenTemplateFromZip(m_strSelectedTemplate);

                            // GetLastOpenedPage reads the same unpacked settings file before
                            // GetSettingsFromXML loads it.
                            GetLastOpenedPage(strFolder + "/CalendarSettings.xml");

                            GetSettingsFromXML(strFolder + "/CalendarSettings.xml", true, false, false);
                        }
                        else if (_FileInfo.Extension.Equals(".xml") == true)
                        {   
                            // No image files are copied in this branch. Instead, every visible
                            // image control is reset to its default source.
                            GetSettingsFromXML(m_strSelectedTemplate, true, false, false);

                            foreach (MyImageControl _MyImageCtrl in ArrayImages)
                            {
                                if (_MyImageCtrl.Visibility.Equals(Visibility.Visible))
                                {
                                    _MyImageCtrl.SetSourceDefault();
                                }
                            }
                        }

                        // Month and year are set again after the load, so they do not depend on
                        // what the settings left in these fields. Type 2 selects combo index 0 and
                        // every other type selects index 1.
                        m_nMonth = 1;
                        if (m_nProductType.Equals(2))
                        {
                            ComboMonth.SelectedIndex = 0;
                        }
                        else
                        {
                            ComboMonth.SelectedIndex = 1;
                        }
                        
                        m_nYear = m_nYearDefault;
                        if (m_nProductType.Equals(1))
                        {
                            m_nYear = 2014;
                        }
                        // The combo is synced to the chosen year, which is either the default year
                        // or 2014 for type 1.
                        foreach (ComboBoxItem _CBI_Year in ComboYear.Items)
                        {
                            if (_CBI_Year.Content.ToString().Equals(m_nYear.ToString()) == true)
                            {
                                ComboYear.SelectedItem = _CBI_Year;
                                break;
                            }
                        }

                        m_DateControl.m_bSchoolHolidays = false;
                        CheckSchoolHolidays.IsChecked = false;

                        // MonthChanged is called only after m_nMonth, m_nYear, both combos and the
                        // school holiday flag have been set.
                        MonthChanged();

                        if (_FileInfo.Extension.Equals(".dwv") == true)
                        {
                            // Only a .dwv template brings images into templates/temp/images. They
                            // are copied into the project's images folder, which is created on
                            // first use.
                            using (IsolatedStorageFile _ISF = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                string strDir1 = strFolder + "/images";
                                if (_ISF.DirectoryExists(strDir1) == true)
                                {
                                    // GetFileNames returns bare names that match image_*.png.
                                    // FileInfo is then built from the name only, to split off the
                                    // extension.
                                    string[] arrImages = _ISF.GetFileNames(strDir1 + "\\image_*.png");
                                    for (int i = 0; i < arrImages.Length; i++)
                                    {
                                        FileInfo _FI = new FileInfo(arrImages[i]);
                                        string strFile1 = _FI.Name;

                                        string strDir2 = m_strProjectName + "/images";
                                        if (_ISF.DirectoryExists(strDir2) == false)
                                        {
                                            _ISF.CreateDirectory(strDir2);
                                        }

                                        // The fourth underscore-separated part is kept.
                                        // "image_2015_3_7.png" becomes "image_2015_3_7", which
                                        // splits to [image, 2015, 3, 7] and yields "7". A name
                                        // with fewer than four parts throws
                                        // IndexOutOfRangeException and ends the method through the
                                        // catch.
                                        string strNumber2 = _FI.Name.Substring(0, _FI.Name.Length - _FI.Extension.Length).Split('_')[3];
                                        // With m_nYear 2025 and m_nMonth 1, the example file goes
                                        // to <project>/images/image_2025_1_7.png. The template's
                                        // own year and month are replaced by the current ones.
                                        string strFile2 = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + strNumber2 + ".png";
                                        // CopyFile without the overwrite flag throws if the target
                                        // exists, so any old copy is deleted first.
                                        if (_ISF.FileExists(strFile2) == true)
                                        {
                                            _ISF.DeleteFile(strFile2);
                                        }
                                        _ISF.CopyFile(strDir1 + "/" + strFile1, strFile2);
                                    }
                                }
                            }
                        }

                        // For types 0, 1, 3 and 4 the years 2014 to 2039 are scanned in order.
                        // Only the first year for which IsPageInTemplate reports a month-0 page is
                        // handled, and the loop then stops.
                        if (m_nProductType.Equals(0) || m_nProductType.Equals(1) ||
                            m_nProductType.Equals(3) || m_nProductType.Equals(4))
                        {
                            for (int Jahr = 2014; Jahr < 2040; Jahr++)
                            {
                                if (IsPageInTemplate(Jahr, 0, strFolder + "/CalendarSettings.xml") == true)
                                {
                                    // The current project state, set up for month 1 above, is
                                    // saved before the month-0 page is loaded over it.
                                    SaveSettings2XML(m_strProjectName, false);

                                    ComboMonth.SelectedIndex = 0;
                                    // The combo index and m_nMonth are both set to 0, so the
                                    // settings are read for that page. m_nYear takes the year that
                                    // was found, for example 2015.
                                    m_nMonth = 0;
                                    m_nYear = Jahr;

                                    GetSettingsFromXML(strFolder + "/CalendarSettings.xml", true, false, false);

                                    // After loading, the year goes back to the default, or 2014
                                    // for type 1, before MonthChanged redraws.
                                    m_nYear = m_nYearDefault;
                                    if (m_nProductType.Equals(1))
                                    {
                                        m_nYear = 2014;
                                    }
                                    MonthChanged();
                                    break;
                                }
                            }
                            
                        }

                        // This call runs for both .dwv and .xml templates. It passes false here,
                        // whereas the box, countdown, collage and greeting card paths pass true.
                        LoadImageFromTemp(false);

                        break;
                    }
                }
            }
            else // = box calendar
            {
                foreach (MyPreviewImage _MPI in ViewerTemplates_BoxCalendar.Children)
                {
                    if (_MPI.m_bIsSelected == true)
                    {
                        TabEditor.IsEnabled = TabOrder.IsEnabled = TabTools.IsEnabled = true;
                        TabEditor.IsSelected = true;

                        foreach (MyImageControl _MyImg in ArrayImages)
                        {
                            _MyImg.m_dCanvasPageWidth = CanvasPage.Width;
                        }

                        // The type is forced to 0 on this path, whatever ComboProductType shows.
                        m_nProductType = 0; // box calendar

                        string strTemplateFolder = "templates/box_" + m_strPageRatio;
                        m_strSelectedTemplate = strTemplateFolder + "\\" + _MPI.m_strTemplateFile;

                        string strFolder = "templates/temp";
                        var _FileInfo = new FileInfo(m_strSelectedTemplate);
                        if (_FileInfo.Extension.Equals(".dwv") == true)
                        {
                            // The month and year held before loading are saved here and written
                            // back to the combos after the load.
                            int Monat = m_nMonth;
                            int Jahr = m_nYear;

                            OpenTemplateFromZip(m_strSelectedTemplate);

                            GetLastOpenedPage(strFolder + "/CalendarSettings.xml");

                            GetSettingsFromXML(strFolder + "/CalendarSettings.xml", true, false, false);

                            LoadImageFromTemp(true);

                            // The month index is written only when the combo has items. m_nMonth
                            // is set in the same chained assignment.
                            if (ComboMonth.Items.Count > 0)
                            {
                                ComboMonth.SelectedIndex = m_nMonth = Monat;
                            }
                            m_nYear = Jahr;
                            foreach (ComboBoxItem _CBI_Year in ComboYear.Items)
                            {
                                if (_CBI_Year.Content.ToString().Equals(m_nYear.ToString()) == true)
                                {
                                    ComboYear.SelectedItem = _CBI_Year;
                                    break;
                                }
                            }
                        }
                        else if (_FileInfo.Extension.Equals(".xml") == true)
                        {
                            // This is the only call in this file that passes true as the third
                            // argument.
                            GetSettingsFromXML(m_strSelectedTemplate, true, true, false);

                            foreach (MyImageControl _MyImageCtrl in ArrayImages)
                            {
                                if (_MyImageCtrl.Visibility.Equals(Visibility.Visible))
                                {
                                    _MyImageCtrl.SetSourceDefault();
                                }
                            }
                        }
                        
                        // The fields are set to month 0 and the default year, while the combos
                        // still show the values restored above. MonthChanged then works from these
                        // field values.
                        m_nMonth = 0;
                        
                        m_nYear = m_nYearDefault;

                        MonthChanged();

                        break;
                    }
                }
            }

            // These shared steps run after either branch, even when no preview was selected.
            UpdateOrderSettings();
            
            NewPageCalendar_LayoutTemplate.IsChecked = true;
            
            // The cursor goes back to the default here, whereas the other apply methods set the
            // wait cursor at this point.
            this.Cursor = null;
            m_TimerAfterXML.Start();

            // update const controls
            InfoOpenedProject.Text = m_strProjectName;
            Title = m_strProgramTitle + " [" + m_strProjectName + "]";

            // As the last step, reflections are redrawn for every visible image and text control.
            foreach (MyImageControl _MyImageCtrl in ArrayImages)
            {
                if (_MyImageCtrl.Visibility.Equals(Visibility.Visible))
                {
                    _MyImageCtrl.DrawReflection();
                }
            }
            foreach (MyTextControl _MyTextCtrl in ArrayTexts)
            {
                if (_MyTextCtrl.Visibility.Equals(Visibility.Visible))
                {
                    _MyTextCtrl.DrawReflection();
                }
            }
            }
            catch(Exception _Exc)
            {
                AddError("_ApplyTemplate_Calendar", _Exc.Message);
            }
        }

        /// <summary>
        /// Applies the selected countdown template. The combos start at day index 0 and month index
        /// 12. The fields are set to month 0 and to the year before the default. Only the first
        /// selected preview in ViewerTemplatesCountdownCalendar is handled.
        /// </summary>
        private void _ApplyTemplate_CountdownCalendar()
        {
            try
            {
            // setting day
            ComboDay.SelectedIndex = 0;

            // setting first month
            ComboMonth.SelectedIndex = 12;

            // setting year
            foreach (ComboBoxItem _CBI_Year in ComboYear.Items)
            {
                // The year combo is matched against m_nYearCountdown, while m_nYear below is
                // m_nYearDefault minus one. With a default of 2025, m_nYear becomes 2024.
                if (_CBI_Year.Content.ToString().Equals(m_nYearCountdown.ToString()) == true)
                {
                    ComboYear.SelectedItem = _CBI_Year;
                    break;
                }
            }

            m_nMonth = 0;
            m_nYear = m_nYearDefault - 1;

            foreach (MyPreviewImage _MPI in ViewerTemplatesCountdownCalendar.Children)
            {
                if (_MPI.m_bIsSelected == true)
                {
                    TabEditor.IsEnabled = TabOrder.IsEnabled = TabTools.IsEnabled = true;
                    TabEditor.IsSelected = true;

                    foreach (MyImageControl _MyImg in ArrayImages)
                    {
                        _MyImg.m_dCanvasPageWidth = CanvasPage.Width;
                    }

                    // For example, ratio "a4" and file "c.dwv" give the path
                    // templates/countdown_a4\c.dwv.
                    string strTemplateFolder = "templates/countdown_" + m_strPageRatio;
                    m_strSelectedTemplate = strTemplateFolder + "\\" + _MPI.m_strTemplateFile;

                    string strFolder = "templates/temp";
                    var _FileInfo = new FileInfo(m_strSelectedTemplate);
                    if (_FileInfo.Extension.Equals(".dwv") == true)
                    {
                        OpenTemplateFromZip(m_strSelectedTemplate);

                        // Unlike the collage and greeting card paths, this path calls
                        // GetLastOpenedPage before reading the settings.
                        GetLastOpenedPage(strFolder + "/CalendarSettings.xml");

                        GetSettingsFromXML(strFolder + "/CalendarSettings.xml", true, false, false);

                        LoadImageFromTemp(true);
                    }
                    else if (_FileInfo.Extension.Equals(".xml") == true)
                    {
                        GetSettingsFromXML(m_strSelectedTemplate, true, false, false);

                        foreach (MyImageControl _MyImageCtrl in ArrayImages)
                        {
                            if (_MyImageCtrl.Visibility.Equals(Visibility.Visible))
                            {
                                _MyImageCtrl.SetSourceDefault();
                            }
                        }
                    }

                    // These values are set after the settings are read, so UpdateControlsAfterXML
                    // and MonthChanged see month 0, the previous year and type 20.
                    m_nMonth = 0;

                    m_nYear = m_nYearDefault - 1;
                    
                    m_nProductType = 20; // countdown calendar

                    UpdateControlsAfterXML();

                    MonthChanged();

                    // Image copies take the same rename as in the calendar path. With a default
                    // year of 2025, image_2019_5_3.png becomes
                    // <project>/images/image_2024_0_3.png.
                    if (_FileInfo.Extension.Equals(".dwv") == true)
                    {
                        using (IsolatedStorageFile _ISF = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string strDir1 = strFolder + "/images";
                            if (_ISF.DirectoryExists(strDir1) == true)
                            {
                                string[] arrImages = _ISF.GetFileNames(strDir1 + "\\image_*.png");
                                for (int i = 0; i < arrImages.Length; i++)
                                {
                                    FileInfo _FI = new FileInfo(arrImages[i]);
                                    string strFile1 = _FI.Name;

                                    string strDir2 = m_strProjectName + "/images";
                                    if (_ISF.DirectoryExists(strDir2) == false)
                                    {
                                        _ISF.CreateDirectory(strDir2);
                                    }

                                    // A name with fewer than four underscore-separated parts
                                    // throws here and is caught below.
                                    string strNumber2 = _FI.Name.Substring(0, _FI.Name.Length - _FI.Extension.Length).Split('_')[3];
                                    string strFile2 = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + strNumber2 + ".png";
                                    if (_ISF.FileExists(strFile2) == true)
                                    {
                                        _ISF.DeleteFile(strFile2);
                                    }
                                    _ISF.CopyFile(strDir1 + "/" + strFile1, strFile2);
                                }
                            }
                        }
                    }

                    break;
                }
            }

            // The price overview and the binding are updated even when no preview was selected.
            UpdatePriceOverview();

            DrawBinding();
            
            NewPageCalendar_LayoutTemplate.IsChecked = true;
            
            // The wait cursor is set here and is not cleared within this method.
            this.Cursor = Cursors.Wait;
            m_TimerAfterXML.Start();

            // update const controls
            InfoOpenedProject.Text = m_strProjectName;
            Title = m_strProgramTitle + " [" + m_strProjectName + "]";
            }
            catch(Exception _Exc)
            {
                AddError("_ApplyTemplate_CountdownCalendar", _Exc.Message);
            }
        }

        /// <summary>
        /// Applies the selected collage template from ViewerTemplatesCollage under
        /// templates/card_&lt;ratio&gt;. The product type is set to 10 before anything else. The
        /// template's settings file ends up as the project's CalendarSettings.xml, and unpacked
        /// images are copied under renamed names.
        /// </summary>
        private void _ApplyTemplate_Collage()
        {
            try
            {
            m_nProductType = 10;

            foreach (MyPreviewImage _MPI in ViewerTemplatesCollage.Children)
            {
                if (_MPI.m_bIsSelected == true)
                {
                    TabEditor.IsEnabled = TabOrder.IsEnabled = TabTools.IsEnabled = true;
                    TabEditor.IsSelected = true;

                    foreach (MyImageControl _MyImg in ArrayImages)
                    {
                        _MyImg.m_dCanvasPageWidth = CanvasPage.Width;
                    }

                    string strTemplateFolder = "templates/card_" + m_strPageRatio;
                    m_strSelectedTemplate = strTemplateFolder + "\\" + _MPI.m_strTemplateFile;

                    string strFolder = "templates/temp";
                    var _FileInfo = new FileInfo(m_strSelectedTemplate);
                    if (_FileInfo.Extension.Equals(".dwv") == true)
                    {
                        OpenTemplateFromZip(m_strSelectedTemplate);
                        // This path reads the settings straight after unpacking, without
                        // GetLastOpenedPage.
                        GetSettingsFromXML(strFolder + "/CalendarSettings.xml", true, false, false);
                        LoadImageFromTemp(true);
                    }
                    else if (_FileInfo.Extension.Equals(".xml") == true)
                    {
                        GetSettingsFromXML(m_strSelectedTemplate, true, false, false);

                        foreach (MyImageControl _MyImageCtrl in ArrayImages)
                        {
                            if (_MyImageCtrl.Visibility.Equals(Visibility.Visible))
                            {
                                _MyImageCtrl.SetSourceDefault();
                            }
                        }

                        // For .xml templates the file itself becomes the project's settings file.
                        string strFile = m_strProjectName + "/CalendarSettings.xml";
                        using (IsolatedStorageFile _ISF = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            if (_ISF.DirectoryExists(m_strProjectName) == false)
                            {
                                _ISF.CreateDirectory(m_strProjectName);
                            }

                            // The overwrite flag replaces any settings file the project already
                            // has.
                            _ISF.CopyFile(m_strSelectedTemplate, strFile, true);
                        }
                    }

                    // The renamed copies use whatever m_nYear and m_nMonth hold at this point,
                    // because this method has not set them yet. The year is set to 2016 only after
                    // the copies are made.
                    if (_FileInfo.Extension.Equals(".dwv") == true)
                    {
                        using (IsolatedStorageFile _ISF = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            string strFile1 = m_strProjectName + "/CalendarSettings.xml";
                            if (_ISF.DirectoryExists(m_strProjectName) == false)
                            {
                                _ISF.CreateDirectory(m_strProjectName);
                            }
                            // The unpacked settings are copied into the project folder.
                            _ISF.CopyFile(strFolder + "/CalendarSettings.xml", strFile1, true);

                            string strDir1 = strFolder + "/images";
                            if (_ISF.DirectoryExists(strDir1) == true)
                            {
                                string[] arrImages = _ISF.GetFileNames(strDir1 + "\\image_*.png");
                                for (int i = 0; i < arrImages.Length; i++)
                                {
                                    FileInfo _FI = new FileInfo(arrImages[i]);
                                    string strFile12 = _FI.Name;

                                    string strDir2 = m_strProjectName + "/images";
                                    if (_ISF.DirectoryExists(strDir2) == false)
                                    {
                                        _ISF.CreateDirectory(strDir2);
                                    }

                                    // For example, image_2014_1_2.png yields "2". A name with
                                    // fewer parts throws and is caught below.
                                    string strNumber2 = _FI.Name.Substring(0, _FI.Name.Length - _FI.Extension.Length).Split('_')[3];
                                    string strFile2 = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + strNumber2 + ".png";
                                    if (_ISF.FileExists(strFile2) == true)
                                    {
                                        _ISF.DeleteFile(strFile2);
                                    }
                                    _ISF.CopyFile(strDir1 + "/" + strFile12, strFile2);
                                }
                            }
                        }
                    }
                    
                    // This call runs only when a selected preview was found, after the settings
                    // and images are in place.
                    UpdateControlsAfterXML();

                    break;
                }
            }
            
            UpdatePriceOverview();

            this.Cursor = Cursors.Wait;
            m_TimerAfterXML.Start();

            // update const controls
            InfoOpenedProject.Text = m_strProjectName;
            Title = m_strProgramTitle + " [" + m_strProjectName + "]";

            // The year is set last, after the timer start and the title update.
            m_nYear = 2016;
            }
            catch(Exception _Exc)
            {
                AddError("_ApplyTemplate_Collage", _Exc.Message);
            }
        }

        /// <summary>
        /// Applies the selected greeting card template. The folder depends on the theme chosen in
        /// ComboProductThemaGreetingCard and on m_nCardType. Type 12, month 1 and year 2014 are set
        /// first, so the copy step later in the method sees these values.
        /// </summary>
        private void _ApplyTemplate_GreetingCard()
        {
            try
            {
                m_nProductType = 12;
                m_nMonth = 1;
                m_nYear = 2014;

                foreach (MyPreviewImage _MPI in ViewerTemplatesGreetingCard.Children)
                {
                    if (_MPI.m_bIsSelected == true)
                    {
                        TabEditor.IsEnabled = TabOrder.IsEnabled = TabTools.IsEnabled = true;
                        TabEditor.IsSelected = true;

                        foreach (MyImageControl _MyImg in ArrayImages)
                        {
                            _MyImg.m_dCanvasPageWidth = CanvasPage.Width;
                        }

                        // When no theme item is selected, SelectedItem is null and this line
                        // throws NullReferenceException, which is caught below.
                        string strThema = (ComboProductThemaGreetingCard.SelectedItem as ComboBoxItem).Content.ToString();
                        string strTemplateFolder = "";
                        // Card types 0 and 2 use templates/gruss/<theme>/<ratio>, and types 1 and
                        // 3 use the gruss_klapp subfolder. For any other card type the folder
                        // stays empty, so the path starts with a backslash.
                        if (m_nCardType.Equals(0) ||
                            m_nCardType.Equals(2))
                        {
                            strTemplateFolder = "templates/gruss/" + strThema + "/" + m_strPageRatio;
                        }
                        else if (m_nCardType.Equals(1) ||
                                m_nCardType.Equals(3))
                        {
                            strTemplateFolder = "templates/gruss/gruss_klapp/" + strThema + "/" + m_strPageRatio;
                        }
                        m_strSelectedTemplate = strTemplateFolder + "\\" + _MPI.m_strTemplateFile;

                        string strFolder = "templates/temp";
                        var _FileInfo = new FileInfo(m_strSelectedTemplate);
                        if (_FileInfo.Extension.Equals(".dwv") == true)
                        {
                            OpenTemplateFromZip(m_strSelectedTemplate);
                            GetSettingsFromXML(strFolder + "/CalendarSettings.xml", true, false, false);
                            LoadImageFromTemp(true);
                        }
                        else if (_FileInfo.Extension.Equals(".xml") == true)
                        {
                            GetSettingsFromXML(m_strSelectedTemplate, true, false, false);

                            foreach (MyImageControl _MyImageCtrl in ArrayImages)
                            {
                                if (_MyImageCtrl.Visibility.Equals(Visibility.Visible))
                                {
                                    _MyImageCtrl.SetSourceDefault();
                                }
                            }

                            // As in the collage path, the .xml template itself becomes the
                            // project's settings file.
                            string strFile = m_strProjectName + "/CalendarSettings.xml";
                            using (IsolatedStorageFile _ISF = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                if (_ISF.DirectoryExists(m_strProjectName) == false)
                                {
                                    _ISF.CreateDirectory(m_strProjectName);
                                }

                                _ISF.CopyFile(m_strSelectedTemplate, strFile, true);
                            }
                        }

                        if (_FileInfo.Extension.Equals(".dwv") == true)
                        {
                            using (IsolatedStorageFile _ISF = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                string strFile1 = m_strProjectName + "/CalendarSettings.xml";
                                if (_ISF.DirectoryExists(m_strProjectName) == false)
                                {
                                    _ISF.CreateDirectory(m_strProjectName);
                                }
                                // The unpacked settings overwrite the project's settings file.
                                _ISF.CopyFile(strFolder + "/CalendarSettings.xml", strFile1, true);
                                
                                string strDir1 = strFolder + "/images";
                                if (_ISF.DirectoryExists(strDir1) == true)
                                {
                                    // When the type is 12, as set at the top of this method,
                                    // images keep their original file names. Otherwise they are
                                    // renamed by year and month.
                                    if (m_nProductType.Equals(12))
                                    {
                                        string[] arrImages = _ISF.GetFileNames(strDir1 + "\\image_*.png");
                                        for (int i = 0; i < arrImages.Length; i++)
                                        {
                                            FileInfo _FI = new FileInfo(arrImages[i]);
                                            string strFile2 = _FI.Name;

                                            string strDir2 = m_strProjectName + "/images";
                                            if (_ISF.DirectoryExists(strDir2) == false)
                                            {
                                                _ISF.CreateDirectory(strDir2);
                                            }

                                            // The original name is kept, so image_2014_1_4.png
                                            // becomes <project>/images/image_2014_1_4.png.
                                            string strFile3 = m_strProjectName + "/images/" + strFile2;
                                            if (_ISF.FileExists(strFile3) == true)
                                            {
                                                _ISF.DeleteFile(strFile3);
                                            }
                                            _ISF.CopyFile(strDir1 + "/" + strFile2, strFile3);
                                        }
                                    }
                                    else
                                    {
                                        string[] arrImages = _ISF.GetFileNames(strDir1 + "\\image_*.png");
                                        for (int i = 0; i < arrImages.Length; i++)
                                        {
                                            FileInfo _FI = new FileInfo(arrImages[i]);
                                            string strFile2 = _FI.Name;

                                            string strDir2 = m_strProjectName + "/images";
                                            if (_ISF.DirectoryExists(strDir2) == false)
                                            {
                                                _ISF.CreateDirectory(strDir2);
                                            }

                                            // This branch renames as the calendar path does. With
                                            // m_nYear 2014 and m_nMonth 1, part "4" goes to
                                            // image_2014_1_4.png.
                                            string strNumber2 = _FI.Name.Substring(0, _FI.Name.Length - _FI.Extension.Length).Split('_')[3];
                                            string strFile3 = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + strNumber2 + ".png";
                                            if (_ISF.FileExists(strFile3) == true)
                                            {
                                                _ISF.DeleteFile(strFile3);
                                            }
                                            _ISF.CopyFile(strDir1 + "/" + strFile2, strFile3);
                                        }
                                    }
                                }
                            }
                        }

                        break;
                    }
                }

                // The steps below run even when no preview was selected.
                UpdatePriceOverview();

                this.Cursor = Cursors.Wait;
                m_TimerAfterXML.Start();

                // update const controls
                InfoOpenedProject.Text = m_strProjectName;
                Title = m_strProgramTitle + " [" + m_strProjectName + "]";

                // LoadSettings runs after the timer start and the title update. Only after it is
                // the card type read again from the style combo and the controls refreshed.
                LoadSettings(true, false, true);
                
                // An empty style combo gives index -1, which makes Convert.ToByte throw; the
                // exception is caught below.
                m_nCardType = Convert.ToByte(ComboProductGreetingCard_Style.SelectedIndex);
                
                UpdateControlsAfterXML();
            }
            catch (Exception _Exc)
            {
                AddError("_ApplyTemplate_GreetingCard", _Exc.Message);
            }
        }
        
        /// <summary>
        /// Sets up a PVC card project. There is no preview gallery: the template is chosen by two
        /// radio buttons and copied over the project's CalendarSettings.xml, and then LoadSettings
        /// is called.
        /// </summary>
        private void _ApplyTemplate_PVCCard()
        {
            try
            {
                using (IsolatedStorageFile _ISF = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // IsChecked is a nullable bool, so .Value throws InvalidOperationException
                    // when it is null. When neither radio is checked, m_strSelectedTemplate keeps
                    // its previous value.
                    if (RadioPVCTemplate_Calendar.IsChecked.Value)
                    {
                        m_strSelectedTemplate = "pvc/01_classic.xml";
                    }
                    else if (RadioPVCTemplate_IDCard.IsChecked.Value)
                    {
                        m_strSelectedTemplate = "pvc/02_IDCard.xml";
                    }

                    // For example, the first radio gives the source path
                    // templates/pvc/01_classic.xml.
                    string strFileSource = "templates/" + m_strSelectedTemplate;
                    string strFileTarget = m_strProjectName + "/CalendarSettings.xml";
                    if (_ISF.DirectoryExists(m_strProjectName) == false)
                    {
                        _ISF.CreateDirectory(m_strProjectName);
                    }
                    // The overwrite flag replaces any settings the project already has.
                    _ISF.CopyFile(strFileSource, strFileTarget, true);
                }

                UpdatePriceOverview();

                this.Cursor = Cursors.Wait;
                m_TimerAfterXML.Start();

                // update const controls
                InfoOpenedProject.Text = m_strProjectName;
                Title = m_strProgramTitle + " [" + m_strProjectName + "]";

                // Month 1 and year 2014 are set before LoadSettings, so it reads with these
                // values.
                m_nMonth = 1;
                m_nYear = 2014;
                LoadSettings(false, true, true);
            }
            catch (Exception _Exc)
            {
                AddError("_ApplyTemplate_PVCCard", _Exc.Message);
            }
        }

        /// <summary>
        /// Prepares the template gallery for the current product settings. A viewer is cleared and
        /// a new folder chosen only when the type, ratio, card type or box flag differ from the
        /// values stored by the last call, or when the type is 12. The folder is then passed to
        /// GetTemplatesFromIS, and the current values are stored for the next comparison.
        /// </summary>
        private void GetTemplates()
        {
            try
            {
                m_bProjectLoaded = false;

                this.Cursor = Cursors.Wait;
                DoEvents(true);

                MainTabControl.Opacity = 0;

                // Type 11 gives the background rectangle corners a radius of 60, and every other
                // type gives square corners.
                int nRad = 0;
                if (m_nProductType.Equals(11))
                {
                    nRad = 60;
                }
                m_RectangleBG.RadiusX = m_RectangleBG.RadiusY = nRad;

                // clear preview images only if there are new product specifications
                if (m_nProductType_Old.Equals(m_nProductType) == false ||
                    m_strPageRatio_Old.Equals(m_strPageRatio) == false ||
                    m_nCardType_Old.Equals(m_nCardType) == false ||
                    m_bIsBoxCalendar_Old.Equals(m_bIsBoxCalendar) == false ||
                    m_nProductType.Equals(12) == true)
                {
                    // Types below 10 clear the normal or the box viewer, depending on
                    // m_bIsBoxCalendar. Types 10, 12 and 20 each clear their own viewer. Any other
                    // type, such as 11, clears none.
                    if (m_nProductType < 10)
                    {
                        if (m_bIsBoxCalendar == false)
                        {
                            ViewerTemplates.Children.Clear();
                        }
                        else
                        {
                            ViewerTemplates_BoxCalendar.Children.Clear();
                        }
                    }
                    else if (m_nProductType == 10)
                    {
                        ViewerTemplatesCollage.Children.Clear();
                    }
                    else if (m_nProductType == 12)
                    {
                        ViewerTemplatesGreetingCard.Children.Clear();
                    }
                    else if (m_nProductType == 20)
                    {
                        ViewerTemplatesCountdownCalendar.Children.Clear();
                    }

                    TabEditor.IsEnabled = true;
                    TabEditor.IsSelected = true;
                    // All objects are deactivated before the activation state is refreshed with
                    // true.
                    DeactivateAllObjects();
                    UpdateActivation(true);

                    // choose the according folder on IS
                    if (m_nProductType.Equals(4) == true)
                    {
                        // Type 4 is tested before the "below 10" case because 4 also falls in that
                        // range and would otherwise get the plain or box folder.
                        m_strTemplateFolder = "templates/week_" + m_strPageRatio;
                    }
                    else if (m_nProductType < 10)
                    {
                        if (m_bIsBoxCalendar == false)
                        {
                            m_strTemplateFolder = "templates/" + m_strPageRatio;
                        }
                        else
                        {
                            m_strTemplateFolder = "templates/box_" + m_strPageRatio;
                        }
                    }
                    else if (m_nProductType.Equals(20) == true)
                    {
                        m_strTemplateFolder = "templates/countdown_" + m_strPageRatio;
                    }
                    else if (m_nProductType.Equals(10) == true)
                    {
                        m_strTemplateFolder = "templates/card_" + m_strPageRatio;
                    }
                    else if (m_nProductType.Equals(12) == true)
                    {
                        // A missing theme selection throws NullReferenceException here, which is
                        // caught below. Card types other than 0 to 3 leave m_strTemplateFolder
                        // unchanged.
                        string strThema = (ComboProductThemaGreetingCard.SelectedItem as ComboBoxItem).Content.ToString();
                        if (m_nCardType.Equals(0) ||
                            m_nCardType.Equals(2))
                        {
                            m_strTemplateFolder = "templates/gruss/" + strThema + "/" + m_strPageRatio;
                        }
                        else if (m_nCardType.Equals(1) ||
                                m_nCardType.Equals(3))
                        {
                            m_strTemplateFolder = "templates/gruss/gruss_klapp/" + strThema + "/" + m_strPageRatio;
                        }
                    }
                }

                // The info panel is stretched to the dock panel's full height while the templates
                // are listed, and it is hidden again afterwards.
                InfoPanel02.Visibility = Visibility.Visible;
                InfoPanel02.Height = MainDockPanel.ActualHeight;
                
                // When nothing changed, m_strTemplateFolder still holds the folder from the
                // previous call. PVC cards (type 11) have no template viewer and no folder.
                if (m_nProductType.Equals(11) == false)
                {
                    GetTemplatesFromIS(m_strTemplateFolder);
                }
                
                InfoPanel02.Visibility = Visibility.Hidden;
                
                TabTemplates.IsEnabled = true;
                TabTemplates.IsSelected = true;
                
                // The current settings are stored so the next call can skip clearing and choosing
                // a folder when nothing has changed.
                m_strPageRatio_Old = m_strPageRatio;
                m_nProductType_Old = m_nProductType;
                m_nCardType_Old = m_nCardType;
                m_bIsBoxCalendar_Old = m_bIsBoxCalendar;
                
                m_bProjectLoaded = false;

                this.Cursor = null;

                // If an exception occurs before this line, the tab control stays transparent and
                // the wait cursor stays set, because the catch only reports the error.
                MainTabControl.Opacity = 1;
            }
            catch (Exception _Exc)
            {
                AddError("GetTemplates", _Exc.Message);
            }
        }

        #endregion // template applyment
    }
}
