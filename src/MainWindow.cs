/*
 * Brings the designer's property panel into line with whichever page element currently has focus,
 * as part of the main window class. UpdateActivation first raises the maxima of the position and
 * size spinners. It then walks each element collection (rectangles, lines, images, stamps, clip
 * arts, texts, month thumbnails) and lets every element refresh its own activation state. It
 * copies the focused element's properties into the matching panel controls and counts how many
 * elements of each kind are visible. Unless told otherwise, it then opens the matching expander
 * and shows or hides panels and add, copy, paste and delete buttons. Finally it sets
 * m_bUpdateControls back to true and calls UpdateControls, so that call always comes last.
 */
using Ical.Net;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;
using Ical.Net.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Renci.SshNet;
using Renci.SshNet.Common;
using Renci.SshNet.Sftp;
using System;
using System.ComponentModel;
using System.IO.Packaging;
using System.Management;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;
using WpfHorizontalAlignment = System.Windows.HorizontalAlignment;
using WpfCursors = System.Windows.Input.Cursors;
using WpfBrushes = System.Windows.Media.Brushes;
using WpfColors = System.Windows.Media.Colors;
using WpfColor = System.Windows.Media.Color;
using WpfWindow = System.Windows.Window;
using WpfRectangle = System.Windows.Shapes.Rectangle;

