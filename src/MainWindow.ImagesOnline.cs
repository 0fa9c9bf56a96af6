/*
 * Places pictures fetched over the network on the calendar page, either in a new image slot or in
 * place of the focused image, and fills the clipart browser from an SFTP server. Clipart themes
 * are directory names, read once when the expander is first opened. Choosing a theme lists its PNG
 * files and loads each as a thumbnail whose Tag holds the download URI. The add and replace paths
 * read that Tag and pass it to MyImageControl.SetSourceImageOnline with an isolated-storage target
 * named from year, month and slot number. Replace also stores undo snapshots for the current and
 * the next undo step before calling SaveUndoSettings.
 */
using Ical.Net;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;
using Microsoft.Win32;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PrintDialog = System.Windows.Controls.PrintDialog;
using PrintDocument = PdfSharp.Pdf.PdfDocument;
using PrintPage = PdfSharp.Pdf.PdfPage;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using System.IO.Packaging;
using System.IO.Ports;
using System.Management;
using System.Net.Sockets;
using System.Net.Mail;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;
using Renci.SshNet;
using Renci.SshNet.Common;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using WinSCP;

namespace Designer
{
  /// <summary>
  /// Interaktionslogik für MainWindow.xaml
  /// </summary>
  public partial class MainWindow : System.Windows.Window
  {
    /// <summary>
    /// Puts the picture from the single selected online thumbnail into the first focused image
    /// control, keeping the old and the new file as undo snapshots.
    /// </summary>
    private void ReplaceImageOnline()
    {
      try
      {
        if (ListImagesOnlineThumbs.SelectedItems.Count != 1)
          return;

        // Set for the whole operation and cleared after the catch block, so it is also reset when
        // a step throws.
        m_bUpdateControlsRunning = true;

        this.Cursor = Cursors.Wait;

        // Only the first focused control is changed; the break after the zoom reset ends the loop.
        foreach (MyImageControl image in ArrayImages)
        {
          if (image.m_bHasFocus)
          {
            #region Undo
            // First snapshot: the current file moves into the folder of the current undo step, so
            // that folder keeps the state before the change.
            using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
              string strPathSourceImages = m_strProjectName + "/images/";
              string strPathDestImages = m_strProjectName + "/undo/";
              // make filename of undo step
              string strUndoStep = "";
              // Zero-pads the step to four digits, e.g. 7 gives "0007", 42 gives "0042", 123 gives
              // "0123". A step at or above NR_OF_MAX_UNDO_STEPS leaves the name empty.
              if (m_nUndoStep < 10)
                strUndoStep = "000" + m_nUndoStep.ToString();
              else if (m_nUndoStep < 100)
                strUndoStep = "00" + m_nUndoStep.ToString();
              else if (m_nUndoStep < 1000)
                strUndoStep = "0" + m_nUndoStep.ToString();
              else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                strUndoStep = m_nUndoStep.ToString();

              strPathDestImages += strUndoStep + "/";

              if (!isoFile.DirectoryExists(strPathDestImages))
                isoFile.CreateDirectory(strPathDestImages);

              // The name identifies the slot by year, month and m_nArrayNr without padding, so
              // month 3 and slot 5 end in "_3_5.png". The same name is built for destURI, so the
              // snapshot and the download refer to one file.
              string strFilenameImage = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + image.m_nArrayNr.ToString() + ".png";
              string strFileSourceImages = strPathSourceImages + strFilenameImage; // old image
              string strFileDestImages = strPathDestImages + strFilenameImage; // undo image

              // If the slot has no file yet, nothing is stored for this step.
              if (isoFile.FileExists(strFileSourceImages))
              {
                // The existing snapshot is deleted first because the isolated-storage move and
                // copy calls do not overwrite an existing target.
                if (isoFile.FileExists(strFileDestImages))
                  isoFile.DeleteFile(strFileDestImages);
                // Moving rather than copying takes the old file out of the images folder before
                // the download writes to the same path.
                isoFile.MoveFile(strFileSourceImages, strFileDestImages); // save old image for redo
              }
            }
            #endregion

            // load online-image to isolatedstorage as png
            string sourceURI = ((Image)ListImagesOnlineThumbs.SelectedItem).Tag.ToString();
            string destURI = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + image.m_nArrayNr.ToString() + ".png";
            // Downloads the picture and stores it under destURI in the project's images folder.
            image.SetSourceImageOnline(sourceURI, m_strProjectName, destURI);

            #region Undo
            // Second snapshot: the new file is copied into the next step's folder. With step 7,
            // folder 0007 holds the old picture and 0008 the new one.
            using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
              string strPathSourceImages = m_strProjectName + "/images/";
              string strPathDestImages = m_strProjectName + "/undo/";
              // make filename of undo step
              string strUndoStep = "";
              int nUndoStepTemp = m_nUndoStep + 1;
              if (nUndoStepTemp < 10)
                strUndoStep = "000" + nUndoStepTemp.ToString();
              else if (nUndoStepTemp < 100)
                strUndoStep = "00" + nUndoStepTemp.ToString();
              else if (nUndoStepTemp < 1000)
                strUndoStep = "0" + nUndoStepTemp.ToString();
              else if (nUndoStepTemp < NR_OF_MAX_UNDO_STEPS)
                strUndoStep = nUndoStepTemp.ToString();

              strPathDestImages += strUndoStep + "/";

              if (!isoFile.DirectoryExists(strPathDestImages))
                isoFile.CreateDirectory(strPathDestImages);

              string strFilenameImage = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + image.m_nArrayNr.ToString() + ".png";
              string strFileSourceImages = strPathSourceImages + strFilenameImage; // new image
              string strFileDestImages = strPathDestImages + strFilenameImage; // undo image

              if (isoFile.FileExists(strFileSourceImages))
              {
                if (isoFile.FileExists(strFileDestImages))
                  isoFile.DeleteFile(strFileDestImages);
                // Copy, not move, because the images folder must keep the new picture for display.
                isoFile.CopyFile(strFileSourceImages, strFileDestImages);
              }
            }
            #endregion

            // A new picture starts unzoomed and unpanned, and the sliders and pan controls are
            // reset to match.
            image.m_nImageZoom = image.m_nImageZoomMoveH = image.m_nImageZoomMoveV = 0;
            SliderImageZoom.Value = SliderImageZoomMoveH.Value = SliderImageZoomMoveV.Value = 0;
            ImageZoomMoveH.Visibility = ImageZoomMoveV.Visibility = Visibility.Collapsed;
            break;
          }
        }

