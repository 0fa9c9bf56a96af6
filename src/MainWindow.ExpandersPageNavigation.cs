/*
 * Runs the editor's side panel of category expanders and its page and date navigation. Expanding a
 * category expander such as Fotos, Text or Lines does four things. It collapses the other category
 * expanders, and their Collapsed handlers dim them. It clears m_bHasFocus on the design objects of
 * the other categories and, for most categories, focuses one object of its own. It then calls
 * UpdateActivation(false) when m_bUpdateControls is set. The Apply Settings checkboxes only show
 * or hide the Apply button and their option panels. The day, month, year and page handlers and
 * PageBack_Click share m_bHandleDateSelection: while it is true, a selection change saves the
 * project through SaveSettings2XML before the new date or page loads.
 */
using System;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Windows.Markup;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;

using WinSCP;
using System.Net.NetworkInformation;
using System.Net.Mail;
using ICSharpCode.SharpZipLib.Zip;
using Ical.Net;

using WinForms = System.Windows.Forms;

using System.Drawing.Imaging;


using System.Management;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using Ical.Net.DataTypes;
using Microsoft.Win32;



namespace Designer
{
  /// <summary>
  /// Interaction Logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
    /// <summary>
    /// Shows the Apply button while at least one of the seven Apply checkboxes is checked and
    /// collapses it otherwise, so it takes no layout space.
    /// </summary>
    void UpdateApplyButton()
    {
      // IsChecked is a nullable bool, so comparing with true counts an indeterminate (null)
      // checkbox as unchecked.
      if( CheckApply_Background.IsChecked == true
      || CheckApply_DataMatrix.IsChecked  == true
      || CheckApply_Images.IsChecked      == true
      || CheckApply_TextBox.IsChecked     == true
      || CheckApply_Rectangles.IsChecked  == true
      || CheckApply_Lines.IsChecked       == true
      || CheckApply_MonthThumbs.IsChecked == true)
        ButtonApplySettings.Visibility = System.Windows.Visibility.Visible;
      else
        ButtonApplySettings.Visibility = System.Windows.Visibility.Collapsed;
    }

    // Handle outstanding APPLY SETTING CHOICES
    private void CheckApply_Background_Click(object sender, RoutedEventArgs e)
    {
      // Each Apply checkbox handler re-runs the same visibility check, so the button reflects the
      // latest click whichever box changed.
      UpdateApplyButton();
    }

    private void CheckApply_DataMatrix_Click(object sender, RoutedEventArgs e)
    {
      UpdateApplyButton();
    }

    private void CheckApply_MonthThumbs_Click(object sender, RoutedEventArgs e)
    {
      UpdateApplyButton();
    }

    private void CheckApply_Images_Click(object sender, RoutedEventArgs e)
    {
      UpdateApplyButton();

      // The image options panel follows its checkbox directly. Unchecking collapses the panel but
      // leaves the choices inside it as they were.
      if(CheckApply_Images.IsChecked == true)
        CheckApply_Images_Content.Visibility = Visibility.Visible;
      else
        CheckApply_Images_Content.Visibility = Visibility.Collapsed;
    }

    private void CheckApply_Rectangles_Click(object sender, RoutedEventArgs e)
    {
      UpdateApplyButton();
    }

    private void CheckApply_Lines_Click(object sender, RoutedEventArgs e)
    {
      UpdateApplyButton();
    }

    private void CheckApply_TextBox_Click(object sender, RoutedEventArgs e)
    {
      UpdateApplyButton();

      // are we processing a free days textbox...
      bool bIsDayTextField = false;
      // Takes the free-days flag of the first text control that has focus. If no text has focus,
      // the flag stays false and the text is handled as an ordinary one.
      foreach (MyTextControl mtc in ArrayTexts)
        if (mtc.m_bHasFocus)
        {
          bIsDayTextField = mtc.m_bIsFreeDaysTextField;
          break;
        }


      // The text options panel is shown only when the checkbox is checked and the focused text is
      // not a free-days field. Unchecked and free-days both collapse it.
      if(bIsDayTextField || CheckApply_TextBox.IsChecked == false)
      {
        CheckApply_TextBox_Content.Visibility = Visibility.Collapsed;
      }
      else
      {
        CheckApply_TextBox_Content.Visibility = Visibility.Visible;
      }


      // For a free-days field the option inside the hidden panel is also forced off. Otherwise a
      // value set earlier on a normal text would still count once the panel is collapsed.
      if(bIsDayTextField)
        CheckApply_TextBox_Content.IsChecked = false;
    }

