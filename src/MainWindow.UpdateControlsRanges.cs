/*
 * Recomputes the editing panel after a change. It walks each object collection on the page
 * (rectangles, lines, images, stamps, clip art, text fields and month thumbnails) and then the two
 * date controls. For whichever entry has focus, it derives pixel bounds from CanvasPage's size,
 * writes them into the object's m_dMin and m_dMax fields and into the matching spin controls as
 * percentages of the page, and pulls out-of-range values back inside. The same pass counts visible
 * entries to decide which add buttons stay shown, collapses or reveals option panels from checkbox
 * states, and sets the apply, arrange, copy and paste buttons from what is focused. Pixels and
 * percentages are converted with value / page size * 100 throughout. m_bUpdateControls and
 * m_bInitReady gate the work, and m_bUpdateControlsRunning is raised while it runs.
 */
using Ical.Net;
using Ical.Net.DataTypes;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using Renci.SshNet.Common;
using System;
using System.ComponentModel;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit.Primitives;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Drawing = System.Drawing;
using DrawingParagraph = System.Drawing.Imaging.Metafile;



namespace Designer
{
    public partial class MainWindow : Window
    {

        // ==================================================================================================
        // Rendering
        // Controls aktualisieren
        // ==================================================================================================

        private void UpdateControls()
        {
            // Returns before anything else when updates are switched off; m_bUpdateControlsRunning
            // is not touched on this path.
            if (!m_bUpdateControls)
                return;

            // Any exception in the pass is logged through AddError, and execution then falls
            // through to clearing m_bUpdateControlsRunning, so a failing update still leaves that
            // flag reset.
            try
            {
                // Leaving here before initialisation happens before m_bUpdateControlsRunning is
                // set, so the flag keeps its previous value.
                if (!m_bInitReady)
                    return;
                // Stays true while spin values and object positions are rewritten below; it is
                // cleared at the very end of the method.
                m_bUpdateControlsRunning = true;

                // dMax and dMin are scratch pixel bounds reused by every object kind below; each
                // section assigns them before reading them.
                double dMax = 0;
                double dMin = 0;

                // Rectangles
                bool bAnyObject = false;
                // Counts visible rectangles only. The total later hides ButtonAddRectangle at 30,
                // and hides and unchecks CheckApply_Rectangles at zero.
                int nRectangles = 0;
                foreach (MyRectangleControl rec in ArrayRectangles)
                {
                    if (rec.Visibility.Equals(Visibility.Visible))
                        nRectangles++;
                    // Only a focused rectangle gets its bounds recalculated. If several were
                    // focused, each would rewrite the same spin controls and the last one would
                    // win.
                    if (rec.m_bHasFocus)
                    {
                        // Skips the bounds work when the page has no width, since every percentage
                        // below divides by CanvasPage.Width.
                        if (CanvasPage.Width <= 0)
                            continue;

                        bAnyObject = true;
                        // A fiftieth of the page width is the slack a rectangle may stick out past
                        // the left or right edge; a 500-pixel page gives 10 pixels.
                        double dOneMM = CanvasPage.Width / 50;
                        // Centring disables manual X entry, and the checkbox state is copied onto
                        // the rectangle so it carries that mode itself.
                        this.UpDownRectanglePosX.IsEnabled = !((bool)this.CheckRectangleCenterX.IsChecked);
                        rec.m_bCenterX = (bool)this.CheckRectangleCenterX.IsChecked;

                        if ((bool)this.CheckRectangleCenterX.IsChecked)
                        {
                            // Centred X in pixels. For product type 12 with card type 1 or 3, the
                            // rectangle is centred within the left or right half, depending on
                            // which side of 50 percent the spin currently stands; other cases
                            // centre it on the whole page. Example: page 500, rectangle 100, spin
                            // at 60: the half is 250, so X = 250 + (250 - 100) / 2 = 325, shown as
                            // 65 percent.
                            double dPosX = 0;

                            // Badezimmer Rückseiten Beschriftungsvorlage
                            if (m_nProductType.Equals(12))
                            {
                                // linke Spalte
                                if (m_nCardType.Equals(1))
                                {
                                    double dSideMiddle = CanvasPage.Width / 2;
                                    if ((double)UpDownRectanglePosX.Value < 50)
                                        dPosX = (dSideMiddle - rec.m_Width) / 2;
                                    else
                                        dPosX = dSideMiddle + ((dSideMiddle - rec.m_Width) / 2);
                                }
                                else if (m_nCardType.Equals(3))
                                {
                                    // rechte Spalte
                                    double dSideMiddle = CanvasPage.Width / 2;
                                    if ((double)UpDownRectanglePosX.Value < 50)
                                        dPosX = (dSideMiddle - rec.m_Width) / 2;
                                    else
                                        dPosX = dSideMiddle + ((dSideMiddle - rec.m_Width) / 2);
                                }
                                else
                                    dPosX = (CanvasPage.Width - rec.m_Width) / 2;
                            }
                            else
                                dPosX = (CanvasPage.Width - rec.m_Width) / 2;

                            // A rectangle wider than the page (or than the half) would get a
                            // negative centre; it is pinned to the left edge instead.
                            if (dPosX < 0)
                                dPosX = 0;

                            // The spin, the relative field, the pixel field and the canvas
                            // position are all set from the same dPosX, so they agree afterwards.
                            UpDownRectanglePosX.Value = rec.m_PosXRel = dPosX / CanvasPage.Width * 100;
                            rec.m_PosX = dPosX;
                            Canvas.SetLeft(rec, rec.m_PosX);
                        }
                        else
                        {
                            // Max bestimmen, wenn mittig nicht aktiv ist
                            dMax = CanvasPage.Width - rec.m_Width + dOneMM;
                            // When not centred, the rightmost start is page width minus rectangle
                            // width plus the one-fiftieth slack, floored at 0. Page 500, rectangle
                            // 100: 500 - 100 + 10 = 410, a maximum of 82 percent.
                            if (dMax < 0)
                                dMax = 0;
                            if ((CanvasPage.Width * (double)UpDownRectanglePosX.Value / 100) > dMax)
                                UpDownRectanglePosX.Value = dMax / CanvasPage.Width * 100;
                            // A spin value above the new bound is pulled back on the line before,
                            // so the value is clamped before the Maximum is lowered.
                            UpDownRectanglePosX.Maximum = dMax / CanvasPage.Width * 100;
                            rec.m_dMaxPosX = dMax;
                        }

                        // Width may run from the current X to the page's right edge plus the
                        // slack; at X = 410 on a 500 page that is 100 pixels, or 20 percent.
                        dMax = CanvasPage.Width + dOneMM - rec.m_PosX;
                        UpDownRectangleWidth.Maximum = dMax / CanvasPage.Width * 100;

                        // The left bound mirrors the right slack: the rectangle may start up to
                        // one fiftieth of the page width left of the edge, which is -2 percent.
                        dMin = -dOneMM;
                        if ((CanvasPage.Width * (double)UpDownRectanglePosX.Value / 100) < dMin)
                        {
                            // Below the bound, the pixel X is set to the bound and the spin to its
                            // Minimum as it stands before the next line writes the new one.
                            rec.m_PosX = dMin;
                            UpDownRectanglePosX.Value = UpDownRectanglePosX.Minimum;
                        }
                        UpDownRectanglePosX.Minimum = dMin / CanvasPage.Width * 100;
                        rec.m_dMinPosX = dMin;

                        // Position Y

                        dMax = CanvasPage.Height - rec.m_Height;
                        // Vertical range has no slack: Y may go up to page height minus rectangle
                        // height, floored at 0, and the spin is clamped before its Maximum
                        // changes.
                        if (dMax < 0)
                            dMax = 0;
                        if ((CanvasPage.Height * (double)UpDownRectanglePosY.Value / 100) > dMax)
                            UpDownRectanglePosY.Value = dMax / CanvasPage.Height * 100;
                        UpDownRectanglePosY.Maximum = dMax / CanvasPage.Height * 100;
                        rec.m_dMaxPosY = dMax;

                        // The rectangle keeps the page width its bounds were derived from,
                        // alongside the stored min and max.
                        rec.m_dCanvasPageWidth = CanvasPage.Width;
                    }
                }

                // Linien
                int nLines = 0;
                // The visible line count hides ButtonAddLine at 30 and hides PanelLinesControls
                // when there are none.
                bool bLine = false;
                foreach (MyLineControl line in ArrayLines)
                {
                    if (line.Visibility.Equals(Visibility.Visible))
                        nLines++;

                    if (line.m_bHasFocus)
                    {
                        // Skips a focused line when the page has no width, avoiding division by
                        // zero in the percentage conversions.
                        if (CanvasPage.Width <= 0)
                            continue;

                        bLine = true;
                        // A line's start may go anywhere on the page: maximum X is the full width
                        // (100 percent) and maximum Y the full height, with nothing subtracted for
                        // the line's own size.
                        dMax = CanvasPage.Width;
                        UpDownLinePosX.Maximum = dMax / CanvasPage.Width * 100;
                        line.m_dMaxPosX = dMax;

                        dMax = CanvasPage.Height;
                        line.m_dMaxPosY = dMax;

                        // Länge
                        dMin = CanvasPage.Width * 8 / 100;
                        // The minimum length is 8 percent of page width; on a 500-pixel page, a
                        // line shorter than 40 pixels is raised to 8 percent.
                        if ((CanvasPage.Width * (double)UpDownLineLength.Value / 100) < dMin)
                            UpDownLineLength.Value = dMin / CanvasPage.Width * 100;
                        line.m_dMinLength = dMin;

                        // Linie drehen
                        if (line.m_PosX + line.m_dContainerWidth >= CanvasPage.Width)
                        {
                            // Linie verschieben sich nach links oder rechts, wenn sie über den Rechten Rand geht
                            if ((double)UpDownLinesRotationZ.Value > 0)
                                UpDownLinesRotationZ.Minimum = (double)UpDownLinesRotationZ.Value;
                            else if ((double)UpDownLinesRotationZ.Value < 0)
                                UpDownLinesRotationZ.Maximum = (double)UpDownLinesRotationZ.Value;
                        }
                        else if (line.m_PosY + line.m_dContainerHeight >= CanvasPage.Height)
                        {
                            // Linie verschieben sich nach oben oder unten,
                            // wenn sie über den unteren Rand geht
                            if ((double)UpDownLinesRotationZ.Value > 0)
                                UpDownLinesRotationZ.Maximum = (double)UpDownLinesRotationZ.Value;
                            else if ((double)UpDownLinesRotationZ.Value < 0)
                                UpDownLinesRotationZ.Minimum = (double)UpDownLinesRotationZ.Value;
                        }
                        else
                        {
                            // Rotation is free between -90 and 90 only when the line's container
                            // reaches neither edge. At the right edge, which is checked first, a
                            // positive angle becomes the new Minimum and a negative one the new
                            // Maximum, so the angle can only grow away from zero. At the bottom
                            // edge it is the other way round, so the angle can only shrink toward
                            // zero.
                            UpDownLinesRotationZ.Maximum = 90;
                            UpDownLinesRotationZ.Minimum = -90;
                        }

                        // The line keeps the page width its bounds were derived from.
                        line.m_dCanvasPageWidth = CanvasPage.Width;
                    }
                }

                ButtonAddLine.Visibility = nLines < 30 ? Visibility.Visible : Visibility.Collapsed;
                PanelLinesControls.Visibility = nLines > 0 ? Visibility.Visible : Visibility.Collapsed;

                // Bilder
                bool bImage = false;
                // For images, a null entry ends the scan, and the loop leaves after the first
                // focused image, so entries after it are neither counted nor configured.
                int nImages = 0;
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img == null)
                        break;
                    if (img.Visibility.Equals(Visibility.Visible))
                        nImages++;
                    if (img.m_bHasFocus)
                    {
                        bImage = true;

                        #region hVM_SelectImage_ValueChanged

                        // Übernahme der Daten in die Controls ohne Events
                        double dWidth = img.m_Width;
                        // Centring disables both the spin and the slider for X and dims them to
                        // 0.2 opacity; they return to full opacity when centring is off.
                        UpDownImagePosX.IsEnabled = SliderImagePosX.IsEnabled = !(bool)CheckImageCenterX.IsChecked;
                        SliderImagePosX.Opacity = UpDownImagePosX.Opacity = (bool)CheckImageCenterX.IsChecked ? 0.2 : 1;
                        img.m_bCenterX = (bool)CheckImageCenterX.IsChecked;

                        // x
                        if ((bool)CheckImageCenterX.IsChecked)
                        {
                            // Uses the same half-page centring as for rectangles, measured with
                            // the image's m_Width; for example, page 500, image 200, spin at 20
                            // gives (250 - 200) / 2 = 25 pixels, or 5 percent.
                            double dPosX = 0;
                            // Badezimmer Rückseiten Beschriftungsvorlage
                            if (m_nProductType.Equals(12))
                            {
                                // linke Spalte
                                if (m_nCardType.Equals(1))
                                {
                                    double dSideMiddle = CanvasPage.Width / 2;
                                    if ((double)UpDownImagePosX.Value < 50)
                                        dPosX = (dSideMiddle - img.m_Width) / 2;
                                    else
                                        dPosX = dSideMiddle + ((dSideMiddle - img.m_Width) / 2);
                                }
                                else if (m_nCardType.Equals(3))
                                {
                                    // rechte Spalte
                                    double dSideMiddle = CanvasPage.Width / 2;
                                    if ((double)UpDownImagePosX.Value < 50)
                                        dPosX = (dSideMiddle - img.m_Width) / 2;
                                    else
                                        dPosX = dSideMiddle + ((dSideMiddle - img.m_Width) / 2);
                                }
                                else
                                    dPosX = (CanvasPage.Width - img.m_Width) / 2;
                            }
                            else
                                dPosX = (CanvasPage.Width - img.m_Width) / 2;

                            // Pixel X, relative X, the spin and the canvas position are updated
                            // together from dPosX.
                            UpDownImagePosX.Value = img.m_PosXRel = dPosX / CanvasPage.Width * 100;
                            img.m_PosX = dPosX;
                            Canvas.SetLeft(img, img.m_PosX);
                        }
                        else
                        {
                            // Max bestimmen, wenn mittig nicht aktiv ist
                            dMax = CanvasPage.Width - img.m_Width + dWidth;
                            if ((CanvasPage.Width * (double)UpDownImagePosX.Value / 100) > dMax)
                                UpDownImagePosX.Value = dMax / CanvasPage.Width * 100;
                            UpDownImagePosX.Maximum = dMax / CanvasPage.Width * 100;
                            img.m_dMaxPosX = dMax;

                            // Max bestimmen, wenn mittig nicht aktiv ist
                            dMin = -dWidth;
                            // The left bound is minus the image's own width, so the image may also
                            // slide fully off to the left. Only the pixel bound is stored; the
                            // spin's Minimum is left as it is.
                            if ((CanvasPage.Width * (double)UpDownImagePosX.Value / 100) < dMin)
                            {
                                img.m_PosX = dMin;
                                UpDownImagePosX.Value = UpDownImagePosX.Minimum;
                            }
                            img.m_dMinPosX = dMin;
                        }

                        // y
                        UpDownImagePosY.IsEnabled = SliderImagePosY.IsEnabled = !(bool)CheckImageCenterY.IsChecked;
                        SliderImagePosY.Opacity = UpDownImagePosY.Opacity = (bool)CheckImageCenterY.IsChecked ? 0.2 : 1;
                        img.m_bCenterY = (bool)CheckImageCenterY.IsChecked;

                        // Vertical centring uses the image's m_dHeight: (height - m_dHeight) / 2.
                        // For example, page 700 and image 300 give 200 pixels, about 28.6 percent.
                        if ((bool)CheckImageCenterY.IsChecked)
                        {
                            double dPosY = (CanvasPage.Height - img.m_dHeight) / 2;
                            UpDownImagePosY.Value = img.m_PosYRel = dPosY / CanvasPage.Height * 100;
                            img.m_PosY = dPosY;
                            Canvas.SetTop(img, img.m_PosY);
                        }

                        // Breite
                        dMax = CanvasPage.Width - img.m_PosX + dWidth;
                        // The width bound runs from the current X to the right edge plus one image
                        // width. A spin beyond that is clamped; otherwise the spin is refreshed
                        // from the image's actual width. m_WidthRel is then taken from whichever
                        // value the spin ends with.
                        if ((CanvasPage.Width * (double)UpDownImageWidth.Value / 100) > dMax)
                            UpDownImageWidth.Value = dMax / CanvasPage.Width * 100;
                        else
                            UpDownImageWidth.Value = img.m_Width / CanvasPage.Width * 100;
                        img.m_WidthRel = Convert.ToDouble(UpDownImageWidth.Value);

                        // Qualität
                        double dQuality = img.m_nWidthImageFile;
                        // Quality starts from the pixel width of the image file. With zoom, a
                        // share proportional to the zoom is cut from each side. File 3000 pixels,
                        // zoom 30: nCut = 3000 / 150 * 30 = 600, leaving 3000 - 1200 = 1800 usable
                        // pixels.
                        if (img.m_nImageZoom > 0)
                        {
                            int nValue = 150; // Zoom 30% = 150
                            int nCut = Convert.ToInt32(img.m_nWidthImageFile / nValue * img.m_nImageZoom);
                            dQuality -= 2 * nCut;
                        }
                        // dState is the displayed width per usable source pixel; at 1 or below,
                        // the indicator stays Colors.Green.
                        double dState = img.m_Width / Convert.ToDouble(dQuality);
                        Color colorBack = Colors.Green;
                        // Above 1, the red and green channels are replaced and clipped to the byte
                        // range. dState 1.5 gives red 1.5 * 170 - 100 = 155 and green 228 - 150 =
                        // 78.
                        if (dState > 1)
                        {
                            int nColorValue = Convert.ToInt32(dState * 170 - 100);
                            if (nColorValue > 255)
                                nColorValue = 255;
                            colorBack.R = Convert.ToByte(nColorValue);
                            int nColorValue2 = 228 - Convert.ToInt32(dState * 100);
                            if (nColorValue2 < 0)
                                nColorValue2 = 0;
                            colorBack.G = Convert.ToByte(nColorValue2);
                        }
                        ShapeImageQuality.Fill = new SolidColorBrush(colorBack);
                        // The target resolution is 300, or 260 for the three listed page sizes.
                        // The shown figure divides it by dState, so at 300, dState 1.5 reads 200
                        // ppi and dState 0.5 reads 600 ppi.
                        double d_dpi = 300;
                        if (m_sizePage.Equals(m_sizePage_61x41) || m_sizePage.Equals(m_sizePage_41x61) || m_sizePage.Equals(m_sizePage_61x61))
                            d_dpi = 260;
                        int nQuality = Convert.ToInt32(d_dpi / (dState));
                        InfoImageQuality.Text = nQuality.ToString() + " ppi";

                        // Effect controls are refreshed first, and then each image option panel is
                        // shown or collapsed from its own checkbox.
                        UpdateControlsEffects();
                        SliderImageCornerRadius.Visibility = (bool)CheckImageCornerRadius.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                        PanelImageStroke.Visibility = (bool)CheckImageBorder.IsChecked ? Visibility.Visible : Visibility.Collapsed;

                        PanelImageEffektShadow.Visibility = (bool)CheckImageEffektShadow.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                        GridImageEffektFrame.Visibility = (bool)CheckImageEffektFrame.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                        GridImageMirror.Visibility = (bool)CheckImageMirror.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                        GridImageOpacityMask.Visibility = (bool)CheckImageOpacityMask.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                        GridImageTransparentBorder.Visibility = (bool)CheckImageOpacityTransparentBorder.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                        PanelImageOpacityBrushFromImage.Visibility = (bool)CheckImageOpacityBrushFromImage.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                        // This is compared with true, so an unset checkbox hides the transparency
                        // spin.
                        UpDownImageTransparency.Visibility = CheckImageOpacityWholeImage.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;

                        PanelImageSkew.Visibility = (bool)CheckImageSkew.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                        // Cropping is offered only while none of the four opacity modes is
                        // checked; each is compared with false, so an unset box also hides the
                        // crop expander.
                        ExpanderImageCrop.Visibility = CheckImageOpacityWholeImage.IsChecked == false && CheckImageOpacityTransparentBorder.IsChecked == false && CheckImageOpacityMask.IsChecked == false && CheckImageOpacityBrushFromImage.IsChecked == false ? Visibility.Visible : Visibility.Collapsed;

                        // The zoom move sliders appear only when the zoom slider is off zero.
                        ImageZoomMoveH.Visibility = ImageZoomMoveV.Visibility = SliderImageZoom.Value.Equals(0) ? Visibility.Collapsed : Visibility.Visible;
                        // Keeping the image ratio offers zoom and hides the ratio move controls.
                        // Otherwise zoom is hidden and forced back to zero on all three sliders
                        // and on the image.
                        if (img.m_bKeepImageRatio)
                        {
                            ImageOtherRatioMoveH.Visibility = ImageOtherRatioMoveV.Visibility = Visibility.Collapsed;
                            Expander_Zoom.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // A positive difference means the image ratio exceeds the container's.
                            // For example, 1.5 - 1.2 = 0.3 shows the horizontal move control,
                            // below -0.1 the vertical one shows, and within ±0.1 both stay hidden.
                            double dImageRatio = img.m_dImageSizeRatio - img.m_dContainerRatio;
                            ImageOtherRatioMoveH.Visibility = dImageRatio > 0.1 ? Visibility.Visible : Visibility.Collapsed;
                            ImageOtherRatioMoveV.Visibility = dImageRatio < -0.1 ? Visibility.Visible : Visibility.Collapsed;
                            Expander_Zoom.Visibility = Visibility.Collapsed;

                            SliderImageZoom.Value = SliderImageZoomMoveH.Value = SliderImageZoomMoveV.Value = 0;
                            img.SetZoom(0, 0, 0);
                        }

                        #endregion

                        // Leaves the image loop, so at most one image is configured per call.
                        break;
                    }
                }

