/*
 * Applies the current page's settings to the whole project and then rebuilds the page thumbnails.
 * The click handler first notes which image control and which text control has focus. It then
 * saves the current page to XML, marks those controls focused again and writes the two defaults
 * files. If the image options are checked, it copies the focused image slot's file to every page
 * of the product. SaveAllThumbnailImages then steps through each page the product type allows and
 * saves a thumbnail for it. Afterwards it returns to the page that was current before.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {










        private void ButtonApplySettings_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled while all steps below run and is enabled again near the
            // end.
            ButtonApplySettings.IsEnabled = false;
            bool bObjectImageActive = false;
            // The index starts at -1 and is incremented before the focus test, so it ends at the
            // first focused control's position (for example 2 for the third image). If nothing has
            // focus, it ends at the last index and the flag stays false.
            int nObjectImageActive = -1;
            foreach (MyImageControl my in ArrayImages)
            {
                nObjectImageActive++;
                if (my.m_bHasFocus)
                {
                    bObjectImageActive = true;
                    break;
                }
            }
            bool bObjectTextActive = false;
            int nObjectTextActive = -1;
            foreach (MyTextControl my in ArrayTexts)
            {
                nObjectTextActive++;
                if (my.m_bHasFocus)
                {
                    bObjectTextActive = true;
                    break;
                }
            }

            m_bApplySettingsRunning = true;

            TextButtonApplySettings.Text = "Speichere aktuelle Seite...";
            // The focus flags are set back to true after this save, so the focused controls stay
            // marked as focused.
            SaveSettings2XML(m_strProjectName, false);
            if (bObjectImageActive)
            {
                ((MyImageControl)ArrayImages.GetValue(nObjectImageActive)).m_bHasFocus = true;
            }
            if (bObjectTextActive)
            {
                ((MyTextControl)ArrayTexts.GetValue(nObjectTextActive)).m_bHasFocus = true;
            }

            TextButtonApplySettings.Text = "Speichere Vorgaben...";
            SetVorgaben("CalendarSettings.xml", true);
            SetVorgaben("Vorgaben.xml", false);

            if ((bool)CheckApply_Images.IsChecked)
            {
                if ((bool)CheckApply_Images_Content.IsChecked)
                {
                    int nPageEnd = 1;
                    // Page 0 is included only when CheckApply_2Cover is checked. Collage always
                    // starts at page 1, and PRODUCT_USER keeps nPageEnd at 1.
                    int nStart = (bool)CheckApply_2Cover.IsChecked ? 0 : 1;
                    switch (m_nProductType)
                    {
                        case 0:
                            nPageEnd = 12;
                            break;
                        case 1:
                            nPageEnd = 12;
                            break;
                        case PRODUCT_FOTOBUCH:
                            nPageEnd = 24;
                            break;
                        case PRODUCT_PLANER_WOCHEN:
                            nPageEnd = m_nNumberOfWeeks;
                            break;
                        case PRODUCT_COLLAGE:
                            nPageEnd = m_nNrOfPages;
                            nStart = 1;
                            break;
                        case PRODUCT_JAHRESUHR:
                            nPageEnd = 19;
                            break;
                        case PRODUCT_USER:
                            break;
                    }
                    using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // The source is the current month's file for the recorded image slot. When
                        // no image had focus, that slot is the last index.
                        string strImagePath = m_strProjectName + "/" + "images/image_" + m_nYear + "_" + m_nMonth + "_" + nObjectImageActive + ".png";
                        if (myIsolatedStorage.FileExists(strImagePath))
                        {
                            // The loop bound is inclusive. For a calendar with the cover and
                            // m_nMonth 3, image_Y_3_n.png is copied to pages 0 through 12. Page 3
                            // is skipped because its path matches the source, and existing targets
                            // are overwritten.
                            for (int i = nStart; i <= nPageEnd; i++)
                            {
                                string strSavePath = m_strProjectName + "/" + "images/image_" + m_nYear + "_" + i + "_" + nObjectImageActive + ".png";
                                if (!strImagePath.Equals(strSavePath))
                                {
                                    myIsolatedStorage.CopyFile(strImagePath, strSavePath, true);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(Application.Current.MainWindow, "Noch keine Bilddatei zur Übernahme gewählt");
                        }
                    }
                }
            }

            TextButtonApplySettings.Text = "Aktualisiere Vorschaubilder...";
            // The info panel is visible only while the thumbnails are being regenerated.
            InfoPanel.Visibility = System.Windows.Visibility.Visible;
            SaveAllThumbnailImages();
            InfoPanel.Visibility = System.Windows.Visibility.Hidden;

            Storyboard myStoryboard = (Storyboard)this.TryFindResource("Storyboard_TextApplySetting");
            myStoryboard.Begin();

            ButtonApplySettings.IsEnabled = true;
            TextButtonApplySettings.Text = "Einstellungen übernehmen";

            // The running flag is cleared before the undo state is saved.
            m_bApplySettingsRunning = false;
            SaveUndoSettings(true);

            this.Cursor = null;
        }

        private void SaveAllThumbnailImages(bool bLargeThumb = false)
        {
            try
            {
                int nMonth = m_nMonth;
                int nStart = 0;
                // nEnd is exclusive here. Calendars cover pages 0 to 12, the photo book 0 to 24,
                // the weekly planner 0 to m_nNumberOfWeeks-1, and collage and type 11 cover 1 to
                // m_nNrOfPages. Jahresuhr covers 0 to 19, and any other type covers only page 0.
                int nEnd = 1;

                switch (m_nProductType)
                {
                    case 0:
                    case 1:
                        nEnd = 13;
                        break;
                    case PRODUCT_FOTOBUCH:
                        nEnd = 25;
                        break;
                    case PRODUCT_PLANER_WOCHEN:
                        nEnd = m_nNumberOfWeeks;
                        break;
                    case PRODUCT_COLLAGE:
                    case 11:
                        nEnd = m_nNrOfPages + 1;
                        nStart = 1;
                        break;
                    case PRODUCT_JAHRESUHR:
                        nEnd = 20;
                        break;
                }

                for (int i = nStart; i < nEnd; i++)
                {
                    // Pages that IsPageInXML does not report are skipped and get no thumbnail.
                    if (IsPageInXML(m_nYear, i))
                    {
                        // m_bHandleDateSelection is false while the combo index changes and is
                        // true again before the page is loaded explicitly below.
                        m_bHandleDateSelection = false;
                        if (m_nProductType.Equals(PRODUCT_JAHRESUHR))
                        {
                            ComboDay.SelectedIndex = i;
                        }
                        else if (m_nProductType.Equals(PRODUCT_COLLAGE))
                        {
                            // The page combo is zero-based and collage pages start at 1, so page i
                            // sits at index i-1.
                            ComboPage.SelectedIndex = i - 1;
                        }
                        else
                        {
                            ComboMonth.SelectedIndex = i;
                        }
                        m_bHandleDateSelection = true;
                        if (m_nProductType.Equals(PRODUCT_COLLAGE))
                        {
                            GetPageCollage(i);
                        }
                        else
                        {
                            Date_SelectionChanged(false);
                            // The date control and the canvas are laid out before
                            // SaveThumbnailImage, so the thumbnail is taken from the page just
                            // loaded.
                            m_DateControl.UpdateLayout();
                        }
                        CanvasPage.UpdateLayout();
                        SaveThumbnailImage(bLargeThumb);
                    }
                }

                CanvasBinding.Visibility = Visibility.Visible;

                MakeSmartGuidesVisible(true);

                // The m_nMonth value saved at entry is written back and used to select the page
                // that was current before the loop.
                m_nMonth = nMonth;
                m_bHandleDateSelection = false;
                if (m_nProductType.Equals(PRODUCT_COLLAGE))
                {
                    ComboPage.SelectedIndex = m_nMonth - 1;
                    m_bHandleDateSelection = true;
                    // The page is loaded from the restored combo index plus one, which turns it
                    // back into a 1-based collage page.
                    GetPageCollage(ComboPage.SelectedIndex + 1);
                }
                else if (m_nProductType.Equals(PRODUCT_JAHRESUHR))
                {
                    ComboDay.SelectedIndex = m_nMonth;
                    // For Jahresuhr the month combo is set to index 12. The flag stays false here,
                    // and no page is reloaded.
                    ComboMonth.SelectedIndex = 12;
                }
                else
                {
                    ComboMonth.SelectedIndex = m_nMonth;
                    m_bHandleDateSelection = true;
                    Date_SelectionChanged(false);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged under this method's name. Restore steps after the
                // failing call do not run.
                AddError("SaveAllThumbnailImages", ex.Message);
            }
        }
    }
}