    private void ExpanderFotos_Expanded(object sender, RoutedEventArgs e)
    {
      // Returns before touching anything unless all nine category expanders referenced below are
      // already assigned. This makes an Expanded event that fires before the window's named
      // elements exist a no-op.
      if (ExpanderFotos == null)
        return;
      if (ExpanderBackground == null)
        return;
      if (ExpanderText == null)
        return;
      if (ExpanderDays == null)
        return;
      if (ExpanderMonthThumbs == null)
        return;
      if (ExpanderStamps == null)
        return;
      if (ExpanderCliparts == null)
        return;
      if (ExpanderRectangles == null)
        return;
      if (ExpanderLines == null)
        return;



      // The open expander is drawn at full opacity. The Collapsed handlers set 0.7, so only the
      // active category stands out.
      ExpanderFotos.Opacity = 1.0;


      // Collapsing each other expander raises its Collapsed handler, which dims it to 0.7. This
      // keeps at most one category open. An expander that is already collapsed raises no event.
      ExpanderBackground.IsExpanded = false;
      ExpanderText.IsExpanded = false;
      ExpanderDays.IsExpanded = false;
      ExpanderMonthThumbs.IsExpanded = false;
      ExpanderStamps.IsExpanded = false;
      ExpanderCliparts.IsExpanded = false;
      ExpanderRectangles.IsExpanded = false;
      ExpanderLines.IsExpanded = false;
      ExpanderApplySettings.IsExpanded = false;

      // DEACTIVATE ALL ARRAY ITEMS
      foreach (object roa in this.ArrayRectangles)
        ((MyRectangleControl)roa).m_bHasFocus = false;
      // Focus is cleared on every design object of the other categories. Later code and
      // UpdateActivation then see only Fotos objects as candidates for the active one.
      foreach (object loa in this.ArrayLines)
        ((MyLineControl)loa).m_bHasFocus = false;
      foreach (object toa in this.ArrayTexts)
        ((MyTextControl)toa).m_bHasFocus = false;
      foreach (object mtoa in this.ArrayMonthThumbs)
        ((MyMonthThumbControl)mtoa).m_bHasFocus = false;
      foreach (object soa in this.ArrayStamps)
        ((MyImageControl)soa).m_bHasFocus = false;
      foreach (object coa in this.ArrayClipArts)
        ((MyClipArtControl)coa).m_bHasFocus = false;
      // Both date controls lose focus too, so the Days panel is not treated as active while Fotos
      // is open.
      m_DateControl.m_bHasFocus = false;
      m_DateControl02.m_bHasFocus = false;

      // Handle Images....
      int nArrayCounter = 0;
      bool bFocusFound = false;
      // Counts every image, visible or not, and notes whether any already has focus. The count
      // only decides whether the focus search below runs at all.
      foreach (object poa in this.ArrayImages)
      {
        if (((MyImageControl)poa).m_bHasFocus)
          bFocusFound = true;
        nArrayCounter++;
      }


      // An existing image focus is kept, so reopening the panel returns to the same image. Only
      // when none is focused does the first visible image get it.
      if (nArrayCounter > 0)
      {
        if (!bFocusFound)
        {
          // Walks the images in array order. If all images are hidden, none gets focus and
          // CheckImageBlitzer is not called.
          foreach (MyImageControl mic in this.ArrayImages)
            if (mic.Visibility.Equals(System.Windows.Visibility.Visible))
            {
              mic.m_bHasFocus = true;
              // CheckImageBlitzer runs only when focus was assigned here. It runs right after the
              // flag is set and before UpdateActivation below.
              CheckImageBlitzer();
              break;
            }
        }      
      }








      // UpdateActivation is skipped while m_bUpdateControls is false. The focus flags set above
      // then stay in place without a refresh.
      if (m_bUpdateControls)
        this.UpdateActivation(false);

    }

    private void ExpanderFotos_Collapsed(object sender, RoutedEventArgs e)
    {
      if (ExpanderFotos == null)
        return;

      // The IsExpanded check dims the expander only when it really ended up collapsed.
      if (ExpanderFotos.IsExpanded == false)
        ExpanderFotos.Opacity = 0.7;
    }

    private void ExpanderImagesOnline_Expanded(object sender, RoutedEventArgs e)
    {
      // The online images expander does no accordion work and only refreshes its own controls each
      // time it opens.
      UpdateControlsImagesOnline();
    }

    private void ExpanderText_Expanded(object sender, RoutedEventArgs e)
    {
      if (ExpanderFotos == null)
        return;
      if (ExpanderBackground == null)
        return;
      if (ExpanderText == null)
        return;
      if (ExpanderDays == null)
        return;
      if (ExpanderMonthThumbs == null)
        return;
      if (ExpanderStamps == null)
        return;
      if (ExpanderCliparts == null)
        return;
      if (ExpanderRectangles == null)
        return;
      if (ExpanderLines == null)
        return;


      // Same accordion pattern as the Fotos expander, but here the text controls are the category
      // that keeps or receives focus.
      ExpanderText.Opacity = 1.0;


      ExpanderBackground.IsExpanded = false;
      ExpanderFotos.IsExpanded = false;
      ExpanderDays.IsExpanded = false;
      ExpanderMonthThumbs.IsExpanded = false;
      ExpanderStamps.IsExpanded = false;
      ExpanderCliparts.IsExpanded = false;
      ExpanderRectangles.IsExpanded = false;
      ExpanderLines.IsExpanded = false;
      ExpanderApplySettings.IsExpanded = false;


      // DEACTIVATE ALL ARRAY ITEMS
      foreach (object roa in this.ArrayRectangles)
        ((MyRectangleControl)roa).m_bHasFocus = false;
      foreach (object loa in this.ArrayLines)
        ((MyLineControl)loa).m_bHasFocus = false;
      // Images are cleared here because, while Text is open, they are an other category.
      foreach (object poa in this.ArrayImages)
        ((MyImageControl)poa).m_bHasFocus = false;
      foreach (object soa in this.ArrayStamps)
        ((MyImageControl)soa).m_bHasFocus = false;
      foreach (object coa in this.ArrayClipArts)
        ((MyClipArtControl)coa).m_bHasFocus = false;
      foreach (object mtoa in this.ArrayMonthThumbs)
        ((MyMonthThumbControl)mtoa).m_bHasFocus = false;
      m_DateControl.m_bHasFocus = false;
      m_DateControl02.m_bHasFocus = false;


      // Handle Texts....
      int nArrayCounter = 0;
      bool bFocusFound = false;
      // Unlike the image count, only visible texts are counted. A hidden text loses its focus in
      // the same pass, so a focused but hidden text cannot block the fallback below. Example:
      // texts A (hidden, focused) and B (visible) give count 1, focus found false, so B gets
      // focus.
      foreach (MyTextControl mtc in this.ArrayTexts)
      {
        if (mtc.Visibility.Equals(System.Windows.Visibility.Visible))
          nArrayCounter++;
        else
          mtc.m_bHasFocus = false;

        if (mtc.m_bHasFocus)
          bFocusFound = true;
      }

      // Without a focused text, the first visible text gets focus.
      if (nArrayCounter > 0 && !bFocusFound)
      {
        foreach (MyTextControl mtc in this.ArrayTexts)
          if (mtc.Visibility.Equals(System.Windows.Visibility.Visible))
          {
            mtc.m_bHasFocus = true;
            break;
          }
      }



      if (m_bUpdateControls)
        this.UpdateActivation(false);

    }