                // Stempel
                bool bStamp = false;
                // The visible stamp count hides ButtonAddStamp at 20.
                int nStamps = 0;
                foreach (MyImageControl img in ArrayStamps)
                {
                    if (img == null)
                        break;
                    if (img.Visibility.Equals(Visibility.Visible))
                        nStamps++;
                    if (img.m_bHasFocus)
                    {
                        if (CanvasPage.Width <= 0)
                            continue;

                        bStamp = true;

                        // A stamp may extend a quarter of its width past either side. Page 500,
                        // stamp 80: maximum 500 - 80 + 20 = 440 pixels (88 percent), minimum -20
                        // pixels (-4 percent).
                        dMax = CanvasPage.Width - img.m_Width;
                        dMax += img.m_Width / 4; // Positionsfeld kann 25% aus dem Bild raus
                        // The floor at 0 is applied after the quarter is added, so it only matters
                        // for stamps far wider than the page.
                        if (dMax < 0)
                            dMax = 0;
                        if ((CanvasPage.Width * (double)UpDownStampPosX.Value / 100) > dMax)
                            UpDownStampPosX.Value = dMax / CanvasPage.Width * 100;
                        UpDownStampPosX.Maximum = dMax / CanvasPage.Width * 100;
                        img.m_dMaxPosX = dMax;
                        img.m_dCanvasPageWidth = CanvasPage.Width;
                        img.m_dMinPosX = -img.m_Width / 4; // Positionsfeld kann 25% aus dem Bild raus
                        UpDownStampPosX.Minimum = img.m_dMinPosX / CanvasPage.Width * 100;

                    }
                }

