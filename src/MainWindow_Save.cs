/*
 * Pastes a copied text or image object onto the page and handles two image-property controls in
 * the main window. Paste reuses the first hidden (collapsed) slot in the fixed pools ArrayTexts or
 * ArrayImages. It copies each stored property from m_TextClipboard or m_ImageClipboard onto that
 * slot and mirrors the values into the side-panel widgets. For images, it also copies the
 * clipboard picture inside isolated storage into the project's images folder. m_bHasFocus marks
 * the object that the property handlers edit, and m_bUpdateControlsRunning stops those handlers
 * while widgets are set from code.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// m_bTextInClipboard is tested first, so if both flags are set only the text is pasted. If
        /// neither flag is set, the method still refreshes the controls and saves an undo snapshot
        /// through the shared tail at the end.
        /// </summary>
        private void ButtonObjectPaste_Click(object sender, RoutedEventArgs e)
        {
            // Held true for the whole paste and cleared both at the end of the success path and in
            // the catch, so an exception does not leave it set.
            m_bUploadRunning = true;
            try
            {
                int nIndex;
                if (m_bTextInClipboard)
                {
                    // The loop leaves nIndex at the first collapsed slot. If no slot is collapsed
                    // it ends at the last index (20 visible slots give 19), and the check below
                    // rejects that slot. With an empty array nIndex stays -1, GetValue throws, and
                    // the catch logs the error.
                    nIndex = -1;
                    foreach (MyTextControl aText in ArrayTexts)
                    {
                        nIndex++;
                        if (aText.Visibility.Equals(Visibility.Collapsed))
                        {
                            break;
                        }

                    }

                    MyTextControl myTextControl;
                    // Collapse is checked again because the loop can end without a break. When the
                    // pool is full nothing is pasted, yet the shared tail below still runs.
                    if (ArrayTexts.GetValue(nIndex) != null && ((MyTextControl)ArrayTexts.GetValue(nIndex)).Visibility.Equals(Visibility.Collapsed))
                    {
                        myTextControl = (MyTextControl)ArrayTexts.GetValue(nIndex);
                        myTextControl.Visibility = Visibility.Visible;

                        // Focus is set after DeactivateAllObjects, so the pasted text ends up
                        // marked as focused whatever that call does to the flags of other objects.
                        DeactivateAllObjects();
                        myTextControl.m_bHasFocus = true;

                        myTextControl.m_dThumbSize = m_TextClipboard.m_dThumbSize;

                        // Chained assignments store each value in the control field and in its
                        // panel widget at once. Relative positions are percentages of the page
                        // size.
                        CheckTextCenterX.IsChecked = myTextControl.m_bCenterX = m_TextClipboard.m_bCenterX;
                        UpDownTextPosX.Value = myTextControl.m_PosXRel = m_TextClipboard.m_PosXRel;
                        // Converts the percentage to pixels: a page 800 wide with m_PosXRel 25
                        // gives SetPosX(200). Y below works the same way with the page height.
                        myTextControl.SetPosX(CanvasPage.Width * myTextControl.m_PosXRel / 100);
                        UpDownTextPosY.Value = myTextControl.m_PosYRel = m_TextClipboard.m_PosYRel;
                        myTextControl.SetPosY(CanvasPage.Height * myTextControl.m_PosYRel / 100);

                        // Unlike position, rotation is not copied into a field here; only the
                        // widget and SetProjectionZ receive it.
                        UpDownTextRotationZ.Value = m_TextClipboard.m_ProjectionZ;
                        myTextControl.SetProjectionZ(m_TextClipboard.m_ProjectionZ);

                        myTextControl.m_bFixedWidth = m_TextClipboard.m_bFixedWidth;
                        CheckTextFixedWidth.IsChecked = myTextControl.m_bFixedWidth;
                        // The relative width is copied only for fixed-width text; otherwise the
                        // reused slot keeps its own m_WidthRel.
                        if (myTextControl.m_bFixedWidth)
                        {
                            myTextControl.m_WidthRel = m_TextClipboard.m_WidthRel;
                        }

                        myTextControl.m_dFontSizeRel = m_TextClipboard.m_dFontSizeRel;
                        // Font size scales with page height: a page 1000 high and m_dFontSizeRel
                        // 40 give 1000 / 2000 * 40 = 20. Text and size are applied together before
                        // the style calls.
                        double dDize = CanvasPage.Height / 2000 * myTextControl.m_dFontSizeRel;
                        myTextControl.SetText(m_TextClipboard.TheTextBox.Text, dDize);
                        NumericTextSize.Value = myTextControl.m_dFontSizeRel;
                        // The style setters run first and the toggle buttons below read the
                        // control's own fields afterwards, so the buttons reflect what the control
                        // holds.
                        myTextControl.SetBold(m_TextClipboard.m_bFont_Bold, true);
                        myTextControl.SetItalic(m_TextClipboard.m_bFont_Italic, true);
                        myTextControl.SetUnderline(m_TextClipboard.m_bFont_Underline, true);
                        myTextControl.SetTextAlignment(m_TextClipboard.m_Font_TextAlignment, true);
                        ButtonTextBold.IsChecked = myTextControl.m_bFont_Bold;
                        ButtonTextItalic.IsChecked = myTextControl.m_bFont_Italic;
                        ButtonTextUnderline.IsChecked = myTextControl.m_bFont_Underline;
                        ButtonTextAlignmentLeft.IsChecked = myTextControl.m_Font_TextAlignment == TextAlignment.Left;
                        ButtonTextAlignmentCenter.IsChecked = myTextControl.m_Font_TextAlignment == TextAlignment.Center;
                        ButtonTextAlignmentRight.IsChecked = myTextControl.m_Font_TextAlignment == TextAlignment.Right;
                        ButtonTextAlignmentBlock.IsChecked = myTextControl.m_Font_TextAlignment == TextAlignment.Justify;

                        myTextControl.SetFont(m_TextClipboard.m_strFont_Family, true);
                        // Solid takes precedence over linear. When neither flag is set, no colour
                        // call is made and the slot keeps its current brush.
                        if (m_TextClipboard.m_bFont_Color_Solid)
                        {
                            myTextControl.SetColor(m_TextClipboard.m_Font_Color);
                        }
                        else if (m_TextClipboard.m_bFont_Color_Linear)
                        {
                            myTextControl.SetColorLinearGradient(m_TextClipboard.m_Font_Color, m_TextClipboard.m_Font_Color2, m_TextClipboard.m_FontLinearGradientStartX, m_TextClipboard.m_FontLinearGradientStartY, m_TextClipboard.m_FontLinearGradientEndX, m_TextClipboard.m_FontLinearGradientEndY);
                        }
                        // Both pickers are set from the clipboard in every case, so the second
                        // colour is shown even when the text is solid.
                        ColorPickerText1.Background = new System.Windows.Media.SolidColorBrush(m_TextClipboard.m_Font_Color);
                        ColorPickerText2.Background = new System.Windows.Media.SolidColorBrush(m_TextClipboard.m_Font_Color2);

                        CheckTextEffektShadow.IsChecked = m_TextClipboard.m_bShowShadow;
                        myTextControl.ShowShadow(m_TextClipboard.m_bShowShadow);

                        UpDownTextEffektShadowDepth.Value = m_TextClipboard.m_dShadowDepth;
                        myTextControl.SetShadowDepth(m_TextClipboard.m_dShadowDepth);

                        UpDownTextEffektBlurRadius.Value = m_TextClipboard.m_dBlurRadius;
                        myTextControl.SetShadowBlurRadius(m_TextClipboard.m_dBlurRadius);

                        UpDownTextEffektDirection.Value = m_TextClipboard.m_dShadowDirection;
                        myTextControl.SetShadowDirection(m_TextClipboard.m_dShadowDirection);

                        ColorPickerTextEffekt.Background = new System.Windows.Media.SolidColorBrush(m_TextClipboard.m_ShadowColor);
                        myTextControl.SetShadowColor(m_TextClipboard.m_ShadowColor);

                        // The background and border flags go to the control and its checkbox, but
                        // the colour setters run whether or not the flag is on.
                        CheckTextBackground.IsChecked = myTextControl.m_bcolorBackground = m_TextClipboard.m_bcolorBackground;
                        ColorPickerTextBackground.Background = new System.Windows.Media.SolidColorBrush(m_TextClipboard.m_colorBackground);
                        myTextControl.SetBGColor(m_TextClipboard.m_colorBackground);

                        CheckTextBorder.IsChecked = myTextControl.m_bcolorBorder = m_TextClipboard.m_bcolorBorder;
                        ColorPickerTextBorder.Background = new System.Windows.Media.SolidColorBrush(m_TextClipboard.m_colorBorder);
                        myTextControl.SetBorderColor(m_TextClipboard.m_colorBorder);

                        UpDownTextBorderThickness.Value = m_TextClipboard.m_dBorderThickness;
                        myTextControl.SetBorderThickness(m_TextClipboard.m_dBorderThickness);

                        UpDownTextBorderRadius.Value = m_TextClipboard.m_dStrokeRadius;
                        myTextControl.SetBorderStrokeRadius(m_TextClipboard.m_dStrokeRadius);

                        CheckTextMirror.IsChecked = m_TextClipboard.m_bShowMirror;
                        myTextControl.ShowMirror(m_TextClipboard.m_bShowMirror);

                        UpDownTextMirrorAngle.Value = m_TextClipboard.m_dMirrorAngle;
                        myTextControl.SetMirrorAngle(m_TextClipboard.m_dMirrorAngle);

                        UpDownTextMirrorHeight.Value = m_TextClipboard.m_dMirrorHeight;
                        myTextControl.SetMirrorHeight(m_TextClipboard.m_dMirrorHeight);

                        UpDownTextMirrorDistance.Value = m_TextClipboard.m_dMirrorDistance;
                        myTextControl.SetMirrorDistance(m_TextClipboard.m_dMirrorDistance);

                        UpDownTextMirrorPosX.Value = m_TextClipboard.m_dMirrorPosX;
                        myTextControl.SetMirrorPosX(m_TextClipboard.m_dMirrorPosX);

                        UpDownTextMirrorStrength.Value = m_TextClipboard.m_dMirrorStrength;
                        myTextControl.SetMirrorStrength(m_TextClipboard.m_dMirrorStrength);

                        UpDownTextMirrorGradientStop01.Value = m_TextClipboard.m_dMirrorGradientStop01;
                        myTextControl.SetMirrorGradientStop01(m_TextClipboard.m_dMirrorGradientStop01);

                        UpDownTextMirrorGradientStop02.Value = m_TextClipboard.m_dMirrorGradientStop02;
                        myTextControl.SetMirrorGradientStop02(m_TextClipboard.m_dMirrorGradientStop02);

                        // Moves the pasted object to the top of the stacking order. The label then
                        // shows m_nZIndex as it reads after that call.
                        BringObject2Front(myTextControl.m_nZIndex);
                        InfoObjectZIndex.Text = "Z-Index: " + myTextControl.m_nZIndex;
                    }

                }
                else if (m_bImageInClipboard)
                {
                    // Same slot search as for text, this time over ArrayImages. The chosen nIndex
                    // also becomes part of the copied picture's file name below.
                    nIndex = -1;
                    foreach (MyImageControl aImage in ArrayImages)
                    {
                        nIndex++;
                        if (aImage.Visibility.Equals(Visibility.Collapsed))
                        {
                            break;
                        }
                    }

                    MyImageControl myImageControl;
                    if (ArrayImages.GetValue(nIndex) != null && ((MyImageControl)ArrayImages.GetValue(nIndex)).Visibility.Equals(Visibility.Collapsed))
                    {
                        myImageControl = (MyImageControl)ArrayImages.GetValue(nIndex);
                        myImageControl.Visibility = Visibility.Visible;

                        DeactivateAllObjects();
                        myImageControl.m_bHasFocus = true;

                        // Source pixel width and aspect ratio are copied before SetWidth runs.
                        myImageControl.m_nWidthImageFile = m_ImageClipboard.m_nWidthImageFile;
                        
                        myImageControl.m_dImageSizeRatio = m_ImageClipboard.m_dImageSizeRatio;
                        // Blocks value-changed handlers such as UpDownImageRotationZ_ValueChanged,
                        // which return at once while this flag is true. Without it, each widget
                        // assignment below would apply its value to the focused image and save its
                        // own undo step. The flag is cleared only at the end of this branch.
                        m_bUpdateControlsRunning = true;
                        UpDownImageWidth.Value = myImageControl.m_WidthRel = m_ImageClipboard.m_WidthRel;
                        // Width is applied from the widget that was just set to m_WidthRel. Height
                        // is only copied as a field.
                        myImageControl.SetWidth(Convert.ToDouble(UpDownImageWidth.Value));
                        myImageControl.m_HeightRel = m_ImageClipboard.m_HeightRel;
                        CheckImageCenterX.IsChecked = myImageControl.m_bCenterX = m_ImageClipboard.m_bCenterX;
                        CheckImageCenterY.IsChecked = myImageControl.m_bCenterY = m_ImageClipboard.m_bCenterY;

                        UpDownImagePosX.Value = myImageControl.m_PosXRel = m_ImageClipboard.m_PosXRel;
                        // Image position is written to the canvas directly: page width 800 and
                        // m_PosXRel 25 give Canvas.SetLeft(200).
                        myImageControl.m_PosX = CanvasPage.Width * m_ImageClipboard.m_PosXRel / 100;
                        Canvas.SetLeft(myImageControl, myImageControl.m_PosX);
                        UpDownImagePosY.Value = myImageControl.m_PosYRel = m_ImageClipboard.m_PosYRel;
                        // Y reads the value back from the widget just assigned, not from the
                        // clipboard field.
                        myImageControl.m_PosY = CanvasPage.Height * Convert.ToDouble(UpDownImagePosY.Value) / 100;
                        Canvas.SetTop(myImageControl, myImageControl.m_PosY);

                        UpDownImageRotationZ.Value = myImageControl.m_ProjectionZ = m_ImageClipboard.m_ProjectionZ;
                        myImageControl.SetProjectionZ(m_ImageClipboard.m_ProjectionZ, false);

                        CheckImageKeepRatio.IsChecked = myImageControl.m_bKeepImageRatio = m_ImageClipboard.m_bKeepImageRatio;

                        CheckImageBorder.IsChecked = myImageControl.m_bShowStroke = m_ImageClipboard.m_bShowStroke;
                        myImageControl.ShowStroke(m_ImageClipboard.m_bShowStroke, false);

                        UpDownImageBorderThickness.Value = myImageControl.m_dStrokeThickness = m_ImageClipboard.m_dStrokeThickness;
                        myImageControl.SetStrokeThickness(m_ImageClipboard.m_dStrokeThickness, true);

                        UpDownImageBorderDistance.Value = myImageControl.m_dStrokeDistance = m_ImageClipboard.m_dStrokeDistance;
                        myImageControl.SetStrokeDistance(m_ImageClipboard.m_dStrokeDistance, true);

                        UpDownImageBorderRadius.Value = myImageControl.m_dStrokeRadius = m_ImageClipboard.m_dStrokeRadius;
                        myImageControl.SetStrokeRadius(m_ImageClipboard.m_dStrokeRadius, false);

                        myImageControl.m_StrokeColor = m_ImageClipboard.m_StrokeColor;
                        ColorPickerImageBorder.Background = new System.Windows.Media.SolidColorBrush(m_ImageClipboard.m_StrokeColor);
                        myImageControl.SetStrokeColor(m_ImageClipboard.m_StrokeColor);

                        UpDownImageSkewX.Value = myImageControl.m_dSkewX = m_ImageClipboard.m_dSkewX;
                        myImageControl.SetSkewX(m_ImageClipboard.m_dSkewX, false);

                        UpDownImageSkewY.Value = myImageControl.m_dSkewY = m_ImageClipboard.m_dSkewY;
                        myImageControl.SetSkewY(m_ImageClipboard.m_dSkewY, false);

                        CheckImageEffektShadow.IsChecked = myImageControl.m_bShowShadow = m_ImageClipboard.m_bShowShadow;
                        myImageControl.ShowShadow(m_ImageClipboard.m_bShowShadow, false);

                        UpDownImageEffektShadowDepth.Value = myImageControl.m_dShadowDepth = m_ImageClipboard.m_dShadowDepth;
                        myImageControl.SetShadowDepth(m_ImageClipboard.m_dShadowDepth);

                        UpDownImageEffektBlurRadius.Value = myImageControl.m_dBlurRadius = m_ImageClipboard.m_dBlurRadius;
                        myImageControl.SetShadowBlurRadius(m_ImageClipboard.m_dBlurRadius);

                        UpDownImageEffektDirection.Value = myImageControl.m_dShadowDirection = m_ImageClipboard.m_dShadowDirection;
                        myImageControl.SetShadowDirection(m_ImageClipboard.m_dShadowDirection);

                        ColorPickerImageEffekt.Background = new System.Windows.Media.SolidColorBrush(m_ImageClipboard.m_ShadowColor);
                        myImageControl.SetShadowColor(m_ImageClipboard.m_ShadowColor);

                        // The checkbox and the frame picker are updated first. ShowFrame then
                        // applies the flag, distance and frame image in one call.
                        CheckImageEffektFrame.IsChecked = m_ImageClipboard.m_bShowFrame;
                        SelectImageFrame(m_ImageClipboard.m_strFrameImage);
                        UpDownImageFrameDistance.Value = m_ImageClipboard.m_dFrameDistance;
                        myImageControl.ShowFrame(m_ImageClipboard.m_bShowFrame, m_ImageClipboard.m_dFrameDistance, m_ImageClipboard.m_strFrameImage, false);

                        // The 'none' checkbox is ticked only when stroke, shadow and frame are all
                        // off, as read from the control after the calls above.
                        CheckImageBorderNONE.IsChecked = !myImageControl.m_bShowStroke && !myImageControl.m_bShowShadow && !myImageControl.m_bShowFrame;

                        CheckImageMirror.IsChecked = myImageControl.m_bShowMirror = m_ImageClipboard.m_bShowMirror;
                        myImageControl.ShowMirror(m_ImageClipboard.m_bShowMirror, true);

                        UpDownImageMirrorAngle.Value = myImageControl.m_dMirrorAngle = m_ImageClipboard.m_dMirrorAngle;
                        myImageControl.SetMirrorAngle(m_ImageClipboard.m_dMirrorAngle);

                        UpDownImageMirrorHeight.Value = myImageControl.m_dMirrorHeight = m_ImageClipboard.m_dMirrorHeight;
                        myImageControl.SetMirrorHeight(m_ImageClipboard.m_dMirrorHeight);

                        UpDownImageMirrorDistance.Value = myImageControl.m_dMirrorDistance = m_ImageClipboard.m_dMirrorDistance;
                        myImageControl.SetMirrorDistance(m_ImageClipboard.m_dMirrorDistance);

                        UpDownImageMirrorStrength.Value = myImageControl.m_dMirrorStrength = m_ImageClipboard.m_dMirrorStrength;
                        myImageControl.SetMirrorStrength(m_ImageClipboard.m_dMirrorStrength);

                        UpDownImageMirrorGradientStop01.Value = myImageControl.m_dMirrorGradientStop01 = m_ImageClipboard.m_dMirrorGradientStop01;
                        myImageControl.SetMirrorGradientStop01(m_ImageClipboard.m_dMirrorGradientStop01);

                        UpDownImageMirrorGradientStop02.Value = myImageControl.m_dMirrorGradientStop02 = m_ImageClipboard.m_dMirrorGradientStop02;
                        myImageControl.SetMirrorGradientStop02(m_ImageClipboard.m_dMirrorGradientStop02);

                        // The whole-image opacity flag and its amount are stored separately but
                        // applied together by SetOpacity.
                        CheckImageOpacityWholeImage.IsChecked = myImageControl.m_bOpacity = m_ImageClipboard.m_bOpacity;
                        UpDownImageTransparency.Value = myImageControl.m_nOpacity = m_ImageClipboard.m_nOpacity;
                        myImageControl.SetOpacity(m_ImageClipboard.m_bOpacity, m_ImageClipboard.m_nOpacity);

                        CheckImageOpacityMask.IsChecked = myImageControl.m_bShowOpacityMask = m_ImageClipboard.m_bShowOpacityMask;
                        myImageControl.ShowOpacityMask(m_ImageClipboard.m_bShowOpacityMask);

                        UpDownImageOpacityMaskGradientStop01.Value = myImageControl.m_dOpacityMaskGradientStop01 = m_ImageClipboard.m_dOpacityMaskGradientStop01;
                        myImageControl.SetOpacityMaskGradientStop01(m_ImageClipboard.m_dOpacityMaskGradientStop01);

                        UpDownImageOpacityMaskGradientStop02.Value = myImageControl.m_dOpacityMaskGradientStop02 = m_ImageClipboard.m_dOpacityMaskGradientStop02;
                        myImageControl.SetOpacityMaskGradientStop02(m_ImageClipboard.m_dOpacityMaskGradientStop02);

                        UpDownImageOpacityMaskRadiusX.Value = myImageControl.m_dOpacityMaskRadiusX = m_ImageClipboard.m_dOpacityMaskRadiusX;
                        myImageControl.SetOpacityMaskRadiusX(m_ImageClipboard.m_dOpacityMaskRadiusX);

                        UpDownImageOpacityMaskRadiusY.Value = myImageControl.m_dOpacityMaskRadiusY = m_ImageClipboard.m_dOpacityMaskRadiusY;
                        myImageControl.SetOpacityMaskRadiusY(m_ImageClipboard.m_dOpacityMaskRadiusY);

                        UpDownImageOpacityGradientOriginX.Value = myImageControl.m_dOpacityGradientOriginX = m_ImageClipboard.m_dOpacityGradientOriginX;
                        myImageControl.SetOpacityGradientOriginX(m_ImageClipboard.m_dOpacityGradientOriginX);

                        UpDownImageOpacityGradientOriginY.Value = myImageControl.m_dOpacityGradientOriginY = m_ImageClipboard.m_dOpacityGradientOriginY;
                        myImageControl.SetOpacityGradientOriginY(m_ImageClipboard.m_dOpacityGradientOriginY);

                        CheckImageOpacityTransparentBorder.IsChecked = myImageControl.m_bShowTransparentBorder = m_ImageClipboard.m_bShowTransparentBorder;
                        myImageControl.ShowTransparentBorder(m_ImageClipboard.m_bShowTransparentBorder, false);

                        UpDownImageTransparentBorder_Deepth.Value = myImageControl.m_dTransparentBorder_Deepth = m_ImageClipboard.m_dTransparentBorder_Deepth;
                        myImageControl.SetTransparentBorder_Deepth(m_ImageClipboard.m_dTransparentBorder_Deepth, false);

                        UpDownImageTransparentBorder_Abstufung.Value = myImageControl.m_dTransparentBorder_Abstufung = m_ImageClipboard.m_dTransparentBorder_Abstufung;
                        myImageControl.SetTransparentBorder_Abstufung(m_ImageClipboard.m_dTransparentBorder_Abstufung, false);

                        UpDownImageTransparentBorder_Rundung.Value = myImageControl.m_dTransparentBorder_Rundung = m_ImageClipboard.m_dTransparentBorder_Rundung;
                        myImageControl.SetTransparentBorder_Rundung(m_ImageClipboard.m_dTransparentBorder_Rundung, false);

                        CheckImageOpacityBrushFromImage.IsChecked = myImageControl.m_bShowOpacityBrushImage = m_ImageClipboard.m_bShowOpacityBrushImage;
                        // The preset brush image is stored, selected in the panel and applied
                        // before the user's own brush image is considered.
                        myImageControl.m_strOpacityBrushImage = m_ImageClipboard.m_strOpacityBrushImage;
                        SelectImageOpacityBrushImage(m_ImageClipboard.m_strOpacityBrushImage);
                        myImageControl.ShowOpacityBrushFromImage(m_ImageClipboard.m_bShowOpacityBrushImage, m_ImageClipboard.m_strOpacityBrushImage);
                        myImageControl.m_strOpacityBrushImageOwn = m_ImageClipboard.m_strOpacityBrushImageOwn;
                        // A user brush image is applied only if its path has more than one
                        // character, the brush option is on, and the file exists on disk;
                        // otherwise the preset applied above stays. A null path throws here and
                        // the catch logs it.
                        if (m_ImageClipboard.m_strOpacityBrushImageOwn.Length > 1 && myImageControl.m_bShowOpacityBrushImage)
                        {
                            if (File.Exists(m_ImageClipboard.m_strOpacityBrushImageOwn))
                            {
                                myImageControl.ShowOpacityBrushFromImageOwn(m_ImageClipboard.m_strOpacityBrushImageOwn);
                            }
                        }

                        // Ticked only when opacity mask, transparent border and brush image are
                        // all off.
                        CheckImageOpacityNone.IsChecked = !myImageControl.m_bShowOpacityMask && !myImageControl.m_bShowTransparentBorder && !myImageControl.m_bShowOpacityBrushImage;

                        // Cropping is not carried over: the pasted image starts with all three
                        // crop modes off, both in the control and in the radio buttons.
                        RadioCropImage_Free.IsChecked = myImageControl.m_bIsCroppingFree = false;
                        RadioCropImage_Ellipse.IsChecked = myImageControl.m_bIsCroppingEllipse = false;
                        RadioCropImage_Rect.IsChecked = myImageControl.m_bIsCroppingRect = false;

                        // The user store for the application is opened for this paste and disposed
                        // at the end of the using block.
                        using (IsolatedStorageFile isoStoreUplink = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // Images flagged as default skip storage entirely. Otherwise the
                            // picture comes from clipboard/image.png in the store, and if that
                            // file is missing the default source is used.
                            if (m_ImageClipboard.m_bUseDefaultImage)
                            {
                                myImageControl.SetSourceDefault();
                            }
                            else
                            {
                                string strServerpath = "clipboard/image.png";
                                if (isoStoreUplink.FileExists(strServerpath))
                                {
                                    if (!isoStoreUplink.DirectoryExists("clipboard"))
                                    {
                                        isoStoreUplink.CreateDirectory("clipboard");
                                    }
                                    // The target is
                                    // <m_strProjectName>/images/image_<m_nYear>_<m_nMonth>_<nIndex>.png,
                                    // so slot 3 ends in _3.png. Pasting again into the same slot
                                    // in the same month overwrites the earlier copy, because
                                    // overwrite is true. The images folder is not created here; if
                                    // it is absent, CopyFile throws and the catch logs it.
                                    string strServerImagePath = m_strProjectName + "/images/image_" + m_nYear + "_" + m_nMonth + "_" + nIndex + ".png";
                                    isoStoreUplink.CopyFile(strServerpath, strServerImagePath, true);
                                    // The control is given the project copy, not the clipboard
                                    // file.
                                    myImageControl.SetSourceStreamEx(strServerImagePath, true);
                                }
                                else
                                {
                                    myImageControl.SetSourceDefault();
                                }
                            }
                        }

                        BringObject2Front(myImageControl.m_nZIndex);
                        
                        InfoObjectZIndex.Text = "Z-Index: " + myImageControl.m_nZIndex;

                        // Reset only inside this branch; the text branch and a full image pool
                        // leave the flag as it was.
                        m_bUpdateControlsRunning=false;
                    }
                }
                // Shared tail: it runs after either branch, and also when no slot was free or
                // nothing was in the clipboard.
                UpdateControls();
                UpdateActivation(true);
                m_bUploadRunning = false;
                // Undo is saved once for the whole paste, after m_bUploadRunning has been cleared.
                SaveUndoSettings(false);
            }
            catch (Exception err)
            {
                m_bUploadRunning = false;
                AddError("ButtonObjectPaste_Click", err.Message);
            }
        }

        /// <summary>
        /// Shows a fixed informational message owned by the main window. It changes no state and
        /// saves no undo step.
        /// </summary>
        private void ButtonInfoImageWholePage_Click(object sender, RoutedEventArgs e)
        {
            Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Wenn ein Bild die ganze Seite (d.h. den gesamten Hintergrund) ausfüllen soll, so verwenden Sie dafür bitte die Funktion 'Hintergrund -> Foto'.", "Ich lerne TKexe", MessageBoxButton.OK);
        }

        /// <summary>
        /// Applies the checkbox to the first focused image only and then stops. If no image has
        /// focus, nothing changes and no undo step is saved. IsChecked.Value throws on a null
        /// (indeterminate) state, and the catch logs it.
        /// </summary>
        private void CheckImageKeepRatio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (MyImageControl aImage in ArrayImages)
                {
                    if (aImage.m_bHasFocus)
                    {
                        aImage.SetKeepImageRatio(CheckImageKeepRatio.IsChecked.Value);
                        aImage.UpdateActivation();
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("CheckImageKeepRatio_Click", err.Message);
            }
        }

        /// <summary>
        /// Applies a rotation entered in the panel to the focused image.
        /// </summary>
        private void UpDownImageRotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Returns while the window is still being built, when named elements can be null. It
            // also returns while m_bUpdateControls is off or m_bUpdateControlsRunning is set, as
            // during paste, so values set from code do not reach the image.
            if (CanvasPage == null || UpDownImageRotationZ == null || !m_bUpdateControls || m_bUpdateControlsRunning)
            {
                return;
            }

            // A cleared field gives a null NewValue, so an error box is shown and the old value is
            // restored. Assigning Value raises this handler again with that old number, which
            // passes the checks and is reapplied to the focused image.
            if (e.NewValue == null)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                UpDownImageRotationZ.Value = Convert.ToDouble(e.OldValue);
                return;
            }

            try
            {
                foreach (MyImageControl aImage in ArrayImages)
                {
                    if (aImage.m_bHasFocus)
                    {
                        // Only the first focused image is rotated. SetProjectionZ receives true
                        // here, whereas paste passes false, and each accepted change saves its own
                        // undo step.
                        aImage.SetProjectionZ(Convert.ToDouble(UpDownImageRotationZ.Value), true);
                        SaveUndoSettings(false);
                        break;
                    }
                }
            }
            catch (Exception err)
            {
                AddError("UpDownImageRotationZ_ValueChanged", err.Message);
            }
        }
    }
}
