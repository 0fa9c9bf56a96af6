/*
 * Pastes a copied line, text or image object onto the current page, and shows a hint about
 * full-page pictures. Each object kind lives in a fixed pool array whose unused slots are
 * collapsed. The paste reuses the first collapsed slot, makes it visible and focused, and copies
 * every stored property from the matching clipboard object into both that slot and the property
 * panel controls. Positions are kept as percentages of the canvas and turned into pixels with the
 * current canvas size. After the branch runs, the panels, the activation state and the undo
 * history are refreshed, and exceptions are reported through AddError.
 */
using Ical.Net;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq.Expressions;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Windows.Forms;
using ListView = System.Windows.Controls.ListView;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;
using Xceed.Wpf.Toolkit;
using Renci.SshNet;


namespace Designer
{
    public partial class MainWindow : System.Windows.Window
    {
        #region Buttons Objekte

        /// <summary>
        /// Only one object kind is pasted per click. The line flag is tested first, then text, then
        /// image, so if several flags were set the line wins.
        /// </summary>
        private void ButtonObjectPaste_Click(object sender, RoutedEventArgs e)
        {
            // This flag is held for the whole paste and cleared on both the normal and the error
            // path. It is cleared before UpdateActivation and SaveUndoSettings, so those calls run
            // with the flag already false.
            m_bUploadRunning = true;
            try
            {
                // nIndex ends on the first collapsed slot of the pool searched by the chosen
                // branch. The image branch also uses it to name the copied image file.
                int nIndex;
                if (m_bLineInClipboard)
                {
                    // The search starts at -1 and increments before testing, so the break leaves
                    // nIndex on the collapsed element: with slots 0 and 1 visible and slot 2
                    // collapsed, nIndex is 2. If no slot is collapsed, nIndex ends on the last,
                    // visible element, and the check below skips the paste. On an empty array
                    // nIndex stays -1 and GetValue throws, which the catch block reports.
                    nIndex = -1;
                    foreach (MyLineControl myline in ArrayLines)
                    {
                        nIndex++;
                        if (myline.Visibility.Equals(Visibility.Collapsed))
                        {
                            break;
                        }
                    }

                    MyLineControl TheLine;
                    TheLine = (MyLineControl)ArrayLines.GetValue(nIndex);
                    // The collapsed test is repeated because nIndex also lands on the last slot
                    // when no slot was free. Only a slot that is really unused gets filled.
                    if ((TheLine != null) && TheLine.Visibility.Equals(Visibility.Collapsed))
                    {
                        TheLine.Visibility = Visibility.Visible;
                        // The pasted line's focus flag is set after DeactivateAllObjects, so the
                        // line ends up as the focused object whatever that call does to the
                        // others.
                        DeactivateAllObjects();
                        TheLine.m_bHasFocus = true;

                        // Each chained assignment writes the same clipboard value into the panel
                        // control and the line's field in one step. The Set call that follows
                        // applies that field to the visual.
                        UpDownLineLength.Value = TheLine.m_LengthRel = m_LineClipboard.m_LengthRel;
                        TheLine.SetLength(TheLine.m_LengthRel);

                        UpDownLineThickness.Value = TheLine.m_ThicknessRel = m_LineClipboard.m_ThicknessRel;
                        TheLine.SetThickness(TheLine.m_ThicknessRel);

                        // When the paste goes into the same year and month the copy came from, the
                        // line is shifted by 2 percent of the page so it does not cover the
                        // original. In another month the copied position is kept. Example: copied
                        // at 30 percent, pasted in the same month, gives 32.
                        if ((m_LineClipboard.m_nYearCopied.Equals(m_nYear)) && (m_LineClipboard.m_nMonthCopied.Equals(m_nMonth)))
                        {
                            UpDownLinePosX.Value = TheLine.m_PosXRel = m_LineClipboard.m_PosXRel + 2;
                        }
                        else
                        {
                            UpDownLinePosX.Value = TheLine.m_PosXRel = m_LineClipboard.m_PosXRel;
                        }
                        // Converts the percentage to pixels with the current canvas width: 32
                        // percent of an 800-pixel canvas gives 256 pixels for Canvas.SetLeft.
                        TheLine.m_PosX = CanvasPage.Width * (TheLine.m_PosXRel) / 100.0;
                        Canvas.SetLeft(TheLine, TheLine.m_PosX);

                        if ((m_LineClipboard.m_nYearCopied.Equals(m_nYear)) && (m_LineClipboard.m_nMonthCopied.Equals(m_nMonth)))
                        {
                            UpDownLinePosY.Value = TheLine.m_PosYRel = m_LineClipboard.m_PosYRel + 2;
                        }
                        else
                        {
                            UpDownLinePosY.Value = TheLine.m_PosYRel = m_LineClipboard.m_PosYRel;
                        }
                        // Same conversion vertically with the canvas height: 32 percent of a
                        // 600-pixel canvas gives 192 pixels.
                        TheLine.m_PosY = CanvasPage.Height * (TheLine.m_PosYRel) / 100.0;
                        Canvas.SetTop(TheLine, TheLine.m_PosY);

                        // Rotation is stored in m_ProjectionZ and applied with SetProjectionZ.
                        // Unlike the position, it is never offset.
                        UpDownLinesRotationZ.Value = TheLine.m_ProjectionZ = m_LineClipboard.m_ProjectionZ;
                        TheLine.SetProjectionZ(TheLine.m_ProjectionZ);

                        // Both radio buttons and both flags are copied as stored. Which brush is
                        // applied is decided below, with the solid flag tested first.
                        RadioBackgroundLine_Solid.IsChecked = TheLine.m_bColor_Solid = m_LineClipboard.m_bColor_Solid;
                        RadioBackgroundLine_LinearGradient.IsChecked = TheLine.m_bColor_Linear = m_LineClipboard.m_bColor_Linear;

                        TheLine.m_colorBackground1 = m_LineClipboard.m_colorBackground1;
                        // The picker buttons show both copied colors even when only the first one
                        // is used.
                        ColorPickerLinesBackground1.Background = new SolidColorBrush(TheLine.m_colorBackground1);

                        TheLine.m_colorBackground2 = m_LineClipboard.m_colorBackground2;
                        ColorPickerLinesBackground2.Background = new SolidColorBrush(TheLine.m_colorBackground2);

                        // A solid fill uses only the first color, and a linear gradient uses both.
                        // If neither flag is set, no background call is made and the slot keeps
                        // the fill it already had.
                        if (TheLine.m_bColor_Solid)
                        {
                            TheLine.SetBGColor(TheLine.m_colorBackground1);
                        }
                        else if (TheLine.m_bColor_Linear)
                        {
                            TheLine.SetBGColorLinearGradient(TheLine.m_colorBackground1, TheLine.m_colorBackground2);
                        }

                        BringObject2Front(TheLine.m_nZIndex);
                    }
                }
                else if (m_bTextInClipboard)
                {
                    // Same free-slot search as for lines, over the text pool.
                    nIndex = -1;
                    foreach (MyTextControl mytext in ArrayTexts)
                    {
                        nIndex++;
                        if (mytext.Visibility.Equals(Visibility.Collapsed))
                        {
                            break;
                        }
                    }

                    MyTextControl TheText;
                    TheText = (MyTextControl)ArrayTexts.GetValue(nIndex);
                    if ((TheText != null) && TheText.Visibility.Equals(Visibility.Collapsed))
                    {
                        TheText.Visibility = Visibility.Visible;
                        DeactivateAllObjects();
                        TheText.m_bHasFocus = true;

                        // The thumb size is copied before positioning and has no panel control.
                        TheText.m_dThumbSize = m_TextClipboard.m_dThumbSize;

                        CheckTextCenterX.IsChecked = TheText.m_bCenterX = m_TextClipboard.m_bCenterX;

                        // Same 2 percent same-month offset rule as for lines, applied to text.
                        if ((m_TextClipboard.m_nYearCopied.Equals(m_nYear)) && (m_TextClipboard.m_nMonthCopied.Equals(m_nMonth)))
                        {
                            UpDownTextPosX.Value = TheText.m_PosXRel = m_TextClipboard.m_PosXRel + 2;
                        }
                        else
                        {
                            UpDownTextPosX.Value = TheText.m_PosXRel = m_TextClipboard.m_PosXRel;
                        }
                        // Text converts its pixel position through SetPosX and SetPosY instead of
                        // calling Canvas.SetLeft and SetTop directly.
                        TheText.SetPosX(CanvasPage.Width * (TheText.m_PosXRel) / 100.0);

                        if ((m_TextClipboard.m_nYearCopied.Equals(m_nYear)) && (m_TextClipboard.m_nMonthCopied.Equals(m_nMonth)))
                        {
                            UpDownTextPosY.Value = TheText.m_PosYRel = m_TextClipboard.m_PosYRel + 2;
                        }
                        else
                        {
                            UpDownTextPosY.Value = TheText.m_PosYRel = m_TextClipboard.m_PosYRel;
                        }
                        TheText.SetPosY(CanvasPage.Height * (TheText.m_PosYRel) / 100.0);

                        // Rotation goes to the panel and to SetProjectionZ straight from the
                        // clipboard, without the chained field assignment used for the other
                        // values.
                        UpDownTextRotationZ.Value = m_TextClipboard.m_ProjectionZ;
                        TheText.SetProjectionZ(m_TextClipboard.m_ProjectionZ);

                        CheckTextFixedWidth.IsChecked = TheText.m_bFixedWidth = m_TextClipboard.m_bFixedWidth;
                        // The stored relative width is taken over only for fixed-width text.
                        // Otherwise the slot keeps its own m_WidthRel.
                        if (TheText.m_bFixedWidth)
                        {
                            TheText.m_WidthRel = m_TextClipboard.m_WidthRel;
                        }

                        TheText.m_dFontSizeRel = m_TextClipboard.m_dFontSizeRel;
                        // Font size scales with the page height: a relative size of 40 on a
                        // 1000-pixel-high canvas gives 1000 / 2000 * 40 = 20.
                        double FontSizeNew = CanvasPage.Height / 2000.0 * TheText.m_dFontSizeRel;
                        TheText.SetText(m_TextClipboard.TheTextBox.Text, FontSizeNew);
                        // The numeric control shows the relative size, not the pixel size passed
                        // to SetText.
                        NumericTextSize.Value = TheText.m_dFontSizeRel;

                        // Font styles are applied through the setters first. The toggle buttons
                        // below are then read back from the text's own fields rather than from the
                        // clipboard.
                        TheText.SetBold(m_TextClipboard.m_bFont_Bold, true);
                        TheText.SetItalic(m_TextClipboard.m_bFont_Italic, true);
                        TheText.SetUnderline(m_TextClipboard.m_bFont_Underline, true);
                        TheText.SetTextAlignment(m_TextClipboard.m_Font_TextAlignment, true);

                        ButtonTextBold.IsChecked = TheText.m_bFont_Bold;
                        ButtonTextItalic.IsChecked = TheText.m_bFont_Italic;
                        ButtonTextUnderline.IsChecked = TheText.m_bFont_Underline;
                        // Each alignment button is checked only when the alignment equals its
                        // value, so Justify checks the block button.
                        ButtonTextAlignmentLeft.IsChecked = (TheText.m_Font_TextAlignment == System.Windows.TextAlignment.Left);
                        ButtonTextAlignmentCenter.IsChecked = (TheText.m_Font_TextAlignment == System.Windows.TextAlignment.Center);
                        ButtonTextAlignmentRight.IsChecked = (TheText.m_Font_TextAlignment == System.Windows.TextAlignment.Right);
                        ButtonTextAlignmentBlock.IsChecked = (TheText.m_Font_TextAlignment == System.Windows.TextAlignment.Justify);

                        TheText.SetFont(m_TextClipboard.m_strFont_Family, true);
                        // Same solid-first choice as for lines, but the gradient also carries its
                        // start and end points. With neither flag set, no font color call is made,
                        // although both color pickers are still updated below.
                        if (m_TextClipboard.m_bFont_Color_Solid)
                        {
                            TheText.SetColor(m_TextClipboard.m_Font_Color);
                        }
                        else if (m_TextClipboard.m_bFont_Color_Linear)
                        {
                            TheText.SetColorLinearGradient(m_TextClipboard.m_Font_Color, m_TextClipboard.m_Font_Color2,
                                m_TextClipboard.m_FontLinearGradientStartX, m_TextClipboard.m_FontLinearGradientStartY, m_TextClipboard.m_FontLinearGradientEndX, m_TextClipboard.m_FontLinearGradientEndY);
                        }
                        ColorPickerText1.Background = new SolidColorBrush(m_TextClipboard.m_Font_Color);
                        ColorPickerText2.Background = new SolidColorBrush(m_TextClipboard.m_Font_Color2);

                        // Each shadow value is written to its panel control and applied through
                        // the text's setter. No text field is assigned directly here.
                        CheckTextEffektShadow.IsChecked = m_TextClipboard.m_bShowShadow;
                        TheText.ShowShadow(m_TextClipboard.m_bShowShadow);

                        UpDownTextEffektShadowDepth.Value = m_TextClipboard.m_dShadowDepth;
                        TheText.SetShadowDepth(m_TextClipboard.m_dShadowDepth);

                        UpDownTextEffektBlurRadius.Value = m_TextClipboard.m_dBlurRadius;
                        TheText.SetShadowBlurRadius(m_TextClipboard.m_dBlurRadius);

                        UpDownTextEffektDirection.Value = m_TextClipboard.m_dShadowDirection;
                        TheText.SetShadowDirection(m_TextClipboard.m_dShadowDirection);

                        ColorPickerTextEffekt.Background = new SolidColorBrush(m_TextClipboard.m_ShadowColor);
                        TheText.SetShadowColor(m_TextClipboard.m_ShadowColor);

                        // The background and border flags are copied, but their colors are applied
                        // through SetBGColor and SetBorderColor whether the flag is on or off.
                        CheckTextBackground.IsChecked = TheText.m_bcolorBackground = m_TextClipboard.m_bcolorBackground;
                        ColorPickerTextBackground.Background = new SolidColorBrush(m_TextClipboard.m_colorBackground);
                        TheText.SetBGColor(m_TextClipboard.m_colorBackground);

                        CheckTextBorder.IsChecked = TheText.m_bcolorBorder = m_TextClipboard.m_bcolorBorder;
                        ColorPickerTextBorder.Background = new SolidColorBrush(m_TextClipboard.m_colorBorder);
                        TheText.SetBorderColor(m_TextClipboard.m_colorBorder);

                        UpDownTextBorderThickness.Value = m_TextClipboard.m_dBorderThickness;
                        TheText.SetBorderThickness(m_TextClipboard.m_dBorderThickness);

                        UpDownTextBorderRadius.Value = m_TextClipboard.m_dStrokeRadius;
                        TheText.SetBorderStrokeRadius(m_TextClipboard.m_dStrokeRadius);

                        // Mirror settings follow the same control-then-setter order: visibility,
                        // angle, height, distance, horizontal position, strength and the two
                        // gradient stops.
                        CheckTextMirror.IsChecked = m_TextClipboard.m_bShowMirror;
                        TheText.ShowMirror(m_TextClipboard.m_bShowMirror);

                        UpDownTextMirrorAngle.Value = m_TextClipboard.m_dMirrorAngle;
                        TheText.SetMirrorAngle(m_TextClipboard.m_dMirrorAngle);

                        UpDownTextMirrorHeight.Value = m_TextClipboard.m_dMirrorHeight;
                        TheText.SetMirrorHeight(m_TextClipboard.m_dMirrorHeight);

                        UpDownTextMirrorDistance.Value = m_TextClipboard.m_dMirrorDistance;
                        TheText.SetMirrorDistance(m_TextClipboard.m_dMirrorDistance);

                        UpDownTextMirrorPosX.Value = m_TextClipboard.m_dMirrorPosX;
                        TheText.SetMirrorPosX(m_TextClipboard.m_dMirrorPosX);

                        UpDownTextMirrorStrength.Value = m_TextClipboard.m_dMirrorStrength;
                        TheText.SetMirrorStrength(m_TextClipboard.m_dMirrorStrength);

                        UpDownTextMirrorGradientStop01.Value = m_TextClipboard.m_dMirrorGradientStop01;
                        TheText.SetMirrorGradientStop01(m_TextClipboard.m_dMirrorGradientStop01);

                        UpDownTextMirrorGradientStop02.Value = m_TextClipboard.m_dMirrorGradientStop02;
                        TheText.SetMirrorGradientStop02(m_TextClipboard.m_dMirrorGradientStop02);

                        BringObject2Front(TheText.m_nZIndex);
                        // Shows the pasted text's z-index in the info line after it is brought to
                        // the front.
                        InfoObjectZIndex.Text = "Z-Index: " + TheText.m_nZIndex;
                    }
                }
                else if (m_bImageInClipboard)
                {
                    // Same free-slot search over the image pool. nIndex is reused below in the
                    // name of the copied image file.
                    nIndex = -1;
                    foreach (MyImageControl myimage in ArrayImages)
                    {
                        nIndex++;
                        if (myimage.Visibility.Equals(Visibility.Collapsed))
                        {
                            break;
                        }
                    }

                    MyImageControl TheImage;
                    TheImage = (MyImageControl)ArrayImages.GetValue(nIndex);
                    if ((TheImage != null) && TheImage.Visibility.Equals(Visibility.Collapsed))
                    {
                        TheImage.Visibility = Visibility.Visible;
                        DeactivateAllObjects();
                        TheImage.m_bHasFocus = true;

                        // The file width and size ratio are copied as plain fields before the
                        // width is set.
                        TheImage.m_nWidthImageFile = m_ImageClipboard.m_nWidthImageFile;
                        TheImage.m_dImageSizeRatio = m_ImageClipboard.m_dImageSizeRatio;
                        // Set for the whole image branch while its controls are written, and
                        // cleared right after the z-index info text.
                        m_bUpdateControlsRunning = true;
                        UpDownImageWidth.Value = TheImage.m_WidthRel = m_ImageClipboard.m_WidthRel;
                        // The width passed to SetWidth is read back from the control that was just
                        // assigned.
                        TheImage.SetWidth(Convert.ToDouble(UpDownImageWidth.Value));
                        // The relative height is copied without a setter call.
                        TheImage.m_HeightRel = m_ImageClipboard.m_HeightRel;
                        CheckImageCenterX.IsChecked = TheImage.m_bCenterX = m_ImageClipboard.m_bCenterX;
                        CheckImageCenterY.IsChecked = TheImage.m_bCenterY = m_ImageClipboard.m_bCenterY;

                        // Same 2 percent offset rule: an image copied at 10 percent becomes 12
                        // when pasted in the same month.
                        if ((m_ImageClipboard.m_nYearCopied.Equals(m_nYear)) && (m_ImageClipboard.m_nMonthCopied.Equals(m_nMonth)))
                        {
                            UpDownImagePosX.Value = TheImage.m_PosXRel = m_ImageClipboard.m_PosXRel + 2;
                        }
                        else
                        {
                            UpDownImagePosX.Value = TheImage.m_PosXRel = m_ImageClipboard.m_PosXRel;
                        }
                        // The pixel position is computed from the control value just assigned, not
                        // from m_PosXRel. Example: 12 percent of an 800-pixel canvas gives 96.
                        TheImage.m_PosX = CanvasPage.Width * Convert.ToDouble(UpDownImagePosX.Value) / 100.0;
                        Canvas.SetLeft(TheImage, TheImage.m_PosX);

                        if ((m_ImageClipboard.m_nYearCopied.Equals(m_nYear)) && (m_ImageClipboard.m_nMonthCopied.Equals(m_nMonth)))
                        {
                            UpDownImagePosY.Value = TheImage.m_PosYRel = m_ImageClipboard.m_PosYRel + 2;
                        }
                        else
                        {
                            UpDownImagePosY.Value = TheImage.m_PosYRel = m_ImageClipboard.m_PosYRel;
                        }
                        TheImage.m_PosY = CanvasPage.Height * Convert.ToDouble(UpDownImagePosY.Value) / 100.0;
                        Canvas.SetTop(TheImage, TheImage.m_PosY);

                        UpDownImageRotationZ.Value = TheImage.m_ProjectionZ = m_ImageClipboard.m_ProjectionZ;
                        TheImage.SetProjectionZ(m_ImageClipboard.m_ProjectionZ, false);

                        // The keep-ratio flag is only stored and shown; no setter is called here.
                        CheckImageKeepRatio.IsChecked = TheImage.m_bKeepImageRatio = m_ImageClipboard.m_bKeepImageRatio;

                        // Zoom and its horizontal and vertical shifts are stored and shown on the
                        // sliders without a setter call here.
                        SliderImageZoom.Value = TheImage.m_nImageZoom = m_ImageClipboard.m_nImageZoom;
                        SliderImageZoomMoveH.Value = TheImage.m_nImageZoomMoveH = m_ImageClipboard.m_nImageZoomMoveH;
                        SliderImageZoomMoveV.Value = TheImage.m_nImageZoomMoveV = m_ImageClipboard.m_nImageZoomMoveV;

                        // Each visual group follows the same order: check box and flag, then the
                        // show call, then its values with their setters.
                        CheckImageCornerRadius.IsChecked = TheImage.m_bRoundedCorners = m_ImageClipboard.m_bRoundedCorners;
                        TheImage.ShowRoundedCorners(m_ImageClipboard.m_bRoundedCorners, false);
                        SliderImageCornerRadius.Value = TheImage.m_dStrokeRadius = m_ImageClipboard.m_dStrokeRadius;
                        TheImage.SetRoundedCorners(m_ImageClipboard.m_dStrokeRadius, false);

                        CheckImageBorder.IsChecked = TheImage.m_bShowStroke = m_ImageClipboard.m_bShowStroke;
                        TheImage.ShowStroke(m_ImageClipboard.m_bShowStroke, false);
                        UpDownImageBorderThickness.Value = TheImage.m_dStrokeThickness = m_ImageClipboard.m_dStrokeThickness;
                        TheImage.SetStrokeThickness(m_ImageClipboard.m_dStrokeThickness, true);
                        UpDownImageBorderDistance.Value = TheImage.m_dStrokeDistance = m_ImageClipboard.m_dStrokeDistance;
                        TheImage.SetStrokeDistance(m_ImageClipboard.m_dStrokeDistance, true);
                        TheImage.m_StrokeColor = m_ImageClipboard.m_StrokeColor;
                        ColorPickerImageBorder.Background = new SolidColorBrush(m_ImageClipboard.m_StrokeColor);
                        TheImage.SetStrokeColor(m_ImageClipboard.m_StrokeColor);

                        CheckImageSkew.IsChecked = TheImage.m_bSkew = m_ImageClipboard.m_bSkew;
                        TheImage.ShowSkew(m_ImageClipboard.m_bSkew, false);
                        UpDownImageSkewX.Value = TheImage.m_dSkewX = m_ImageClipboard.m_dSkewX;
                        TheImage.SetSkewX(m_ImageClipboard.m_dSkewX, false);
                        UpDownImageSkewY.Value = TheImage.m_dSkewY = m_ImageClipboard.m_dSkewY;
                        TheImage.SetSkewY(m_ImageClipboard.m_dSkewY, false);

                        CheckImageEffektShadow.IsChecked = TheImage.m_bShowShadow = m_ImageClipboard.m_bShowShadow;
                        TheImage.ShowShadow(m_ImageClipboard.m_bShowShadow, false);
                        UpDownImageEffektShadowDepth.Value = TheImage.m_dShadowDepth = m_ImageClipboard.m_dShadowDepth;
                        TheImage.SetShadowDepth(m_ImageClipboard.m_dShadowDepth);
                        UpDownImageEffektBlurRadius.Value = TheImage.m_dBlurRadius = m_ImageClipboard.m_dBlurRadius;
                        TheImage.SetShadowBlurRadius(m_ImageClipboard.m_dBlurRadius);
                        UpDownImageEffektDirection.Value = TheImage.m_dShadowDirection = m_ImageClipboard.m_dShadowDirection;
                        TheImage.SetShadowDirection(m_ImageClipboard.m_dShadowDirection);
                        ColorPickerImageEffekt.Background = new SolidColorBrush(m_ImageClipboard.m_ShadowColor);
                        TheImage.SetShadowColor(m_ImageClipboard.m_ShadowColor);

                        // Frame settings are not stored in image fields here. SelectImageFrame
                        // picks the frame in the panel, and ShowFrame receives the flag, distance
                        // and frame name directly.
                        CheckImageEffektFrame.IsChecked = m_ImageClipboard.m_bShowFrame;
                        SelectImageFrame(m_ImageClipboard.m_strFrameImage);
                        UpDownImageFrameDistance.Value = m_ImageClipboard.m_dFrameDistance;
                        TheImage.ShowFrame(m_ImageClipboard.m_bShowFrame, m_ImageClipboard.m_dFrameDistance, m_ImageClipboard.m_strFrameImage, false);

                        CheckImageMirror.IsChecked = TheImage.m_bShowMirror = m_ImageClipboard.m_bShowMirror;
                        TheImage.ShowMirror(m_ImageClipboard.m_bShowMirror, true);
                        UpDownImageMirrorAngle.Value = TheImage.m_dMirrorAngle = m_ImageClipboard.m_dMirrorAngle;
                        TheImage.SetMirrorAngle(m_ImageClipboard.m_dMirrorAngle);
                        UpDownImageMirrorHeight.Value = TheImage.m_dMirrorHeight = m_ImageClipboard.m_dMirrorHeight;
                        TheImage.SetMirrorHeight(m_ImageClipboard.m_dMirrorHeight);
                        UpDownImageMirrorDistance.Value = TheImage.m_dMirrorDistance = m_ImageClipboard.m_dMirrorDistance;
                        TheImage.SetMirrorDistance(m_ImageClipboard.m_dMirrorDistance);
                        UpDownImageMirrorStrength.Value = TheImage.m_dMirrorStrength = m_ImageClipboard.m_dMirrorStrength;
                        TheImage.SetMirrorStrength(m_ImageClipboard.m_dMirrorStrength);
                        UpDownImageMirrorGradientStop01.Value = TheImage.m_dMirrorGradientStop01 = m_ImageClipboard.m_dMirrorGradientStop01;
                        TheImage.SetMirrorGradientStop01(m_ImageClipboard.m_dMirrorGradientStop01);
                        UpDownImageMirrorGradientStop02.Value = TheImage.m_dMirrorGradientStop02 = m_ImageClipboard.m_dMirrorGradientStop02;
                        TheImage.SetMirrorGradientStop02(m_ImageClipboard.m_dMirrorGradientStop02);

                        // The opacity flag and amount are stored first and then applied together
                        // in one SetOpacity call.
                        CheckImageOpacityWholeImage.IsChecked = TheImage.m_bOpacity = m_ImageClipboard.m_bOpacity;
                        UpDownImageTransparency.Value = TheImage.m_nOpacity = m_ImageClipboard.m_nOpacity;
                        TheImage.SetOpacity(m_ImageClipboard.m_bOpacity, m_ImageClipboard.m_nOpacity);

                        CheckImageOpacityMask.IsChecked = TheImage.m_bShowOpacityMask = m_ImageClipboard.m_bShowOpacityMask;
                        TheImage.ShowOpacityMask(m_ImageClipboard.m_bShowOpacityMask);
                        UpDownImageOpacityMaskGradientStop01.Value = TheImage.m_dOpacityMaskGradientStop01 = m_ImageClipboard.m_dOpacityMaskGradientStop01;
                        TheImage.SetOpacityMaskGradientStop01(m_ImageClipboard.m_dOpacityMaskGradientStop01);
                        UpDownImageOpacityMaskGradientStop02.Value = TheImage.m_dOpacityMaskGradientStop02 = m_ImageClipboard.m_dOpacityMaskGradientStop02;
                        TheImage.SetOpacityMaskGradientStop02(m_ImageClipboard.m_dOpacityMaskGradientStop02);
                        UpDownImageOpacityMaskRadiusX.Value = TheImage.m_dOpacityMaskRadiusX = m_ImageClipboard.m_dOpacityMaskRadiusX;
                        TheImage.SetOpacityMaskRadiusX(m_ImageClipboard.m_dOpacityMaskRadiusX);
                        UpDownImageOpacityMaskRadiusY.Value = TheImage.m_dOpacityMaskRadiusY = m_ImageClipboard.m_dOpacityMaskRadiusY;
                        TheImage.SetOpacityMaskRadiusY(m_ImageClipboard.m_dOpacityMaskRadiusY);
                        UpDownImageOpacityGradientOriginX.Value = TheImage.m_dOpacityGradientOriginX = m_ImageClipboard.m_dOpacityGradientOriginX;
                        TheImage.SetOpacityGradientOriginX(m_ImageClipboard.m_dOpacityGradientOriginX);
                        UpDownImageOpacityGradientOriginY.Value = TheImage.m_dOpacityGradientOriginY = m_ImageClipboard.m_dOpacityGradientOriginY;
                        TheImage.SetOpacityGradientOriginY(m_ImageClipboard.m_dOpacityGradientOriginY);

                        CheckImageOpacityTransparentBorder.IsChecked = TheImage.m_bShowTransparentBorder = m_ImageClipboard.m_bShowTransparentBorder;
                        TheImage.ShowTransparentBorder(m_ImageClipboard.m_bShowTransparentBorder, false);
                        UpDownImageTransparentBorder_Deepth.Value = TheImage.m_dTransparentBorder_Deepth = m_ImageClipboard.m_dTransparentBorder_Deepth;
                        TheImage.SetTransparentBorder_Deepth(m_ImageClipboard.m_dTransparentBorder_Deepth, false);
                        UpDownImageTransparentBorder_Abstufung.Value = TheImage.m_dTransparentBorder_Abstufung = m_ImageClipboard.m_dTransparentBorder_Abstufung;
                        TheImage.SetTransparentBorder_Abstufung(m_ImageClipboard.m_dTransparentBorder_Abstufung, false);
                        UpDownImageTransparentBorder_Rundung.Value = TheImage.m_dTransparentBorder_Rundung = m_ImageClipboard.m_dTransparentBorder_Rundung;
                        TheImage.SetTransparentBorder_Rundung(m_ImageClipboard.m_dTransparentBorder_Rundung, false);

                        // The brush image name is assigned to the image before
                        // SelectImageOpacityBrushImage and ShowOpacityBrushFromImage use it.
                        CheckImageOpacityBrushFromImage.IsChecked = TheImage.m_bShowOpacityBrushImage = m_ImageClipboard.m_bShowOpacityBrushImage;
                        TheImage.m_strOpacityBrushImage = m_ImageClipboard.m_strOpacityBrushImage;
                        SelectImageOpacityBrushImage(m_ImageClipboard.m_strOpacityBrushImage);
                        TheImage.ShowOpacityBrushFromImage(m_ImageClipboard.m_bShowOpacityBrushImage, m_ImageClipboard.m_strOpacityBrushImage);
                        TheImage.m_strOpacityBrushImageOwn = m_ImageClipboard.m_strOpacityBrushImageOwn;
                        // An own brush image is loaded only when its path is longer than one
                        // character, the brush is shown, and the file exists. Otherwise only the
                        // path is kept. This path is checked on the file system with File.Exists,
                        // not in isolated storage.
                        if ((m_ImageClipboard.m_strOpacityBrushImageOwn.Length > 1) && (TheImage.m_bShowOpacityBrushImage))
                        {
                            if (File.Exists(m_ImageClipboard.m_strOpacityBrushImageOwn))
                            {
                                TheImage.ShowOpacityBrushFromImageOwn(m_ImageClipboard.m_strOpacityBrushImageOwn);
                            }
                        }

                        // Cropping modes are cleared both on the pasted image and in the three
                        // radio buttons, so the image starts with no crop mode active.
                        RadioCropImage_Free.IsChecked = TheImage.m_bIsCroppingFree = false;
                        RadioCropImage_Ellipse.IsChecked = TheImage.m_bIsCroppingEllipse = false;
                        RadioCropImage_Rect.IsChecked = TheImage.m_bIsCroppingRect = false;

                        // The pixels are read from the file clipboard/image.png in the user's
                        // isolated store, not from the clipboard object.
                        using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // A clipboard image marked as default gets the default source, and no
                            // file is copied.
                            if (m_ImageClipboard.m_bUseDefaultImage)
                            {
                                TheImage.SetSourceDefault();
                            }
                            else
                            {
                                string FileImageCopy = "clipboard/image.png";
                                if (isoStore.FileExists(FileImageCopy))
                                {
                                    if (!isoStore.DirectoryExists("clipboard")) { isoStore.CreateDirectory("clipboard"); }

                                    // The target name is built from the project name, year, month
                                    // and slot index. For example, slot 3 gives
                                    // <project>/images/image_<year>_<month>_3.png. CopyFile
                                    // overwrites an existing file, so a reused slot gets the new
                                    // picture.
                                    string FileImageCopyNew = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + nIndex.ToString() + ".png";
                                    isoStore.CopyFile(FileImageCopy, FileImageCopyNew, true);
                                    // The image then loads from its own copy in the project
                                    // folder, separate from the clipboard file.
                                    TheImage.SetSourceStreamEx(FileImageCopyNew, true, false);
                                }
                                else
                                {
                                    // If the stored copy is missing, the image falls back to the
                                    // default source.
                                    TheImage.SetSourceDefault();
                                }
                            }
                        }

                        // Brings the image to the front and shows its z-index, as for text.
                        BringObject2Front(TheImage.m_nZIndex);
                        InfoObjectZIndex.Text = "Z-Index: " + TheImage.m_nZIndex;
                        m_bUpdateControlsRunning = false;
                    }
                }

                // The panels and the activation state are refreshed even when nothing was pasted,
                // because no clipboard flag was set, the slot was null or no slot was free. The
                // flag is cleared before UpdateActivation, which returns at once while it is set.
                UpdateControls();
                m_bUploadRunning = false;
                UpdateActivation(true);

                SaveUndoSettings(false);
            }
            catch (Exception ex)
            {
                // On failure, only the upload flag is cleared and the message is logged under this
                // method's name. No panel refresh or undo save happens, and a slot that was
                // already made visible stays visible.
                m_bUploadRunning = false;
                AddError("ButtonObjectPaste_Click", ex.Message);
            }
        }

        /// <summary>
        /// Only shows an OK-only message box, owned by the main window, telling the user to use the
        /// background photo function when a picture should fill the whole page. Nothing on the page
        /// changes.
        /// </summary>
        private void ButtonInfoImageWholePage_Click(object sender, RoutedEventArgs e)
        {
            Xceed.Wpf.Toolkit.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Wenn ein Bild die ganze Seite (d.h. den gesamten Hintergrund) ausfüllen soll, so verwenden Sie dafür bitte die Funktion 'Hintergrund -> Foto'.", "Ich lerne TKexe", System.Windows.MessageBoxButton.OK);
        }

        #endregion Buttons Objekte
    }
}