    private void ExpanderText_Collapsed(object sender, RoutedEventArgs e)
    {
      if (ExpanderText == null)
        return;

      if (ExpanderText.IsExpanded == false)
        ExpanderText.Opacity = 0.7;
    }

    private void ExpanderBackground_Expanded(object sender, RoutedEventArgs e)
    {
      if (ExpanderFotos == null)
        return;
      if (ExpanderBackground == null)
        return;
      if (ExpanderText == null)
        return;
      if (ExpanderDays == null)
        return;
      if (ExpanderMonthThumbs == null)
        return;
      if (ExpanderStamps == null)
        return;
      if (ExpanderCliparts == null)
        return;
      if (ExpanderRectangles == null)
        return;
      if (ExpanderLines == null)
        return;


      ExpanderBackground.Opacity = 1.0;


      ExpanderText.IsExpanded = false;
      ExpanderFotos.IsExpanded = false;
      ExpanderDays.IsExpanded = false;
      ExpanderMonthThumbs.IsExpanded = false;
      ExpanderStamps.IsExpanded = false;
      ExpanderCliparts.IsExpanded = false;
      ExpanderRectangles.IsExpanded = false;
      ExpanderLines.IsExpanded = false;
      ExpanderApplySettings.IsExpanded = false;


      // DEACTIVATE ALL ARRAY ITEMS
      foreach (object roa in this.ArrayRectangles)
        ((MyRectangleControl)roa).m_bHasFocus = false;
      foreach (object loa in this.ArrayLines)
        ((MyLineControl)loa).m_bHasFocus = false;
      foreach (object poa in this.ArrayImages)
        ((MyImageControl)poa).m_bHasFocus = false;
      foreach (object soa in this.ArrayStamps)
        ((MyImageControl)soa).m_bHasFocus = false;
      foreach (object coa in this.ArrayClipArts)
        ((MyClipArtControl)coa).m_bHasFocus = false;
      foreach (object toa in this.ArrayTexts)
        ((MyTextControl)toa).m_bHasFocus = false;
      // This loop checks each entry for null before writing. The element type is given in the
      // foreach, so no cast from object is needed.
      foreach (MyMonthThumbControl mtoa in this.ArrayMonthThumbs)
      {
        if(mtoa != null)
          mtoa.m_bHasFocus = false;
      }
      m_DateControl.m_bHasFocus = false;
      m_DateControl02.m_bHasFocus = false;

      // The Background panel picks no object of its own. After the loops above, every text, image,
      // shape, stamp, clipart, month thumb and both date controls are unfocused when
      // UpdateActivation runs.
      if (m_bUpdateControls)
        this.UpdateActivation(false);


    }

    private void ExpanderBackground_Collapsed(object sender, RoutedEventArgs e)
    {
      if (ExpanderBackground == null)
        return;

      if (ExpanderBackground.IsExpanded == false)
        ExpanderBackground.Opacity = 0.7;
    }

    private void ExpanderDays_Expanded(object sender, RoutedEventArgs e)
    {
      if (ExpanderFotos == null)
        return;
      if (ExpanderBackground == null)
        return;
      if (ExpanderText == null)
        return;
      if (ExpanderDays == null)
        return;
      if (ExpanderMonthThumbs == null)
        return;
      if (ExpanderStamps == null)
        return;
      if (ExpanderCliparts == null)
        return;
      if (ExpanderRectangles == null)
        return;
      if (ExpanderLines == null)
        return;

      ExpanderDays.Opacity = 1.0;

      ExpanderText.IsExpanded = false;
      ExpanderFotos.IsExpanded = false;
      ExpanderBackground.IsExpanded = false;
      ExpanderMonthThumbs.IsExpanded = false;
      ExpanderStamps.IsExpanded = false;
      ExpanderCliparts.IsExpanded = false;
      ExpanderRectangles.IsExpanded = false;
      ExpanderLines.IsExpanded = false;
      ExpanderApplySettings.IsExpanded = false;

      // DEACTIVATE ALL ARRAY ITEMS
      foreach (object roa in this.ArrayRectangles)
        ((MyRectangleControl)roa).m_bHasFocus = false;
      foreach (object loa in this.ArrayLines)
        ((MyLineControl)loa).m_bHasFocus = false;
      foreach (object poa in this.ArrayImages)
        ((MyImageControl)poa).m_bHasFocus = false;
      foreach (object soa in this.ArrayStamps)
        ((MyImageControl)soa).m_bHasFocus = false;
      foreach (object coa in this.ArrayClipArts)
        ((MyClipArtControl)coa).m_bHasFocus = false;
      foreach (object toa in this.ArrayTexts)
        ((MyTextControl)toa).m_bHasFocus = false;
      foreach (object mtoa in this.ArrayMonthThumbs)
        ((MyMonthThumbControl)mtoa).m_bHasFocus = false;

      // PanelActiveDay is collapsed every time the Days expander opens, whatever was shown there
      // before.
      PanelActiveDay.Visibility = System.Windows.Visibility.Collapsed;

      // The loops above leave the two date controls alone. An existing date focus is kept, and
      // when neither has it the first date control is chosen by default.
      if (m_DateControl.m_bHasFocus == false && m_DateControl02.m_bHasFocus == false)
        m_DateControl.m_bHasFocus = true;

      if (m_bUpdateControls)
        this.UpdateActivation(false);
    }