namespace Designer
{
    public partial class MainWindow : System.Windows.Window {
        /// <summary>
        /// Passing false for bExpandExpander still refreshes every element and copies the focused
        /// element's values into the panel, but leaves expanders, panels and buttons exactly as
        /// they are. The method returns at once while m_bUploadRunning is true, and in that case it
        /// also leaves m_bUpdateControls untouched.
        /// </summary>
        private void UpdateActivation(bool bExpandExpander = true) {
            if (m_bUploadRunning) {
                return;
            }
            // m_bUpdateControls stays false while the panel controls are filled from element
            // values below. It is set back to true only after the try/catch, so an exception part
            // way through cannot leave it false.
            m_bUpdateControls = false;
            // The spinner maxima are widened before any Value is assigned, so the element values
            // copied in below are not limited by a maximum left over from an earlier state. Both X
            // and Y share one expression here; the assignment's result is reused for the outer
            // property.
            UpDownRectanglePosX.Maximum = (UpDownRectanglePosY.Maximum = new double?(double.MaxValue));
            UpDownImagePosX.Maximum = (UpDownImagePosY.Maximum = new double?(double.MaxValue));
            // Image width is the one spinner capped at a real limit here (200), so an image width
            // above that cannot be shown as is.
            UpDownImageWidth.Maximum = new double?(200.0);
            UpDownTextPosX.Maximum = (UpDownTextPosY.Maximum = new double?(double.MaxValue));
            UpDownDaysPosX.Maximum = (UpDownDaysPosY.Maximum = new double?(double.MaxValue));
            // The month thumbnail spinners get int.MaxValue, converted to double, rather than
            // double.MaxValue like the other position spinners.
            UpDownMonthThumbDaysPosX.Maximum = (UpDownMonthThumbDaysPosY.Maximum = new double?((double)int.MaxValue));
            UpDownStampPosX.Maximum = (UpDownStampPosY.Maximum = new double?(double.MaxValue));
            UpDownClipArtPosX.Maximum = (UpDownClipArtPosY.Maximum = new double?(double.MaxValue));
            try {
                // The seven counters hold the visible elements of each kind: num images, num2
                // texts, num3 lines, num4 month thumbnails, num5 rectangles, num6 stamps, num7
                // clip arts. The flags record which kind holds the focused element: flag2 image,
                // flag3 line, flag4 rectangle, flag5 text, flag6 clip art, flag7 stamp, flag8
                // month thumbnail.
                int num = 0;
                int num2 = 0;
                int num3 = 0;
                int num4 = 0;
                int num5 = 0;
                int num6 = 0;
                int num7 = 0;
                bool flag = false;
                bool flag2 = false;
                bool flag3 = false;
                bool flag4 = false;
                bool flag5 = false;
                bool flag6 = false;
                bool flag7 = false;
                bool flag8 = false;
                // Every rectangle refreshes itself, whether or not it has focus. If more than one
                // rectangle reported focus, the last one's values would be the ones left in the
                // panel, since each focused element overwrites the same controls.
                foreach (MyRectangleControl myRectangleControl in this.ArrayRectangles) {
                    myRectangleControl.UpdateActivation();
                    if (myRectangleControl.m_bHasFocus) {
                        this.UpDownRectangleWidth.Value = new double?(myRectangleControl.m_WidthRel);
                        this.UpDownRectangleHeight.Value = new double?(myRectangleControl.m_HeightRel);
                        this.UpDownRectanglePosX.Value = new double?(myRectangleControl.m_PosXRel);
                        this.CheckRectangleCenterX.IsChecked = new bool?(myRectangleControl.m_bCenterX);
                        this.UpDownRectanglePosY.Value = new double?(myRectangleControl.m_PosYRel);
                        this.UpDownRectangleRotationZ.Value = new double?(myRectangleControl.m_ProjectionZ);
                        this.ColorPickerRectangleBackground1.Background = new SolidColorBrush(myRectangleControl.m_colorBackground1);
                        this.UpDownRectangleBorderRadius.Value = new double?(myRectangleControl.m_dStrokeRadius);
                        this.CheckRectangleBorder.IsChecked = new bool?(myRectangleControl.m_bShowStroke);
                        this.UpDownRectangleBorderThickness.Value = new double?(myRectangleControl.m_dStrokeThickness);
                        this.ColorPickerRectangleBorder.Background = new SolidColorBrush(myRectangleControl.m_StrokeColor);
                        // The border settings grid is shown only when the rectangle draws a
                        // stroke. The expander block further down sets it again from the checkbox,
                        // with the same result.
                        this.GridRectangleStroke.Visibility = (myRectangleControl.m_bShowStroke ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                        this.CheckRectangleOpacityBrushFromImage.IsChecked = new bool?(myRectangleControl.m_bShowOpacityBrushImage);
                        // The opacity image combo is shown only when the rectangle uses an image
                        // as opacity brush; SelectRectangleOpacityBrushImage then selects the
                        // stored image name in it.
                        this.ComboRectangleOpacityBrushFromImage.Visibility = (myRectangleControl.m_bShowOpacityBrushImage ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                        this.SelectRectangleOpacityBrushImage(myRectangleControl.m_strOpacityBrushImage);
                        flag4 = true;
                    }
                    // Only visible rectangles are counted; the total later decides whether the
                    // add-rectangle button is offered (fewer than 30).
                    if (myRectangleControl.Visibility.Equals(System.Windows.Visibility.Visible)) {
                        num5 +=  1;
                    }
                }
                foreach (MyLineControl myLineControl in this.ArrayLines) {
                    myLineControl.UpdateActivation();
                    if (myLineControl.m_bHasFocus) {
                        this.UpDownLineLength.Value = new double?(myLineControl.m_LengthRel);
                        this.UpDownLineThickness.Value = new double?(myLineControl.m_ThicknessRel);
                        this.UpDownLinePosX.Value = new double?(myLineControl.m_PosXRel);
                        this.UpDownLinePosY.Value = new double?(myLineControl.m_PosYRel);
                        this.UpDownLinesRotationZ.Value = new double?(myLineControl.m_ProjectionZ);
                        this.RadioBackgroundLine_Solid.IsChecked = new bool?(myLineControl.m_bColor_Solid);
                        this.RadioBackgroundLine_LinearGradient.IsChecked = new bool?(myLineControl.m_bColor_Linear);
                        this.ColorPickerLinesBackground1.Background = new SolidColorBrush(myLineControl.m_colorBackground1);
                        this.ColorPickerLinesBackground2.Background = new SolidColorBrush(myLineControl.m_colorBackground2);
                        // The second colour picker is only meaningful for a linear gradient, so it
                        // is collapsed for solid lines.
                        this.ColorPickerLinesBackground2.Visibility = (myLineControl.m_bColor_Linear ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                        flag3 = true;
                    }
                    if (myLineControl.Visibility.Equals(System.Windows.Visibility.Visible)) {
                        num3 +=  1;
                    }
                }
                // The loop stops at the first null entry, so any images after a null slot are
                // neither refreshed nor counted.
                foreach (Designer.MyImageControl item in this.ArrayImages) {
                    if (item == null) {
                        break;
                    }
                    item.UpdateActivation();
                    if (item.m_bHasFocus) {
                        this.UpDownImageWidth.Value = new double?(item.m_WidthRel);
                        this.UpDownImagePosX.Value = new double?(item.m_PosXRel);
                        this.UpDownImagePosY.Value = new double?(item.m_PosYRel);
                        // m_nArrayNr is zero-based, while the number spinner shows it one-based:
                        // entry 0 displays as 1.
                        this.UpDown_ImageNumber.Value = new int?(item.m_nArrayNr + 1);
                        // The effective source width excludes the border cut away by zooming. For
                        // example, a 3000-pixel-wide file at zoom 10 gives 3000 / 150 * 10 = 200,
                        // so 400 pixels are removed and 2600 remain.
                        double widthImageFile = item.m_nWidthImageFile;
                        if (item.m_nImageZoom > 0) {
                            int zoomDivisor = 150;
                            int zoomBorder = System.Convert.ToInt32(item.m_nWidthImageFile / zoomDivisor * item.m_nImageZoom);
                            widthImageFile -= (double)(2 * zoomBorder);
                        }
                        // scale is displayed width divided by the usable source width; above 1.0
                        // the image is enlarged beyond its pixels. Example: width 1300 on 2600
                        // usable pixels gives 0.5.
                        double scale = item.m_Width / System.Convert.ToDouble(widthImageFile);
                        // The quality indicator starts as the standard green and is only shifted
                        // toward red when the image is enlarged (scale above 1).
                        WpfColor color = WpfColors.Green;
                        if (scale > 1.0) {
                            // Red grows with the enlargement and is capped at 255. Example: scale
                            // 1.5 gives 1.5 * 170 - 100 = 155; scale 2.0 gives 240. Since scale
                            // exceeds 1 here, red is always at least 70 and never needs a lower
                            // bound.
                            int red = System.Convert.ToInt32(scale * 170.0 - 100.0);
                            if (red > 255) {
                                red = 255;
                            }
                            color.R = System.Convert.ToByte(red);
                            // Green falls as the enlargement grows and is floored at 0. Example:
                            // scale 1.5 gives 228 - 150 = 78, scale 2.0 gives 28, and from about
                            // 2.28 upward it is 0.
                            int green = 228 - System.Convert.ToInt32(scale * 100.0);
                            if (green < 0) {
                                green = 0;
                            }
                            color.G = System.Convert.ToByte(green);
                        }
                        this.ShapeImageQuality.Fill = new SolidColorBrush(color);
                        // The reference resolution is 300, or 260 for the three 61-sized page
                        // formats. The displayed ppi is that value divided by scale. Example:
                        // scale 0.5 on a normal page shows 600 ppi, and scale 1.5 shows 200 ppi.
                        double num8 = 300.0;
                        if (this.m_sizePage.Equals(this.m_sizePage_61x41) || this.m_sizePage.Equals(this.m_sizePage_41x61) || this.m_sizePage.Equals(this.m_sizePage_61x61)) {
                            num8 = 260.0;
                        }
                        int num9 = System.Convert.ToInt32(num8 / scale);
                        this.InfoImageQuality.Text = (num9.ToString() + " ppi");
                        this.CheckImageCenterX.IsChecked = new bool?(item.m_bCenterX);
                        this.CheckImageCenterY.IsChecked = new bool?(item.m_bCenterY);
                        this.UpDownImageRotationZ.Value = new double?(item.m_ProjectionZ);
                        this.CheckImageKeepRatio.IsChecked = new bool?(item.m_bKeepImageRatio);
                        this.SliderImageZoom.Value = (double)item.m_nImageZoom;
                        this.SliderImageZoomMoveH.Value = (double)item.m_nImageZoomMoveH;
                        this.SliderImageZoomMoveV.Value = (double)item.m_nImageZoomMoveV;
                        this.CheckImageSkew.IsChecked = new bool?(item.m_bSkew);
                        this.UpDownImageSkewX.Value = item.m_dSkewX;
                        this.UpDownImageSkewY.Value = item.m_dSkewY;
                        this.CheckImageCornerRadius.IsChecked = new bool?(item.m_bRoundedCorners);
                        this.SliderImageCornerRadius.Value = item.m_dStrokeRadius;
                        this.CheckImageBorder.IsChecked = new bool?(item.m_bShowStroke);
                        this.UpDownImageBorderThickness.Value = item.m_dStrokeThickness;
                        this.UpDownImageBorderDistance.Value = item.m_dStrokeDistance;
                        this.ColorPickerImageBorder.Background = new SolidColorBrush(item.m_StrokeColor);
                        this.CheckImageEffektShadow.IsChecked = new bool?(item.m_bShowShadow);
                        this.UpDownImageEffektShadowDepth.Value = item.m_dShadowDepth;
                        this.UpDownImageEffektBlurRadius.Value = item.m_dBlurRadius;
                        this.UpDownImageEffektDirection.Value = item.m_dShadowDirection;
                        this.ColorPickerImageEffekt.Background = new SolidColorBrush(item.m_ShadowColor);
                        this.CheckImageEffektFrame.IsChecked = new bool?(item.m_bShowFrame);
                        this.SelectImageFrame(item.m_strFrameImage);
                        this.UpDownImageFrameDistance.Value = item.m_dFrameDistance;
                        this.CheckImageMirror.IsChecked = new bool?(item.m_bShowMirror);
                        this.UpDownImageMirrorAngle.Value = item.m_dMirrorAngle;
                        this.UpDownImageMirrorHeight.Value = item.m_dMirrorHeight;
                        this.UpDownImageMirrorDistance.Value = item.m_dMirrorDistance;
                        this.UpDownImageMirrorStrength.Value = item.m_dMirrorStrength;
                        this.UpDownImageMirrorGradientStop01.Value = item.m_dMirrorGradientStop01;
                        this.UpDownImageMirrorGradientStop02.Value = item.m_dMirrorGradientStop02;
                        this.CheckImageOpacityWholeImage.IsChecked = new bool?(item.m_bOpacity);
                        this.UpDownImageTransparency.Value = item.m_nOpacity;
                        this.CheckImageOpacityMask.IsChecked = new bool?(item.m_bShowOpacityMask);
                        this.UpDownImageOpacityMaskGradientStop01.Value = item.m_dOpacityMaskGradientStop01;
                        this.UpDownImageOpacityMaskGradientStop02.Value = item.m_dOpacityMaskGradientStop02;
                        this.UpDownImageOpacityMaskRadiusX.Value = item.m_dOpacityMaskRadiusX;
                        this.UpDownImageOpacityMaskRadiusY.Value = item.m_dOpacityMaskRadiusY;
                        this.UpDownImageOpacityGradientOriginX.Value = item.m_dOpacityGradientOriginX;
                        this.UpDownImageOpacityGradientOriginY.Value = item.m_dOpacityGradientOriginY;
                        this.CheckImageOpacityBrushFromImage.IsChecked = new bool?(item.m_bShowOpacityBrushImage);
                        this.SelectImageOpacityBrushImage(item.m_strOpacityBrushImage);
                        this.CheckImageOpacityTransparentBorder.IsChecked = new bool?(item.m_bShowTransparentBorder);
                        this.UpDownImageTransparentBorder_Deepth.Value = item.m_dTransparentBorder_Deepth;
                        this.UpDownImageTransparentBorder_Abstufung.Value = item.m_dTransparentBorder_Abstufung;
                        this.UpDownImageTransparentBorder_Rundung.Value = item.m_dTransparentBorder_Rundung;
                        // Unlike the lines around it, these three lines copy values the other way,
                        // from the crop radio buttons into the focused image. The image's cropping
                        // mode therefore always follows the radio buttons currently checked in the
                        // panel.
                        item.m_bIsCroppingFree = this.RadioCropImage_Free.IsChecked.Value;
                        item.m_bIsCroppingEllipse = this.RadioCropImage_Ellipse.IsChecked.Value;
                        item.m_bIsCroppingRect = this.RadioCropImage_Rect.IsChecked.Value;
                        flag2 = true;
                    }
                    // The visible image count is gathered here, but the add-image button further
                    // down depends on whether any image entry is collapsed, not on this count.
                    if (item.Visibility.Equals(System.Windows.Visibility.Visible)) {
                        num +=  1;
                    }
                }
                // Stamps are held as image controls too; the loop likewise stops at the first null
                // entry.
                foreach (Designer.MyImageControl item2 in this.ArrayStamps) {
                    if (item2 == null) {
                        break;
                    }
                    item2.UpdateActivation();
                    if (item2.m_bHasFocus) {
                        this.UpDownStampWidth.Value = new double?(item2.m_WidthRel);
                        this.UpDownStampPosX.Value = new double?(item2.m_PosXRel);
                        this.UpDownStampPosY.Value = new double?(item2.m_PosYRel);
                        this.UpDownStampRotationZ.Value = new double?(item2.m_ProjectionZ);
                        this.ColorPickerStamp.Background = new SolidColorBrush(item2.m_colorStamp);
                        // The stamp combo is filled on first use. Without it, the search below
                        // would find nothing and no stamp would be selected.
                        if (this.ComboStampText.Items.Count.Equals(0)) {
                            this.AddStamps();
                        }
                        foreach (ComboBoxItem comboBoxItem in this.ComboStampText.Items) {
                            // A stamp matches only when both its character (item content) and its
                            // font family (item tag) agree. The combo then takes on that font so
                            // the selected character is drawn with the right glyph.
                            if (comboBoxItem.Content.ToString().Equals(item2.m_strStampChar) && comboBoxItem.Tag.ToString().Equals(item2.m_strStampFontFamily)) {
                                this.ComboStampText.SelectedItem = comboBoxItem;
                                this.ComboStampText.FontFamily = new System.Windows.Media.FontFamily(comboBoxItem.Tag.ToString());
                                break;
                            }
                        }
                        flag7 = true;
                    }
                    // Visible stamps are counted so the add-stamp button can be hidden once 20 are
                    // shown.
                    if (item2.Visibility.Equals(System.Windows.Visibility.Visible)) {
                        num6 +=  1;
                    }
                }
                // Clip arts carry only size, position and rotation into the panel; there is no
                // null check in this loop.
                foreach (MyClipArtControl myClipArtControl in this.ArrayClipArts) {
                    myClipArtControl.UpdateActivation();
                    if (myClipArtControl.m_bHasFocus) {
                        this.UpDownClipArtWidth.Value = new double?(myClipArtControl.m_WidthRel);
                        this.UpDownClipArtPosX.Value = new double?(myClipArtControl.m_PosXRel);
                        this.UpDownClipArtPosY.Value = new double?(myClipArtControl.m_PosYRel);
                        this.UpDownClipArtRotationZ.Value = new double?(myClipArtControl.m_ProjectionZ);
                        flag6 = true;
                    }
                    if (myClipArtControl.Visibility.Equals(System.Windows.Visibility.Visible)) {
                        num7 +=  1;
                    }
                }
                // The text loop also stops at the first null entry, so texts after it are neither
                // refreshed nor counted.
                foreach (MyTextControl myTextControl in this.ArrayTexts) {
                    if (myTextControl == null) {
                        break;
                    }
                    myTextControl.UpdateActivation();
                    if (myTextControl.m_bHasFocus) {
                        this.UpDown_TextNumber.Value = new int?(myTextControl.m_nArrayNr + 1);
                        this.ButtonTextBold.IsChecked = new bool?(myTextControl.m_bFont_Bold);
                        this.ButtonTextItalic.IsChecked = new bool?(myTextControl.m_bFont_Italic);
                        this.ButtonTextUnderline.IsChecked = new bool?(myTextControl.m_bFont_Underline);
                        // Each of the four alignment toggles is checked only when the text uses
                        // that exact alignment, so at most one of them ends up checked.
                        this.ButtonTextAlignmentLeft.IsChecked = new bool?(myTextControl.m_Font_TextAlignment == System.Windows.TextAlignment.Left);
                        this.ButtonTextAlignmentCenter.IsChecked = new bool?(myTextControl.m_Font_TextAlignment == System.Windows.TextAlignment.Center);
                        this.ButtonTextAlignmentRight.IsChecked = new bool?(myTextControl.m_Font_TextAlignment == System.Windows.TextAlignment.Right);
                        this.ButtonTextAlignmentBlock.IsChecked = new bool?(myTextControl.m_Font_TextAlignment == System.Windows.TextAlignment.Justify);
                        this.NumericTextSize.Value = new double?(myTextControl.m_dFontSizeRel);
                        this.ColorPickerText1.Background = new SolidColorBrush(myTextControl.m_Font_Color);
                        this.ColorPickerText2.Background = new SolidColorBrush(myTextControl.m_Font_Color2);
                        this.RadioTextBackgroundSolid.IsChecked = new bool?(myTextControl.m_bFont_Color_Solid);
                        this.RadioTextBackgroundLinearGradient.IsChecked = new bool?(myTextControl.m_bFont_Color_Linear);
                        this.FontLinearGradientStartX.Value = new double?(myTextControl.m_FontLinearGradientStartX);
                        this.FontLinearGradientStartY.Value = new double?(myTextControl.m_FontLinearGradientStartY);
                        this.FontLinearGradientEndX.Value = new double?(myTextControl.m_FontLinearGradientEndX);
                        this.FontLinearGradientEndY.Value = new double?(myTextControl.m_FontLinearGradientEndY);
                        // The second text colour picker and the gradient settings grid share one
                        // visibility, derived from whether the text uses a linear gradient.
                        System.Windows.Controls.Button obj = this.ColorPickerText2;
                        System.Windows.Controls.Grid grid = this.GridFontColorSettings_LinearGradient;
                        System.Windows.Visibility visibility = myTextControl.m_bFont_Color_Linear ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        Visibility visibility2 = visibility;
                        grid.Visibility = visibility;
                        obj.Visibility = visibility2;
                        this.UpDownTextPosX.Value = new double?(myTextControl.m_PosXRel);
                        this.UpDownTextPosY.Value = new double?(myTextControl.m_PosYRel);
                        this.CheckTextCenterX.IsChecked = new bool?(myTextControl.m_bCenterX);
                        this.UpDownTextRotationZ.Value = new double?(myTextControl.m_ProjectionZ);
                        this.CheckTextFixedWidth.IsChecked = new bool?(myTextControl.m_bFixedWidth);
                        this.UpDownTextWidth.Value = new double?(myTextControl.m_WidthRel);
                        this.CheckTextBackground.IsChecked = new bool?(myTextControl.m_bcolorBackground);
                        this.ColorPickerTextBackground.Background = new SolidColorBrush(myTextControl.m_colorBackground);
                        this.CheckTextBorder.IsChecked = new bool?(myTextControl.m_bcolorBorder);
                        this.ColorPickerTextBorder.Background = new SolidColorBrush(myTextControl.m_colorBorder);
                        this.UpDownTextBorderThickness.Value = new double?(myTextControl.m_dBorderThickness);
                        this.UpDownTextBorderRadius.Value = new double?(myTextControl.m_dStrokeRadius);
                        this.CheckTextEffektShadow.IsChecked = new bool?(myTextControl.m_bShowShadow);
                        this.UpDownTextEffektShadowDepth.Value = new double?(myTextControl.m_dShadowDepth);
                        this.UpDownTextEffektBlurRadius.Value = new double?(myTextControl.m_dBlurRadius);
                        this.UpDownTextEffektDirection.Value = new double?(myTextControl.m_dShadowDirection);
                        this.ColorPickerTextEffekt.Background = new SolidColorBrush(myTextControl.m_ShadowColor);
                        this.CheckTextMirror.IsChecked = new bool?(myTextControl.m_bShowMirror);
                        this.UpDownTextMirrorAngle.Value = new double?(myTextControl.m_dMirrorAngle);
                        this.UpDownTextMirrorHeight.Value = new double?(myTextControl.m_dMirrorHeight);
                        this.UpDownTextMirrorDistance.Value = new double?(myTextControl.m_dMirrorDistance);
                        this.UpDownTextMirrorPosX.Value = new double?(myTextControl.m_dMirrorPosX);
                        this.UpDownTextMirrorStrength.Value = new double?(myTextControl.m_dMirrorStrength);
                        this.UpDownTextMirrorGradientStop01.Value = new double?(myTextControl.m_dMirrorGradientStop01);
                        this.UpDownTextMirrorGradientStop02.Value = new double?(myTextControl.m_dMirrorGradientStop02);
                        flag5 = true;
                    }
                    if (myTextControl.Visibility.Equals(System.Windows.Visibility.Visible)) {
                        num2 +=  1;
                    }
                }
                // Month thumbnails stop at the first null entry as well.
                foreach (MyMonthThumbControl myMonthThumbControl in this.ArrayMonthThumbs) {
                    if (myMonthThumbControl == null) {
                        break;
                    }
                    myMonthThumbControl.UpdateActivation();
                    if (myMonthThumbControl.m_bHasFocus) {
                        // Months are stored as 1 to 12 and map to combo indexes 0 to 11, e.g.
                        // month 3 selects index 2.
                        this.ComboMonthThumbSelectMonth.SelectedIndex = myMonthThumbControl.m_nMonth - 1;
                        // The year is matched by comparing item text with the year as a string. If
                        // no item matches, the previous selection stays.
                        foreach (object obj2 in this.ComboMonthThumbSelectYear.Items) {
                            ComboBoxItem comboBoxItem2 = (ComboBoxItem)obj2;
                            if (comboBoxItem2.Content.ToString().Equals(myMonthThumbControl.m_nYear.ToString())) {
                                this.ComboMonthThumbSelectYear.SelectedItem = comboBoxItem2;
                                break;
                            }
                        }
                        this.UpDownMonthThumbDaysPosX.Value = new double?(myMonthThumbControl.m_PosXRel);
                        this.UpDownMonthThumbDaysPosY.Value = new double?(myMonthThumbControl.m_PosYRel);
                        this.UpDownMonthThumbDaysColumns.Value = new double?(myMonthThumbControl.m_dColumnWidthRel);
                        this.UpDownMonthThumbDaysRows.Value = new double?(myMonthThumbControl.m_dRowHeightRel);
                        this.Check_ShowMonthThumbsYear.IsChecked = new bool?(myMonthThumbControl.m_bShowYear);
                        this.ColorPickerMonthThumbsTitle.Background = new SolidColorBrush(myMonthThumbControl.m_colorTitel);
                        this.NumericSizeMonthThumbsTitle.Value = new double?(myMonthThumbControl.m_dFontSizeTitelRel);
                        this.ButtonBoldMonthThumbsTitle.IsChecked = new bool?(myMonthThumbControl.m_bBoldTitel);
                        this.Check_ShowMonthThumbsDayNames.IsChecked = new bool?(myMonthThumbControl.m_bShowDayNames);
                        this.ColorPickerMonthThumbsDayNames.Background = new SolidColorBrush(myMonthThumbControl.m_colorDayNames);
                        this.NumericSizeMonthThumbsDayNames.Value = new double?(myMonthThumbControl.m_dFontSizeDayNamesRel);
                        this.ButtonBoldMonthThumbsDayNames.IsChecked = new bool?(myMonthThumbControl.m_bBoldDayNames);
                        this.ColorPickerMonthThumbsWorkingDays.Background = new SolidColorBrush(myMonthThumbControl.m_colorWorkingDays);
                        this.NumericSizeMonthThumbsWorkingDays.Value = new double?(myMonthThumbControl.m_dFontSizeWorkingDaysRel);
                        this.ButtonBoldMonthThumbsWorkingDays.IsChecked = new bool?(myMonthThumbControl.m_bBoldWorkingDays);
                        this.ColorPickerMonthThumbsFreeDays.Background = new SolidColorBrush(myMonthThumbControl.m_colorFreeDays);
                        this.CheckMonthThumbsSaturdaysAsFreedays.IsChecked = new bool?(myMonthThumbControl.m_bSaturdaysAsFreedays);
                        this.CheckMonthThumbsSundaysAsFreedays.IsChecked = new bool?(myMonthThumbControl.m_bSundaysAsFreedays);
                        this.CheckMonthThumbsPublicHolidays.IsChecked = new bool?(myMonthThumbControl.m_bPublicHolidays);
                        this.ComboMonthThumbsFeiertageStaat.Visibility = (myMonthThumbControl.m_bPublicHolidays ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                        // All three region combos are collapsed first, so at most the one matching
                        // the stored country is made visible again below.
                        this.ComboMonthThumbsFeiertageLaender.Visibility = (this.ComboMonthThumbsFeiertageLaenderSchweiz.Visibility = (this.ComboMonthThumbsFeiertageLaenderAu.Visibility = System.Windows.Visibility.Collapsed));
                        this.ColorPickerMonthThumbsFreeDaysBackground.Background = new SolidColorBrush(myMonthThumbControl.m_colorBackgroundPublicHolidays);
                        this.CheckMonthThumbsPublicHolidaysBackground.IsChecked = new bool?(myMonthThumbControl.m_bcolorBackgroundPublicHolidays);
                        // This reads the public-holiday checkbox just set from the element, so
                        // that assignment must come first. The background option is only offered
                        // while public holidays are on.
                        this.CheckMonthThumbsPublicHolidaysBackground.Visibility = (this.CheckMonthThumbsPublicHolidays.IsChecked.Value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                        // The background colour picker needs both conditions: the background
                        // checkbox must be visible (public holidays on) and checked. It depends on
                        // the two lines above having already run.
                        this.ColorPickerMonthThumbsFreeDaysBackground.Visibility = ((this.CheckMonthThumbsPublicHolidaysBackground.Visibility.Equals(System.Windows.Visibility.Visible) && this.CheckMonthThumbsPublicHolidaysBackground.IsChecked.Value) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                        if (myMonthThumbControl.m_bPublicHolidays) {
                            foreach (object obj3 in this.ComboMonthThumbsFeiertageStaat.Items) {
                                string text = (string)obj3;
                                if (text.Equals(myMonthThumbControl.m_strPublicHolidaysStaat)) {
                                    this.ComboMonthThumbsFeiertageStaat.SelectedItem = text;
                                    break;
                                }
                            }
                            // The country string picks which region list applies: German states,
                            // Swiss cantons or Austrian states. For any other country no region
                            // combo is shown.
                            if (myMonthThumbControl.m_strPublicHolidaysStaat.Equals("Deutschland")) {
                                this.ComboMonthThumbsFeiertageLaender.Visibility = System.Windows.Visibility.Visible;
                                foreach (object obj4 in this.ComboMonthThumbsFeiertageLaender.Items) {
                                    string text2 = (string)obj4;
                                    if (text2.Equals(myMonthThumbControl.m_strPublicHolidaysCountry)) {
                                        this.ComboMonthThumbsFeiertageLaender.SelectedItem = text2;
                                        break;
                                    }
                                }
                            }
                            else if (myMonthThumbControl.m_strPublicHolidaysStaat.Equals("Schweiz")) {
                                this.ComboMonthThumbsFeiertageLaenderSchweiz.Visibility = System.Windows.Visibility.Visible;
                                foreach (object obj5 in this.ComboMonthThumbsFeiertageLaenderSchweiz.Items) {
                                    string text3 = (string)obj5;
                                    if (text3.Equals(myMonthThumbControl.m_strPublicHolidaysCountry)) {
                                        this.ComboMonthThumbsFeiertageLaenderSchweiz.SelectedItem = text3;
                                        break;
                                    }
                                }
                            }
                            else if (myMonthThumbControl.m_strPublicHolidaysStaat.Equals("Österreich")) {
                                this.ComboMonthThumbsFeiertageLaenderAu.Visibility = System.Windows.Visibility.Visible;
                                foreach (object obj6 in this.ComboMonthThumbsFeiertageLaenderAu.Items) {
                                    string text4 = (string)obj6;
                                    if (text4.Equals(myMonthThumbControl.m_strPublicHolidaysCountry)) {
                                        this.ComboMonthThumbsFeiertageLaenderAu.SelectedItem = text4;
                                        break;
                                    }
                                }
                            }
                        }
                        this.ColorPickerMonthThumbsSchoolHolidays.Background = new SolidColorBrush(myMonthThumbControl.m_colorSchoolHolidays);
                        this.ColorPickerMonthThumbsSchoolHolidaysBackground.Background = new SolidColorBrush(myMonthThumbControl.m_colorBackgroundSchoolHolidays);
                        this.CheckMonthThumbsSchoolHolidaysBackground.IsChecked = new bool?(myMonthThumbControl.m_bcolorBackgroundSchoolHolidays);
                        this.CheckMonthThumbsSchoolHolidays.IsChecked = new bool?(myMonthThumbControl.m_bSchoolHolidays);
                        // The school-holiday region is only selected when school holidays are
                        // enabled. Matching is on item content against the stored region text.
                        if (myMonthThumbControl.m_bSchoolHolidays) {
                            foreach (object obj7 in this.ComboMonthThumbsSchoolHolidaysLaender.Items) {
                                ComboBoxItem comboBoxItem3 = (ComboBoxItem)obj7;
                                if (comboBoxItem3.Content.ToString().Equals(myMonthThumbControl.m_strSchoolHolidaysCountry)) {
                                    this.ComboMonthThumbsSchoolHolidaysLaender.SelectedItem = comboBoxItem3;
                                    break;
                                }
                            }
                        }
                        this.CheckMonthThumbsShowWeekNumbers.IsChecked = new bool?(myMonthThumbControl.m_bShowWeekNumbers);
                        this.ColorPickerMonthThumbsWeekNumbers.Background = new SolidColorBrush(myMonthThumbControl.m_colorWeekNumbers);
                        this.NumericSizeMonthThumbsWeekNumbers.Value = new double?(myMonthThumbControl.m_dFontSizeWeekNumbersRel);
                        this.ButtonBoldMonthThumbsWeekNumbers.IsChecked = new bool?(myMonthThumbControl.m_bBoldWeekNumbers);
                        flag8 = true;
                    }
                    // Visible month thumbnails are counted so at most 12 can be added.
                    if (myMonthThumbControl.Visibility.Equals(System.Windows.Visibility.Visible)) {
                        num4 +=  1;
                    }
                }
                // Both date controls are optional and are refreshed only if they exist.
                if (this.m_DateControl != null) {
                    this.m_DateControl.UpdateActivation();
                }
                if (this.m_DateControl02 != null) {
                    this.m_DateControl02.UpdateActivation();
                }
                // The online image controls are refreshed even when bExpandExpander is false.
                this.UpdateControlsImagesOnline();
                if (bExpandExpander) {
                    // Each expander is opened when its element kind has focus and closed
                    // otherwise, so only the section for the focused element stays open.
                    this.ExpanderLines.IsExpanded = flag3;
                    this.ExpanderRectangles.IsExpanded = flag4;
                    this.ExpanderFotos.IsExpanded = flag2;
                    if (flag2) {
                        // The image size sub-expander is opened for a focused image but never
                        // closed here.
                        this.ExpanderImageSize.IsExpanded = true;
                    }
                    this.ExpanderStamps.IsExpanded = flag7;
                    this.ExpanderCliparts.IsExpanded = flag6;
                    this.ExpanderText.IsExpanded = flag5;
                    // The days section opens when either date control has focus. Its layout
                    // sub-expander is opened only for the second date control and is not closed
                    // here.
                    this.ExpanderDays.IsExpanded = ((this.m_DateControl != null && this.m_DateControl.m_bHasFocus) || (this.m_DateControl02 != null && this.m_DateControl02.m_bHasFocus));
                    if (this.m_DateControl02 != null && this.m_DateControl02.m_bHasFocus) {
                        this.ExpanderDaysLayout.IsExpanded = true;
                    }
                    this.ExpanderMonthThumbs.IsExpanded = flag8;
                    this.ButtonOpenImage.Visibility = (this.PanelImageSettings.Visibility = (this.PanelImageNumber.Visibility = (flag2 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed)));
                    this.PanelTextSettings.Visibility = (this.PanelTextNumber.Visibility = (flag5 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed));
                    // The add buttons are offered only below the per-kind limits: 12 month
                    // thumbnails, 20 stamps and 30 rectangles, counting visible elements only.
                    this.ButtonAddMonthThumb.Visibility = ((num4 < 12) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                    this.PanelMonthThumbsData.Visibility = (flag8 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                    this.ButtonAddStamp.Visibility = ((num6 < 20) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                    this.ButtonAddRectangle.Visibility = ((num5 < 30) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                    this.PanelRectanglesControls.Visibility = (flag4 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                    // The stroke grid is set again from the checkbox, matching the value set
                    // earlier when a rectangle had focus.
                    this.GridRectangleStroke.Visibility = (this.CheckRectangleBorder.IsChecked.Value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                    // When no element section is open, the page background section opens instead,
                    // so one settings section is always shown. The image size and days layout
                    // sub-expanders are not part of this check.
                    if (!this.ExpanderRectangles.IsExpanded && !this.ExpanderLines.IsExpanded && !this.ExpanderFotos.IsExpanded && !this.ExpanderText.IsExpanded && !this.ExpanderDays.IsExpanded && !this.ExpanderMonthThumbs.IsExpanded && !this.ExpanderStamps.IsExpanded && !this.ExpanderCliparts.IsExpanded) {
                        this.ExpanderBackground.IsExpanded = true;
                    }
                    else {
                        this.ExpanderBackground.IsExpanded = false;
                    }
                    // A focused stamp, image, clip art, rectangle, line or date control closes the
                    // colour and font picker panels and brings back the expanders and copy/paste
                    // panel. A focused month thumbnail is not in this condition; with no text
                    // focused either, it falls into the else branch and changes nothing there.
                    if ((flag7 || flag2 || flag6 || flag || flag4 || flag3 || (this.m_DateControl != null && this.m_DateControl.m_bHasFocus) || (this.m_DateControl02 != null && this.m_DateControl02.m_bHasFocus)) == true) {
                        this.PanelEditorSelectColors.Visibility = (this.PanelEditorSelectFont.Visibility = System.Windows.Visibility.Collapsed);
                        this.PanelEditorExpanders.Visibility = (this.Panel_ObjectCopyPaste.Visibility = System.Windows.Visibility.Visible);
                    }
                    else {
                        // For a focused text, an open colour picker panel is closed unless
                        // m_nColorButtonPressed is 4, in which case the panel stays. Otherwise an
                        // open font panel is closed. Only one of the two is handled per call.
                        if (flag5 && this.PanelEditorSelectColors.Visibility.Equals(System.Windows.Visibility.Visible) && this.m_nColorButtonPressed != 4) {
                            this.PanelEditorSelectColors.Visibility = System.Windows.Visibility.Collapsed;
                            this.PanelEditorExpanders.Visibility = (this.Panel_ObjectCopyPaste.Visibility = System.Windows.Visibility.Visible);
                        }
                        else if (flag5 && this.PanelEditorSelectFont.Visibility.Equals(System.Windows.Visibility.Visible)) {
                            this.PanelEditorSelectFont.Visibility = System.Windows.Visibility.Collapsed;
                            this.PanelEditorExpanders.Visibility = (this.Panel_ObjectCopyPaste.Visibility = System.Windows.Visibility.Visible);
                        }
                    }
                    // flag9 is true when any element has focus, month thumbnails included. While a
                    // page is loading it is forced false, so the front, back and delete buttons
                    // stay hidden.
                    bool flag9 = flag2 || flag5 || flag6 || flag7 || flag4 || flag3 || flag || flag8 || (this.m_DateControl != null && this.m_DateControl.m_bHasFocus) || (this.m_DateControl02 != null && this.m_DateControl02.m_bHasFocus);
                    if (this.m_bPageLoading) {
                        flag9 = false;
                    }
                    this.ButtonObject2Front.Visibility = (this.ButtonObject2Back.Visibility = (this.ButtonObjectDelete.Visibility = (flag9 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed)));
                    // Copying is offered only for texts, images and lines.
                    this.ButtonObjectCopy.Visibility = ((flag5 || flag2 || flag3) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                    bool flag10 = false;
                    // A collapsed line counts as a free slot. flag10 records whether at least one
                    // exists, which a pasted line needs. The loop stops at the first one found.
                    foreach (object obj8 in this.ArrayLines) {
                        MyLineControl myLineControl2 = (MyLineControl)obj8;
                        if (myLineControl2.Visibility.Equals(System.Windows.Visibility.Collapsed)) {
                            flag10 = true;
                            break;
                        }
                    }
                    bool flag11 = false;
                    // The same free-slot test for texts. Its result also decides whether new text
                    // fields can be added.
                    foreach (object obj9 in this.ArrayTexts) {
                        MyTextControl myTextControl2 = (MyTextControl)obj9;
                        if (myTextControl2.Visibility.Equals(System.Windows.Visibility.Collapsed)) {
                            flag11 = true;
                            break;
                        }
                    }
                    bool flag12 = false;
                    // The same free-slot test for images, which also decides whether the add-image
                    // button is shown.
                    foreach (object obj10 in this.ArrayImages) {
                        MyImageControl myImageControl = (MyImageControl)obj10;
                        if (myImageControl.Visibility.Equals(System.Windows.Visibility.Collapsed)) {
                            flag12 = true;
                            break;
                        }
                    }
                    // Paste is offered only when the clipboard holds an element kind that still
                    // has a free slot. Example: a copied text with every text slot visible hides
                    // the button.
                    this.ButtonObjectPaste.Visibility = (((this.m_bLineInClipboard && flag10) || (this.m_bTextInClipboard && flag11) || (this.m_bImageInClipboard && flag12)) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                    this.ButtonAddText.Visibility = (this.ButtonFreeDaysAddTextField.Visibility = (flag11 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed));
                    this.ButtonAddImage.Visibility = (flag12 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                }
            }
            catch (Exception ex) {
                // Any exception skips the remaining steps of the try block and is recorded through
                // AddError under the method name. The flag reset and UpdateControls below still
                // run.
                AddError("UpdateActivation", ex.Message);
            }
            this.m_bUpdateControls = true;
            // UpdateControls runs only after m_bUpdateControls is true again, so it sees the fully
            // populated panel.
            this.UpdateControls();
        }
    } 
}
