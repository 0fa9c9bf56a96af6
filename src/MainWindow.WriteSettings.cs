/*
 * Serializes the editor's calendar page into XML through one method on the main window, which
 * writes child elements into whatever element the caller's writer has open. It walks the window's
 * element arrays (images, rectangles, lines, stamps, clip art, texts, month thumbs) and then reads
 * the background and day-grid settings from input controls and from the two day-grid objects
 * m_DateControl and m_DateControl02. Every value is written as an element whose text is a string,
 * and each section is opened and closed in matched start/end pairs so later sections nest
 * correctly. Saving also changes editor state: empty text controls are collapsed, and the second
 * day grid's day range can be reset before its days are read. The caller owns the writer and
 * closes the document after this returns.
 */
using Ical.Net;
using Renci.SshNet;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml;
using Designer.Properties;

using Xceed.Wpf.Toolkit;
using Binding = System.Windows.Data.Binding;
using DataGrid = System.Windows.Controls.DataGrid;
using FontFamily = System.Windows.Media.FontFamily;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Window = System.Windows.Window;
using FontStyle = System.Windows.FontStyle;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

using DayOfWeek = System.DayOfWeek;
using Panel = System.Windows.Controls.Panel;

using UserControl = System.Windows.Controls.UserControl;
using System.Windows.Controls;
using System.Windows.Threading;

using System.Runtime.Serialization.Formatters.Binary;
using Color = System.Windows.Media.Color;

using FileMode = System.IO.FileMode;
using Path = System.IO.Path;
using ComboBox = System.Windows.Controls.ComboBox;
using System.Windows.Media.Effects;
using Drawing = System.Drawing;
using WinForms = System.Windows.Forms;

namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Writes the whole page layout as child elements of the element the writer is currently
        /// in. The sections are images, rectangles, lines, stamps, clip art, texts, month thumbs,
        /// background and days, in that order. The element names and their order make up the file
        /// format. Any exception stops writing at that point, is reported in a message box and is
        /// rethrown, so the caller stops and reports it instead of finishing the partly written
        /// document as if it were complete.
        /// </summary>
        private void WriteSettings(XmlWriter writer)
        {
            // The whole save sits in one try so that a failure in any section, including the
            // nullable .Value reads further down, ends up in the single catch at the bottom.
            try
            {
                // The images section is written only if at least one image is Visible. When none
                // are, there is no "images" element at all, while rectangles, lines, texts and
                // month thumbs always get their container element.
                bool bVisible = false;
                // The scan stops at the first Visible image. Hidden and Collapsed images alone
                // leave bVisible false, so a page whose images are all hidden or collapsed writes
                // no images element.
                foreach (MyImageControl pEle in ArrayImages)
                {
                    // Visibility is compared with Equals against the enum value; Hidden does not
                    // count as visible for this test.
                    if (pEle.Visibility.Equals(System.Windows.Visibility.Visible))
                    {
                        bVisible = true;
                        break;
                    }
                }
				if (bVisible)
                {
                    // Once the section is opened, the loop below adds one image child for every
                    // entry of ArrayImages, in array order.
                    writer.WriteStartElement("images");

                    foreach (MyImageControl pImage in ArrayImages)
                    {
                        // Every image gets an element, so the order of "image" elements matches
                        // ArrayImages. A Collapsed image writes only Visibility=false. Only
                        // Collapsed is tested here, so a Hidden image goes into the full branch
                        // and is written as visible.
                        writer.WriteStartElement("image");

                        // Visibility ist wichtig
                        if (pImage.Visibility.Equals(System.Windows.Visibility.Collapsed))
                        {
                            // A collapsed image carries only this one field, so a reader must not
                            // expect the other image fields to exist for it.
                            writer.WriteElementString("Visibility", "false");
                            // The collapsed branch closes its image element here, and the other
                            // branch closes it at its own end. Each path must close exactly once,
                            // or the rest of the file would nest inside this image.
                            writer.WriteEndElement();
                        }
                        else
                        {
                            // Booleans are written through ternaries as lowercase "true" and
                            // "false". bool.ToString would give "True" and "False", so the same
                            // pattern is used for every flag in this method.
                            writer.WriteElementString("Visibility", "true");
                            // Both centring flags are saved for images, while rectangles and texts
                            // save only CenterX.
                            writer.WriteElementString("CenterX", pImage.m_bCenterX ? "true" : "false");
                            writer.WriteElementString("CenterY", pImage.m_bCenterY ? "true" : "false");
                            // The "0.0" format keeps one decimal and rounds, so 12.345 becomes
                            // "12.3". ToString without a culture uses the current culture, so the
                            // decimal separator can be a comma. Rectangles, lines, stamps and clip
                            // art use plain ToString and keep full precision.
                            writer.WriteElementString("Width", pImage.m_WidthRel.ToString("0.0"));
                            // The ratio flag sits between Width and Height in the file; the
                            // element order here is the order a reader sees.
                            writer.WriteElementString("KeepImageRatio", pImage.m_bKeepImageRatio ? "true" : "false");
                            // These move and zoom values use plain ToString, so they are written
                            // at whatever precision their type has, not rounded to one decimal
                            // like the sizes around them.
                            writer.WriteElementString("ImageOtherRatioMoveH", pImage.m_nImageOtherRatioMoveH.ToString());
                            writer.WriteElementString("ImageOtherRatioMoveV", pImage.m_nImageOtherRatioMoveV.ToString());
                            writer.WriteElementString("ImageZoom", pImage.m_nImageZoom.ToString());
                            writer.WriteElementString("ImageZoomMoveH", pImage.m_nImageZoomMoveH.ToString());
                            writer.WriteElementString("ImageZoomMoveV", pImage.m_nImageZoomMoveV.ToString());
                            // Height comes after the zoom fields rather than next to Width. Like
                            // Width, it is rounded to one decimal, so 33.36 is saved as "33.4".
                            writer.WriteElementString("Height", pImage.m_HeightRel.ToString("0.0"));
                            writer.WriteElementString("PosX", pImage.m_PosXRel.ToString("0.0"));
                            writer.WriteElementString("PosY", pImage.m_PosYRel.ToString("0.0"));
                            // The element is named RotationZ, but its value is m_ProjectionZ,
                            // rounded to one decimal like the position.
                            writer.WriteElementString("RotationZ", pImage.m_ProjectionZ.ToString("0.0"));
                            writer.WriteElementString("ZIndex", pImage.m_nZIndex.ToString());
                            writer.WriteElementString("RoundedCorners", pImage.m_bRoundedCorners ? "true" : "false");
                            // StrokeRadius is written here with the image fields, before
                            // ShowStroke, even though it belongs to the stroke group.
                            writer.WriteElementString("StrokeRadius", pImage.m_dStrokeRadius.ToString("0.0"));
                            writer.WriteElementString("Skew", pImage.m_bSkew ? "true" : "false");
                            writer.WriteElementString("SkewX", pImage.m_dSkewX.ToString("0.0"));
                            writer.WriteElementString("SkewY", pImage.m_dSkewY.ToString("0.0"));
                            writer.WriteElementString("ShowStroke", pImage.m_bShowStroke ? "true" : "false");
                            writer.WriteElementString("StrokeThickness", pImage.m_dStrokeThickness.ToString("0.0"));
                            writer.WriteElementString("StrokeDistance", pImage.m_dStrokeDistance.ToString("0.0"));
                            // Colour fields are written with their own ToString, and the reader
                            // has to parse that same text form back.
                            writer.WriteElementString("StrokeColor", pImage.m_StrokeColor.ToString());

                            writer.WriteElementString("ShowFrame", pImage.m_bShowFrame ? "true" : "false");
                            // FrameDistance uses plain ToString, unlike the rounded stroke values
                            // before it, so it keeps full precision.
                            writer.WriteElementString("FrameDistance", pImage.m_dFrameDistance.ToString());
                            // The frame image name is written as it is. XmlWriter writes an empty
                            // element when the string is null or empty.
                            writer.WriteElementString("FrameImage", pImage.m_strFrameImage);

                            writer.WriteElementString("ShowShadow", pImage.m_bShowShadow ? "true" : "false");
                            // The shadow group is written whatever ShowShadow holds, so the
                            // settings survive while the shadow is switched off.
                            writer.WriteElementString("ShadowDepth", pImage.m_dShadowDepth.ToString("0.0"));
                            // The element is named ShadowBlurRadius, while its value comes from
                            // m_dBlurRadius.
                            writer.WriteElementString("ShadowBlurRadius", pImage.m_dBlurRadius.ToString("0.0"));
                            writer.WriteElementString("ShadowDirection", pImage.m_dShadowDirection.ToString("0.0"));
                            writer.WriteElementString("ShadowColor", pImage.m_ShadowColor.ToString());

                            // Like the shadow, all mirror values are saved even when ShowMirror is
                            // false.
                            writer.WriteElementString("ShowMirror", pImage.m_bShowMirror ? "true" : "false");
                            writer.WriteElementString("MirrorAngle", pImage.m_dMirrorAngle.ToString("0.0"));
                            writer.WriteElementString("MirrorHeight", pImage.m_dMirrorHeight.ToString("0.0"));
                            writer.WriteElementString("MirrorDistance", pImage.m_dMirrorDistance.ToString("0.0"));
                            writer.WriteElementString("MirrorStrength", pImage.m_dMirrorStrength.ToString("0.0"));
                            writer.WriteElementString("MirrorGradientStop01", pImage.m_dMirrorGradientStop01.ToString("0.0"));
                            writer.WriteElementString("MirrorGradientStop02", pImage.m_dMirrorGradientStop02.ToString("0.0"));

                            // ShowOpacity takes its value from m_bOpacity, and OpacityValue uses
                            // plain ToString, so it is not rounded.
                            writer.WriteElementString("ShowOpacity", pImage.m_bOpacity ? "true" : "false");
                            writer.WriteElementString("OpacityValue", pImage.m_nOpacity.ToString());

                            // The opacity-mask stops and radii are all saved at one decimal,
                            // whatever the ShowOpacityMask flag holds.
                            writer.WriteElementString("ShowOpacityMask", pImage.m_bShowOpacityMask ? "true" : "false");
                            writer.WriteElementString("OpacityMaskGradientStop01", pImage.m_dOpacityMaskGradientStop01.ToString("0.0"));
                            writer.WriteElementString("OpacityMaskGradientStop02", pImage.m_dOpacityMaskGradientStop02.ToString("0.0"));
                            writer.WriteElementString("OpacityMaskRadiusX", pImage.m_dOpacityMaskRadiusX.ToString("0.0"));
                            writer.WriteElementString("OpacityMaskRadiusY", pImage.m_dOpacityMaskRadiusY.ToString("0.0"));
                            // These element names start with "d". The file format uses them as
                            // they are.
                            writer.WriteElementString("dOpacityGradientOriginX", pImage.m_dOpacityGradientOriginX.ToString("0.0"));
                            writer.WriteElementString("dOpacityGradientOriginY", pImage.m_dOpacityGradientOriginY.ToString("0.0"));
                            // Both brush image names are saved whether or not
                            // ShowOpacityBrushImage is set.
                            writer.WriteElementString("ShowOpacityBrushImage", pImage.m_bShowOpacityBrushImage ? "true" : "false");
                            writer.WriteElementString("OpacityBrushImage", pImage.m_strOpacityBrushImage);
                            // OpacityBrushImageOwn is a second, separate name. Images save both,
                            // while rectangles save only OpacityBrushImage.
                            writer.WriteElementString("OpacityBrushImageOwn", pImage.m_strOpacityBrushImageOwn);

                            // The transparent-border values keep their field names as element
                            // names, and all three are rounded to one decimal.
                            writer.WriteElementString("ShowTransparentBorder", pImage.m_bShowTransparentBorder ? "true" : "false");
                            writer.WriteElementString("TransparentBorder_Deepth", pImage.m_dTransparentBorder_Deepth.ToString("0.0"));
                            writer.WriteElementString("TransparentBorder_Abstufung", pImage.m_dTransparentBorder_Abstufung.ToString("0.0"));
                            writer.WriteElementString("TransparentBorder_Rundung", pImage.m_dTransparentBorder_Rundung.ToString("0.0"));

                            // <image>...
                            writer.WriteEndElement();
                        }

                    }

                    // This closes "images", the container opened only when bVisible was true.
                    writer.WriteEndElement();
                }



                // Rectangles
                writer.WriteStartElement("rectangles");

                // Every rectangle gets an element, so the rectangle elements follow
                // ArrayRectangles in order, including collapsed ones.
                foreach (MyRectangleControl pRectangle in ArrayRectangles)
                {
                    writer.WriteStartElement("rectangle");

                    // Visibility ist wichtig
                    if (pRectangle.Visibility.Equals(System.Windows.Visibility.Collapsed))
                    {
                        // As with images, a collapsed rectangle is reduced to this single field.
                        writer.WriteElementString("Visibility", "false");
                        // This closes the collapsed rectangle early. The full branch below has its
                        // own closing call.
                        writer.WriteEndElement();
                    }
                    else
                    {
                        // Unlike images, the value is computed here, so a Hidden rectangle is
                        // written as "false" but still with all its fields.
                        writer.WriteElementString("Visibility", pRectangle.Visibility.Equals(System.Windows.Visibility.Visible) ? "true" : "false");
                        writer.WriteElementString("CenterX", pRectangle.m_bCenterX ? "true" : "false");
                        // Rectangle sizes and positions use plain ToString, so 12.345 stays
                        // "12.345" and is written in the current culture's number format.
                        writer.WriteElementString("Width", pRectangle.m_WidthRel.ToString());
                        writer.WriteElementString("Height", pRectangle.m_HeightRel.ToString());
                        writer.WriteElementString("PosX", pRectangle.m_PosXRel.ToString());
                        writer.WriteElementString("PosY", pRectangle.m_PosYRel.ToString());
                        writer.WriteElementString("RotationZ", pRectangle.m_ProjectionZ.ToString());
                        writer.WriteElementString("ZIndex", pRectangle.m_nZIndex.ToString());
                        // BGColor holds m_colorBackground1, the only background colour a rectangle
                        // saves.
                        writer.WriteElementString("BGColor", pRectangle.m_colorBackground1.ToString());
                        writer.WriteElementString("ShowStroke", pRectangle.m_bShowStroke ? "true" : "false");
                        writer.WriteElementString("StrokeThickness", pRectangle.m_dStrokeThickness.ToString());
                        writer.WriteElementString("StrokeRadius", pRectangle.m_dStrokeRadius.ToString());
                        writer.WriteElementString("StrokeColor", pRectangle.m_StrokeColor.ToString());
                        // Rectangles save only the first opacity brush image name; there is no
                        // "Own" variant for them.
                        writer.WriteElementString("ShowOpacityBrushImage", pRectangle.m_bShowOpacityBrushImage ? "true" : "false");
                        writer.WriteElementString("OpacityBrushImage", pRectangle.m_strOpacityBrushImage);
                        // <rectangle>...
                        writer.WriteEndElement();
                    }
                }
                // This closes "rectangles". An empty ArrayRectangles still produces the container
                // with no children.
                writer.WriteEndElement();

                // lines
                writer.WriteStartElement("lines");

                // Each entry of ArrayLines gives one line element, in array order, with no null
                // test and no skipping.
                foreach (MyLineControl pLine in ArrayLines)
                {
                    writer.WriteStartElement("line");

                    // Lines are always written with all their fields. Both Hidden and Collapsed
                    // are saved as Visibility=false.
                    writer.WriteElementString("Visibility", pLine.Visibility.Equals(System.Windows.Visibility.Visible) ? "true" : "false");
                    // Lines save Length and Thickness instead of Width and Height, both at full
                    // precision.
                    writer.WriteElementString("Length", pLine.m_LengthRel.ToString());
                    writer.WriteElementString("Thickness", pLine.m_ThicknessRel.ToString());
                    writer.WriteElementString("PosX", pLine.m_PosXRel.ToString());
                    writer.WriteElementString("PosY", pLine.m_PosYRel.ToString());
                    writer.WriteElementString("RotationZ", pLine.m_ProjectionZ.ToString());
                    writer.WriteElementString("ZIndex", pLine.m_nZIndex.ToString());
                    // Lines have two colours. Both are written, together with both fill flags,
                    // whatever the flags hold.
                    writer.WriteElementString("BGColor01", pLine.m_colorBackground1.ToString());
                    writer.WriteElementString("BGColor02", pLine.m_colorBackground2.ToString());
                    // Color_Solid and Color_Linear are separate flags written side by side, and
                    // the file stores both.
                    writer.WriteElementString("Color_Solid", pLine.m_bColor_Solid ? "true" : "false");
                    writer.WriteElementString("Color_Linear", pLine.m_bColor_Linear ? "true" : "false");
                    // <line>...
                    writer.WriteEndElement();
                }
                // This closes "lines", which appears even when there are no lines.
                writer.WriteEndElement();

                // The flag is reused for stamps. The section only appears if some stamp is
                // Visible.
                bVisible = false;
                // The scan stops at a null entry too. A Visible stamp that sits after a null entry
                // does not cause the section to be written.
                foreach (MyImageControl pEle in ArrayStamps)
                {
                    // A null entry counts as the end of the used part of ArrayStamps.
                    if (pEle == null)
                    {
                        break;
                    }
                    // Only Visible counts here, so stamps that are all Hidden give no stamps
                    // section, even though the loop below would write them.
                    if (pEle.Visibility.Equals(System.Windows.Visibility.Visible))
                    {
                        bVisible = true;
                        break;
                    }
                }
				// When the flag is false, no stamps element is written at all.
				if (bVisible)
                {
                    // stamps
                    writer.WriteStartElement("stamps");

                    foreach (MyImageControl pStamp in ArrayStamps)
                    {
                        // A null entry ends the loop, so nothing after it in ArrayStamps is saved.
                        // The clip art, text and month-thumb loops behave the same way.
                        if (pStamp == null)
                        {
                            break;
                        }
                        // Unlike images, Collapsed stamps are left out completely, so the position
                        // of a stamp in the file need not match its index in ArrayStamps. Hidden
                        // stamps are written with Visibility=false.
                        if (!pStamp.Visibility.Equals(System.Windows.Visibility.Collapsed))
                        {
                            writer.WriteStartElement("stamp");

                            // Collapsed stamps never get this far, so "false" here always means
                            // Hidden.
                            writer.WriteElementString("Visibility", pStamp.Visibility.Equals(System.Windows.Visibility.Visible) ? "true" : "false");
                            // Stamps save only a width, with no height, at full precision.
                            writer.WriteElementString("Width", pStamp.m_WidthRel.ToString());
                            writer.WriteElementString("PosX", pStamp.m_PosXRel.ToString());
                            writer.WriteElementString("PosY", pStamp.m_PosYRel.ToString());
                            writer.WriteElementString("RotationZ", pStamp.m_ProjectionZ.ToString());
                            writer.WriteElementString("ZIndex", pStamp.m_nZIndex.ToString());
                            // The stamp colour, character and font family are all saved, and
                            // together they describe what is drawn.
                            writer.WriteElementString("colorStamp", pStamp.m_colorStamp.ToString());
                            // The stamp character is written as a string. XmlWriter escapes
                            // characters that are special in XML.
                            writer.WriteElementString("StampChar", pStamp.m_strStampChar);
                            writer.WriteElementString("StampFontFamily", pStamp.m_strStampFontFamily);
                            // <stamp>...
                            writer.WriteEndElement();
                        }
                    }

                    // This closes "stamps".
                    writer.WriteEndElement();
                }

                // cliparts
                bVisible = false;
                // This is the same scan as for stamps: it ends at the first null entry or the
                // first Visible clip art.
                foreach (MyClipArtControl pEle in ArrayClipArts)
                {
                    if (pEle == null)
                    {
                        break;
                    }
                    if (pEle.Visibility.Equals(System.Windows.Visibility.Visible))
                    {
                        bVisible = true;
                        break;
                    }
                }
				if (bVisible)
                {
                    // The clip-art section exists only if the scan found a Visible entry before
                    // any null.
                    writer.WriteStartElement("cliparts");

                    foreach (MyClipArtControl pClipArt in ArrayClipArts)
                    {
                        // A null entry ends the loop here too, so later clip art is not saved.
                        if (pClipArt == null)
                        {
                            break;
                        }
                        // Same rule as stamps: Collapsed clip art is left out, and Hidden clip art
                        // is written with Visibility=false.
                        if (!pClipArt.Visibility.Equals(System.Windows.Visibility.Collapsed))
                        {
                            writer.WriteStartElement("clipart");

                            // Collapsed clip art is skipped above, so "false" means Hidden.
                            writer.WriteElementString("Visibility", pClipArt.Visibility.Equals(System.Windows.Visibility.Visible) ? "true" : "false");
                            // Clip art, like stamps, saves a width and no height.
                            writer.WriteElementString("Width", pClipArt.m_WidthRel.ToString());
                            writer.WriteElementString("PosX", pClipArt.m_PosXRel.ToString());
                            writer.WriteElementString("PosY", pClipArt.m_PosYRel.ToString());
                            writer.WriteElementString("RotationZ", pClipArt.m_ProjectionZ.ToString());
                            writer.WriteElementString("ZIndex", pClipArt.m_nZIndex.ToString());
                            // Content is the clip art's stored content string, written as it is
                            // with the usual XML escaping.
                            writer.WriteElementString("Content", pClipArt.m_strContent);
                            // <clipart>...
                            writer.WriteEndElement();
                        }
                    }

                    // This closes "cliparts".
                    writer.WriteEndElement();
                }


                // The texts container is always written, even when ArrayTexts is empty or its
                // first entry is null.
                writer.WriteStartElement("texts");

                // Texts (im Editor können mehrere TextControls existieren, die nicht visible sind)
                foreach (MyTextControl pText in ArrayTexts)
                {
                    // A null text entry ends the texts section early.
                    if (pText == null)
                    {
                        break;
                    }
                    // This changes the editor itself. An empty text control is collapsed on every
                    // save and then written with Visibility=false. Non-empty texts keep their
                    // current visibility, and every text is saved with all its fields.
                    if (pText.TheTextBox.Text.Length < 1)
                    {
                        // Only a string of length zero is empty here. A text made of spaces keeps
                        // its visibility and is saved with that visibility.
                        pText.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    // Each non-null text gets a full element, so hidden and collapsed texts are
                    // saved with all their values.
                    writer.WriteStartElement("text");

                    // This reads Visibility after the collapse above, so the line order matters:
                    // moving this line earlier would save empty texts with their old visibility.
                    writer.WriteElementString("Visibility", pText.Visibility.Equals(System.Windows.Visibility.Visible) ? "true" : "false");
                    // The free-days flag is saved for every text.
                    writer.WriteElementString("IsFreeDaysTextField", pText.m_bIsFreeDaysTextField ? "true" : "false");
                    writer.WriteElementString("CenterX", pText.m_bCenterX ? "true" : "false");
                    // The text position and rotation are rounded to one decimal, while Width on a
                    // later line keeps full precision.
                    writer.WriteElementString("PosX", pText.m_PosXRel.ToString("0.0"));
                    writer.WriteElementString("PosY", pText.m_PosYRel.ToString("0.0"));
                    writer.WriteElementString("RotationZ", pText.m_ProjectionZ.ToString("0.0"));
                    writer.WriteElementString("ZIndex", pText.m_nZIndex.ToString());
                    // FixedWidth is saved next to Width; the width value is written whether or not
                    // the flag is set.
                    writer.WriteElementString("FixedWidth", pText.m_bFixedWidth ? "true" : "false");
                    writer.WriteElementString("Width", pText.m_WidthRel.ToString());
                    // Each optional decoration is saved as a flag followed by its values, and the
                    // values are written even when the flag is off.
                    writer.WriteElementString("ShowBG", pText.m_bcolorBackground ? "true" : "false");
                    writer.WriteElementString("BGColor", pText.m_colorBackground.ToString());
                    writer.WriteElementString("ShowBorder", pText.m_bcolorBorder ? "true" : "false");
                    writer.WriteElementString("BorderThickness", pText.m_dBorderThickness.ToString("0.0"));
                    writer.WriteElementString("BorderColor", pText.m_colorBorder.ToString());
                    // BorderRadius is taken from m_dStrokeRadius.
                    writer.WriteElementString("BorderRadius", pText.m_dStrokeRadius.ToString("0.0"));
                    writer.WriteElementString("ShowShadow", pText.m_bShowShadow ? "true" : "false");
                    writer.WriteElementString("ShadowDepth", pText.m_dShadowDepth.ToString("0.0"));
                    writer.WriteElementString("ShadowBlurRadius", pText.m_dBlurRadius.ToString("0.0"));
                    writer.WriteElementString("ShadowDirection", pText.m_dShadowDirection.ToString("0.0"));
                    writer.WriteElementString("ShadowColor", pText.m_ShadowColor.ToString());
                    writer.WriteElementString("ShowMirror", pText.m_bShowMirror ? "true" : "false");
                    writer.WriteElementString("MirrorAngle", pText.m_dMirrorAngle.ToString("0.0"));
                    writer.WriteElementString("MirrorHeight", pText.m_dMirrorHeight.ToString("0.0"));
                    writer.WriteElementString("MirrorDistance", pText.m_dMirrorDistance.ToString("0.0"));
                    // MirrorPosX exists only for texts; the image mirror group has no such
                    // element.
                    writer.WriteElementString("MirrorPosX", pText.m_dMirrorPosX.ToString("0.0"));
                    writer.WriteElementString("MirrorStrength", pText.m_dMirrorStrength.ToString("0.0"));
                    writer.WriteElementString("MirrorGradientStop01", pText.m_dMirrorGradientStop01.ToString("0.0"));
                    writer.WriteElementString("MirrorGradientStop02", pText.m_dMirrorGradientStop02.ToString("0.0"));

                    // The text is written as it is; XmlWriter escapes characters such as < and &.
                    writer.WriteElementString("Text", pText.TheTextBox.Text);
                    // The relative font size is rounded to one decimal, so 11.25 would become
                    // "11.3".
                    writer.WriteElementString("FontSize", pText.m_dFontSizeRel.ToString("0.0"));
                    writer.WriteElementString("Font_Bold", pText.m_bFont_Bold ? "true" : "false");
                    writer.WriteElementString("Font_Italic", pText.m_bFont_Italic ? "true" : "false");
                    writer.WriteElementString("Font_Underline", pText.m_bFont_Underline ? "true" : "false");
                    // The alignment is written with its ToString, and the reader must turn that
                    // text back into an alignment.
                    writer.WriteElementString("Font_TextAlignment", pText.m_Font_TextAlignment.ToString());
                    writer.WriteElementString("Font_Family", pText.m_strFont_Family);
                    // Texts have two font colours plus separate Solid and Linear flags, all
                    // written together as lines do.
                    writer.WriteElementString("Font_Color", pText.m_Font_Color.ToString());
                    writer.WriteElementString("Font_Color2", pText.m_Font_Color2.ToString());
                    writer.WriteElementString("Font_Color_Solid", pText.m_bFont_Color_Solid ? "true" : "false");
                    writer.WriteElementString("Font_Color_Linear", pText.m_bFont_Color_Linear ? "true" : "false");
                    // The four gradient points are rounded to one decimal and are saved even when
                    // the text uses a solid colour.
                    writer.WriteElementString("FontLinearGradientStartX", pText.m_FontLinearGradientStartX.ToString("0.0"));
                    writer.WriteElementString("FontLinearGradientStartY", pText.m_FontLinearGradientStartY.ToString("0.0"));
                    writer.WriteElementString("FontLinearGradientEndX", pText.m_FontLinearGradientEndX.ToString("0.0"));
                    writer.WriteElementString("FontLinearGradientEndY", pText.m_FontLinearGradientEndY.ToString("0.0"));

                    // <text>...
                    writer.WriteEndElement();
                }

                // This closes "texts".
                writer.WriteEndElement();

                // MonthThumbs
                writer.WriteStartElement("MonthThumbs");

                byte e = 0;
                // Each month thumb, hidden ones included, is written with all its fields until the
                // first null entry.
                foreach (MyMonthThumbControl pMonthThumb in ArrayMonthThumbs)
                {
                    e++;
                    // A null entry ends the MonthThumbs section; the container is still closed
                    // below.
                    if (pMonthThumb == null)
                    {
                        break;
                    }

                    writer.WriteStartElement("MonthThumb");

                    // Hidden and Collapsed thumbs are both saved as "false".
                    writer.WriteElementString("Visibility", pMonthThumb.Visibility.Equals(System.Windows.Visibility.Visible) ? "true" : "false");
                    // Month-thumb position values use plain ToString and are not rounded.
                    writer.WriteElementString("PosX", pMonthThumb.m_PosXRel.ToString());
                    writer.WriteElementString("PosY", pMonthThumb.m_PosYRel.ToString());
                    writer.WriteElementString("ZIndex", pMonthThumb.m_nZIndex.ToString());
                    // A visible thumb saves its own month and year. A thumb that is not visible
                    // saves the page's month and year instead, and month 1 when m_nMonth is below
                    // 1, for example 0. The year is written without such a check.
                    if (pMonthThumb.Visibility.Equals(System.Windows.Visibility.Visible))
                    {
                        // A visible thumb keeps the month and year it was set to.
                        writer.WriteElementString("Month", pMonthThumb.m_nMonth.ToString());
                        writer.WriteElementString("Year", pMonthThumb.m_nYear.ToString());
                    }
                    else
                    {
                        if (m_nMonth >= 1)
                        {
                            // For a thumb that is not visible, the page's own m_nMonth is written,
                            // for example 3 when the page shows month 3.
                            writer.WriteElementString("Month", m_nMonth.ToString());
                        }
                        else
                        {
                            writer.WriteElementString("Month", "1");
                        }
                        writer.WriteElementString("Year", m_nYear.ToString());
                    }
                    // Layout and the cell sizes follow the month and year for every thumb.
                    writer.WriteElementString("Layout", pMonthThumb.m_nLayout.ToString());
                    writer.WriteElementString("ColumnWidth", pMonthThumb.m_dColumnWidthRel.ToString());
                    writer.WriteElementString("RowHeight", pMonthThumb.m_dRowHeightRel.ToString());
                    writer.WriteElementString("ShowYear", pMonthThumb.m_bShowYear ? "true" : "false");
                    // The element name TitelAlignment is used as it stands.
                    writer.WriteElementString("TitelAlignment", pMonthThumb.m_TitelAlignment.ToString());
                    writer.WriteElementString("FontFamilyTitel", pMonthThumb.m_strFontFamilyTitel);
                    writer.WriteElementString("BoldTitel", pMonthThumb.m_bBoldTitel ? "true" : "false");
                    writer.WriteElementString("colorTitel", pMonthThumb.m_colorTitel.ToString());
                    writer.WriteElementString("FontSizeTitel", pMonthThumb.m_dFontSizeTitelRel.ToString());
                    // The day-name, working-day and week-number groups each save font family, bold
                    // flag, colour and relative size.
                    writer.WriteElementString("ShowDayNames", pMonthThumb.m_bShowDayNames ? "true" : "false");
                    writer.WriteElementString("FontFamilyDayNames", pMonthThumb.m_strFontFamilyDayNames);
                    writer.WriteElementString("BoldDayNames", pMonthThumb.m_bBoldDayNames ? "true" : "false");
                    writer.WriteElementString("colorDayNames", pMonthThumb.m_colorDayNames.ToString());
                    writer.WriteElementString("FontSizeDayNames", pMonthThumb.m_dFontSizeDayNamesRel.ToString());
                    writer.WriteElementString("FontFamilyWorkingDays", pMonthThumb.m_strFontFamilyWorkingDays);
                    writer.WriteElementString("BoldWorkingDays", pMonthThumb.m_bBoldWorkingDays ? "true" : "false");
                    writer.WriteElementString("colorWorkingDays", pMonthThumb.m_colorWorkingDays.ToString());
                    writer.WriteElementString("FontSizeWorkingDays", pMonthThumb.m_dFontSizeWorkingDaysRel.ToString());
                    writer.WriteElementString("FontFamilyWeekNumbers", pMonthThumb.m_strFontFamilyWeekNumbers);
                    // ShowWeekNumbers is placed after FontFamilyWeekNumbers, in the middle of the
                    // week-number group.
                    writer.WriteElementString("ShowWeekNumbers", pMonthThumb.m_bShowWeekNumbers ? "true" : "false");
                    writer.WriteElementString("BoldWeekNumbers", pMonthThumb.m_bBoldWeekNumbers ? "true" : "false");
                    writer.WriteElementString("colorWeekNumbers", pMonthThumb.m_colorWeekNumbers.ToString());
                    writer.WriteElementString("FontSizeWeekNumbers", pMonthThumb.m_dFontSizeWeekNumbersRel.ToString());
                    writer.WriteElementString("colorFreeDays", pMonthThumb.m_colorFreeDays.ToString());
                    // Saturday and Sunday free-day flags are saved separately for each thumb.
                    writer.WriteElementString("SaturdaysAsFreedays", pMonthThumb.m_bSaturdaysAsFreedays ? "true" : "false");
                    writer.WriteElementString("SundaysAsFreedays", pMonthThumb.m_bSundaysAsFreedays ? "true" : "false");

                    // When the flag is off, the country is always saved as "n", whatever
                    // m_strPublicHolidaysCountry holds. The state is saved either way.
                    writer.WriteElementString("PublicHolidays", pMonthThumb.m_bPublicHolidays ? "true" : "false");
                    string strCountry = pMonthThumb.m_bPublicHolidays ? pMonthThumb.m_strPublicHolidaysCountry : "n"; // n wegen der Monatsübersichten
                    writer.WriteElementString("PublicHolidaysCountry", strCountry);
                    // The state string is saved as it is, even when the country was replaced by
                    // "n".
                    writer.WriteElementString("PublicHolidaysStaat", pMonthThumb.m_strPublicHolidaysStaat);
                    // The public-holiday background flag and colour are saved whatever
                    // PublicHolidays holds.
                    writer.WriteElementString("BackgroundPublicHolidays", pMonthThumb.m_bcolorBackgroundPublicHolidays ? "true" : "false");
                    writer.WriteElementString("colorBackgroundPublicHolidays", pMonthThumb.m_colorBackgroundPublicHolidays.ToString());

                    writer.WriteElementString("SchoolHolidays", pMonthThumb.m_bSchoolHolidays ? "true" : "false");
                    // School holidays follow the same rule as public holidays: with the flag off,
                    // SchoolHolidaysCountry is written as "n".
                    strCountry = pMonthThumb.m_bSchoolHolidays ? pMonthThumb.m_strSchoolHolidaysCountry : "n"; // n wegen der Monatsübersichten
                    writer.WriteElementString("SchoolHolidaysCountry", strCountry);
                    // The country code is written unchanged, whatever the SchoolHolidays flag
                    // holds.
                    writer.WriteElementString("SchoolHolidaysCountryCode", pMonthThumb.m_strSchoolHolidaysCountryCode);
                    writer.WriteElementString("colorSchoolHolidays", pMonthThumb.m_colorSchoolHolidays.ToString());
                    writer.WriteElementString("BackgroundSchoolHolidays", pMonthThumb.m_bcolorBackgroundSchoolHolidays ? "true" : "false");
                    writer.WriteElementString("colorBackgroundSchoolHolidays", pMonthThumb.m_colorBackgroundSchoolHolidays.ToString());

                    // <MonthThumb>...
                    writer.WriteEndElement();
                }
                // This closes "MonthThumbs", which is written even when the array is empty.
                writer.WriteEndElement();

                // --------------------
                // Hintergrund
                // --------------------

                writer.WriteStartElement("background");
                // The two background colours come from window fields, not from input controls.
                writer.WriteElementString("Color1", m_colorBG01.ToString());
                writer.WriteElementString("Color2", m_colorBG02.ToString());
                // IsChecked is a nullable bool. .Value throws when a check box is in the
                // undetermined state, and that would end the save in the catch below.
                writer.WriteElementString("Solid", RadioBackgroundSolid.IsChecked.Value ? "true" : "false");
                // Each radio button is saved as its own flag, so the file stores three separate
                // booleans rather than one choice.
                writer.WriteElementString("LinearGradient", RadioBackgroundLinearGradient.IsChecked.Value ? "true" : "false");
                writer.WriteElementString("RadialGradient", RadioBackgroundRadialGradient.IsChecked.Value ? "true" : "false");
                // The Value of the up-down controls is nullable, and ToString on an empty nullable
                // gives "", so an empty control is saved as an empty element.
                writer.WriteElementString("LinearGradientStartX", LinearGradientStartX.Value.ToString());
                writer.WriteElementString("LinearGradientStartY", LinearGradientStartY.Value.ToString());
                writer.WriteElementString("LinearGradientEndX", LinearGradientEndX.Value.ToString());
                writer.WriteElementString("LinearGradientEndY", LinearGradientEndY.Value.ToString());
                writer.WriteElementString("RadialGradientCenterX", RadialGradientCenterX.Value.ToString());
                writer.WriteElementString("RadialGradientCenterY", RadialGradientCenterY.Value.ToString());
                writer.WriteElementString("RadialGradientRadiusX", RadialGradientRadiusX.Value.ToString());
                writer.WriteElementString("RadialGradientRadiusY", RadialGradientRadiusY.Value.ToString());
                // Image and pattern are two more radio flags, stored the same way as the fill
                // radios.
                writer.WriteElementString("BackgroundImage", RadioBackgroundImage.IsChecked.Value ? "true" : "false");
                writer.WriteElementString("BackgroundPattern", RadioBackgroundPattern.IsChecked.Value ? "true" : "false");
                // The pattern image name is written as it is; a null or empty name gives an empty
                // element.
                writer.WriteElementString("BackgroundPatternImage", m_strBGpatternImage);
                writer.WriteElementString("BGImageTransparenz", BGImageTransparenz.Value.ToString());
                // The element names BGImagePosX and BGImagePosY take their values from the two
                // section sliders.
                writer.WriteElementString("BGImagePosX", SliderBGImageSectionH.Value.ToString());
                writer.WriteElementString("BGImagePosY", SliderBGImageSectionV.Value.ToString());
                // The border check box uses .Value as well, so an undetermined state would throw
                // here.
                writer.WriteElementString("BackgroundBorder", CheckBackgroundBorder.IsChecked.Value ? "true" : "false");
                writer.WriteElementString("BG_BorderWidth", UpDownBG_BorderWidth.Value.ToString());
                // The border colour is a window field, while its width comes from an up-down
                // control.
                writer.WriteElementString("BG_BorderColor", m_colorBG_Border.ToString());
                // This closes "background".
                writer.WriteEndElement();


                // --------------------
                // Tage
                // --------------------

                // days
                writer.WriteStartElement("days");
                // The day grid position is read from the up-down controls, so the file stores what
                // those controls show.
                writer.WriteElementString("PosX", UpDownDaysPosX.Value.ToString());
                writer.WriteElementString("PosY", UpDownDaysPosY.Value.ToString());
                // Position, rotation, skew and sizes come from the input controls, while ZIndex,
                // CenterX and the flags come from m_DateControl. Both must be up to date before
                // saving.
                writer.WriteElementString("ZIndex", m_DateControl.m_nZIndex.ToString());
                writer.WriteElementString("RotationZ", UpDownDaysRotationZ.Value.ToString());
                writer.WriteElementString("SkewX", UpDownDaysSkewX.Value.ToString());
                writer.WriteElementString("SkewY", UpDownDaysSkewY.Value.ToString());
                // ColumnsWidth comes from UpDownDaysColumns and RowsHeight from UpDownDaysRows.
                // AdditionalColumns comes from UpDownDays_NumberOfZusatzspalten.
                writer.WriteElementString("ColumnsWidth", UpDownDaysColumns.Value.ToString());
                writer.WriteElementString("Column1Width", UpDownDaysColumn1Width.Value.ToString());
                writer.WriteElementString("AdditionalColumns", UpDownDays_NumberOfZusatzspalten.Value.ToString());
                writer.WriteElementString("RowsHeight", UpDownDaysRows.Value.ToString());
                writer.WriteElementString("CenterX", m_DateControl.m_bCenterX ? "true" : "false");
                // "Visibility" here is the m_bShow flag of the day grid, not the WPF Visibility of
                // the control.
                writer.WriteElementString("Visibility", m_DateControl.m_bShow ? "true" : "false");
                // The day-name flags come from m_DateControl, but the separate row height comes
                // from UpDownDayNamesRowHeight.
                writer.WriteElementString("ShowDayNames", m_DateControl.m_bShowDayNames ? "true" : "false");
                writer.WriteElementString("bDayNames_SeparateRowHeight", m_DateControl.m_bDayNames_SeparateRowHeight ? "true" : "false");
                writer.WriteElementString("dDayNames_SeparateRowHeight", UpDownDayNamesRowHeight.Value.ToString());
                // The day-name font, colour, size and bold flag are saved with element names that
                // differ from the month-thumb ones.
                writer.WriteElementString("DayNamesFont", m_DateControl.m_strFontFamilyDayNames);
                writer.WriteElementString("DayNamesColor", m_DateControl.m_colorDayNames.ToString());
                writer.WriteElementString("DayNamesSize", m_DateControl.m_dFontSizeDayNamesRel.ToString());
                writer.WriteElementString("DayNamesBold", m_DateControl.m_bBoldDayNames ? "true" : "false");

                // Both colour-mode flags are saved, together with all seven per-day colours on the
                // lines below.
                writer.WriteElementString("DayNamesColor_LikeNumbers", m_DateControl.m_bDayNamesColor_LikeNumbers ? "true" : "false");
                writer.WriteElementString("DayNames_SeparateColors", m_DateControl.m_bDayNames_SeparateColors ? "true" : "false");
                // There are seven colour entries, one per suffix, written in this fixed order
                // whatever the two flags above hold.
                writer.WriteElementString("colorDayNames_MO", m_DateControl.m_colorDayNames_MO.ToString());
                writer.WriteElementString("colorDayNames_DI", m_DateControl.m_colorDayNames_DI.ToString());
                writer.WriteElementString("colorDayNames_MI", m_DateControl.m_colorDayNames_MI.ToString());
                writer.WriteElementString("colorDayNames_DO", m_DateControl.m_colorDayNames_DO.ToString());
                writer.WriteElementString("colorDayNames_FR", m_DateControl.m_colorDayNames_FR.ToString());
                writer.WriteElementString("colorDayNames_SA", m_DateControl.m_colorDayNames_SA.ToString());
                writer.WriteElementString("colorDayNames_SO", m_DateControl.m_colorDayNames_SO.ToString());

                // The working-day font settings come from m_DateControl.
                writer.WriteElementString("WorkingDaysFont", m_DateControl.m_strFontFamilyWorkingDays);
                writer.WriteElementString("WorkingDaysColor", m_DateControl.m_colorWorkingDays.ToString());
                writer.WriteElementString("WorkingDaysSize", m_DateControl.m_dFontSizeWorkingDaysRel.ToString());
                writer.WriteElementString("WorkingDaysBold", m_DateControl.m_bBoldWorkingDays ? "true" : "false");
                // The week-number group saves its Show flag first, then font, colour, size, bold
                // flag and a position string.
                writer.WriteElementString("WeekNumbersShow", m_DateControl.m_bShowWeekNumbers ? "true" : "false");
                writer.WriteElementString("WeekNumbersFont", m_DateControl.m_strFontFamilyWeekNumbers);
                writer.WriteElementString("WeekNumbersColor", m_DateControl.m_colorWeekNumbers.ToString());
                writer.WriteElementString("WeekNumbersSize", m_DateControl.m_dFontSizeWeekNumbersRel.ToString());
                writer.WriteElementString("WeekNumbersBold", m_DateControl.m_bBoldWeekNumbers ? "true" : "false");
                writer.WriteElementString("WeekNumbersPosition", m_DateControl.m_strWeekNumbersPosition);
                // This element has the same name as the one inside each MonthThumb, but here it
                // belongs to the days element and holds the day grid's own code.
                writer.WriteElementString("SchoolHolidaysCountryCode", m_DateControl.m_strSchoolHolidaysCountryCode);
                // The free, school-holiday and special day colours are saved once for the whole
                // grid.
                writer.WriteElementString("FreeDaysColor", m_DateControl.m_colorFreeDays.ToString());
                writer.WriteElementString("SchoolHolidaysColor", m_DateControl.m_colorSchoolHolidays.ToString());
                writer.WriteElementString("SpecialDaysColor", m_DateControl.m_colorSpecialDays.ToString());
                writer.WriteElementString("SaturdaysAsFreedays", m_DateControl.m_bSaturdaysAsFreedays ? "true" : "false");
                writer.WriteElementString("SundaysAsFreedays", m_DateControl.m_bSundaysAsFreedays ? "true" : "false");

                // Layout Tage
                writer.WriteElementString("Layout", m_DateControl.m_nLayout.ToString());
                // The second-half fields are always written, even when Split is off.
                writer.WriteElementString("Split", m_DateControl.m_bSplit ? "true" : "false");
                // The second grid's position, z-order, rotation and centring come from
                // m_DateControl02's own fields, not from input controls.
                writer.WriteElementString("PosX02", m_DateControl02.m_PosXRel.ToString());
                writer.WriteElementString("PosY02", m_DateControl02.m_PosYRel.ToString());
                writer.WriteElementString("ZIndex02", m_DateControl02.m_nZIndex.ToString());
                writer.WriteElementString("RotationZ02", m_DateControl02.m_ProjectionZ.ToString());
                writer.WriteElementString("CenterX02", m_DateControl02.m_bCenterX ? "true" : "false");

                // Spezielle Tage im Monat

                writer.WriteElementString("TextBelowDays", m_DateControl.m_bTextBelowDays ? "true" : "false");
                // The size and scale of the text below the days are written with plain ToString.
                writer.WriteElementString("TextBelowDaysSize", m_DateControl.m_dFontSizeTextBelowDaysRel.ToString());
                writer.WriteElementString("TextBelowDays_Scale", m_DateControl.m_dTextBelowDays_Scale.ToString());
                // The separate font colour is saved together with its flag.
                writer.WriteElementString("TextBelowDays_FontColorSeparate", m_DateControl.m_bTextBelowDays_FontColorSeparate ? "true" : "false");
                writer.WriteElementString("colorTextBelowDays_FontColorSeparate", m_DateControl.m_colorTextBelowDays_FontColorSeparate.ToString());

                // Schreibe die speziellen Text-unter-Einträge

                string strWorkingDaysDates = "";
                // The four date lists are built across both halves of the grid and written only
                // after both loops.
                string strFreeDaysDates = "";
                string strSpecialDaysDates = "";
                string strSchoolHolidaysDates = "";
                // This start value is overwritten for every day before it is read.
                byte nDayKind = 100;
                // strTextBelowDay, pDayColor and strXMLKey are reused for every day and row and
                // are always set before they are read.
                string strTextBelowDay = "";
                Color pDayColor = Colors.Transparent;
                string strXMLKey = "";

                // nDay is a zero-based day index, while m_nFirstDay and m_nLastDay are one-based.
                // With first day 1 and last day 15, this loop covers nDay 0 to 14, which are days
                // 1 to 15 of the month.
                for (int nDay = m_DateControl.m_nFirstDay - 1; nDay < m_DateControl.m_nLastDay; nDay++)
                {
                    // Each day has at most ten text rows (0 to 9). This keeps the row part of the
                    // key to a single digit.
                    for (int nZeile = 0; nZeile < 10; nZeile++)
                    {
                        // Both arguments are zero-based: nDay is the day index and nZeile the row
                        // from 0 to 9.
                        strTextBelowDay = m_DateControl.GetTextBelowDay(nDay, nZeile);
                        // For day kind 3, an empty row becomes a single space so that the row is
                        // still written. The next check runs afterwards and can clear it again, so
                        // this order decides what ends up in the file.
                        if (m_DateControl.GetDayKind(nDay).Equals((byte)3) && strTextBelowDay.Length.Equals(0))
                        {
                            // With the space in place, a kind-3 day ends up with ten "[space]"
                            // entries, one per row, unless the check below clears them.
                            strTextBelowDay = " ";
                        }
                        // A day whose text is the original school-holiday text gets no TBD entries
                        // at all, even for kind 3. This runs after the space substitution on
                        // purpose, so the clearing wins.
                        if (m_DateControl.IsTextBelowDay_OrigSchoolHolidayText(nDay))
                        {
                            // Clearing here covers every row of the day, so the Length test below
                            // skips them all.
                            strTextBelowDay = "";
                        }

                        // Empty rows write nothing, so a reader must treat a missing TBD key as an
                        // empty row.
                        if (strTextBelowDay.Length > 0)
                        {
                            // The key is "TBD", then the zero-based day as two digits, then the
                            // row as one digit. nDay 4, row 2 gives "TBD042", and nDay 21, row 0
                            // gives "TBD210". The day in this key is zero-based, but the date
                            // lists further down use one-based days.
                            strXMLKey = "TBD";
                            // This padding gives two digits only for nDay below 10; nDay 9 becomes
                            // "09".
                            if (nDay < 10)
                                strXMLKey += "0" + (nDay).ToString();
                            else
                                strXMLKey += (nDay).ToString();

                            // The row is appended as one digit, so nDay 9, row 7 gives "TBD097".
                            strXMLKey += nZeile.ToString();
                            // Each space is stored as the literal "[space]". "Mo Fr" becomes
                            // "Mo[space]Fr", and the lone space from kind 3 becomes "[space]".
                            strTextBelowDay = strTextBelowDay.Replace(" ", "[space]");
                            // The key itself is the element name, so the days element holds a
                            // variable set of TBD elements.
                            writer.WriteElementString(strXMLKey, strTextBelowDay);
                        }
                    }

                    // Separate Tag-Farben
                    pDayColor = m_DateControl.GetDayColor(nDay);
                    // Transparent means "no custom colour", so only coloured days are saved. The
                    // key is "SeparateColor" plus the zero-based day as two digits: nDay 7 gives
                    // "SeparateColor07". The colour is written in the #AARRGGBB form of
                    // Color.ToString.
                    if (!pDayColor.Equals(Colors.Transparent))
                    {
                        // The colour key uses the same zero-based two-digit day as the TBD keys.
                        strXMLKey = "SeparateColor";

                        // nDay 3 becomes "SeparateColor03", while nDay 12 becomes
                        // "SeparateColor12".
                        if (nDay < 10)
                            strXMLKey += "0" + (nDay).ToString();
                        else
                            strXMLKey += (nDay).ToString();

                        // Only days with a colour other than Transparent appear, so a missing key
                        // means no custom colour.
                        writer.WriteElementString(strXMLKey, pDayColor.ToString());
                    }

                    // Speichere alle Sondertage
                    nDayKind = m_DateControl.GetDayKindCustomer(nDay);
                    // Only customer day kinds 0 to 3 are recorded, each in its own list; any other
                    // kind is not saved. Each date is the one-based day as two digits with no
                    // separator. Days 3, 14 and 25 of kind 1 give FreeDaysDates "031425".
                    if (nDayKind.Equals((byte)0))
                    {
                        // The date uses the one-based day, so nDay 8 becomes "9", padded on the
                        // next line to "09".
                        string tag = (nDay + 1).ToString();
                        if (nDay + 1 < 10)
                            tag = "0" + tag;
                        // The lists are plain strings of two-digit days, so a reader splits them
                        // into pairs.
                        strWorkingDaysDates += tag;
                    }
                    // The four kind tests are separate ifs, but a day has one kind, so it lands in
                    // at most one list.
                    if (nDayKind.Equals((byte)1))
                    {
                        string tag = (nDay + 1).ToString();
                        if (nDay + 1 < 10)
                            tag = "0" + tag;
                        strFreeDaysDates += tag;
                    }
                    // Kind 2 days go into the special-days list.
                    if (nDayKind.Equals((byte)2))
                    {
                        string tag = (nDay + 1).ToString();
                        if (nDay + 1 < 10)
                            tag = "0" + tag;
                        strSpecialDaysDates += tag;
                    }
                    // Kind 3 days go into the school-holidays list, the same kind that gets the
                    // space rows above.
                    if (nDayKind.Equals((byte)3))
                    {
                        string tag = (nDay + 1).ToString();
                        if (nDay + 1 < 10)
                            tag = "0" + tag;
                        strSchoolHolidaysDates += tag;
                    }
                }

                // Bei Layout "Tage links und rechts getrennt" den zweiten Teil speichern
                if (m_DateControl02.m_nFirstDay.Equals((byte)1))
                {
                    // This runs before the Split test and changes the second grid even when the
                    // layout is not split. For a 30-day month, a second grid starting at day 1 is
                    // moved to days 16 to 30.
                    m_DateControl02.m_nFirstDay = 16;
                    // The last day is the first grid's m_nDaysInMonth, so both halves use the same
                    // month length.
                    m_DateControl02.m_nLastDay = m_DateControl.m_nDaysInMonth;

                }
                // The second half adds its entries only when the layout is split. Its text, colour
                // and date entries go into the same days element and the same four lists as the
                // first half.
                if (m_DateControl.m_bSplit)
                {
                    // nDay is month-wide here too, so keys and dates from both halves share one
                    // numbering. The second control is indexed locally with nDay - 15, so day 16
                    // (nDay 15) is its entry 0.
                    for (int nDay = m_DateControl02.m_nFirstDay - 1; nDay < m_DateControl02.m_nLastDay; nDay++)
                    {
                        // Each second-half day is given the same ten rows as a day in the first
                        // half.
                        for (int nZeile = 0; nZeile < 10; nZeile++)
                        {
                            // The same space substitution, clearing and key rules as in the first
                            // half apply here, using the month-wide nDay in the key.
                            strTextBelowDay = m_DateControl02.GetTextBelowDay(nDay - 15, nZeile);
                            // The kind check uses the local index nDay - 15, so nDay 20 (day 21)
                            // reads the second grid's entry 5.
                            if (m_DateControl02.GetDayKind(nDay - 15).Equals((byte)3) && strTextBelowDay.Length.Equals(0))
                            {
                                // As in the first half, an empty row of a kind-3 day becomes a
                                // single space.
                                strTextBelowDay = " ";
                            }
                            // The original school-holiday text still clears every row of the day.
                            if (m_DateControl02.IsTextBelowDay_OrigSchoolHolidayText(nDay - 15))
                            {
                                strTextBelowDay = "";
                            }

                            // Only rows with text get an element.
                            if (strTextBelowDay.Length > 0)
                            {
                                // Second-half keys use the month-wide nDay, so day 16, row 0 gives
                                // "TBD150" and does not collide with first-half keys.
                                strXMLKey = "TBD";
                                // nDay is at least 15 in this loop, so the padding branch is not
                                // taken for the usual range.
                                if (nDay < 10)
                                    strXMLKey += "0" + (nDay).ToString();
                                else
                                    strXMLKey += (nDay).ToString();

                                // The row digit follows the two-digit day, as in the first half.
                                strXMLKey += nZeile.ToString();
                                // Spaces become "[space]" here too.
                                strTextBelowDay = strTextBelowDay.Replace(" ", "[space]");
                                // The key is written inside the same days element as the
                                // first-half keys.
                                writer.WriteElementString(strXMLKey, strTextBelowDay);
                            }
                        }

                        // Separate Tag-Farben
                        pDayColor = m_DateControl02.GetDayColor(nDay - 15);
                        // Only coloured days of the second half are saved.
                        if (!pDayColor.Equals(Colors.Transparent))
                        {
                            // The key uses the month-wide nDay: nDay 17 gives "SeparateColor17".
                            strXMLKey = "SeparateColor";

                            if (nDay < 10)
                                strXMLKey += "0" + (nDay).ToString();
                            else
                                strXMLKey += (nDay).ToString();

                            // The colour is written with Color.ToString, as in the first half.
                            writer.WriteElementString(strXMLKey, pDayColor.ToString());
                        }

                        // Speichere alle Sondertage
                        nDayKind = m_DateControl02.GetDayKindCustomer(nDay - 15);
                        // The kind is read from the second grid at its local index, but the date
                        // saved below is the month-wide day.
                        if (nDayKind.Equals((byte)0))
                        {
                            // nDay 15 gives day "16", so dates from both halves share one
                            // numbering.
                            string tag = (nDay + 1).ToString();
                            if (nDay + 1 < 10)
                                tag = "0" + tag;
                            // Second-half dates are appended after the first-half ones, so each
                            // list stays in day order as long as the first grid ends before day
                            // 16.
                            strWorkingDaysDates += tag;
                        }
                        // Kind 1 goes into the free-days list.
                        if (nDayKind.Equals((byte)1))
                        {
                            string tag = (nDay + 1).ToString();
                            if (nDay + 1 < 10)
                                tag = "0" + tag;
                            strFreeDaysDates += tag;
                        }
                        // Kind 2 goes into the special-days list.
                        if (nDayKind.Equals((byte)2))
                        {
                            string tag = (nDay + 1).ToString();
                            if (nDay + 1 < 10)
                                tag = "0" + tag;
                            strSpecialDaysDates += tag;
                        }
                        // Kind 3 goes into the school-holidays list.
                        if (nDayKind.Equals((byte)3))
                        {
                            string tag = (nDay + 1).ToString();
                            if (nDay + 1 < 10)
                                tag = "0" + tag;
                            strSchoolHolidaysDates += tag;
                        }
                    }
                }

                // An empty list is written as the single character "0". Every real list has an
                // even length and uses "01" to "31", so "0" cannot be taken for a date.
                if (strWorkingDaysDates.Length < 1)
                    strWorkingDaysDates = "0";
                // For example, working days 1 and 2 give "0102", and no working days give "0".
                writer.WriteElementString("WorkingDaysDates", strWorkingDaysDates);
                if (strFreeDaysDates.Length < 1)
                    strFreeDaysDates = "0";
                // The free-days list follows the same empty-list rule.
                writer.WriteElementString("FreeDaysDates", strFreeDaysDates);
                if (strSpecialDaysDates.Length < 1)
                    strSpecialDaysDates = "0";
                // The special-days list follows the same rule.
                writer.WriteElementString("SpecialDaysDates", strSpecialDaysDates);
                if (strSchoolHolidaysDates.Length < 1)
                    strSchoolHolidaysDates = "0";
                // The school-holidays list follows the same rule.
                writer.WriteElementString("SchoolHolidaysDates", strSchoolHolidaysDates);

                // The matrix border and background flags come from check boxes through .Value,
                // while their colours come from m_DateControl.
                writer.WriteElementString("ShowMatrixBorder", CheckMatrixBorder.IsChecked.Value ? "true" : "false");
                // Thickness and radius come from up-down controls, and an empty control gives an
                // empty element.
                writer.WriteElementString("MatrixBorderThickness", UpDownMatrixBorderThickness.Value.ToString());
                writer.WriteElementString("MatrixBorderRadius", UpDownMatrixBorderRadius.Value.ToString());
                writer.WriteElementString("MatrixBorderColor", m_DateControl.m_colorBorder.ToString());
                writer.WriteElementString("ShowMatrixBackground", CheckMatrixBackground.IsChecked.Value ? "true" : "false");
                writer.WriteElementString("MatrixBackgroundColor", m_DateControl.m_colorBackground.ToString());
                // The horizontal and vertical line groups save a show flag, a thickness, both
                // colour-mode flags and two colours each.
                writer.WriteElementString("ShowMatrixLinesH", m_DateControl.m_bShowLinesH ? "true" : "false");
                writer.WriteElementString("MatrixLinesHThickness", m_DateControl.m_dLinesHThickness.ToString());
                writer.WriteElementString("LinesH_Color_Solid", m_DateControl.m_bLinesH_Color_Solid ? "true" : "false");
                writer.WriteElementString("LinesH_Color_Linear", m_DateControl.m_bLinesH_Color_Linear ? "true" : "false");
                writer.WriteElementString("MatrixLinesHColor", m_DateControl.m_colorLinesH.ToString());
                writer.WriteElementString("MatrixLinesHColor2", m_DateControl.m_colorLinesH2.ToString());
                // The vertical lines use the same set of fields as the horizontal lines, in the
                // same order.
                writer.WriteElementString("ShowMatrixLinesV", m_DateControl.m_bShowLinesV ? "true" : "false");
                writer.WriteElementString("MatrixLinesVThickness", m_DateControl.m_dLinesVThickness.ToString());
                writer.WriteElementString("LinesV_Color_Solid", m_DateControl.m_bLinesV_Color_Solid ? "true" : "false");
                writer.WriteElementString("LinesV_Color_Linear", m_DateControl.m_bLinesV_Color_Linear ? "true" : "false");
                writer.WriteElementString("MatrixLinesVColor", m_DateControl.m_colorLinesV.ToString());
                writer.WriteElementString("MatrixLinesVColor2", m_DateControl.m_colorLinesV2.ToString());
                // This closes the days element. Everything from PosX down to the matrix lines
                // belongs inside it.
                writer.WriteEndElement(); // days
            }
            catch (Exception xx)
            {
                // The message is shown with the main window as owner, and its text starts with
                // "WriteSettings:" and a line break.
                MessageBox.Show(Application.Current.MainWindow, "WriteSettings:\n" + xx.Message);
                // A plain throw passes the same exception on with its stack trace, so the caller
                // can stop writing the file.
                throw;
            }
        }
    }
}