    private void ExpanderDays_Collapsed(object sender, RoutedEventArgs e)
    {
      if (ExpanderDays == null)
        return;

      if (ExpanderDays.IsExpanded == false)
        ExpanderDays.Opacity = 0.7;
    }

    private void ExpanderMonthThumbs_Expanded(object sender, RoutedEventArgs e)
    {
      if (ExpanderFotos == null)
        return;
      if (ExpanderBackground == null)
        return;
      if (ExpanderText == null)
        return;
      if (ExpanderDays == null)
        return;
      if (ExpanderMonthThumbs == null)
        return;
      if (ExpanderStamps == null)
        return;
      if (ExpanderCliparts == null)
        return;
      if (ExpanderRectangles == null)
        return;
      if (ExpanderLines == null)
        return;



      ExpanderMonthThumbs.Opacity = 1.0;


      ExpanderBackground.IsExpanded = false;
      ExpanderFotos.IsExpanded = false;
      ExpanderDays.IsExpanded = false;
      ExpanderText.IsExpanded = false;
      ExpanderStamps.IsExpanded = false;
      ExpanderCliparts.IsExpanded = false;
      ExpanderRectangles.IsExpanded = false;
      ExpanderLines.IsExpanded = false;
      ExpanderApplySettings.IsExpanded = false;


      // DEACTIVATE ALL ARRAY ITEMS
      foreach (object roa in this.ArrayRectangles)
        ((MyRectangleControl)roa).m_bHasFocus = false;
      foreach (object loa in this.ArrayLines)
        ((MyLineControl)loa).m_bHasFocus = false;
      foreach (object poa in this.ArrayImages)
        ((MyImageControl)poa).m_bHasFocus = false;
      foreach (object soa in this.ArrayStamps)
        ((MyImageControl)soa).m_bHasFocus = false;
      foreach (object coa in this.ArrayClipArts)
        ((MyClipArtControl)coa).m_bHasFocus = false;
      foreach (object toa in this.ArrayTexts)
        ((MyTextControl)toa).m_bHasFocus = false;
      m_DateControl.m_bHasFocus = false;
      m_DateControl02.m_bHasFocus = false;


      // Handle Month Thumbs....
      int nArrayCounter = 0;
      bool bFocusFound = false;
      // Same visibility rule as for texts: only visible thumbs count, and hidden ones drop their
      // focus.
      foreach (MyMonthThumbControl mtc in this.ArrayMonthThumbs)
      {
        if (mtc.Visibility.Equals(System.Windows.Visibility.Visible))
          nArrayCounter++;
        else
          mtc.m_bHasFocus = false;

        if (mtc.m_bHasFocus)
          bFocusFound = true;
      }

      // The fallback focuses the element at index 0 of the array through Array.GetValue. It does
      // not search for the first visible thumb as the text branch does.
      if (nArrayCounter > 0 && !bFocusFound)
        ((MyMonthThumbControl)this.ArrayMonthThumbs.GetValue(0)).m_bHasFocus = true;



      if (m_bUpdateControls)
        this.UpdateActivation(false);
    }

    private void ExpanderMonthThumbs_Collapsed(object sender, RoutedEventArgs e)
    {
      if (ExpanderMonthThumbs == null)
        return;

      if (ExpanderMonthThumbs.IsExpanded == false)
        ExpanderMonthThumbs.Opacity = 0.7;
    }