                // ClipArts
                bool bClipArt = false;
                // Clip art uses the same quarter-width overhang as stamps on X, and empty entries
                // end the scan.
                int nClips = 0;
                foreach (MyClipArtControl ca in ArrayClipArts)
                {
                    if (ca == null)
                        break;
                    if (ca.Visibility.Equals(Visibility.Visible))
                        nClips++;
                    if (ca.m_bHasFocus)
                    {
                        if (CanvasPage.Width <= 0)
                            continue;

                        bClipArt = true;

                        // Position X
                        dMax = CanvasPage.Width - ca.m_Width;
                        dMax += ca.m_Width / 4; // Positionsfeld kann 25% aus dem Bild raus
                        if (dMax < 0)
                            dMax = 0;
                        if ((CanvasPage.Width * (double)UpDownClipArtPosX.Value / 100) > dMax)
                            UpDownClipArtPosX.Value = dMax / CanvasPage.Width * 100;
                        UpDownClipArtPosX.Maximum = dMax / CanvasPage.Width * 100;
                        ca.m_dMaxPosX = dMax;
                        ca.m_dMinPosX = -(ca.m_Width / 4); // Positionsfeld kann 25% aus dem Bild raus

                        // Position y
                        dMax = CanvasPage.Height - ca.m_dHeight;
                        // On Y, the spin maximum is height minus clip-art height without overhang,
                        // while the stored m_dMaxPosY adds a quarter of the width afterwards. For
                        // page height 700 and a clip 100 high and 80 wide, that gives a spin
                        // maximum of 600 pixels and a stored bound of 620.
                        if (dMax < 0)
                            dMax = 0;
                        if ((CanvasPage.Height * (double)UpDownClipArtPosY.Value / 100) > dMax)
                            UpDownClipArtPosY.Value = dMax / CanvasPage.Height * 100;
                        UpDownClipArtPosY.Maximum = dMax / CanvasPage.Height * 100;
                        dMax += ca.m_Width / 4; // Positionsfeld kann 25% aus dem Bild raus
                        ca.m_dMaxPosY = dMax;
                        // The vertical overhang is also a quarter of the width.
                        ca.m_dMinPosY = -(ca.m_Width / 4); // Positionsfeld kann 25% aus dem Bild raus

                        ca.m_dCanvasPageWidth = CanvasPage.Width;

                        // Minimumwerte mit den Werten der untersten Ebene, wegen Selection Rectangle
                        UpDownClipArtPosX.Minimum = ca.m_dMinPosX / CanvasPage.Width * 100;
                        UpDownClipArtPosY.Minimum = ca.m_dMinPosY / CanvasPage.Height * 100;
                    }
                }