        // Called even when no control had focus and nothing was replaced.
        SaveUndoSettings(false);

        GetAvailableIS();

        this.Cursor = null;
      }
      catch (Exception ex)
      {
        AddError("ReplaceImageOnline", ex.Message);
      }

      m_bUpdateControlsRunning = false;
    }
    private void ButtonAddOnlineImage_Click(object sender, RoutedEventArgs e)
    {
      AddImageOnline();
    }
    /// <summary>
    /// Shows the next free image control with the picture selected in listThumbs, which defaults to
    /// the online image list, and resets every image property and its editor control to defaults.
    /// </summary>
    private void AddImageOnline(ListBox listThumbs = null)
    {
      try
      {
        // A null argument falls back to the online image list, so the clipart path can pass its
        // own list.
        listThumbs = listThumbs ?? ListImagesOnlineThumbs;
        if (listThumbs.SelectedItems.Count != 1)
          return;

        m_bUpdateControlsRunning = true;

        this.Cursor = Cursors.Wait;

        // Counts controls up to the first collapsed one; with slots 0 to 2 visible and slot 3
        // collapsed, nNrImage is 3. Visible controls after a gap are not counted, so a gap is
        // filled first.
        int nNrImage = 0;
        foreach (MyImageControl images in ArrayImages)
        {
          if (images.Visibility.Equals(Visibility.Collapsed))
            break;
          nNrImage++;
        }

        // Other objects lose focus so that only the new image is active.
        DeactivateAllObjects();

        if (ArrayImages.GetValue(nNrImage) != null)
        {
          MyImageControl newImage = (MyImageControl)ArrayImages.GetValue(nNrImage);
          newImage.Visibility = Visibility.Visible;
          newImage.m_bHasFocus = true;
          newImage.m_bKeepImageRatio = true;
          newImage.m_nImageZoom = newImage.m_nImageZoomMoveH = newImage.m_nImageZoomMoveV = 0;
          SliderImageZoom.Value = SliderImageZoomMoveH.Value = SliderImageZoomMoveV.Value = 0;
          ImageZoomMoveH.Visibility = ImageZoomMoveV.Visibility = Visibility.Collapsed;

          // load online-image to isolatedstorage as png
          string sourceURI = ((Image)listThumbs.SelectedItem).Tag.ToString();
          string destURI = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + newImage.m_nArrayNr.ToString() + ".png";
          newImage.SetSourceImageOnline(sourceURI, m_strProjectName, destURI);


          m_bUpdateControlsRunning = true;

          // Initial 50 is always replaced by the computed value below.
          double dWidthRel = 50;

          // Width as a percentage of page width, derived from 80 % of page height times
          // m_dImageSizeRatio. On a page 800 wide and 600 high, a ratio of 0.75 gives 600 × 0.8 ×
          // 0.75 / 800 × 100 = 45; a ratio of 1.5 gives 90, which is cut to 50 below.
          dWidthRel = CanvasPage.Height * 0.8 * newImage.m_dImageSizeRatio / CanvasPage.Width * 100;

          if (dWidthRel > 50)
            dWidthRel = 50;

          // default-Parameter setzen
          UpDownImageWidth.Value = newImage.m_WidthRel = dWidthRel;
          newImage.SetWidth(Convert.ToDouble(UpDownImageWidth.Value));
          CheckImageCenterX.IsChecked = CheckImageCenterY.IsChecked = false;
          newImage.m_bCenterX = newImage.m_bCenterY = false;
          UpDownImagePosX.Value = newImage.m_PosXRel = 0;
          // Converts the relative position into canvas units: PosX 0 % gives left 0, and PosY 20 %
          // on a page 600 high gives top 120.
          newImage.m_PosX = CanvasPage.Width * Convert.ToDouble(UpDownImagePosX.Value) / 100.0;
          Canvas.SetLeft(newImage, newImage.m_PosX);
          UpDownImagePosY.Value = newImage.m_PosYRel = 20;
          newImage.m_PosY = CanvasPage.Height * Convert.ToDouble(UpDownImagePosY.Value) / 100.0;
          Canvas.SetTop(newImage, newImage.m_PosY);

          UpDownImageRotationZ.Value = 0;
          newImage.SetProjectionZ(Convert.ToDouble(UpDownImageRotationZ.Value), true);

          CheckImageKeepRatio.IsChecked = true;
          // The ratio lock is switched on both on the control and through SetKeepImageRatio,
          // matching m_bKeepImageRatio set above.
          newImage.SetKeepImageRatio(true, false);

          CheckImageSkew.IsChecked = false;
          newImage.ShowSkew(false, true);

          UpDownImageSkewX.Value = 0;
          newImage.SetSkewX(Convert.ToDouble(UpDownImageSkewX.Value), true);
          UpDownImageSkewY.Value = 0;
          newImage.SetSkewY(Convert.ToDouble(UpDownImageSkewY.Value), true);


          CheckImageCornerRadius.IsChecked = false;
          newImage.m_bRoundedCorners = false;
          // The radius is preset to 20 even though rounded corners are off, so enabling them later
          // starts from that value.
          SliderImageCornerRadius.Value = 20;
          newImage.SetRoundedCorners(Convert.ToDouble(SliderImageCornerRadius.Value), true);


          CheckImageBorder.IsChecked = false;
          newImage.ShowStroke(false, true);
          UpDownImageBorderThickness.Value = 10;
          newImage.SetStrokeThickness(Convert.ToDouble(UpDownImageBorderThickness.Value), true);
          UpDownImageBorderDistance.Value = 0;
          newImage.SetStrokeDistance(Convert.ToDouble(UpDownImageBorderDistance.Value), true);
          ColorPickerImageBorder.Background = new SolidColorBrush(Colors.Gray);
          newImage.SetStrokeColor(Colors.Gray);


          CheckImageEffektShadow.IsChecked = false;
          newImage.ShowShadow(false, true);
          UpDownImageEffektShadowDepth.Value = 20;
          newImage.SetShadowDepth(Convert.ToDouble(UpDownImageEffektShadowDepth.Value));
          UpDownImageEffektBlurRadius.Value = 0;
          newImage.SetShadowBlurRadius(Convert.ToDouble(UpDownImageEffektBlurRadius.Value));
          UpDownImageEffektDirection.Value = 45;
          newImage.SetShadowDirection(Convert.ToDouble(UpDownImageEffektDirection.Value));
          ColorPickerImageEffekt.Background = new SolidColorBrush(Colors.Gray);
          newImage.SetShadowColor(Colors.Gray);


          CheckImageEffektFrame.IsChecked = false;
          // The frame list is set to index 0 and the image gets the first frame file with distance
          // 0 and the frame switched off, so the list and the image agree.
          ListImageFramesThumbs.SelectedIndex = 0;
          UpDownImageFrameDistance.Value = 0;
          newImage.ShowFrame(false, 0, "Frames/001.png", true);


          CheckImageMirror.IsChecked = false;
          newImage.ShowMirror(false, true);
          UpDownImageMirrorAngle.Value = 0;
          newImage.SetMirrorAngle(Convert.ToDouble(UpDownImageMirrorAngle.Value));
          UpDownImageMirrorHeight.Value = 100;
          newImage.SetMirrorHeight(Convert.ToDouble(UpDownImageMirrorHeight.Value));
          UpDownImageMirrorDistance.Value = 10;
          newImage.SetMirrorDistance(Convert.ToDouble(UpDownImageMirrorDistance.Value));
          UpDownImageMirrorStrength.Value = 50;
          newImage.SetMirrorStrength(Convert.ToDouble(UpDownImageMirrorStrength.Value));
          UpDownImageMirrorGradientStop01.Value = 50;
          newImage.SetMirrorGradientStop01(Convert.ToDouble(UpDownImageMirrorGradientStop01.Value));
          UpDownImageMirrorGradientStop02.Value = 100;
          newImage.SetMirrorGradientStop02(Convert.ToDouble(UpDownImageMirrorGradientStop02.Value));

          // Crop mode is copied from the radio buttons rather than reset, so a new image takes the
          // crop choice currently shown.
          newImage.m_bIsCroppingFree = (bool)RadioCropImage_Free.IsChecked;
          newImage.m_bIsCroppingEllipse = (bool)RadioCropImage_Ellipse.IsChecked;
          newImage.m_bIsCroppingRect = (bool)RadioCropImage_Rect.IsChecked;

          // Raises the new image above the other objects, starting from its own z-index.
          BringObject2Front(newImage.m_nZIndex);

          m_bUpdateControlsRunning = false;
        }

        // Runs even when no free slot was found, so the editor state is refreshed in every case.
        UpdateActivation(true);

        GetAvailableIS();

        this.Cursor = null;
      }
      catch (Exception ex)
      {
        AddError("ButtonAddImageOnline_Click", ex.Message);
      }

      m_bUpdateControlsRunning = false;
    }
    /// <summary>
    /// Shows the add button only while a thumbnail is selected and fewer than 40 image controls are
    /// visible, and the replace button only when a thumbnail is selected and some control has
    /// focus. The theme radio buttons decide whether the combo box or the text box supplies the
    /// search theme.
    /// </summary>
    private void UpdateControlsImagesOnline()
    {
      int nTemp = 0;
      bool bImageIsSelected = false;
      foreach (MyImageControl image in ArrayImages)
      {
        if (image.Visibility.Equals(Visibility.Visible))
          nTemp++;
        if (image.m_bHasFocus)
          bImageIsSelected = true;
      }
      ButtonAddOnlineImage.Visibility = (ListImagesOnlineThumbs.SelectedItems.Count > 0 && nTemp < 40) ? Visibility.Visible : Visibility.Collapsed;
      ButtonReplaceOnlineImage.Visibility = ((ListImagesOnlineThumbs.SelectedItems.Count > 0) & bImageIsSelected) ? Visibility.Visible : Visibility.Collapsed;
      ComboImagesOnline_Selection.Visibility = (bool)RadioImagesOnline_ThemaStandard.IsChecked ? Visibility.Visible : Visibility.Collapsed;
      TextBoxImagesOnline_Selection.Visibility = (bool)RadioImagesOnline_ThemaCustomer.IsChecked ? Visibility.Visible : Visibility.Collapsed;
    }
    private void RadioImagesOnline_ThemaStandard_Click(object sender, RoutedEventArgs e)
    {
      UpdateControlsImagesOnline();
    }
    private void RadioImagesOnline_ThemaCustomer_Click(object sender, RoutedEventArgs e)
    {
      UpdateControlsImagesOnline();
      // Moves focus to the text box so that a custom theme can be typed right away.
      TextBoxImagesOnline_Selection.Focus();
    }
    private void ExpanderClipartsOnline_Expanded(object sender, RoutedEventArgs e)
    {
      // Themes are read only while the combo is empty, so reopening the expander reuses the list.
      if (ComboClipartsOnline_Themes.Items.Count.Equals(0))
      {
        ClipartsOnline_ReadThemes();
      }
    }
    private void ComboClipartsOnline_Themes_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Also fires when ClipartsOnline_ReadThemes selects index 0, so the first theme's thumbnails
      // load right after the themes.
      ClipartsOnline_ReadThumbs((ComboClipartsOnline_Themes.SelectedItem as ListBoxItem).Content.ToString());
    }
    /// <summary>
    /// Fills the theme combo with the entry names of the SFTP start directory.
    /// </summary>
    private void ClipartsOnline_ReadThemes()
    {
      try
      {
        this.Cursor = Cursors.Wait;

        DoEvents(true);

        string strUser = "sftp_cliparts@clipart-host.example";
        string strPwd = "<SFTP_PASSWORD>";

        using (var client = new SftpClient("ssh.strato.de", strUser, strPwd))
        {
          client.Connect();
          // An empty path lists the directory the session starts in.
          IEnumerable<Renci.SshNet.Sftp.ISftpFile> objects = client.ListDirectory("");
          foreach (var obj in objects)
          {
            // Names of one or two characters are skipped, which removes the "." and ".." entries.
            if (obj.Name.Length > 2)
            {
              ListBoxItem item = new ListBoxItem();
              item.Content = obj.Name;
              ComboClipartsOnline_Themes.Items.Add(item);
            }
          }
          client.Disconnect();
        }
        if (ComboClipartsOnline_Themes.Items.Count > 0)
        {
          // Sorting applies to the view, so index 0 below selects the alphabetically first theme.
          ComboClipartsOnline_Themes.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Content", System.ComponentModel.ListSortDirection.Ascending));
          ComboClipartsOnline_Themes.SelectedIndex = 0;
        }

        this.Cursor = null;
      }
      catch (SshConnectionException)
      {
        // Each SSH.NET connection, socket and authentication failure has its own message; any
        // other exception falls through to the last handler, which shows its text.
        this.Cursor = null;
        Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Cannot connect to the server.", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      catch (SocketException)
      {
        this.Cursor = null;
        Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Unable to establish the socket.", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      catch (SshAuthenticationException)
      {
        this.Cursor = null;
        Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Authentication of SSH session failed.", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      catch (Exception ex)
      {
        this.Cursor = null;
        Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Verbindung kann nicht hergestellt werden:\n" + ex.Message + "\nBitte wählen Sie im Menü 'Übertragungsoptionen' einen anderen Server");
      }
    }
    /// <summary>
    /// Replaces the clipart thumbnail list with one Image for each PNG file in the theme directory.
    /// </summary>
    private void ClipartsOnline_ReadThumbs(string strThema)
    {
      try
      {
        this.Cursor = Cursors.Wait;

        DoEvents(true);

        // Cleared first so that thumbnails of two themes never mix.
        ListClipartsOnline_Thumbs.Items.Clear();

        string strUser = "sftp_cliparts@clipart-host.example";
        string strPwd = "<SFTP_PASSWORD>";
        string strServer = "ssh.strato.de";
        string ml_URI = "";
        using (var client = new SftpClient(strServer, strUser, strPwd))
        {
          client.Connect();
          IEnumerable<Renci.SshNet.Sftp.ISftpFile> files = client.ListDirectory(strThema);
          foreach (var file in files)
          {
            // The last three characters are compared case-insensitively, so "Sun.PNG" passes. The
            // length check skips names under three characters, which keeps the Substring start
            // from going negative.
            if (file.Name.Length > 2 && file.Name.Substring(file.Name.Length - 3, 3).ToLower().Equals("png"))
            {                          
              #region NewThumbnails
              BitmapImage image = new BitmapImage();
              image.BeginInit();
              // Decoding at 70 pixels wide keeps each thumbnail small. OnLoad reads all the data
              // during loading, so no stream stays open afterwards.
              image.DecodePixelWidth = 70;
              image.CacheOption = BitmapCacheOption.OnLoad;
              RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.LowQuality);
              // The web address is a fixed base with the file's SFTP full path appended, so the
              // listing and the download refer to the same file.
              ml_URI = "https://www.clipart-host.example/cliparts" + file.FullName;
              image.UriSource = new Uri(ml_URI);
              image.EndInit();
              // Pumps UI events until the download ends, so the method blocks per file while the
              // window keeps redrawing and thumbnails appear one at a time.
              while (image.IsDownloading)
              {
                DoEvents(true);
              }
              // Freezing makes the downloaded bitmap read-only after loading.
              image.Freeze();
              Image img = new Image();
              img.Width = img.Height = 72;
              img.Stretch = Stretch.Uniform;
              img.Source = image;
              // The Tag carries the full URI that ReplaceClipartOnline and AddImageOnline read
              // back as sourceURI.
              img.Tag = ml_URI;
              ListClipartsOnline_Thumbs.Items.Add(img);
              // Scrolls to the newest thumbnail so the list visibly grows during loading.
              ListClipartsOnline_Thumbs.ScrollIntoView(ListClipartsOnline_Thumbs.Items[ListClipartsOnline_Thumbs.Items.Count - 1]);
              #endregion
            }
          }
          client.Disconnect();
        }

        if (ListClipartsOnline_Thumbs.Items.Count.Equals(0))
        {
          Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Keine Cliparts für dieses Thema gefunden.", "Online-Bilder", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        else
        {
          // Selects the last thumbnail added, which is also the one last scrolled into view.
          ListClipartsOnline_Thumbs.SelectedIndex = ListClipartsOnline_Thumbs.Items.Count - 1;
        }

        this.Cursor = null;
      }
      catch (SshConnectionException)
      {
        this.Cursor = null;
        Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Cannot connect to the server.", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      catch (SocketException)
      {
        this.Cursor = null;
        Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Unable to establish the socket.", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      catch (SshAuthenticationException)
      {
        this.Cursor = null;
        Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Authentication of SSH session failed.", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      catch (Exception ex)
      {
        this.Cursor = null;
        Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Verbindung kann nicht hergestellt werden:\n" + ex.Message + "\nBitte wählen Sie im Menü 'Übertragungsoptionen' einen anderen Server");
      }
    }
    private void ButtonReplaceClipartsOnline_Click(object sender, RoutedEventArgs e)
    {
      ReplaceClipartOnline();
    }
    private void ButtonAddClipartsOnline_Click(object sender, RoutedEventArgs e)
    {
      AddClipartOnline();
    }
    /// <summary>
    /// A double click replaces the picture when any image control has focus and otherwise adds a
    /// new image.
    /// </summary>
    private void ListClipartsOnlineThumbs_MouseDoubleClick(object sender, RoutedEventArgs e)
    {
      try
      {
        if (!ListClipartsOnline_Thumbs.SelectedItems.Count.Equals(1))
          return;

        bool bImageIsSelected = false;
        foreach (MyImageControl image in ArrayImages)
        {
          if (image.m_bHasFocus)
          {
            bImageIsSelected = true;
            break;
          }
        }
        if (bImageIsSelected)
        {
          ReplaceClipartOnline();
        }
        else
        {
          AddClipartOnline();
        }
      }
      catch (Exception ex)
      {
        AddError("ListClipartsOnlineThumbs_MouseDoubleClick", ex.Message);
      }
    }
    /// <summary>
    /// Same steps as ReplaceImageOnline, but the URI comes from the selected clipart thumbnail. The
    /// old file goes into the current undo step's folder and the new one into the next step's
    /// folder.
    /// </summary>
    private void ReplaceClipartOnline()
    {
      try
      {
        if (ListClipartsOnline_Thumbs.SelectedItems.Count != 1)
          return;

        m_bUpdateControlsRunning = true;

        this.Cursor = Cursors.Wait;

        foreach (MyImageControl image in ArrayImages)
        {
          if (image.m_bHasFocus)
          {
            #region Undo
            using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
              string strPathSourceImages = m_strProjectName + "/images/";
              string strPathDestImages = m_strProjectName + "/undo/";
              // make filename of undo step
              string strUndoStep = "";
              // Same four-digit padding as for the online images, e.g. step 42 becomes "0042".
              if (m_nUndoStep < 10)
                strUndoStep = "000" + m_nUndoStep.ToString();
              else if (m_nUndoStep < 100)
                strUndoStep = "00" + m_nUndoStep.ToString();
              else if (m_nUndoStep < 1000)
                strUndoStep = "0" + m_nUndoStep.ToString();
              else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
                strUndoStep = m_nUndoStep.ToString();

              strPathDestImages += strUndoStep + "/";

              if (!isoFile.DirectoryExists(strPathDestImages))
                isoFile.CreateDirectory(strPathDestImages);

              string strFilenameImage = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + image.m_nArrayNr.ToString() + ".png";
              string strFileSourceImages = strPathSourceImages + strFilenameImage; // old image
              string strFileDestImages = strPathDestImages + strFilenameImage; // undo image

              if (isoFile.FileExists(strFileSourceImages))
              {
                // Removed first so the move below does not hit an existing file.
                if (isoFile.FileExists(strFileDestImages))
                  isoFile.DeleteFile(strFileDestImages);
                // The slot's old file leaves the images folder before the clipart download writes
                // to the same path.
                isoFile.MoveFile(strFileSourceImages, strFileDestImages); // save old image for redo
              }
            }
            #endregion

            // load online-image to isolatedstorage as png
            string sourceURI = ((Image)ListClipartsOnline_Thumbs.SelectedItem).Tag.ToString();
            string destURI = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + image.m_nArrayNr.ToString() + ".png";
            image.SetSourceImageOnline(sourceURI, m_strProjectName, destURI);

            #region Undo
            using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
              string strPathSourceImages = m_strProjectName + "/images/";
              string strPathDestImages = m_strProjectName + "/undo/";
              // make filename of undo step
              string strUndoStep = "";
              // The next step's folder gets a copy of the new picture, so a later redo can restore
              // it.
              int nUndoStepTemp = m_nUndoStep + 1;
              if (nUndoStepTemp < 10)
                strUndoStep = "000" + nUndoStepTemp.ToString();
              else if (nUndoStepTemp < 100)
                strUndoStep = "00" + nUndoStepTemp.ToString();
              else if (nUndoStepTemp < 1000)
                strUndoStep = "0" + nUndoStepTemp.ToString();
              else if (nUndoStepTemp < NR_OF_MAX_UNDO_STEPS)
                strUndoStep = nUndoStepTemp.ToString();

              strPathDestImages += strUndoStep + "/";

              if (!isoFile.DirectoryExists(strPathDestImages))
                isoFile.CreateDirectory(strPathDestImages);

              string strFilenameImage = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + image.m_nArrayNr.ToString() + ".png";
              string strFileSourceImages = strPathSourceImages + strFilenameImage; // new image
              string strFileDestImages = strPathDestImages + strFilenameImage; // undo image

              if (isoFile.FileExists(strFileSourceImages))
              {
                if (isoFile.FileExists(strFileDestImages))
                  isoFile.DeleteFile(strFileDestImages);
                isoFile.CopyFile(strFileSourceImages, strFileDestImages);
              }
            }
            #endregion

            // A replaced clipart starts unzoomed and unpanned, matching the controls reset next.
            image.m_nImageZoom = image.m_nImageZoomMoveH = image.m_nImageZoomMoveV = 0;
            SliderImageZoom.Value = SliderImageZoomMoveH.Value = SliderImageZoomMoveV.Value = 0;
            ImageZoomMoveH.Visibility = ImageZoomMoveV.Visibility = Visibility.Collapsed;
            break;
          }
        }

        // Called even if no control had focus and nothing was replaced.
        SaveUndoSettings(false);

        GetAvailableIS();

        this.Cursor = null;
      }
      catch (Exception ex)
      {
        AddError("ReplaceClipartOnline", ex.Message);
      }

      m_bUpdateControlsRunning = false;
    }
    /// <summary>
    /// AddImageOnline, with the picture taken from the selected clip-art thumbnail.
    /// </summary>
    private void AddClipartOnline()
    {
      AddImageOnline(ListClipartsOnline_Thumbs);
    }    
  }
}