    private void ExpanderStamps_Expanded(object sender, RoutedEventArgs e)
    {
      if (ExpanderFotos == null)
        return;
      if (ExpanderBackground == null)
        return;
      if (ExpanderText == null)
        return;
      if (ExpanderDays == null)
        return;
      if (ExpanderMonthThumbs == null)
        return;
      if (ExpanderStamps == null)
        return;
      if (ExpanderCliparts == null)
        return;
      if (ExpanderRectangles == null)
        return;
      if (ExpanderLines == null)
        return;

      ExpanderStamps.Opacity = 1.0;


      ExpanderFotos.IsExpanded = false;
      ExpanderBackground.IsExpanded = false;
      ExpanderText.IsExpanded = false;
      ExpanderDays.IsExpanded = false;
      ExpanderCliparts.IsExpanded = false;
      ExpanderMonthThumbs.IsExpanded = false;
      ExpanderRectangles.IsExpanded = false;
      ExpanderLines.IsExpanded = false;
      ExpanderApplySettings.IsExpanded = false;

      // DEACTIVATE ALL ARRAY ITEMS
      foreach (object roa in this.ArrayRectangles)
        ((MyRectangleControl)roa).m_bHasFocus = false;
      foreach (object loa in this.ArrayLines)
        ((MyLineControl)loa).m_bHasFocus = false;
      foreach (object poa in this.ArrayImages)
        ((MyImageControl)poa).m_bHasFocus = false;
      foreach (object toa in this.ArrayTexts)
        ((MyTextControl)toa).m_bHasFocus = false;
      foreach (object coa in this.ArrayClipArts)
        ((MyClipArtControl)coa).m_bHasFocus = false;
      foreach (object mtoa in this.ArrayMonthThumbs)
        ((MyMonthThumbControl)mtoa).m_bHasFocus = false;
      m_DateControl.m_bHasFocus = false;
      m_DateControl02.m_bHasFocus = false;


      // The stamp choices are filled lazily on the first open, while the stamp combo is still
      // empty. Later opens reuse the items already loaded.
      if (ComboStampText.Items.Count.Equals(0))
        AddStamps();


      // Handle Stamps....
      int nArrayCounter = 0;
      bool bFocusFound = false;
      // As for images, the count covers all stamps, not only visible ones. With stamps present but
      // none focused, the first visible stamp gets focus. If all stamps are hidden, none is
      // focused.
      foreach (object roa in this.ArrayStamps)
      {
        if (((MyImageControl)roa).m_bHasFocus)
          bFocusFound = true;
        nArrayCounter++;
      }


      if (nArrayCounter > 0)
      {
        if (!bFocusFound)
        {
          // Unlike the Fotos branch, assigning stamp focus calls no extra check before
          // UpdateActivation.
          foreach (MyImageControl mic in this.ArrayStamps)
            if (mic.Visibility.Equals(System.Windows.Visibility.Visible))
            {
              mic.m_bHasFocus = true;
              break;
            }
        }  
      }









      if (m_bUpdateControls)
        this.UpdateActivation(false);
    }

    private void ExpanderStamps_Collapsed(object sender, RoutedEventArgs e)
    {
      if (ExpanderStamps == null)
        return;

      if (ExpanderStamps.IsExpanded == false)
        ExpanderStamps.Opacity = 0.7;
    }

    private void ExpanderCliparts_Expanded(object sender, RoutedEventArgs e)
    {
      if (ExpanderFotos == null)
        return;
      if (ExpanderBackground == null)
        return;
      if (ExpanderText == null)
        return;
      if (ExpanderDays == null)
        return;
      if (ExpanderMonthThumbs == null)
        return;
      if (ExpanderStamps == null)
        return;
      if (ExpanderCliparts == null)
        return;
      if (ExpanderRectangles == null)
        return;
      if (ExpanderLines == null)
        return;

      ExpanderCliparts.Opacity = 1.0;


      ExpanderFotos.IsExpanded = false;
      ExpanderBackground.IsExpanded = false;
      ExpanderText.IsExpanded = false;
      ExpanderDays.IsExpanded = false;
      ExpanderStamps.IsExpanded = false;
      ExpanderMonthThumbs.IsExpanded = false;
      ExpanderRectangles.IsExpanded = false;
      ExpanderLines.IsExpanded = false;
      ExpanderApplySettings.IsExpanded = false;

      // DEACTIVATE ALL ARRAY ITEMS
      foreach (object roa in this.ArrayRectangles)
        ((MyRectangleControl)roa).m_bHasFocus = false;
      foreach (object loa in this.ArrayLines)
        ((MyLineControl)loa).m_bHasFocus = false;
      foreach (object poa in this.ArrayImages)
        ((MyImageControl)poa).m_bHasFocus = false;
      foreach (object toa in this.ArrayTexts)
        ((MyTextControl)toa).m_bHasFocus = false;
      foreach (object soa in this.ArrayStamps)
        ((MyImageControl)soa).m_bHasFocus = false;
      foreach (object mtoa in this.ArrayMonthThumbs)
        ((MyMonthThumbControl)mtoa).m_bHasFocus = false;
      m_DateControl.m_bHasFocus = false;
      m_DateControl02.m_bHasFocus = false;

      // Clipart choices are loaded on first open, detected by the animals combo still having no
      // items.
      if(ComboClips_Animals.Items.Count.Equals(0))
        AddClipArts();


      // Handle Cliparts....
      int nArrayCounter = 0;
      bool bFocusFound = false;
      // Same keep-or-pick-first-visible rule as stamps, here applied to the clipart array.
      foreach (object roa in this.ArrayClipArts)
      {
        if (((MyClipArtControl)roa).m_bHasFocus)
          bFocusFound = true;
        nArrayCounter++;
      }


      if (nArrayCounter > 0)
      {
        if (!bFocusFound)
        {
          foreach (MyClipArtControl mic in this.ArrayClipArts)
            if (mic.Visibility.Equals(System.Windows.Visibility.Visible))
            {
              mic.m_bHasFocus = true;
              break;
            }
        }
      }








      if (m_bUpdateControls)
        this.UpdateActivation(false);
    }

    private void ExpanderCliparts_Collapsed(object sender, RoutedEventArgs e)
    {
        ExpanderCliparts.Opacity = 0.7;
    }

    // Clipart-Suchoptionen geöffnet
    private void OClips_SearchOptions_Expanded(object sender, RoutedEventArgs e)
    {
      // Marking the routed Expanded event handled stops it from bubbling to handlers on enclosing
      // elements, such as an outer expander's Expanded handler.
      e.Handled = true;
    }

