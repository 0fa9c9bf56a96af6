/*
 * Brings the editor's side panel in line with whatever object on the calendar page currently has
 * focus. The method runs through each collection of page objects (rectangles, lines, images,
 * stamps, clip arts, texts, month thumbs). For each element it calls its own UpdateActivation,
 * copies the focused element's settings into the matching editing controls, and counts the
 * elements that are Visible. The two date controls are handled next, then the online image
 * controls. When bExpandExpander is true, the focus flags and counts decide which expanders open
 * and which panels and add, copy, paste, reorder and delete buttons show. m_bUpdateControls is
 * false while the controls are written and is set back before UpdateControls runs at the end.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Win32;
using Xceed.Wpf.Toolkit;
using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using System.Windows.Interop;
using IEventOccurrence = Ical.Net.Interfaces.IEventOccurrence;
using WinSCP;



namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    /// 
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Refreshes every page object and mirrors the focused one into the panel. With
        /// bExpandExpander false, the panel values are still written, but expanders, panels and
        /// buttons keep their current state.
        /// </summary>
        private void UpdateActivation(bool bExpandExpander = true)
        {
            // While an upload is running, the method does nothing at all: no object is refreshed,
            // m_bUpdateControls is not touched and UpdateControls is not called.
            if (m_bUploadRunning)
            {
                return;
            }
            // The flag stays false while dozens of control values are assigned below. It is set
            // back to true only after the try/catch, so it is restored even if an exception was
            // caught.
            m_bUpdateControls = false;

            // Setze Positionsbereich nach Aktualisierung der Seitenlänge:
            UpDownRectanglePosX.Maximum = UpDownRectanglePosY.Maximum = double.MaxValue;
            // Before any object's position is written into them, the upper bounds of the position
            // spinners are raised to the largest double, so a maximum left from an earlier setting
            // does not get in the way.
            UpDownImagePosX.Maximum = UpDownImagePosY.Maximum = double.MaxValue;
            // The image width spinner is the one exception here: it gets a fixed maximum of 200
            // instead of an open upper bound.
            UpDownImageWidth.Maximum = 200;
            UpDownTextPosX.Maximum = UpDownTextPosY.Maximum = double.MaxValue;
            UpDownDaysPosX.Maximum = UpDownDaysPosY.Maximum = double.MaxValue;
            // The month thumb position spinners are opened up to int.MaxValue rather than
            // double.MaxValue, unlike the other position spinners.
            UpDownMonthThumbDaysPosX.Maximum = UpDownMonthThumbDaysPosY.Maximum = int.MaxValue;
            UpDownStampPosX.Maximum = UpDownStampPosY.Maximum = double.MaxValue;
            UpDownClipArtPosX.Maximum = UpDownClipArtPosY.Maximum = double.MaxValue;

            // Everything from here to the end of the expander block is guarded. One catch logs the
            // exception and skips all remaining steps, but the flag reset and UpdateControls after
            // it still run.
            try
            {
                // These counters hold only elements whose Visibility is Visible. They feed the
                // add-button limits further down, for example a twelfth visible month thumb hides
                // ButtonAddMonthThumb.
                int nAnzahlImages = 0;
                int nAnzahlLines = 0;
                int nAnzahlMonthThumbs = 0;
                int nAnzahlTexts = 0;
                int nAnzahlStamps = 0;
                int nAnzahlRectangle = 0;
                int nAnzahlClipArts = 0;
                // Each flag is set when at least one element of its kind has m_bHasFocus. The
                // flags later decide which expander opens and which settings panel shows.
                bool bHasfocusRectangle = false;
                bool bHasfocusLine = false;
                bool bHasfocusImage = false;
                bool bHasfocusStamp = false;
                bool bHasfocusClipart = false;
                bool bHasfocusText = false;
                bool bHasfocusMonthThumb = false;
                // Rechtecke aktualisiern:
                foreach (MyRectangleControl Rectangle in ArrayRectangles)
                {
                    // Each rectangle refreshes itself before its m_bHasFocus is read, whether it
                    // has focus or not.
                    Rectangle.UpdateActivation();
                    if (Rectangle.m_bHasFocus)
                    {
                        // Every focused object of any kind overwrites this text. If several are
                        // focused, the one processed last wins, and the order is rectangles,
                        // lines, images, stamps, clip arts, texts, month thumbs, then the two date
                        // controls. If nothing is focused, the text keeps its previous value.
                        InfoObjectZIndex.Text = "Z-Index: " + Rectangle.m_nZIndex.ToString();

                        // Position:
                        UpDownRectangleWidth.Value = Rectangle.m_WidthRel;
                        UpDownRectangleHeight.Value = Rectangle.m_HeightRel;
                        UpDownRectanglePosX.Value = Rectangle.m_PosXRel;
                        CheckRectangleCenterX.IsChecked = Rectangle.m_bCenterX;
                        UpDownRectanglePosY.Value = Rectangle.m_PosYRel;
                        UpDownRectangleRotationZ.Value = Rectangle.m_ProjectionZ;

                        // Hintergrundfarbe
                        ColorPickerRectangleBackground1.Background =
                                    new SolidColorBrush(Rectangle.m_colorBackground1);

                        // Randsettings:
                        // UI:
                        UpDownRectangleBorderRadius.Value = Rectangle.m_dStrokeRadius;
                        CheckRectangleBorder.IsChecked = Rectangle.m_bShowStroke;
                        UpDownRectangleBorderThickness.Value = Rectangle.m_dStrokeThickness;
                        ColorPickerRectangleBorder.Background =
                            new SolidColorBrush(Rectangle.m_StrokeColor);
                        // The stroke settings grid follows the rectangle's m_bShowStroke here.
                        // When bExpandExpander is true, it is set again further down from the
                        // CheckRectangleBorder state.
                        GridRectangleStroke.Visibility = (Rectangle.m_bShowStroke)
                                                ? Visibility.Visible
                                                : Visibility.Collapsed;

                        // Deckkraftmaskierung:
                        // UI:
                        CheckRectangleOpacityBrushFromImage.IsChecked = Rectangle.m_bShowOpacityBrushImage;
                        ComboRectangleOpacityBrushFromImage.Visibility = (Rectangle.m_bShowOpacityBrushImage)
                            ? Visibility.Visible
                            : Visibility.Collapsed;
                        // The rectangle's opacity brush image name is passed on so the helper can
                        // select the matching entry. The combo is shown only while
                        // m_bShowOpacityBrushImage is true.
                        SelectRectangleOpacityBrushImage(Rectangle.m_strOpacityBrushImage);

                        // aktuelle Anzahl:
                        bHasfocusRectangle = true;
                    }
                    // Only Visible rectangles count; Hidden and Collapsed ones do not, even though
                    // every rectangle was refreshed above.
                    if (Rectangle.Visibility.Equals(Visibility.Visible)) nAnzahlRectangle++;
                }
                // Linien aktualisiern:
                foreach (MyLineControl Line in ArrayLines)
                {
                    // Lines follow the same pattern as rectangles: refresh, copy settings if
                    // focused, count if Visible.
                    Line.UpdateActivation();
                    if (Line.m_bHasFocus)
                    {
                        InfoObjectZIndex.Text = "Z-Index: " + Line.m_nZIndex.ToString();

                        // Position:
                        UpDownLineLength.Value = Line.m_LengthRel;
                        UpDownLineThickness.Value = Line.m_ThicknessRel;
                        UpDownLinePosX.Value = Line.m_PosXRel;
                        UpDownLinePosY.Value = Line.m_PosYRel;
                        UpDownLinesRotationZ.Value = Line.m_ProjectionZ;

                        // Hintergrundfarbe
                        RadioBackgroundLine_Solid.IsChecked = Line.m_bColor_Solid;
                        RadioBackgroundLine_LinearGradient.IsChecked = Line.m_bColor_Linear;
                        ColorPickerLinesBackground1.Background =
                                    new SolidColorBrush(Line.m_colorBackground1);
                        ColorPickerLinesBackground2.Background =
                                    new SolidColorBrush(Line.m_colorBackground2);
                        // The second colour picker applies only to the linear gradient fill, so it
                        // is shown only when m_bColor_Linear is true. With a solid fill it is
                        // collapsed.
                        ColorPickerLinesBackground2.Visibility = (Line.m_bColor_Linear)
                            ? Visibility.Visible
                            : Visibility.Collapsed;

                        // aktuelle Anzahl:
                        bHasfocusLine = true;
                    }
                    if (Line.Visibility.Equals(Visibility.Visible)) nAnzahlLines++;
                }
                // Bilder aktualisiern:
                foreach (MyImageControl Image in ArrayImages)
                {
                    // The loop stops at the first null entry. Images after a null slot are neither
                    // refreshed, shown in the panel nor counted.
                    if (Image == null) break;
                    Image.UpdateActivation();
                    if (Image.m_bHasFocus)
                    {
                        UpDownImageWidth.Value = Image.m_WidthRel;

                        UpDownImagePosX.Value = Image.m_PosXRel;
                        UpDownImagePosY.Value = Image.m_PosYRel;
                        // m_nArrayNr is zero-based and the spinner shows it one-based, so the
                        // image in slot 0 appears as number 1.
                        UpDown_ImageNumber.Value = Image.m_nArrayNr + 1;
                        InfoObjectZIndex.Text = "Z-Index: " + Image.m_nZIndex.ToString();
                        // This is the ratio of the control's width to the image file's width. A
                        // value above 1.0 means the picture is drawn larger than its file width.
                        double dVergroesserung = Image.m_Width / Convert.ToDouble(Image.m_nWidthImageFile);
                        Color backgroundColor = System.Windows.Media.Colors.Green;
                        // Up to a ratio of 1.0 the quality marker stays pure Green (R 0, G 128, B
                        // 0). Above that, red rises and green falls. At ratio 1.5: R = 1.5*170-100
                        // = 155 and G = 228-150 = 78. At ratio 2.1 red computes to 257 and is
                        // clamped to 255.
                        if (dVergroesserung > 1.0)
                        {
                            int nShadeOfRed = Convert.ToInt32((dVergroesserung * 170.0) - 100.0);
                            if (nShadeOfRed > 255) nShadeOfRed = 255;
                            backgroundColor.R = Convert.ToByte(nShadeOfRed);
                            int nShadeOfGreen = 228 - Convert.ToInt32(dVergroesserung * 100.0);
                            // Green is clamped at 0 from about ratio 2.28 upward (228-228 = 0), so
                            // both clamps keep the values inside the byte range that
                            // Convert.ToByte needs.
                            if (nShadeOfGreen < 0) nShadeOfGreen = 0;
                            backgroundColor.G = Convert.ToByte(nShadeOfGreen);
                        }
                        ShapeImageQuality.Fill = new SolidColorBrush(backgroundColor);

                        double dImageQuality;
                        // Three page sizes, compared with Equals against their stored sizes, use
                        // 260 as the base dpi figure; every other page size uses 300.
                        if (m_sizePage.Equals(m_sizePage_61x41)
                            || m_sizePage.Equals(m_sizePage_41x61)
                            || m_sizePage.Equals(m_sizePage_61x61))
                        {
                            dImageQuality = 260.0;
                        }
                        else
                        {
                            dImageQuality = 300.0;
                        }

                        // The resolution shown is the base figure divided by the ratio. At base
                        // 300 and ratio 1.5 the text reads 200 dpi; at ratio 0.5 it reads 600 dpi.
                        // Convert.ToInt32 rounds the quotient.
                        int nImageQuality = Convert.ToInt32(dImageQuality / dVergroesserung);
                        InfoImageQuality.Text = "Auflösung des Bildes bei dieser Größe: "
                                                    + nImageQuality.ToString() + " dpi";

                        CheckImageCenterX.IsChecked = Image.m_bCenterX;
                        CheckImageCenterY.IsChecked = Image.m_bCenterY;

                        UpDownImageRotationZ.Value = Image.m_ProjectionZ;
                        CheckImageKeepRatio.IsChecked = Image.m_bKeepImageRatio;
                        UpDownImageSkewX.Value = Image.m_dSkewX;
                        UpDownImageSkewY.Value = Image.m_dSkewY;

                        // The "no border" option is checked only when stroke, shadow and frame are
                        // all off. Turning any one of them on unchecks it.
                        CheckImageBorderNONE.IsChecked = !(Image.m_bShowStroke
                                                        || Image.m_bShowShadow
                                                        || Image.m_bShowFrame);

                        // Randsettings:
                        // UI:
                        CheckImageBorder.IsChecked = Image.m_bShowStroke;
                        UpDownImageBorderThickness.Value = Image.m_dStrokeThickness;
                        UpDownImageBorderDistance.Value = Image.m_dStrokeDistance;
                        UpDownImageBorderRadius.Value = Image.m_dStrokeRadius;
                        ColorPickerImageBorder.Background =
                            new SolidColorBrush(Image.m_StrokeColor);

                        // Schagtenwurf:
                        // UI:
                        CheckImageEffektShadow.IsChecked = Image.m_bShowShadow;
                        UpDownImageEffektShadowDepth.Value = Image.m_dShadowDepth;
                        UpDownImageEffektBlurRadius.Value = Image.m_dBlurRadius;
                        UpDownImageEffektDirection.Value = Image.m_dShadowDirection;
                        ColorPickerImageEffekt.Background =
                            new SolidColorBrush(Image.m_ShadowColor);

                        // Rahmen:
                        // UI:
                        CheckImageEffektFrame.IsChecked = Image.m_bShowFrame;
                        // The helper receives the frame image name so it can select the matching
                        // frame entry in the panel.
                        SelectImageFrame(Image.m_strFrameImage);
                        UpDownImageFrameDistance.Value = Image.m_dFrameDistance;

                        // Spiegelung:
                        // UI:
                        CheckImageMirror.IsChecked = Image.m_bShowMirror;
                        UpDownImageMirrorAngle.Value = Image.m_dMirrorAngle;
                        UpDownImageMirrorHeight.Value = Image.m_dMirrorHeight;
                        UpDownImageMirrorDistance.Value = Image.m_dMirrorDistance;
                        UpDownImageMirrorStrength.Value = Image.m_dMirrorStrength;
                        UpDownImageMirrorGradientStop01.Value = Image.m_dMirrorGradientStop01;
                        UpDownImageMirrorGradientStop02.Value = Image.m_dMirrorGradientStop02;

                        // Deckkraftmaskierung:
                        // UI:
                        CheckImageOpacityWholeImage.IsChecked = Image.m_bOpacity;
                        UpDownImageTransparency.Value = Image.m_nOpacity;
                        // Same rule as the border options: "no opacity effect" is checked only
                        // when the opacity mask, transparent border and opacity brush image are
                        // all off.
                        CheckImageOpacityNone.IsChecked = !(Image.m_bShowOpacityMask
                                                            || Image.m_bShowTransparentBorder
                                                            || Image.m_bShowOpacityBrushImage);

                        CheckImageOpacityMask.IsChecked = Image.m_bShowOpacityMask;
                        UpDownImageOpacityMaskGradientStop01.Value = Image.m_dOpacityMaskGradientStop01;
                        UpDownImageOpacityMaskGradientStop02.Value = Image.m_dOpacityMaskGradientStop02;
                        UpDownImageOpacityMaskRadiusX.Value = Image.m_dOpacityMaskRadiusX;
                        UpDownImageOpacityMaskRadiusY.Value = Image.m_dOpacityMaskRadiusY;
                        UpDownImageOpacityGradientOriginX.Value = Image.m_dOpacityGradientOriginX;
                        UpDownImageOpacityGradientOriginY.Value = Image.m_dOpacityGradientOriginY;

                        CheckImageOpacityBrushFromImage.IsChecked = Image.m_bShowOpacityBrushImage;
                        SelectImageOpacityBrushImage(Image.m_strOpacityBrushImage);

                        CheckImageOpacityTransparentBorder.IsChecked = Image.m_bShowTransparentBorder;
                        UpDownImageTransparentBorder_Deepth.Value = Image.m_dTransparentBorder_Deepth;
                        UpDownImageTransparentBorder_Abstufung.Value = Image.m_dTransparentBorder_Abstufung;
                        UpDownImageTransparentBorder_Rundung.Value = Image.m_dTransparentBorder_Rundung;

                        // These three lines run the other way from the rest of this block. The
                        // crop mode radios in the panel are written into the focused image, so the
                        // image takes on whatever crop mode the panel currently shows. The
                        // nullable IsChecked values are cast straight to bool.
                        Image.m_bIsCroppingFree = (bool)RadioCropImage_Free.IsChecked;
                        Image.m_bIsCroppingEllipse = (bool)RadioCropImage_Ellipse.IsChecked;
                        Image.m_bIsCroppingRect = (bool)RadioCropImage_Rect.IsChecked;

                        // aktuelle Anzahl:
                        bHasfocusImage = true;
                    }
                    // As with rectangles, only Visible images count toward nAnzahlImages.
                    if (Image.Visibility.Equals(Visibility.Visible)) nAnzahlImages++;
                }

                // Stempel aktualisiern:
                foreach (MyImageControl Image in ArrayStamps)
                {
                    // Stamps are stored as MyImageControl too, and like images the loop ends at
                    // the first null entry.
                    if (Image == null) break;
                    Image.UpdateActivation();
                    if (Image.m_bHasFocus)
                    {
                        InfoObjectZIndex.Text = "Z-Index: " + Image.m_nZIndex.ToString();

                        // Position:
                        UpDownStampWidth.Value = Image.m_WidthRel;
                        UpDownStampPosX.Value = Image.m_PosXRel;
                        UpDownStampPosY.Value = Image.m_PosYRel;
                        UpDownStampRotationZ.Value = Image.m_ProjectionZ;

                        ColorPickerStamp.Background = new SolidColorBrush(Image.m_colorStamp);

                        // The stamp combo is filled only when it is still empty, on the first
                        // focused stamp, through AddStamps. Later calls reuse the existing items.
                        int nStampCharCount = ComboStampText.Items.Count;
                        if (nStampCharCount.Equals(0))
                        {
                            AddStamps();
                        }
                        foreach (ComboBoxItem cbi in ComboStampText.Items)
                        {
                            // An item matches only when both its displayed character (Content) and
                            // its font family (Tag) equal the stamp's values. The same character
                            // in another font does not match. If nothing matches, the previous
                            // selection stays.
                            if (cbi.Content.ToString().Equals(Image.m_strStampChar)
                                && cbi.Tag.ToString().Equals(Image.m_strStampFontFamily))
                            {
                                ComboStampText.SelectedItem = cbi;
                                // The combo itself takes the matched item's font family, so the
                                // selected character is displayed in the stamp's font.
                                ComboStampText.FontFamily = new FontFamily(cbi.Tag.ToString());
                                break;
                            }
                        }
                        // aktuelle Anzahl:
                        bHasfocusStamp = true;
                    }
                    if (Image.Visibility.Equals(Visibility.Visible)) nAnzahlStamps++;
                }

                // ClipArts aktualisiern:
                foreach (MyClipArtControl ClipArt in ArrayClipArts)
                {
                    // Clip arts are refreshed and counted like rectangles. Only size, position and
                    // rotation are copied to the panel.
                    ClipArt.UpdateActivation();
                    if (ClipArt.m_bHasFocus)
                    {
                        InfoObjectZIndex.Text = "Z-Index: " + ClipArt.m_nZIndex.ToString();

                        // Position:
                        UpDownClipArtWidth.Value = ClipArt.m_WidthRel;
                        UpDownClipArtPosX.Value = ClipArt.m_PosXRel;
                        UpDownClipArtPosY.Value = ClipArt.m_PosYRel;
                        UpDownClipArtRotationZ.Value = ClipArt.m_ProjectionZ;

                        // aktuelle Anzahl:
                        bHasfocusClipart = true;
                    }
                    if (ClipArt.Visibility.Equals(Visibility.Visible)) nAnzahlClipArts++;
                }

                // Texte aktualisiern:
                foreach (MyTextControl MyText in ArrayTexts)
                {
                    // Text slots also end the loop at the first null entry.
                    if (MyText == null) break;
                    MyText.UpdateActivation();
                    if (MyText.m_bHasFocus)
                    {
                        // The one-based number shown is m_nArrayNr + 1, the same as for images.
                        UpDown_TextNumber.Value = MyText.m_nArrayNr + 1;
                        InfoObjectZIndex.Text = "Z-Index: " + MyText.m_nZIndex.ToString();

                        // Texteigenschaften:
                        // UI:
                        ButtonTextBold.IsChecked = MyText.m_bFont_Bold;
                        ButtonTextItalic.IsChecked = MyText.m_bFont_Italic;
                        ButtonTextUnderline.IsChecked = MyText.m_bFont_Underline;
                        // Exactly one of the four alignment buttons ends up checked for Left,
                        // Center, Right or Justify. For any other TextAlignment value, all four
                        // are unchecked.
                        ButtonTextAlignmentLeft.IsChecked = (MyText.m_Font_TextAlignment == TextAlignment.Left);
                        ButtonTextAlignmentCenter.IsChecked = (MyText.m_Font_TextAlignment == TextAlignment.Center);
                        ButtonTextAlignmentRight.IsChecked = (MyText.m_Font_TextAlignment == TextAlignment.Right);
                        ButtonTextAlignmentBlock.IsChecked = (MyText.m_Font_TextAlignment == TextAlignment.Justify);

                        NumericTextSize.Value = MyText.m_dFontSizeRel;
                        ColorPickerText1.Background = new SolidColorBrush(MyText.m_Font_Color);
                        ColorPickerText2.Background = new SolidColorBrush(MyText.m_Font_Color2);

                        // Fontfill
                        RadioTextBackgroundSolid.IsChecked = MyText.m_bFont_Color_Solid;
                        RadioTextBackgroundLinearGradient.IsChecked = MyText.m_bFont_Color_Linear;
                        FontLinearGradientStartX.Value = MyText.m_FontLinearGradientStartX;
                        FontLinearGradientStartY.Value = MyText.m_FontLinearGradientStartY;
                        FontLinearGradientEndX.Value = MyText.m_FontLinearGradientEndX;
                        FontLinearGradientEndY.Value = MyText.m_FontLinearGradientEndY;
                        // A chained assignment makes the second font colour picker and the
                        // gradient start/end grid share one visibility. Both show only for a
                        // linear gradient text fill.
                        ColorPickerText2.Visibility = GridFontColorSettings_LinearGradient.Visibility
                                                            = (MyText.m_bFont_Color_Linear)
                                                            ? Visibility.Visible
                                                            : Visibility.Collapsed;

                        // Textpositionseigenschaften:
                        // UI:
                        UpDownTextPosX.Value = MyText.m_PosXRel;
                        UpDownTextPosY.Value = MyText.m_PosYRel;
                        CheckTextCenterX.IsChecked = MyText.m_bCenterX;
                        UpDownTextRotationZ.Value = MyText.m_ProjectionZ;

                        // Textblockeigenschaften:
                        // UI:
                        CheckTextFixedWidth.IsChecked = MyText.m_bFixedWidth;
                        UpDownTextWidth.Value = MyText.m_WidthRel;

                        // Hintergrundsettings des Textblocks:
                        // UI:
                        CheckTextBackground.IsChecked = MyText.m_bcolorBackground;
                        ColorPickerTextBackground.Background =
                            new SolidColorBrush(MyText.m_colorBackground);

                        // Randsettings des Textblocks:
                        // UI:
                        CheckTextBorder.IsChecked = MyText.m_bcolorBorder;
                        ColorPickerTextBorder.Background =
                            new SolidColorBrush(MyText.m_colorBorder);
                        UpDownTextBorderThickness.Value = MyText.m_dBorderThickness;
                        UpDownTextBorderRadius.Value = MyText.m_dStrokeRadius;

                        // Schatteneffekt des Textblocks:
                        // UI:
                        CheckTextEffektShadow.IsChecked = MyText.m_bShowShadow;
                        UpDownTextEffektShadowDepth.Value = MyText.m_dShadowDepth;
                        UpDownTextEffektBlurRadius.Value = MyText.m_dBlurRadius;
                        UpDownTextEffektDirection.Value = MyText.m_dShadowDirection;
                        ColorPickerTextEffekt.Background =
                            new SolidColorBrush(MyText.m_ShadowColor);

                        // Spiegelungseffekt des Textblocks:
                        // UI:
                        CheckTextMirror.IsChecked = MyText.m_bShowMirror;
                        UpDownTextMirrorAngle.Value = MyText.m_dMirrorAngle;
                        UpDownTextMirrorHeight.Value = MyText.m_dMirrorHeight;
                        UpDownTextMirrorDistance.Value = MyText.m_dMirrorDistance;
                        UpDownTextMirrorPosX.Value = MyText.m_dMirrorPosX;
                        UpDownTextMirrorStrength.Value = MyText.m_dMirrorStrength;
                        UpDownTextMirrorGradientStop01.Value = MyText.m_dMirrorGradientStop01;
                        UpDownTextMirrorGradientStop02.Value = MyText.m_dMirrorGradientStop02;

                        // aktuelle Anzahl:
                        bHasfocusText = true;
                    }
                    // Only Visible text slots are counted.
                    if (MyText.Visibility.Equals(Visibility.Visible)) nAnzahlTexts++;
                }


                // MonthThumbs aktualisiern:
                foreach (MyMonthThumbControl MyMonthThumb in ArrayMonthThumbs)
                {
                    // Month thumbs also stop at the first null entry.
                    if (MyMonthThumb == null) break;

                    // When this thumb has focus, its month below is converted from 1-based to the
                    // 0-based combo index, so month 12 selects index 11. The year is found by text
                    // comparison.
                    MyMonthThumb.UpdateActivation();
                    // MonthThumb steht im Focus:
                    if (MyMonthThumb.m_bHasFocus)
                    {
                        // Zeige den Z-Index des Kalenderblatts an:
                        InfoObjectZIndex.Text = "Z-Index: " + MyMonthThumb.m_nZIndex.ToString();

                        // akt. Monat auswaehlen:
                        ComboMonthThumbSelectMonth.SelectedIndex = MyMonthThumb.m_nMonth - 1;

                        // akt. Jahr auswaehlen:
                        foreach (ComboBoxItem cbi in ComboMonthThumbSelectYear.Items)
                        {
                            // The year combo items are compared as strings with
                            // m_nYear.ToString(). If no item has that year, the earlier selection
                            // stays.
                            if (cbi.Content.ToString().Equals(MyMonthThumb.m_nYear.ToString()))
                            {
                                ComboMonthThumbSelectYear.SelectedItem = cbi;
                                break;
                            }
                        }

                        // akt. Lage:
                        UpDownMonthThumbDaysPosX.Value = MyMonthThumb.m_PosXRel;
                        // Position, column width and row height are the thumb's relative values
                        // and go to the spinners whose maximum was opened to int.MaxValue at the
                        // start.
                        UpDownMonthThumbDaysPosY.Value = MyMonthThumb.m_PosYRel;
                        UpDownMonthThumbDaysColumns.Value = MyMonthThumb.m_dColumnWidthRel;
                        UpDownMonthThumbDaysRows.Value = MyMonthThumb.m_dRowHeightRel;


                        // Jahreseinstellungen:
                        Check_ShowMonthThumbsYear.IsChecked = MyMonthThumb.m_bShowYear;
                        ColorPickerMonthThumbsTitle.Background = new SolidColorBrush(MyMonthThumb.m_colorTitel);
                        NumericSizeMonthThumbsTitle.Value = MyMonthThumb.m_dFontSizeTitelRel;
                        ButtonBoldMonthThumbsTitle.IsChecked = MyMonthThumb.m_bBoldTitel;

                        // Wochentagsnamen:
                        Check_ShowMonthThumbsDayNames.IsChecked = MyMonthThumb.m_bShowDayNames;
                        ColorPickerMonthThumbsDayNames.Background = new SolidColorBrush(MyMonthThumb.m_colorDayNames);
                        NumericSizeMonthThumbsDayNames.Value = MyMonthThumb.m_dFontSizeDayNamesRel;
                        ButtonBoldMonthThumbsDayNames.IsChecked = MyMonthThumb.m_bBoldDayNames;

                        // Arbeitstag:
                        ColorPickerMonthThumbsWorkingDays.Background = new SolidColorBrush(MyMonthThumb.m_colorWorkingDays);
                        NumericSizeMonthThumbsWorkingDays.Value = MyMonthThumb.m_dFontSizeWorkingDaysRel;
                        ButtonBoldMonthThumbsWorkingDays.IsChecked = MyMonthThumb.m_bBoldWorkingDays;

                        // freie Tage:
                        ColorPickerMonthThumbsFreeDays.Background = new SolidColorBrush(MyMonthThumb.m_colorFreeDays);
                        CheckMonthThumbsSaturdaysAsFreedays.IsChecked = MyMonthThumb.m_bSaturdaysAsFreedays;
                        CheckMonthThumbsSundaysAsFreedays.IsChecked = MyMonthThumb.m_bSundaysAsFreedays;

                        CheckMonthThumbsPublicHolidays.IsChecked = MyMonthThumb.m_bPublicHolidays;
                        // The country combo for public holidays appears only when the thumb shows
                        // public holidays.
                        ComboMonthThumbsFeiertageStaat.Visibility = (MyMonthThumb.m_bPublicHolidays)
                                                                ? Visibility.Visible
                                                                : Visibility.Collapsed;
                        // All three regional combos are hidden first, with Hidden rather than
                        // Collapsed so they keep their layout space. At most one of them is made
                        // visible below, depending on the selected country.
                        ComboMonthThumbsFeiertageLaender.Visibility =
                            ComboMonthThumbsFeiertageLaenderSchweiz.Visibility =
                                ComboMonthThumbsFeiertageLaenderAu.Visibility =
                                Visibility.Hidden;

                        // Farbe
                        ColorPickerMonthThumbsFreeDaysBackground.Background =
                            new SolidColorBrush(MyMonthThumb.m_colorBackgroundPublicHolidays);
                        CheckMonthThumbsPublicHolidaysBackground.IsChecked =
                            MyMonthThumb.m_bcolorBackgroundPublicHolidays;
                        // The holiday background checkbox depends on
                        // CheckMonthThumbsPublicHolidays, which was set from the thumb just above,
                        // so these lines must stay after that assignment.
                        CheckMonthThumbsPublicHolidaysBackground.Visibility =
                            ((bool)CheckMonthThumbsPublicHolidays.IsChecked) ? Visibility.Visible : Visibility.Collapsed;
                        // The holiday background colour picker shows only when its checkbox is
                        // both visible and checked. With public holidays off, it is collapsed
                        // whatever m_bcolorBackgroundPublicHolidays says.
                        ColorPickerMonthThumbsFreeDaysBackground.Visibility =
                            (CheckMonthThumbsPublicHolidaysBackground.Visibility.Equals(Visibility.Visible)
                                && ((bool)CheckMonthThumbsPublicHolidaysBackground.IsChecked))
                            ? Visibility.Visible
                            : Visibility.Collapsed;

                        // choose akt. country from PublicHolidays:
                        if (MyMonthThumb.m_bPublicHolidays)
                        {
                            // The items are compared as strings, and the first equal entry is
                            // selected. If the thumb's country is not in the list, the previous
                            // selection stays.
                            foreach (string itemCountry in ComboMonthThumbsFeiertageStaat.Items)
                            {
                                if (itemCountry.Equals(MyMonthThumb.m_strPublicHolidaysStaat))
                                {
                                    ComboMonthThumbsFeiertageStaat.SelectedItem = itemCountry;
                                    break;
                                }
                            }
                            // Only these three exact country strings each open their own regional
                            // combo and select the thumb's region in it. For any other country
                            // value, all three stay hidden.
                            if (MyMonthThumb.m_strPublicHolidaysStaat.Equals("Deutschland"))
                            {
                                // show combobox deutsche Feiertage
                                ComboMonthThumbsFeiertageLaender.Visibility = Visibility.Visible;
                                foreach (string itemDeutschland in ComboMonthThumbsFeiertageLaender.Items)
                                {
                                    if (itemDeutschland.Equals(MyMonthThumb.m_strPublicHolidaysCountry))
                                    {
                                        ComboMonthThumbsFeiertageLaender.SelectedItem = itemDeutschland;
                                        break;
                                    }
                                }
                            }
                            else if (MyMonthThumb.m_strPublicHolidaysStaat.Equals("Schweiz"))
                            {
                                // show combobox Schweizer Feiertage
                                ComboMonthThumbsFeiertageLaenderSchweiz.Visibility = Visibility.Visible;
                                foreach (string itemSchweiz in ComboMonthThumbsFeiertageLaenderSchweiz.Items)
                                {
                                    if (itemSchweiz.Equals(MyMonthThumb.m_strPublicHolidaysCountry))
                                    {
                                        ComboMonthThumbsFeiertageLaenderSchweiz.SelectedItem = itemSchweiz;
                                        break;
                                    }
                                }
                            }
                            else if (MyMonthThumb.m_strPublicHolidaysStaat.Equals("Österreich"))
                            {
                                // show combobox österreichische Feiertage
                                ComboMonthThumbsFeiertageLaenderAu.Visibility = Visibility.Visible;
                                foreach (string itemAu in ComboMonthThumbsFeiertageLaenderAu.Items)
                                {
                                    if (itemAu.Equals(MyMonthThumb.m_strPublicHolidaysCountry))
                                    {
                                        ComboMonthThumbsFeiertageLaenderAu.SelectedItem = itemAu;
                                        break;
                                    }
                                }
                            }
                        }

                        // Schulferien:
                        ColorPickerMonthThumbsSchoolHolidays.Background = new SolidColorBrush(MyMonthThumb.m_colorSchoolHolidays);
                        ColorPickerMonthThumbsSchoolHolidaysBackground.Background =
                            new SolidColorBrush(MyMonthThumb.m_colorBackgroundSchoolHolidays);
                        CheckMonthThumbsSchoolHolidaysBackground.IsChecked = MyMonthThumb.m_bcolorBackgroundSchoolHolidays;

                        // The checkbox is set from the thumb every time, but the school holiday
                        // region is selected only when school holidays are on. When they are off,
                        // the combo keeps whatever it selected before.
                        CheckMonthThumbsSchoolHolidays.IsChecked = MyMonthThumb.m_bSchoolHolidays;
                        // choose akt. country from SchoolHolidays:
                        if (MyMonthThumb.m_bSchoolHolidays)
                        {
                            // The thumb's school holiday region is compared with each combo
                            // string; the first match is selected and the search stops.
                            foreach (string itemCountry in ComboMonthThumbsSchoolHolidaysLaender.Items)
                            {
                                if (itemCountry.Equals(MyMonthThumb.m_strSchoolHolidaysCountry))
                                {
                                    ComboMonthThumbsSchoolHolidaysLaender.SelectedItem = itemCountry;
                                    break;
                                }
                            }
                        }

                        // KW:
                        CheckMonthThumbsShowWeekNumbers.IsChecked = MyMonthThumb.m_bShowWeekNumbers;
                        ColorPickerMonthThumbsWeekNumbers.Background = new SolidColorBrush(MyMonthThumb.m_colorWeekNumbers);
                        NumericSizeMonthThumbsWeekNumbers.Value = MyMonthThumb.m_dFontSizeWeekNumbersRel;
                        ButtonBoldMonthThumbsWeekNumbers.IsChecked = MyMonthThumb.m_bBoldWeekNumbers;

                        // aktuelle Anzahl:
                        bHasfocusMonthThumb = true;
                    }
                    // Visible month thumbs are counted for the limit of twelve that applies to
                    // ButtonAddMonthThumb further down.
                    if (MyMonthThumb.Visibility.Equals(Visibility.Visible)) nAnzahlMonthThumbs++;
                }

                // Both date controls are checked for null here and in the expander code below.
                if (m_DateControl != null)
                {
                    // The two date controls are single fields, not collections. Each one that
                    // exists is refreshed, and only its Z-index is written to the panel here.
                    m_DateControl.UpdateActivation();

                    if (m_DateControl.m_bHasFocus)
                    {
                        InfoObjectZIndex.Text = "Z-Index: " + m_DateControl.m_nZIndex.ToString();
                    }
                }

                if (m_DateControl02 != null)
                {
                    m_DateControl02.UpdateActivation();

                    if (m_DateControl02.m_bHasFocus)
                    {
                        InfoObjectZIndex.Text = "Z-Index: " + m_DateControl02.m_nZIndex.ToString();
                    }
                }
                // This runs after all objects are refreshed and whatever bExpandExpander is.
                UpdateControlsImagesOnline();

                // wenn die letzte Anpassung über die Oberfläche kam, dann passe die Expander-Anzeige
                // auf der Oberfläche ensprechend an:
                if (bExpandExpander)
                {
                    // Linien:
                    ExpanderLines.IsExpanded = bHasfocusLine;

                    // Rechteck:
                    ExpanderRectangles.IsExpanded = bHasfocusRectangle;

                    // Foto:
                    ExpanderFotos.IsExpanded = bHasfocusImage;
                    // The image size expander is only ever opened here, never closed, so it stays
                    // open after focus moves away from an image.
                    if (bHasfocusImage) ExpanderImageSize.IsExpanded = true;

                    // Stempel:
                    ExpanderStamps.IsExpanded = bHasfocusStamp;

                    // ClipArt:
                    ExpanderCliparts.IsExpanded = bHasfocusClipart;

                    // Text:
                    ExpanderText.IsExpanded = bHasfocusText;

                    // Tage:
                    ExpanderDays.IsExpanded = (m_DateControl != null && m_DateControl.m_bHasFocus) || (m_DateControl02 != null && m_DateControl02.m_bHasFocus);
                    // The days expander opens if either date control has focus. Its layout
                    // sub-expander is opened only for the second date control, and like the image
                    // size expander it is never closed here.
                    if (m_DateControl02 != null && m_DateControl02.m_bHasFocus) ExpanderDaysLayout.IsExpanded = true;

                    // Kalenderblatt Thumb:
                    ExpanderMonthThumbs.IsExpanded = bHasfocusMonthThumb;

                    // Settingspanels:
                    ButtonOpenImage.Visibility
                        = PanelImageSettings.Visibility
                        = (bHasfocusImage)
                            ? Visibility.Visible
                            : Visibility.Collapsed;

                    // PanelTextSettings is set from bHasfocusText at this point. The colour and
                    // font panel logic and the copy button below read it back, so this assignment
                    // must come first.
                    PanelTextSettings.Visibility = (bHasfocusText)
                                                        ? Visibility.Visible
                                                        : Visibility.Collapsed;

                    // Pluszeichen "Datum hinzufügen" ausblenden, wenn bereits 12 Monate vorhanden sind:
                    ButtonAddMonthThumb.Visibility = (nAnzahlMonthThumbs < 12)
                                                        ? Visibility.Visible
                                                        : Visibility.Collapsed;
                    // The add buttons compare visible counts with fixed limits of 12 month thumbs,
                    // 20 stamps, 20 clip arts and 30 rectangles. For example, with 20 visible
                    // stamps the stamp add button is collapsed, and it reappears once one is no
                    // longer Visible.
                    PanelMonthThumbsData.Visibility = (bHasfocusMonthThumb)
                                                        ? Visibility.Visible
                                                        : Visibility.Collapsed;

                    // Pluszeichen hinzufügen ausblenden, wenn bereits 20 Objecte vorhanden sind:
                    ButtonAddStamp.Visibility = (nAnzahlStamps < 20)
                        ? Visibility.Visible
                        : Visibility.Collapsed;

                    // Pluszeichen hinzufügen ausblenden, wenn bereits 20 Objecte vorhanden sind:
                    ButtonAddClipArt.Visibility = (nAnzahlClipArts < 20)
                        ? Visibility.Visible
                        : Visibility.Collapsed;

                    // Pluszeichen hinzufügen ausblenden, wenn bereits 30 Objecte vorhanden sind:
                    ButtonAddRectangle.Visibility = (nAnzahlRectangle < 30)
                        ? Visibility.Visible
                        : Visibility.Collapsed;


                    // Settingspanels:
                    PanelRectanglesControls.Visibility = (bHasfocusRectangle)
                                                        ? Visibility.Visible
                                                        : Visibility.Collapsed;
                    // This replaces the visibility set earlier from the focused rectangle with the
                    // checkbox state. With no rectangle focused, the checkbox keeps the state it
                    // had before.
                    GridRectangleStroke.Visibility = ((bool)CheckRectangleBorder.IsChecked)
                        ? Visibility.Visible
                        : Visibility.Collapsed;

                    // wenn man auf ein fremdes Objekt klickt, dann zeige allgemeine Optionen:
                    if (!ExpanderRectangles.IsExpanded
                        && !ExpanderLines.IsExpanded
                        && !ExpanderFotos.IsExpanded
                        && !ExpanderText.IsExpanded
                        && !ExpanderDays.IsExpanded
                        && !ExpanderMonthThumbs.IsExpanded
                        && !ExpanderStamps.IsExpanded
                        && !ExpanderCliparts.IsExpanded)
                    {
                        // Anzeige des allgemeinen Settingspanels:
                        ExpanderBackground.IsExpanded = true;
                    }
                    else
                    {
                        // This is reached when at least one object expander was opened above. The
                        // general background expander then closes; it opens only when no object of
                        // any kind, date controls included, has focus.
                        ExpanderBackground.IsExpanded = false;
                    }

                    // For images, stamps, clip arts, rectangles, lines and the date controls, both
                    // the colour picker and font panels are hidden and the expanders and
                    // copy/paste panel are shown. Text and month thumbs are left out of this test
                    // on purpose, so they fall through to the else branch.
                    if (bHasfocusImage | bHasfocusStamp | bHasfocusClipart | bHasfocusRectangle | bHasfocusLine
                        || (m_DateControl != null && m_DateControl.m_bHasFocus) || (m_DateControl02 != null && m_DateControl02.m_bHasFocus))
                    {
                        PanelEditorSelectColors.Visibility = PanelEditorSelectFont.Visibility = Visibility.Hidden;
                        PanelEditorExpanders.Visibility = Panel_ObjectCopyPaste.Visibility = Visibility.Visible;
                    }
                    else
                    { // wenn man sich in der Textbearbeitung befindet und die
                      // gerade verwendete Farbe ist über die Textbearbeitung
                      // und somit ist HasFocus für Text false,
                      // dann bleiben die Optionen zur Farbbearbeitung sichtbar
                        if (PanelTextSettings.Visibility.Equals(Visibility.Visible)
                            && PanelEditorSelectColors.Visibility.Equals(Visibility.Visible)
                            && m_nColorButtonPressed != 4 /*4: FontColor2*/)
                        {
                            // With the text panel showing and the colour picker open for any
                            // colour button other than 4, the picker is hidden again and the
                            // expanders come back. For button 4 the picker stays open.
                            PanelEditorSelectColors.Visibility = Visibility.Hidden;
                            PanelEditorExpanders.Visibility = Panel_ObjectCopyPaste.Visibility = Visibility.Visible;
                        }
                        else if (PanelTextSettings.Visibility.Equals(Visibility.Visible)
                            && PanelEditorSelectFont.Visibility.Equals(Visibility.Visible))
                        {
                            // With the text panel showing and the font picker open, the font
                            // picker is hidden and the expanders and copy/paste panel return.
                            PanelEditorSelectFont.Visibility = Visibility.Hidden;
                            PanelEditorExpanders.Visibility = Panel_ObjectCopyPaste.Visibility = Visibility.Visible;
                        }
                    }


                    // Unlike the test above, this one also counts texts and month thumbs. So
                    // bring-to-front, send-to-back and delete show for a focused object of any
                    // kind.
                    bool bHasFocus = bHasfocusImage | bHasfocusText | bHasfocusStamp | bHasfocusClipart | bHasfocusMonthThumb | bHasfocusRectangle | bHasfocusLine
                                    || (m_DateControl != null && m_DateControl.m_bHasFocus) || (m_DateControl02 != null && m_DateControl02.m_bHasFocus);
                    ButtonObject2Front.Visibility
                        = ButtonObject2Back.Visibility
                        = ButtonObjectDelete.Visibility
                        = (bHasFocus)
                            ? Visibility.Visible
                            : Visibility.Collapsed;
                    // Copy is offered only when the text or image settings panel is visible, which
                    // means a text or image has focus.
                    ButtonObjectCopy.Visibility
                        = (PanelTextSettings.Visibility.Equals(Visibility.Visible)
                            || PanelImageSettings.Visibility.Equals(Visibility.Visible))
                            ? Visibility.Visible
                            : Visibility.Collapsed;

                    // Wenn der Object-Copy-Button im Focus ist, es noch einen Textblock
                    // gibt der nicht beschriftet ist, dann zeige den Paste-Button an:
                    bool bShouldBeVisibleText = false;
                    // A Collapsed text slot counts as a free slot. One is enough for a text to be
                    // added or pasted. Hidden slots do not count.
                    foreach (MyTextControl aTextField in ArrayTexts)
                    {
                        if (aTextField.Visibility.Equals(Visibility.Collapsed))
                        {
                            bShouldBeVisibleText = true;
                            break;
                        }
                    }

                    bool bShouldBeVisibleImage = false;
                    // Free image slots are found the same way: the first Collapsed entry ends the
                    // search.
                    foreach (MyImageControl anImageField in ArrayImages)
                    {
                        if (anImageField.Visibility.Equals(Visibility.Collapsed))
                        {
                            bShouldBeVisibleImage = true;
                            break;
                        }
                    }

                    // && binds tighter than ||, so paste shows when a text is on the internal
                    // clipboard and a free text slot exists, or an image is on the clipboard and a
                    // free image slot exists.
                    ButtonObjectPaste.Visibility = (m_bTextInClipboard && bShouldBeVisibleText
                                                    || m_bImageInClipboard && bShouldBeVisibleImage)
                                                        ? Visibility.Visible
                                                        : Visibility.Collapsed;

                    // Both text add buttons depend only on a free text slot and share one
                    // visibility through the chained assignment.
                    ButtonAddText.Visibility = ButtonFreeDaysAddTextField.Visibility
                                                    = (bShouldBeVisibleText)
                                                        ? Visibility.Visible
                                                        : Visibility.Collapsed;

                    // The image add button shows only while at least one image slot is Collapsed.
                    ButtonAddImage.Visibility = (bShouldBeVisibleImage)
                                                    ? Visibility.Visible
                                                    : Visibility.Collapsed;
                }
            }
            catch (Exception Ex)
            {
                // Any exception in the block is logged under the method name with only its
                // message. Controls and objects already updated keep their new values.
                AddError("UpdateActivation", Ex.Message);
            }
            // The flag is restored on both the normal and the exception path, before
            // UpdateControls runs.
            m_bUpdateControls = true;
            // UpdateControls is called only after m_bUpdateControls is true again.
            UpdateControls();
        }
    }
}