                // Textfelder

                bool bText = false;
                // Records whether the focused text field is a free-days field; that later hides
                // and unchecks the text content apply option.
                bool bFreeDaysTextField = false;
                // dMinPosX stays 0 in this method, so the Math.Max calls only keep a centred X
                // from going negative, and subtracting it leaves bounds unchanged.
                double dMinPosX = 0.0;
                // Set when a text field is pulled back inside the page, so that a single undo
                // snapshot is saved after the loop.
                bool bMoveText = false;
                int nTexts = 0;
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text.Visibility.Equals(Visibility.Visible))
                        nTexts++;
                    if (text.m_bHasFocus)
                    {
                        bText = true;
                        bFreeDaysTextField = text.m_bIsFreeDaysTextField;

                        // Position X
                        this.UpDownTextPosX.IsEnabled = !(bool)CheckTextCenterX.IsChecked;
                        text.m_bCenterX = (bool)CheckTextCenterX.IsChecked;

                        // When centred, the spin maximum opens to 100 percent and the stored
                        // maximum to the full page width before X is computed.
                        if (text.m_bCenterX)
                        {
                            // Start
                            UpDownTextPosX.Maximum = 100;
                            text.m_dMaxPosX = CanvasPage.Width;

                            // Uses the same half-page rule as rectangles, measured with
                            // m_dRTB_Width. Left-half and whole-page results are floored at
                            // dMinPosX; right-half ones are not. Page 500, text 120, spin 30: (250
                            // - 120) / 2 = 65 pixels, or 13 percent.
                            double dPosX = 0;
                            //Badezimmer Rückseiten Beschriftungsvorlage
                            if (m_nProductType.Equals(12))
                            {
                                // linke Spalte
                                if (m_nCardType.Equals(1))
                                {
                                    double dSideMiddle = CanvasPage.Width / 2;
                                    if ((double)UpDownTextPosX.Value < 50)
                                        dPosX = Math.Max(dMinPosX, (dSideMiddle - text.m_dRTB_Width) / 2);
                                    else
                                        dPosX = dSideMiddle + ((dSideMiddle - text.m_dRTB_Width) / 2);
                                }
                                else if (m_nCardType.Equals(3))
                                {
                                    // rechte Spalte
                                    double dSideMiddle = CanvasPage.Width / 2;
                                    if ((double)UpDownTextPosX.Value < 50)
                                        dPosX = Math.Max(dMinPosX, (dSideMiddle - text.m_dRTB_Width) / 2);
                                    else
                                        dPosX = dSideMiddle + ((dSideMiddle - text.m_dRTB_Width) / 2);
                                }
                                else
                                    dPosX = Math.Max(dMinPosX, (CanvasPage.Width - text.m_dRTB_Width) / 2);
                            }
                            else
                                dPosX = Math.Max(dMinPosX, (CanvasPage.Width - text.m_dRTB_Width) / 2);

                            UpDownTextPosX.Value = text.m_PosXRel = dPosX / CanvasPage.Width * 100;
                            // Text positions are set through SetPosX with a pixel value, unlike
                            // the date controls further down.
                            text.SetPosX(dPosX);

                            //End
                        }
                        else
                        {
                            // Minimum bestimmen, wenn mittig nicht aktiv ist
                            dMin = -300;
                            // Free positioning lets text start 300 pixels left of the page; on a
                            // 600-pixel page, the spin minimum becomes -50 percent.
                            UpDownTextPosX.Minimum = dMin / CanvasPage.Width * 100;
                            text.m_dMinPosX = dMin;

                            // Max bestimmen, wenn mittig nicht aktiv ist 
                            dMax = CanvasPage.Width - text.m_dRTB_Width - dMinPosX;
                            // The right bound is page width minus text width. If the text is at
                            // least as wide as the page, or the bound is not above -300, the block
                            // is skipped and the previous maximum remains.
                            if ((dMax > dMin) &&
                                CanvasPage.Width > text.m_dRTB_Width - dMinPosX)
                            {
                                // The clamp tests the stored m_PosXRel rather than the spin value,
                                // moves the field in pixels and marks the change for undo.
                                if ((CanvasPage.Width * text.m_PosXRel / 100) > dMax)
                                {
                                    text.SetPosX(dMax);
                                    UpDownTextPosX.Value = text.m_PosXRel = dMax / CanvasPage.Width * 100;
                                    bMoveText = true;
                                }


                                UpDownTextPosX.Maximum = dMax / CanvasPage.Width * 100;
                                text.m_dMaxPosX = dMax;
                            }
                        }
                        // Position X - End


                        // Position Y
                        if (m_nProductType.Equals(2) || m_nProductType.Equals(10) || m_nProductType.Equals(11) || m_nProductType.Equals(12))
                        {
                            // Product types 2, 10, 11 and 12 let text start half a page above the
                            // top; other types start at the top edge.
                            UpDownTextPosY.Minimum = -50;
                            text.m_dMinPosY = CanvasPage.Height * Convert.ToDouble(UpDownTextPosY.Minimum) / 100;
                        }
                        else
                        {
                            text.m_dMinPosY = 0;
                            UpDownTextPosY.Minimum = text.m_dMinPosY / (CanvasPage.Height) * 100;
                        }

                        // Text may hang half its own height below the bottom edge: page 700 and
                        // text 80 high give 660 pixels, about 94.3 percent. When the text is
                        // taller than the page, or the bound is not above the minimum, the old
                        // maximum remains.
                        dMax = CanvasPage.Height - text.m_dRTB_Height / 2;
                        if ((dMax > text.m_dMinPosY) &&
                            CanvasPage.Height > text.m_dRTB_Height - dMinPosX)
                        {
                            if ((CanvasPage.Height * (double)UpDownTextPosY.Value / 100) > dMax)
                            {
                                text.SetPosY(dMax);
                                UpDownTextPosY.Value = text.m_PosYRel = dMax / CanvasPage.Height * 100;
                                bMoveText = true;
                            }
                            UpDownTextPosY.Maximum = dMax / CanvasPage.Height * 100;
                            text.m_dMaxPosY = dMax;
                        }

                        // Flächendeckend
                        text.m_bFixedWidth = (bool)CheckTextFixedWidth.IsChecked;
                        // Width entry is enabled only for fixed-width fields.
                        UpDownTextWidth.IsEnabled = text.m_bFixedWidth ? true : false;

                        // Breite X 
                        text.m_dRTB_WidthMin = CanvasPage.Width * 2 / 100; // Minimale Breite 2% der Breite der Seite

                        // For a field that is not fixed-width, the spin follows the text box's
                        // measured width, for example 250 of 500 pixels is 50 percent; m_WidthRel
                        // is updated only while that is at most 100.
                        if (!text.m_bFixedWidth)
                        {
                            // Textfeld entspricht dem Text.
                            // Minimum ist 2% der Seitenbreite (siehe dRTB_WidthMin).
                            UpDownTextWidth.Value = text.m_dTextBox_ActualWidth / CanvasPage.Width * 100;

                            if ((double)UpDownTextWidth.Value <= 100)
                                text.m_WidthRel = Convert.ToDouble(UpDownTextWidth.Value);
                        }
                        else
                        {
                            // For a fixed-width field being dragged, the measured width is clamped
                            // to between 2 and 100 percent and copied to m_WidthRel. Otherwise the
                            // spin is reloaded from m_WidthRel, so it shows the stored width.
                            if (text.m_bIsDraggingX)
                            {
                                // An der 1:1er-Dimension orientieren
                                double dValue = text.m_dTextBox_ActualWidth / CanvasPage.Width * 100;
                                if (dValue < 2)
                                    dValue = 2;
                                if (dValue > 100)
                                    dValue = 100;
                                UpDownTextWidth.Value = dValue;

                                if ((double)UpDownTextWidth.Value <= 100)
                                    text.m_WidthRel = Convert.ToDouble(UpDownTextWidth.Value); // Übernahme der berechneten Maße
                            }
                            else
                                UpDownTextWidth.Value = text.m_WidthRel;
                        }

                        // Hintergrund
                        if (!(bool)this.CheckTextBackground.IsChecked)
                        {
                            // Hintergrund
                            ColorPickerTextBackground.Visibility = Visibility.Collapsed;
                            Text_TextBackground.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            ColorPickerTextBackground.Visibility = Visibility.Visible;
                            Text_TextBackground.Visibility = Visibility.Visible;

                            // The picker's background previews the field's stored background
                            // colour; the border picker below does the same with the border
                            // colour.
                            ColorPickerTextBackground.Background = new SolidColorBrush(text.m_colorBackground);
                        }

                        // Rahmen / Border

                        if (!(bool)this.CheckTextBorder.IsChecked)
                            GridTextBorder.Visibility = Visibility.Collapsed;
                        else
                        {
                            GridTextBorder.Visibility = Visibility.Visible;
                            ColorPickerTextBorder.Background = new SolidColorBrush(text.m_colorBorder);
                        }
                        // The shared border panel is needed when either a background or a border
                        // is enabled.
                        this.PanelTextBorder.Visibility = ((bool)CheckTextBackground.IsChecked ||
                                                            (bool)CheckTextBorder.IsChecked) ? Visibility.Visible : Visibility.Collapsed;

                        GridTextEffektShadow.Visibility = (bool)CheckTextEffektShadow.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                        GridTextMirror.Visibility = (bool)CheckTextMirror.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                    }
                }

                // Runs only when a clamp above moved a text field, after all text fields have been
                // processed.
                if (bMoveText)
                    SaveUndoSettings(false);

                // Monatsminiaturen
                bool bMonthThumbs = false;
                // The visible month-thumbnail count hides the add button at 12, and hides and
                // unchecks the apply option at zero.
                int nMonthThumbs = 0;
                foreach (MyMonthThumbControl rtb in ArrayMonthThumbs)
                {
                    if (rtb.Visibility.Equals(Visibility.Visible))
                        nMonthThumbs++;
                    if (rtb.m_bHasFocus)
                    {
                        bMonthThumbs = true;

                        // Position X
                        dMax = CanvasPage.Width - rtb.ActualWidth;
                        // X and Y maxima use the rendered ActualWidth and ActualHeight, so they
                        // reflect the last layout pass; there is no floor at zero and no overhang.
                        if ((CanvasPage.Width * (double)UpDownMonthThumbDaysPosX.Value / 100) > dMax)
                        {
                            rtb.m_PosXRel = dMax / CanvasPage.Width * 100;
                            UpDownMonthThumbDaysPosX.Value = rtb.m_PosXRel;
                        }
                         
                        UpDownMonthThumbDaysPosX.Maximum = dMax / CanvasPage.Width * 100;
                        rtb.m_dMaxPosX = dMax;


                        // Position y
                        dMax = CanvasPage.Height - rtb.ActualHeight;
                        if ((CanvasPage.Height * (double)UpDownMonthThumbDaysPosY.Value / 100) > dMax)
                            UpDownMonthThumbDaysPosY.Value = dMax / CanvasPage.Height * 100;
                        UpDownMonthThumbDaysPosY.Maximum = dMax / CanvasPage.Height * 100;
                        rtb.m_dMaxPosY = dMax;
                        // The minimum Y is 0 for product types 2, 10 and 11 and 122 for every
                        // other type; it is stored on the thumbnail only, not on the spin.
                        if (m_nProductType.Equals(2) || m_nProductType.Equals(10) || m_nProductType.Equals(11))
                        {
                            rtb.m_dMinPosY = 0;
                        }
                        else
                            rtb.m_dMinPosY = 122;

                        // Daten für schulferien anzeigen wenn ja
                        ComboMonthThumbsSchoolHolidaysLaender.Visibility = rtb.m_bSchoolHolidays ? Visibility.Visible : Visibility.Collapsed;
                        // School-holiday controls follow the thumbnail's own flag rather than a
                        // checkbox.
                        GridMonthThumbsSchoolHolidays.Visibility = rtb.m_bSchoolHolidays ? Visibility.Visible : Visibility.Collapsed;

                        // Kalenderwochen anzeigen 
                        PanelSettingsWeekNumbers_MonthThumbs.Visibility = ((bool)CheckMonthThumbsShowWeekNumbers.IsChecked) ?  Visibility.Visible : Visibility.Collapsed;
                    }
                }

                // Finale
                ButtonOpenImage.Visibility = PanelImageSettings.Visibility = PanelImageNumber.Visibility = bImage ? Visibility.Visible : Visibility.Collapsed;
                // Image and text panels follow whether their loops found a focused entry.
                PanelTextSettings.Visibility = PanelTextNumber.Visibility = bText ? Visibility.Visible : Visibility.Collapsed;
                ButtonAddMonthThumb.Visibility = nMonthThumbs < 12 ? Visibility.Visible : Visibility.Collapsed;
                this.PanelMonthThumbsData.Visibility = bMonthThumbs ? Visibility.Visible : Visibility.Collapsed;
                ColorPickerMonthThumbsSchoolHolidaysBackground.Visibility = CheckMonthThumbsSchoolHolidaysBackground.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;

                // Zeige Expander KW je nach Kalenderwoche Lage 
                MyMonthThumbControl rtb_layoutCheck = (MyMonthThumbControl)this.ArrayMonthThumbs.GetValue(0);
                // The week-number expander follows the layout of the first month thumbnail only;
                // layout 0 shows it.
                this.ExpanderMonthThumbWeekNumbers.Visibility = rtb_layoutCheck.m_nLayout.Equals(0) ? Visibility.Visible : Visibility.Collapsed;

                ButtonAddStamp.Visibility = nStamps < 20 ? Visibility.Visible : Visibility.Collapsed;

                // Rechtecke
                ButtonAddRectangle.Visibility = nRectangles < 30 ? Visibility.Visible : Visibility.Collapsed;
                // The rectangle panel appears only when a rectangle has focus and the page has
                // width.
                this.PanelRectanglesControls.Visibility = bAnyObject ? Visibility.Visible : Visibility.Collapsed;
                GridRectangleStroke.Visibility = (bool)CheckRectangleBorder.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                ComboRectangleOpacityBrushFromImage.Visibility = (bool)CheckRectangleOpacityBrushFromImage.IsChecked ? Visibility.Visible : Visibility.Collapsed;

                // Datumsfelder

                m_DateControl.UpdateLayout(); // wegen Layuotänderung im Update (Bereich Kalenderwochen hinzugefügt)
                // Bounds for the first date control are computed only while it is shown and
                // focused.
                if (m_DateControl != null && m_DateControl.m_bShow && m_DateControl.m_bHasFocus)
                {

                    // Position X
                    UpDownDaysPosX.IsEnabled = !(bool)CheckDaysCenterX.IsChecked;
                    m_DateControl.m_bCenterX = (bool)CheckDaysCenterX.IsChecked;

                    if ((bool)CheckDaysCenterX.IsChecked)
                    {
                        // The centred position is converted to percent, and SetPosX receives that
                        // percentage from the spin, not pixels. Page 500, control 300: 100 pixels,
                        // or 20 percent.
                        double dPos = (CanvasPage.Width - m_DateControl.ActualWidth) / 2;
                        UpDownDaysPosX.Value = dPos / CanvasPage.Width * 100;
                        m_DateControl.SetPosX(Convert.ToDouble(UpDownDaysPosX.Value));
                    }
                    else
                    {
                        // Max bestimmen, wenn mittig nicht aktiv ist
                        dMax = CanvasPage.Width - m_DateControl.ActualWidth - (CanvasPage.Width / 100);
                        // The right bound leaves a margin of 1 percent of the page: 500 - 300 - 5
                        // = 195 pixels, or 39 percent. When clamping, a result below the spin's
                        // Minimum is replaced by that Minimum, so the spin accepts it.
                        if ((CanvasPage.Width * (double)UpDownDaysPosX.Value / 100) > dMax)
                        {
                            double dPos = dMax / CanvasPage.Width * 100;
                            if (dPos < UpDownDaysPosX.Minimum)
                                UpDownDaysPosX.Value = UpDownDaysPosX.Minimum;
                            else
                                UpDownDaysPosX.Value = dPos;
                            m_DateControl.SetPosX(Convert.ToDouble(UpDownDaysPosX.Value));
                        }
                        UpDownDaysPosX.Maximum = dMax / CanvasPage.Width * 100;
                        m_DateControl.m_dMaxPosX = dMax;
                    }

                    // Position Y
                    double dOffset = m_DateControl.m_dTopBarHight - 20;

                    // Wenn es ein mehrzeiliges Layout ist, den Abstand nach unten
                    dMax = CanvasPage.Height - m_DateControl.ActualHeight + dOffset;
                    // The Y bound is page height minus control height plus m_dTopBarHight less 20,
                    // plus one row height when text sits below the days outside layout 2. Page
                    // 700, control 400, top bar 30: 310, or 335 with a 25-pixel row. Only the
                    // stored maximum is set here, not the spin's Maximum.
                    if (!m_DateControl.m_nLayout.Equals(2) && m_DateControl.m_bTextBelowDays)
                        dMax += m_DateControl.m_dRowHeight;

                    if ((CanvasPage.Height * (double)UpDownDaysPosY.Value / 100) > dMax)
                    {
                        UpDownDaysPosY.Value = dMax / CanvasPage.Height * 100;
                        m_DateControl.SetPosY(Convert.ToDouble(UpDownDaysPosY.Value));
                    }
                    m_DateControl.m_dMaxPosY = dMax;


                    // Kalenderwochen anzeigen 
                    PanelSettingsWeekNumbers.Visibility = ((bool)CheckShowWeekNumbers.IsChecked) ?  Visibility.Visible : Visibility.Collapsed;
                    // The position panel additionally requires layout 0.
                    PanelWeekNumbersPosition.Visibility = ((bool)CheckShowWeekNumbers.IsChecked) && m_DateControl.m_nLayout.Equals(0) ? Visibility.Visible : Visibility.Collapsed;
                    // For product types 0 and 3, the expander shows for layouts 0 to 2 while the
                    // control is shown; any other product type hides it.
                    if (m_nProductType == 0 || m_nProductType == 3) // RZM plus or standard
                        ExpanderWeekNumbers.Visibility = (m_DateControl.m_nLayout.Equals(0) || m_DateControl.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed;
                    else
                        ExpanderWeekNumbers.Visibility = Visibility.Collapsed;

                    // Daten für schulferien anzeigen wenn ja
                    ControlsSchoolHolidays.Visibility = m_DateControl.m_bSchoolHolidays ? Visibility.Visible : Visibility.Collapsed;
                }


                // Datumsfelder 02

                m_DateControl02.UpdateLayout(); // wegen Layuotänderung im Update (Bereich Kalenderwochen hinzugefügt)
                // The second date control repeats the same X rules against its own spin and
                // checkbox; its Y bound has no row-height extension.
                if (m_DateControl02 != null && m_DateControl02.m_bShow && m_DateControl02.m_bHasFocus)
                {

                    // Position X
                    UpDownDays02PosX.IsEnabled = !(bool)CheckDays02CenterX.IsChecked;
                    m_DateControl02.m_bCenterX = (bool)CheckDays02CenterX.IsChecked;

                    if ((bool)CheckDays02CenterX.IsChecked)
                    {
                        double dPos = (CanvasPage.Width - m_DateControl02.ActualWidth) / 2;
                        UpDownDays02PosX.Value = dPos / CanvasPage.Width * 100;
                        m_DateControl02.SetPosX(Convert.ToDouble(UpDownDays02PosX.Value));
                    }
                    else
                    {
                        // Max bestimmen, wenn mittig nicht aktiv ist
                        dMax = CanvasPage.Width - m_DateControl02.ActualWidth - (CanvasPage.Width / 100);
                        if ((CanvasPage.Width * (double)UpDownDays02PosX.Value / 100) > dMax)
                        {
                            double dPos = dMax / CanvasPage.Width * 100;
                            if (dPos < UpDownDays02PosX.Minimum)
                                UpDownDays02PosX.Value = UpDownDays02PosX.Minimum;
                            else
                                UpDownDays02PosX.Value = dPos;
                            m_DateControl02.SetPosX(Convert.ToDouble(UpDownDays02PosX.Value));
                        }
                        UpDownDays02PosX.Maximum = dMax / CanvasPage.Width * 100;
                        m_DateControl02.m_dMaxPosX = dMax;
                    }

                    // Position Y
                    double dOffset = m_DateControl02.m_dTopBarHight - 20;

                    // Page 700, control 400, top bar 30: 700 - 400 + 10 = 310 pixels.
                    dMax = CanvasPage.Height - m_DateControl02.ActualHeight + dOffset;
                    if ((CanvasPage.Height * (double)UpDownDays02PosY.Value / 100) > dMax)
                    {
                        UpDownDays02PosY.Value = dMax / CanvasPage.Height * 100;
                        m_DateControl02.SetPosY(Convert.ToDouble(UpDownDays02PosY.Value));
                    }

                    m_DateControl02.m_dMaxPosY = dMax;

                    // These are the same week-number panels the first date block sets.
                    PanelSettingsWeekNumbers.Visibility = ((bool)CheckShowWeekNumbers.IsChecked) ? Visibility.Visible : Visibility.Collapsed;
                    PanelWeekNumbersPosition.Visibility = ((bool)CheckShowWeekNumbers.IsChecked) && m_DateControl.m_nLayout.Equals(0) ?
                                                Visibility.Visible : Visibility.Collapsed;
                    if (m_nProductType == 0 || m_nProductType == 3) // RZM plus or standard
                        ExpanderWeekNumbers.Visibility = (m_DateControl02.m_nLayout.Equals(0) || m_DateControl02.m_nLayout.Equals(1) || m_DateControl.m_nLayout.Equals(2)) && m_DateControl02.m_bShow ? Visibility.Visible : Visibility.Collapsed;
                    else
                        ExpanderWeekNumbers.Visibility = Visibility.Collapsed;

                    // Daten für schulferien anzeigen wenn ja
                    ComboSchoolHolidaysLaender.Visibility = m_DateControl02.m_bSchoolHolidays ? Visibility.Visible : Visibility.Collapsed;

                }

                // Each apply option is hidden when no matching objects exist and is also
                // unchecked, so a hidden option is never left checked.
                CheckApply_MonthThumbs.Visibility = nMonthThumbs > 0 ? Visibility.Visible : Visibility.Collapsed;
                if (nMonthThumbs.Equals(0))
                    CheckApply_MonthThumbs.IsChecked = false;

                CheckApply_Rectangles.Visibility = nRectangles > 0 ? Visibility.Visible : Visibility.Collapsed;
                if (nRectangles.Equals(0))
                    CheckApply_Rectangles.IsChecked = false;

                CheckApply_Lines.Visibility = nLines > 0 ? Visibility.Visible : Visibility.Collapsed;
                if (nLines.Equals(0))
                    CheckApply_Lines.IsChecked = false;

                CheckApply_Images.Visibility = bImage ? Visibility.Visible : Visibility.Collapsed;
                // The image content option appears only next to a checked image apply option.
                CheckApply_Images_Content.Visibility = bImage && (bool)CheckApply_Images.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                if (!bImage)
                {
                    CheckApply_Images.IsChecked = false;
                    CheckApply_Images_Content.IsChecked = false;
                }

                CheckApply_TextBox.Visibility = bText ? Visibility.Visible : Visibility.Collapsed;
                // The text content option is withheld for free-days fields and is forced off for
                // them.
                CheckApply_TextBox_Content.Visibility = bText && !bFreeDaysTextField && (bool)CheckApply_TextBox.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                if (bFreeDaysTextField)
                    CheckApply_TextBox_Content.IsChecked = false;
                if (!bText)
                {
                    CheckApply_TextBox.IsChecked = false;
                    CheckApply_TextBox_Content.IsChecked = false;
                }

                // Runs after every apply checkbox has reached its final state.
                UpdateApplyButton();

                // Hoch und runter
                bool bShowObjects = bImage || bText || bStamp || bClipArt || bAnyObject || bLine || bMonthThumbs || m_DateControl.m_bHasFocus || m_DateControl02.m_bHasFocus;
                // Arrange and delete buttons show when anything is focused, but never while a page
                // is loading.
                if (m_bPageLoading)
                    bShowObjects = false;
                ButtonObject2Front.Visibility = ButtonObject2Back.Visibility = ButtonObjectDelete.Visibility = bShowObjects ? Visibility.Visible : Visibility.Collapsed;

                // Copy is offered only for text, images and lines.
                ButtonObjectCopy.Visibility = bText || bImage || bLine ? Visibility.Visible : Visibility.Collapsed;

                // A collapsed entry in a collection counts as room for one more object of that
                // kind; each scan stops at the first one it finds.
                bool bLineNotVisible = false;
                foreach (MyLineControl line in ArrayLines)
                {
                    if (line.Visibility.Equals(Visibility.Collapsed))
                    {
                        bLineNotVisible = true;
                        break;
                    }
                }

                bool bTextNotVisible = false;
                foreach (MyTextControl text in ArrayTexts)
                {
                    if (text.Visibility.Equals(Visibility.Collapsed))
                    {
                        bTextNotVisible = true;
                        break;
                    }
                }

                bool bImageNotVisible = false;
                foreach (MyImageControl img in ArrayImages)
                {
                    if (img.Visibility.Equals(Visibility.Collapsed))
                    {
                        bImageNotVisible = true;
                        break;
                    }
                }

                // Paste needs both a copied object of a kind and a collapsed slot of that kind to
                // receive it. The add buttons below use the same slot scans.
                ButtonObjectPaste.Visibility = (m_bLineInClipboard && bLineNotVisible) ||
                                            (m_bTextInClipboard && bTextNotVisible) ||
                                            (m_bImageInClipboard && bImageNotVisible) ? Visibility.Visible : Visibility.Collapsed;

                // Spezial Textfelder freie Tage
                ButtonAddText.Visibility = ButtonFreeDaysAddTextField.Visibility = bTextNotVisible ? Visibility.Visible : Visibility.Collapsed;

                // Bilder hinzufügen
                ButtonAddImage.Visibility = bImageNotVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                // Only the message is logged, under the method's name; the steps after the failing
                // one are not run.
                AddError("UpdateControls", ex.Message);
            }

            // Reached after normal completion and after a caught exception, but not after the
            // early returns.
            m_bUpdateControlsRunning = false;
        }
    }

}