    // Clipart-Suchoptionen geschlossen
    private void OClips_SearchOptions_Collapsed(object sender, RoutedEventArgs e)
    {
      // For the same reason the Collapsed event is marked handled, so closing the search options
      // does not reach an outer Collapsed handler, such as the one that dims ExpanderCliparts.
      e.Handled = true;
    }

    private void ExpanderRectangles_Expanded(object sender, RoutedEventArgs e)
    {
      if (ExpanderFotos == null)
        return;
      if (ExpanderBackground == null)
        return;
      if (ExpanderText == null)
        return;
      if (ExpanderDays == null)
        return;
      if (ExpanderMonthThumbs == null)
        return;
      if (ExpanderStamps == null)
        return;
      if (ExpanderCliparts == null)
        return;
      if (ExpanderRectangles == null)
        return;
      if (ExpanderLines == null)
        return;

      ExpanderRectangles.Opacity = 1.0;


      ExpanderFotos.IsExpanded = false;
      ExpanderBackground.IsExpanded = false;
      ExpanderText.IsExpanded = false;
      ExpanderDays.IsExpanded = false;
      ExpanderMonthThumbs.IsExpanded = false;
      ExpanderStamps.IsExpanded = false;
      ExpanderCliparts.IsExpanded = false;
      ExpanderLines.IsExpanded = false;
      ExpanderApplySettings.IsExpanded = false;


      // DEACTIVATE ALL ARRAY ITEMS
      foreach (object loa in this.ArrayLines)
        ((MyLineControl)loa).m_bHasFocus = false;
      foreach (object poa in this.ArrayImages)
        ((MyImageControl)poa).m_bHasFocus = false;
      foreach (object toa in this.ArrayTexts)
        ((MyTextControl)toa).m_bHasFocus = false;
      foreach (object mtoa in this.ArrayMonthThumbs)
        ((MyMonthThumbControl)mtoa).m_bHasFocus = false;
      foreach (object soa in this.ArrayStamps)
        ((MyImageControl)soa).m_bHasFocus = false;
      foreach (object coa in this.ArrayClipArts)
        ((MyClipArtControl)coa).m_bHasFocus = false;
      m_DateControl.m_bHasFocus = false;
      m_DateControl02.m_bHasFocus = false;


      // Handle Rectangles....
      int nArrayCounter = 0;
      bool bFocusFound = false;
      // Rectangles follow the stamp rule: all entries are counted, an existing focus is kept, and
      // otherwise the first visible rectangle is chosen.
      foreach (object roa in this.ArrayRectangles)
      {
        if (((MyRectangleControl)roa).m_bHasFocus)
          bFocusFound = true;
        nArrayCounter++;
      }


      if (nArrayCounter > 0)
      {
        if (!bFocusFound)
        {
          foreach (MyRectangleControl mic in this.ArrayRectangles)
            if (mic.Visibility.Equals(System.Windows.Visibility.Visible))
            {
              mic.m_bHasFocus = true;
              break;
            }
        }
      }







      if (m_bUpdateControls)
        this.UpdateActivation(false);
    }

    private void ExpanderRectangles_Collapsed(object sender, RoutedEventArgs e)
    {
      if (ExpanderRectangles == null)
        return;

      if (ExpanderRectangles.IsExpanded == false)
        ExpanderRectangles.Opacity = 0.7;
    }

    private void ExpanderLines_Expanded(object sender, RoutedEventArgs e)
    {
      if (ExpanderFotos == null)
        return;
      if (ExpanderBackground == null)
        return;
      if (ExpanderText == null)
        return;
      if (ExpanderDays == null)
        return;
      if (ExpanderMonthThumbs == null)
        return;
      if (ExpanderStamps == null)
        return;
      if (ExpanderCliparts == null)
        return;
      if (ExpanderRectangles == null)
        return;
      if (ExpanderLines == null)
        return;

      ExpanderLines.Opacity = 1.0;


      ExpanderFotos.IsExpanded = false;
      ExpanderBackground.IsExpanded = false;
      ExpanderText.IsExpanded = false;
      ExpanderDays.IsExpanded = false;
      ExpanderMonthThumbs.IsExpanded = false;
      ExpanderStamps.IsExpanded = false;
      ExpanderCliparts.IsExpanded = false;
      ExpanderRectangles.IsExpanded = false;
      ExpanderApplySettings.IsExpanded = false;


      // DEACTIVATE ALL ARRAY ITEMS
      foreach (object roa in this.ArrayRectangles)
        ((MyRectangleControl)roa).m_bHasFocus = false;
      foreach (object poa in this.ArrayImages)
        ((MyImageControl)poa).m_bHasFocus = false;
      foreach (object toa in this.ArrayTexts)
        ((MyTextControl)toa).m_bHasFocus = false;
      foreach (object mtoa in this.ArrayMonthThumbs)
        ((MyMonthThumbControl)mtoa).m_bHasFocus = false;
      foreach (object soa in this.ArrayStamps)
        ((MyImageControl)soa).m_bHasFocus = false;
      foreach (object coa in this.ArrayClipArts)
        ((MyClipArtControl)coa).m_bHasFocus = false;
      m_DateControl.m_bHasFocus = false;
      m_DateControl02.m_bHasFocus = false;

      // Handle Lines....
      int nArrayCounter = 0;
      bool bFocusFound = false;
      // Lines follow the same rule, with MyLineControl entries and the first visible line as the
      // fallback.
      foreach (object roa in this.ArrayLines)
      {
        if (((MyLineControl)roa).m_bHasFocus)
          bFocusFound = true;
        nArrayCounter++;
      }


      if (nArrayCounter > 0)
      {
        if (!bFocusFound)
        {
          foreach (MyLineControl mic in this.ArrayLines)
            if (mic.Visibility.Equals(System.Windows.Visibility.Visible))
            {
              mic.m_bHasFocus = true;
              break;
            }
        }  
      }








      if (m_bUpdateControls)
        this.UpdateActivation(false);
    }

    private void ExpanderLines_Collapsed(object sender, RoutedEventArgs e)
    {
      if (ExpanderLines == null)
        return;

      if (ExpanderLines.IsExpanded == false)
        ExpanderLines.Opacity = 0.7;
    }

    private void ExpanderApplySettings_Expanded(object sender, RoutedEventArgs e)
    {
      // Only the six expanders closed below are null-checked here.
      if (ExpanderFotos == null)
        return;
      if (ExpanderBackground == null)
        return;
      if (ExpanderText == null)
        return;
      if (ExpanderDays == null)
        return;
      if (ExpanderMonthThumbs == null)
        return;
      if (ExpanderStamps == null)
        return;



      ExpanderApplySettings.Opacity = 1.0;


      // Opening Apply Settings collapses only these six expanders. It changes no focus flags and
      // does not call UpdateActivation, so the current selection stays in place for the apply
      // step.
      ExpanderBackground.IsExpanded = false;
      ExpanderFotos.IsExpanded = false;
      ExpanderDays.IsExpanded = false;
      ExpanderText.IsExpanded = false;
      ExpanderMonthThumbs.IsExpanded = false;
      ExpanderStamps.IsExpanded = false;
    }

    private void ExpanderApplySettings_Collapsed(object sender, RoutedEventArgs e)
    {
      ExpanderApplySettings.Opacity = 0.7;
    }

    /// <summary>
    /// Smart Guides only changes its own opacity and does not take part in the accordion.
    /// </summary>
    private void ExpanderSmartGuides_Expanded(object sender, RoutedEventArgs e)
    {
      ExpanderSmartGuides.Opacity = 1.0;
    }
    private void ExpanderSmartGuides_Collapsed(object sender, RoutedEventArgs e)
    {
      ExpanderSmartGuides.Opacity = 0.7;
    }



    void EnableSeitenwechsel(bool bValue)
    {
      // Disabling EditorLeft while a page or date change runs blocks input on that editor between
      // the save and the reload.
      EditorLeft.IsEnabled = bValue;    
    }

    private void ComboDay_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      // Four guards: before initialisation or project load, and during a control update or an
      // upload, a day change does nothing. Programmatic combo changes made during those phases
      // therefore neither save nor reload.
      if (this.m_bInitReady == false)
        return;
      if (this.m_bProjectLoaded == false)
        return;
      if (this.m_bUpdateControlsRunning == true)
        return;
      if (this.m_bUploadRunning == true)
        return;

      // The project is saved under the current name only while m_bHandleDateSelection is true.
      // PageBack_Click clears it while it changes the year itself.
      if (m_bHandleDateSelection)
      {
        EnableSeitenwechsel(false);
        SaveSettings2XML(this.m_strProjectName, false);
      }

      // Date_SelectionChanged(true) runs even when the save was skipped, so the page for the new
      // date is still loaded.
      Date_SelectionChanged(true);

      // The editor is re-enabled unconditionally, also on the path where it was never disabled.
      EnableSeitenwechsel(true);
    }

    private void ComboMonth_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      if (this.m_bInitReady == false)
        return;
      if (this.m_bProjectLoaded == false)
        return;
      if (this.m_bUpdateControlsRunning == true)
        return;
      if (this.m_bUploadRunning == true)
        return;

      if (m_bHandleDateSelection)
      {
        EnableSeitenwechsel(false);
        SaveSettings2XML(this.m_strProjectName, false);
      }

      Date_SelectionChanged(true);

      EnableSeitenwechsel(true);
    }

    void Year_SelectionChanged()
    {
      if (this.m_bInitReady == false)
        return;
      if (this.m_bProjectLoaded == false)
        return;
      if (this.m_bUpdateControlsRunning == true)
        return;
      if (this.m_bUploadRunning == true)
        return;
      // Unlike the day and month handlers, a cleared m_bHandleDateSelection stops this method
      // entirely: no save, no date reload and no school-holiday reload. This lets PageBack_Click
      // change ComboYear silently.
      if (m_bHandleDateSelection == false)
        return;

      if (m_bHandleDateSelection)
      {
        EnableSeitenwechsel(false);
        SaveSettings2XML(this.m_strProjectName, false);
      }

      Date_SelectionChanged(true);

      EnableSeitenwechsel(true);

      // For product type 4 the month list is rebuilt for the new year and the old month index is
      // restored if it still exists. Example: index 5 with only 4 items fails the check 3 >= 5, so
      // index 1 is selected instead.
      if (4 == m_nProductType)
      {
        int monthIndex = ComboMonth.SelectedIndex;
        AddMonthItems();

        if (ComboMonth.Items.Count - 1 >= monthIndex)
          ComboMonth.SelectedIndex = monthIndex;
        else
          ComboMonth.SelectedIndex = 1;
 
        // The date is applied a second time because the month selection may have changed after the
        // first Date_SelectionChanged call. Setting ComboMonth.SelectedIndex can also raise
        // ComboMonth_SelectionChanged, which applies its own guards.
        Date_SelectionChanged(true);
      }

      // The school holidays are loaded per year, so they are loaded again for the new year.
      SetSchoolHolidays();
    }

    private void ComboYear_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      // Delegates to Year_SelectionChanged, which holds the logic so that it can run without a
      // combo event.
      Year_SelectionChanged();
    }

    private void ComboPage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      if (this.m_bInitReady == false)
        return;
      if (this.m_bProjectLoaded == false)
        return;
      if (this.m_bUpdateControlsRunning == true)
        return;
      if (this.m_bUploadRunning == true)
        return;

      // Before a page switch all objects are deactivated and then the project is saved, so the
      // stored state carries no active selection.
      if (m_bHandleDateSelection)
      {
        EnableSeitenwechsel(false);
        DeactivateAllObjects();
        SaveSettings2XML(this.m_strProjectName, false);
      }

      // ComboPage is zero-based while GetPageCollage takes page numbers from 1. Example: index 0
      // loads page 1.
      GetPageCollage(ComboPage.SelectedIndex + 1);

      EnableSeitenwechsel(true);
    }

    private void PageBack_Click(object sender, RoutedEventArgs e)
    {
      if (this.m_bInitReady == false)
        return;
      if (this.m_bProjectLoaded == false)
        return;

      EnableSeitenwechsel(false);


      // nMaxIndex is the month index chosen when stepping back into the previous year for types 0
      // and 3. It is 12 for PT_Standard and PT_Deluxe, 24 for PT_DeluxeQuer, m_nNumberOfWeeks for
      // PT_Wochenkalender and 19 for PT_CrossRow_Countdown. Any other type keeps the default of 1.
      int nMaxIndex = 1;
      switch (this.m_nProductType)
      {
        case (byte)eProdType.PT_Standard:
        case (byte)eProdType.PT_Deluxe:
          nMaxIndex = 12;
          break;
        case (byte)eProdType.PT_DeluxeQuer:
          nMaxIndex = 24;
          break;
        case (byte)eProdType.PT_Wochenkalender:
          nMaxIndex = m_nNumberOfWeeks;
          break;
        case (byte)eProdType.PT_CrossRow_Countdown:
          nMaxIndex = 19;
          break;
        default:
          break;
      }


      // Setting the flag here makes every combo decrement below raise a handler that saves the
      // project before loading the new date. Only the type 4 and type 0/3 year steps clear it for
      // a moment.
      m_bHandleDateSelection = true; // werden gesetzt nach der überprüfung, also vor jedem return!

      // For type 20 with a day above the first, stepping back is a day decrement.
      // ComboDay_SelectionChanged then does the save and the date reload.
      if (this.m_nProductType.Equals((byte)20) && ComboDay.SelectedIndex > 0) // kalenderstart mit countdown
        ComboDay.SelectedIndex--;
      else if (this.m_nProductType.Equals((byte)10) && ComboPage.SelectedIndex > 0)
      {
        // For type 10 the thumbnail of the current page is stored first. Then GetPageCollage
        // receives the zero-based index as a page number, which is the page before the current
        // one. Example: index 3 is page 4, so page 3 loads.
        SaveThumbnailImage(false);
        GetPageCollage(ComboPage.SelectedIndex);
      }
      else
      {
        // Every type except 20 steps back one month while the month index is above 0, including
        // type 10 when already on its first page. A type 20 that reaches this point is already on
        // its first day and goes to the message below.
        if (!this.m_nProductType.Equals((byte)20) && this.ComboMonth.SelectedIndex > 0)
          this.ComboMonth.SelectedIndex--;
        else
        {
          // On the first page of type 1 or type 20 there is nothing to go back to, so only an
          // information box is shown and no selection changes.
          if (1 == m_nProductType)
            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Ewige Kalender haben vor dem Deckblatt keine weiteren Seiten.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
          else if(20 == m_nProductType)
            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Countdown-Kalender haben vor dem Deckblatt keine weiteren Seiten.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
          else if (4 == m_nProductType)//weekly
          {
            // For type 4 the year goes back only if an earlier year is listed. On the first year
            // nothing happens.
            if (ComboYear.SelectedIndex > 0)
            {
              // With the flag cleared, the year change runs Year_SelectionChanged to no effect,
              // and AddMonthItems rebuilds the months for the earlier year without a save or a
              // date load in between.
              m_bHandleDateSelection = false;
              ComboYear.SelectedIndex--;
              AddMonthItems();
              m_bHandleDateSelection = true;
              // The flag is restored before the last month of the rebuilt list is selected. That
              // selection therefore saves and loads through ComboMonth_SelectionChanged as usual.
              ComboMonth.SelectedIndex = ComboMonth.Items.Count - 1;
              // The school holidays are reloaded here because Year_SelectionChanged returned early
              // and did not load them for the earlier year.
              SetSchoolHolidays();
            }
          }
          else if (this.m_nProductType == 0 || 3 == m_nProductType)
          {
            // For types 0 and 3 the year is changed the same silent way, but the month list is not
            // rebuilt.
            if (ComboYear.SelectedIndex > 0) // prüfung in sich selbst ob eins davor: cmbindex-1
            {
              m_bHandleDateSelection = false;
              ComboYear.SelectedIndex--;
              m_bHandleDateSelection = true;
              // The month jumps to nMaxIndex from the switch. Example: PT_Deluxe gives index 12,
              // and the restored flag makes that change save and reload through the month handler.
              ComboMonth.SelectedIndex = nMaxIndex;
              SetSchoolHolidays();
            }
          }
        }
      }

      // Every branch above reaches this line, so the editor is re-enabled after each back step,
      // including the message-only cases.
      EnableSeitenwechsel(true);
    }
  }
}
