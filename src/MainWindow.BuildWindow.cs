/*
 * Builds the whole MainWindow interface in code. InitializeComponent creates a root Grid that
 * holds a DockPanel, then calls one Build*Tab method per tab. Each of those methods creates its
 * controls, stores them in the internal fields declared above and wires their events to handlers
 * of the same partial class. A few static helpers do all the attaching: AddTo appends a child, and
 * for a Grid also a new auto-height row; ContentPanel makes a new StackPanel the content of a tab,
 * expander, group box, scroll viewer or button; AddLink, AddTab, AddItem and AddProjectButton wrap
 * a hyperlink, a tab, a combo item and a product button. Every container is filled in call order,
 * so the order of statements sets the on-screen order, the tab indexes and the combo indexes that
 * other code reads. Fields stay null until their Build method has run, and a handler attached
 * before a SelectedIndex is set already runs during construction.
 */
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

using PdfSharp.Drawing;
using System.Windows.Interop;
using System.ComponentModel;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Data;

using Xceed.Wpf.Toolkit;
using System.Windows.Shapes;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.ConstrainedExecution; 
using Ical.Net;
using Ical.Net.Evaluation;
using Ical.Net.Serialization;
using Ical.Net.DataTypes;
using System.Net.NetworkInformation;
using System.Resources;

using System.Windows.Automation.Peers;
using System.Windows.Automation;


namespace Designer

{
    public partial class MainWindow : Window

    {
        /// <summary>
        /// Root layout panel. InitializeComponent makes it the first child of a Grid that becomes
        /// the window Content, docks InfoPanel and PanelBroadcast at its top and adds
        /// MainTabControl last with no dock side. DockPanel.LastChildFill defaults to true, so the
        /// tab control fills all the space left below the two strips.
        /// </summary>
        internal DockPanel MainDockPanel;
        /// <summary>
        /// Top strip whose only child is InfoPanel_Text, which starts with no text. It is docked
        /// before PanelBroadcast, so it sits above it, and both push the tab control down by their
        /// own height while visible.
        /// </summary>
        internal StackPanel InfoPanel;
        internal TextBlock InfoPanel_Text;
        /// <summary>
        /// Overlay panel. It is added straight to the root Grid after MainDockPanel and gets no row
        /// or column, so both share the Grid's single cell. As the later child it draws over the
        /// whole window when shown. It starts collapsed, so nothing covers the tabs until code
        /// shows it and fills InfoPanel_Text02.
        /// </summary>
        internal StackPanel InfoPanel02;
        internal TextBlock InfoPanel_Text02;
        /// <summary>
        /// Broadcast strip docked below InfoPanel and collapsed from the start. Besides
        /// TextBroadcast it holds a hide button that has no field of its own. That button can be
        /// reached only through this panel's Children and calls BroadcastHide_Click.
        /// </summary>
        internal StackPanel PanelBroadcast;
        internal TextBlock TextBroadcast;
        /// <summary>
        /// Main tab control. Its SelectionChanged handler is attached before the first Build*Tab
        /// call. Tabs are appended in this order: Layout 0, Templates 1, Editor 2, Order 3, Tools
        /// 4, Overview 5, More 6, then Info 7, Widerruf 8, AGB 9, Datenschutz 10, Kontakt 11,
        /// Impressum 12, Experte 13 and Lizenz 14. Selector.SelectionChanged is a bubbling event,
        /// so that handler can also receive it from combo boxes and list boxes inside the tabs;
        /// e.OriginalSource tells which control changed.
        /// </summary>
        internal TabControl MainTabControl;

        /// <summary>
        /// Controls of the first tab, created by BuildLayoutTab. As with every main tab up to More,
        /// the tab header is a Button, so a click on the header raises that button's Click event.
        /// </summary>
        internal TabItem TabLayout;
        internal Button ButtonTabLayout;
        /// <summary>
        /// Import status box, collapsed when built. It holds two text boxes for messages and a
        /// ProgressBar left at the WPF default range of 0 to 100, so a value of 50 shows half a bar
        /// unless code changes Minimum or Maximum.
        /// </summary>
        internal StackPanel BoxInfoImportProject;
        internal TextBox InfoImportProject01;
        internal TextBox InfoImportProject02;
        internal ProgressBar ProgressImportProject;
        /// <summary>
        /// Panel on the Layout tab with one unnamed button for choosing the backup folder, wired to
        /// ButtonExportProjektAutoFolder_AfterStart_Click. The Tools tab has a second button with
        /// the same caption, ButtonExportProjektAutoFolder, which calls a different handler.
        /// </summary>
        internal StackPanel ExportProjektAutoFolder;
        /// <summary>
        /// Group box whose content is a WrapPanel holding the six product buttons. Each button is
        /// followed in the field list by the two panels that AddProjectButton creates inside it.
        /// </summary>
        internal GroupBox BoxNewProjects;
        internal Button ButtonNewCalendar;
        /// <summary>
        /// Filled through the out parameters of AddProjectButton. The _Img panel is the upper child
        /// of the button's StackPanel and the _Text panel the lower one. All six product buttons
        /// follow this naming.
        /// </summary>
        internal StackPanel Panel_ButtonNewCalendar_Img;
        internal StackPanel Panel_ButtonNewCalendar_Text;
        internal Button ButtonNewBoxCalendar;
        internal StackPanel Panel_ButtonNewBoxCalendar_Img;
        internal StackPanel Panel_ButtonNewBoxCalendar_Text;
        internal Button ButtonNewCountdownCalendar;
        internal StackPanel Panel_ButtonNewCountdownCalendar_Img;
        internal StackPanel Panel_ButtonNewCountdownCalendar_Text;
        internal Button ButtonNewCollage;
        internal StackPanel Panel_ButtonNewCollage_Img;
        internal StackPanel Panel_ButtonNewCollage_Text;
        internal Button ButtonNewGreetingCard;
        internal StackPanel Panel_ButtonNewGreetingCard_Img;
        internal StackPanel Panel_ButtonNewGreetingCard_Text;
        internal Button ButtonNewPVCCard;
        internal StackPanel Panel_ButtonNewPVCCard_Img;
        internal StackPanel Panel_ButtonNewPVCCard_Text;
        internal GroupBox BoxOpenProject;
        /// <summary>
        /// TextBlock with no text at the top of the existing-project group, above the project combo
        /// and its buttons.
        /// </summary>
        internal TextBlock TextExistingProjects;
        /// <summary>
        /// Despite its name this is a StackPanel, not an Expander. It holds ComboExistingProjects,
        /// ButtonLoadSettings and ButtonDeleteSettings. ButtonImportProjekt sits outside it in the
        /// group box panel, so hiding this panel still leaves import available.
        /// </summary>
        internal StackPanel ExpanderExistingProjects;
        internal ComboBox ComboExistingProjects;
        internal Button ButtonLoadSettings;
        internal Button ButtonDeleteSettings;
        internal Button ButtonImportProjekt;

        /// <summary>
        /// Controls of the templates tab, created by BuildTemplatesTab. Each product family has its
        /// own StackPanel with separate size, format, apply button, selected-template text and
        /// preview fields, so code that switches products must use the matching set of fields.
        /// </summary>
        internal TabItem TabTemplates;
        internal Button ButtonTabTemplates;
        internal TextBlock TextSelectTemplate;
        internal StackPanel PanelTemplatesPhotoCalendars;
        internal RadioButton RadioFormateInch;
        internal RadioButton RadioFormateDIN;
        internal RadioButton RadioFormateCustomer;
        /// <summary>
        /// A Grid, so the two size combos each get their own auto-height row: ComboProductSizes in
        /// row 0 and ComboProductSizesDIN in row 1.
        /// </summary>
        internal Grid Grid_Templates_Labor_Din;
        internal ComboBox ComboProductSizes;
        internal ComboBox ComboProductSizesDIN;
        internal StackPanel PanelTemplatesFormats;
        internal ComboBox ComboProductFormat;
        internal ComboBox ComboProductType;
        internal Button ButtonApplyTemplate;
        internal TextBlock TextSelectedTemplate;
        internal StackPanel Container_Templates_Customer;
        /// <summary>
        /// Width and height of a free format in millimetres. Each box is paired with a TextBlock,
        /// CustomerFormatPixel_Width or CustomerFormatPixel_Height, that starts empty. This file
        /// sets no Minimum, Maximum or Value on either box.
        /// </summary>
        internal IntegerUpDown UpDown_CustomerFormat_Width;
        internal TextBlock CustomerFormatPixel_Width;
        internal IntegerUpDown UpDown_CustomerFormat_Height;
        internal TextBlock CustomerFormatPixel_Height;
        internal Button ButtonApplyTemplate_CustomerFormat;
        /// <summary>
        /// Preview area for photo calendar templates. The box calendar, countdown, collage and
        /// greeting card panels each have their own WrapPanel viewer, and all of them are empty
        /// after construction.
        /// </summary>
        internal WrapPanel ViewerTemplates;
        internal StackPanel PanelTemplatesBoxCalendars;
        internal ComboBox ComboProductSizes_BoxCalendar;
        internal StackPanel PanelTemplatesFormats_BoxCalendar;
        internal ComboBox ComboProductFormat_BoxCalendar;
        internal Button ButtonApplyTemplate_BoxCalendar;
        internal TextBlock TextSelectedTemplate_BoxCalendar;
        internal WrapPanel ViewerTemplates_BoxCalendar;
        internal StackPanel PanelTemplatesCountdownCalendar;
        internal ComboBox ComboProductSizesCountdownCalendar;
        internal StackPanel PanelTemplatesFormatsCountdownCalendar;
        internal ComboBox ComboProductFormatCountdownCalendar;
        internal Button ButtonApplyTemplateCountdownCalendar;
        internal TextBlock TextSelectedTemplateCountdownCalendar;
        internal WrapPanel ViewerTemplatesCountdownCalendar;
        internal StackPanel PanelTemplatesCollage;
        internal RadioButton RadioCollage_SyriRelSize;
        internal StackPanel PanelCollage_SyriRelSize;
        internal ComboBox ComboProductSizesCollage;
        internal StackPanel PanelTemplatesFormatsCollage;
        internal ComboBox ComboProductFormatCollage;
        internal Button ButtonApplyTemplateCollage;
        internal RadioButton RadioCollage_CustomerSize;
        internal StackPanel PanelCollage_CustomerSizeWidth;
        /// <summary>
        /// Free collage size in millimetres. Unlike the customer format boxes of the photo calendar
        /// panel, these two DoubleUpDowns get no ValueChanged handler here.
        /// </summary>
        internal DoubleUpDown UpDownCollage_CustomerSizeWidth;
        internal StackPanel PanelCollage_CustomerSizeHeight;
        internal DoubleUpDown UpDownCollage_CustomerSizeHeight;
        internal TextBlock TextSelectedTemplateCollage;
        internal WrapPanel ViewerTemplatesCollage;
        internal StackPanel PanelTemplatesGreetingCard;
        /// <summary>
        /// Greeting card Grid with four auto rows: theme combo in row 0, size combo in row 1,
        /// format panel in row 2 and style combo in row 3.
        /// </summary>
        internal Grid GridTemplatesGreetingCards;
        internal ComboBox ComboProductThemaGreetingCard;
        internal ComboBox ComboProductSizesGreetingCard;
        internal StackPanel PanelTemplatesFormatsGreetingCard;
        internal ComboBox ComboProductFormatGreetingCard;
        internal ComboBoxItem ItemGreetingCardFormatHoch;
        internal ComboBox ComboProductGreetingCard_Style;
        internal Button ButtonApplyTemplateGreetingCard;
        internal TextBlock TextSelectedTemplateGreetingCard;
        internal WrapPanel ViewerTemplatesGreetingCard;
        /// <summary>
        /// PVC panel. It holds two radio buttons and an apply button, with no size or format combos
        /// and no preview viewer.
        /// </summary>
        internal StackPanel PanelTemplatesPVC;
        internal RadioButton RadioPVCTemplate_Calendar;
        internal RadioButton RadioPVCTemplate_IDCard;
        internal Button ButtonApplyTemplatePVC;
        /// <summary>
        /// Expander at the end of the templates tab, below all product panels. It starts collapsed,
        /// because Expander.IsExpanded defaults to false.
        /// </summary>
        internal Expander ExpanderDownloadTemplates;
        internal TextBlock InfoDownloadTemplates01;
        internal TextBlock InfoDownloadTemplates02;
        internal Button ButtonDownloadTemplates;

        /// <summary>
        /// Controls of the editor tab. BuildEditorTab creates the left column, the right column and
        /// the page area, and the Build*Expander methods it calls create the settings expanders.
        /// </summary>
        internal TabItem TabEditor;
        internal Button ButtonTabEditor;
        internal DockPanel DockEditor;
        internal StackPanel EditorLeft;
        /// <summary>
        /// Date and page combos of the editor. None of them gets items in this file, so they start
        /// empty with no selection.
        /// </summary>
        internal ComboBox ComboDay;
        internal ComboBox ComboMonth;
        internal ComboBox ComboPage;
        internal ComboBox ComboYear;
        internal Button PageBack;
        internal Button PageForward;
        internal Button ZoomDecrease;
        internal Button ZoomIncrease;
        internal Button ButtonUndo;
        internal Button ButtonRedo;
        /// <summary>
        /// Holds a single radio button. PanelAddPage holds the add and remove buttons and two more
        /// radios.
        /// </summary>
        internal StackPanel PanelBasic4NewPages;
        internal RadioButton NewPageCalendar_LayoutTemplate;
        internal StackPanel PanelAddPage;
        internal Button ButtonAddPage;
        internal Button ButtonRemovePage;
        internal RadioButton NewPage_LayoutTemplate;
        internal RadioButton NewPage_LayoutPage;
        internal Button ButtonCopySettings;
        /// <summary>
        /// Right-hand column. This ScrollViewer's content is a StackPanel made by ContentPanel,
        /// which holds the object buttons, all settings expanders and the color and font selectors.
        /// </summary>
        internal ScrollViewer EditorRight;
        internal StackPanel Panel_ObjectCopyPaste;
        internal Button ButtonObject2Front;
        /// <summary>
        /// Empty TextBlock placed between the bring-to-front and send-to-back buttons.
        /// </summary>
        internal TextBlock InfoObjectZIndex;
        internal Button ButtonObject2Back;
        internal Button ButtonObjectDelete;
        internal Button ButtonObjectCopy;
        internal Button ButtonObjectPaste;
        /// <summary>
        /// StackPanel that receives every settings expander, in the order the Build*Expander
        /// methods run.
        /// </summary>
        internal StackPanel PanelEditorExpanders;

        /// <summary>
        /// Photo expander fields. The photo settings live in PanelImageSettings, which sits inside
        /// this expander together with the nested size and crop expanders.
        /// </summary>
        internal Expander ExpanderFotos;
        internal Button ButtonOpenImage;
        internal Button ButtonAddImage;
        internal StackPanel PanelImageNumber;
        internal IntegerUpDown UpDown_ImageNumber;
        internal StackPanel TextImageNumber_Empty;
        internal StackPanel PanelImageSettings;
        internal Expander ExpanderImageSize;
        internal DoubleUpDown UpDownImageWidth;
        /// <summary>
        /// A Rectangle with no Width, Height or Fill set here, so it draws nothing until other code
        /// sizes and paints it. It sits between the width box and InfoImageQuality.
        /// </summary>
        internal Rectangle ShapeImageQuality;
        internal TextBlock InfoImageQuality;
        internal DoubleUpDown UpDownImagePosX;
        internal CheckBox CheckImageCenterX;
        internal DoubleUpDown UpDownImagePosY;
        internal CheckBox CheckImageCenterY;
        internal DoubleUpDown UpDownImageRotationZ;
        internal Button ButtonRotateImage90Right;
        internal Button ButtonRotateImage90Left;
        internal Button ButtonInfoImageWholePage;
        internal TextBlock TextInfoBlitzer;
        internal CheckBox CheckImageKeepRatio;
        internal Slider SliderImageOtherRatioMoveH;
        internal Slider SliderImageOtherRatioMoveV;
        internal Slider SliderImageZoom;
        internal StackPanel ImageZoomMoveH;
        internal Slider SliderImageZoomMoveH;
        internal StackPanel ImageZoomMoveV;
        internal Slider SliderImageZoomMoveV;
        internal DoubleUpDown UpDownImageBorderRadius;
        internal CheckBox CheckImageCornerRadius;
        internal Slider SliderImageCornerRadius;
        /// <summary>
        /// First radio of the border, shadow and frame group. It has no handler of its own, so
        /// checking it only unchecks the other three, and the Unchecked handlers of the border,
        /// shadow and frame radios then run.
        /// </summary>
        internal RadioButton CheckImageBorderNONE;
        internal RadioButton CheckImageBorder;
        internal Grid GridImageStroke;
        internal DoubleUpDown UpDownImageBorderThickness;
        internal DoubleUpDown UpDownImageBorderDistance;
        internal Button ColorPickerImageBorder;
        internal RadioButton CheckImageEffektShadow;
        internal Grid GridImageEffektShadow;
        internal DoubleUpDown UpDownImageEffektShadowDepth;
        internal DoubleUpDown UpDownImageEffektBlurRadius;
        internal DoubleUpDown UpDownImageEffektDirection;
        internal Button ColorPickerImageEffekt;
        internal RadioButton CheckImageEffektFrame;
        internal Grid GridImageEffektFrame;
        /// <summary>
        /// Frame thumbnail list. Its items are Image elements added directly, not ComboBoxItems or
        /// data objects, so SelectedItem is an Image whose Tag holds the frame path.
        /// </summary>
        internal ListBox ListImageFramesThumbs;
        internal DoubleUpDown UpDownImageFrameDistance;
        internal CheckBox CheckImageMirror;
        internal Grid GridImageMirror;
        internal DoubleUpDown UpDownImageMirrorAngle;
        internal DoubleUpDown UpDownImageMirrorHeight;
        internal DoubleUpDown UpDownImageMirrorDistance;
        internal DoubleUpDown UpDownImageMirrorStrength;
        internal DoubleUpDown UpDownImageMirrorGradientStop01;
        internal DoubleUpDown UpDownImageMirrorGradientStop02;
        /// <summary>
        /// Whole-image transparency: a check box and an IntegerUpDown for which no range is set
        /// here.
        /// </summary>
        internal CheckBox CheckImageOpacityWholeImage;
        internal IntegerUpDown UpDownImageTransparency;
        internal RadioButton CheckImageOpacityNone;
        internal RadioButton CheckImageOpacityMask;
        internal RadioButton CheckImageOpacityTransparentBorder;
        internal RadioButton CheckImageOpacityBrushFromImage;
        internal StackPanel PanelImageOpacityBrushFromImage;
        internal ComboBox ComboImageOpacityBrushFromImage;
        internal Button ButtonImageOpacityBrushFromImage;
        /// <summary>
        /// Settings grids for the soft-border and gradient opacity modes. Both sit after the mode
        /// radios in PanelImageSettings.
        /// </summary>
        internal Grid GridImageTransparentBorder;
        internal DoubleUpDown UpDownImageTransparentBorder_Deepth;
        internal DoubleUpDown UpDownImageTransparentBorder_Abstufung;
        internal DoubleUpDown UpDownImageTransparentBorder_Rundung;
        internal Grid GridImageOpacityMask;
        internal DoubleUpDown UpDownImageOpacityMaskGradientStop01;
        internal DoubleUpDown UpDownImageOpacityMaskGradientStop02;
        internal DoubleUpDown UpDownImageOpacityMaskRadiusX;
        internal DoubleUpDown UpDownImageOpacityMaskRadiusY;
        internal DoubleUpDown UpDownImageOpacityGradientOriginX;
        internal DoubleUpDown UpDownImageOpacityGradientOriginY;
        internal CheckBox CheckImageSkew;
        internal DoubleUpDown UpDownImageSkewX;
        internal DoubleUpDown UpDownImageSkewY;
        internal Expander ExpanderImageCrop;
        internal RadioButton RadioCropImage_Free;
        internal RadioButton RadioCropImage_Ellipse;
        internal RadioButton RadioCropImage_Rect;
        internal TextBlock TextInfoCrop;
        /// <summary>
        /// The crop buttons show their symbol through TextBlocks kept in fields: Wingdings for the
        /// start button and Marlett for the no-crop button. Both TextBlocks start with no text.
        /// </summary>
        internal Button ButtonImageStartCropping;
        internal TextBlock ButtonImageStartCropping_Symbol;
        internal Button ButtonImageNoCropping;
        internal TextBlock ButtonImageNoCropping_Symbol;

        /// <summary>
        /// Online image search expander, placed after the photo expander. The online clip art
        /// expander that follows it has no field and can be reached only through
        /// PanelEditorExpanders.
        /// </summary>
        internal Expander ExpanderImagesOnline;
        internal TextBlock TextBoxImagesOnline_DownloadInfo;
        internal ComboBox ComboImagesOnline_Selection;
        internal TextBox TextBoxImagesOnline_Selection;
        internal Button ButtonImagesOnlineSearch;
        internal IntegerUpDown UpDownImagesOnlineAmount;
        internal RadioButton RadioImagesOnline_ThemaStandard;
        internal RadioButton RadioImagesOnline_ThemaCustomer;
        internal ListBox ListImagesOnlineThumbs;
        internal Button ButtonReplaceOnlineImage;
        internal Button ButtonAddOnlineImage;
        internal ComboBox ComboClipartsOnline_Themes;
        internal ListBox ListClipartsOnline_Thumbs;

        /// <summary>
        /// Background expander fields, created by BuildBackgroundExpander.
        /// </summary>
        internal Expander ExpanderBackground;
        internal Grid GridBackgroundRadios;
        internal RadioButton RadioBackgroundSolid;
        internal RadioButton RadioBackgroundLinearGradient;
        internal RadioButton RadioBackgroundRadialGradient;
        internal RadioButton RadioBackgroundImage;
        internal RadioButton RadioBackgroundPattern;
        internal Button ColorPickerBackground1;
        internal Button ColorPickerBackground2;
        internal Button ButtonBackgroundImage;
        /// <summary>
        /// Pattern combo. It and BackgroundPatternsAnzahl sit in a horizontal StackPanel inside
        /// GridBackgroundRadios, below the five background radios.
        /// </summary>
        internal ComboBox ComboBackgroundPatterns;
        internal IntegerUpDown BackgroundPatternsAnzahl;
        /// <summary>
        /// Nine-row grid of background value boxes, with one labelled row per box.
        /// </summary>
        internal Grid GridBackgroundSettings;
        internal DoubleUpDown LinearGradientStartX;
        internal DoubleUpDown LinearGradientStartY;
        internal DoubleUpDown LinearGradientEndX;
        internal DoubleUpDown LinearGradientEndY;
        internal DoubleUpDown RadialGradientCenterX;
        internal DoubleUpDown RadialGradientCenterY;
        internal DoubleUpDown RadialGradientRadiusX;
        internal DoubleUpDown RadialGradientRadiusY;
        internal DoubleUpDown BGImageTransparenz;
        internal Grid PanelSettings_BackgroundImage;
        internal TextBlock TextBGImageSectionPosition;
        internal Slider SliderBGImageSectionV;
        internal Slider SliderBGImageSectionH;
        internal Button ButtonRotateBackgroundImage90Right;
        internal Button ButtonRotateBackgroundImage90Left;
        internal CheckBox CheckBackgroundBorder;
        internal StackPanel Panel_BG_BorderSettings;
        internal DoubleUpDown UpDownBG_BorderWidth;
        internal Button ColorPickerBG_Border;

        /// <summary>
        /// Text expander fields, created by BuildTextExpander.
        /// </summary>
        internal Expander ExpanderText;
        internal Button ButtonAddText;
        internal Button ButtonFreeDaysAddTextField;
        internal StackPanel PanelTextNumber;
        internal IntegerUpDown UpDown_TextNumber;
        internal StackPanel TextTextNumber_Empty;
        internal StackPanel PanelTextSettings;
        /// <summary>
        /// Seven ToggleButtons, each with its own Click handler. ToggleButtons do not group the way
        /// radio buttons do, so WPF does not release the other alignment toggles when one of them
        /// is pressed.
        /// </summary>
        internal ToggleButton ButtonTextBold;
        internal ToggleButton ButtonTextItalic;
        internal ToggleButton ButtonTextUnderline;
        internal ToggleButton ButtonTextAlignmentLeft;
        internal ToggleButton ButtonTextAlignmentCenter;
        internal ToggleButton ButtonTextAlignmentRight;
        internal ToggleButton ButtonTextAlignmentBlock;
        internal Button ButtonSelectFont_TextBox;
        internal DoubleUpDown NumericTextSize;
        internal RadioButton RadioTextBackgroundSolid;
        internal RadioButton RadioTextBackgroundLinearGradient;
        internal Button ColorPickerText1;
        internal Button ColorPickerText2;
        internal Grid GridFontColorSettings_LinearGradient;
        internal DoubleUpDown FontLinearGradientStartX;
        internal DoubleUpDown FontLinearGradientStartY;
        internal DoubleUpDown FontLinearGradientEndX;
        internal DoubleUpDown FontLinearGradientEndY;
        internal DoubleUpDown UpDownTextPosX;
        internal CheckBox CheckTextCenterX;
        internal DoubleUpDown UpDownTextPosY;
        internal DoubleUpDown UpDownTextRotationZ;
        internal StackPanel PanelCheckTextFixedWidth;
        internal CheckBox CheckTextFixedWidth;
        internal DoubleUpDown UpDownTextWidth;
        internal CheckBox CheckTextBackground;
        internal Grid GridTextBackground;
        internal TextBlock Text_TextBackground;
        internal Button ColorPickerTextBackground;
        internal CheckBox CheckTextBorder;
        internal Grid GridTextBorder;
        internal DoubleUpDown UpDownTextBorderThickness;
        internal Button ColorPickerTextBorder;
        internal StackPanel PanelTextBorder;
        internal DoubleUpDown UpDownTextBorderRadius;
        internal CheckBox CheckTextEffektShadow;
        internal Grid GridTextEffektShadow;
        internal DoubleUpDown UpDownTextEffektShadowDepth;
        internal DoubleUpDown UpDownTextEffektBlurRadius;
        internal DoubleUpDown UpDownTextEffektDirection;
        internal Button ColorPickerTextEffekt;
        internal CheckBox CheckTextMirror;
        internal Grid GridTextMirror;
        internal DoubleUpDown UpDownTextMirrorAngle;
        internal DoubleUpDown UpDownTextMirrorHeight;
        internal DoubleUpDown UpDownTextMirrorDistance;
        internal DoubleUpDown UpDownTextMirrorPosX;
        internal DoubleUpDown UpDownTextMirrorStrength;
        internal DoubleUpDown UpDownTextMirrorGradientStop01;
        internal DoubleUpDown UpDownTextMirrorGradientStop02;

        /// <summary>
        /// Day grid expander fields, created by BuildDaysExpander. Several nested expanders sit
        /// inside ExpanderDays.
        /// </summary>
        internal Expander ExpanderDays;
        internal CheckBox CheckShowDays;
        internal CheckBox CheckmatrixSplitt;
        internal GroupBox PanelActiveDay;
        internal TextBlock TextActiveDay;
        internal RadioButton RadioDays_WorkingDay;
        internal RadioButton RadioDays_FreeDay;
        internal RadioButton RadioDays_SpecialDay;
        internal RadioButton RadioDays_SchoolHoliday;
        internal CheckBox CheckSeparateColor4ThisDay;
        internal Button ColorPicker_THIS_Day;
        /// <summary>
        /// ExpanderDays, ExpanderDaysPosition and CheckShowDays get no header or content in this
        /// file, unlike the other expanders and check boxes.
        /// </summary>
        internal Expander ExpanderDaysPosition;
        internal DoubleUpDown UpDownDaysPosX;
        internal CheckBox CheckDaysCenterX;
        internal DoubleUpDown UpDownDaysPosY;
        internal DoubleUpDown UpDownDaysRotationZ;
        internal Expander ExpanderDays02Position;
        internal DoubleUpDown UpDownDays02PosX;
        internal CheckBox CheckDays02CenterX;
        internal DoubleUpDown UpDownDays02PosY;
        internal DoubleUpDown UpDownDays02RotationZ;
        internal Expander ExpanderDaysSize;
        internal DoubleUpDown UpDownDaysColumns;
        internal DoubleUpDown UpDownDaysRows;
        internal Expander ExpanderDayNames;
        internal CheckBox CheckShowDayNames;
        internal StackPanel PanelSettingsDayNames;
        internal Button ButtonSelectFont_DayNames;
        internal DoubleUpDown NumericSizeDayNames;
        internal Button ColorPickerDayNames;
        internal ToggleButton ButtonBoldDayNames;
        internal CheckBox CheckDayNamesSeparateColors;
        internal Grid GridDayNamesSeparateColors;
        /// <summary>
        /// Seven color buttons for Monday to Sunday, in that order, each with its own Click
        /// handler. They fill rows 0 to 6 of GridDayNamesSeparateColors.
        /// </summary>
        internal Button ColorPickerDayNames_MO;
        internal Button ColorPickerDayNames_DI;
        internal Button ColorPickerDayNames_MI;
        internal Button ColorPickerDayNames_DO;
        internal Button ColorPickerDayNames_FR;
        internal Button ColorPickerDayNames_SA;
        internal Button ColorPickerDayNames_SO;
        internal CheckBox CheckDayNamesRowHeight;
        internal DoubleUpDown UpDownDayNamesRowHeight;
        internal CheckBox CheckDayNamesColor_LikeNumbers;
        internal GroupBox GroupBoxDayNamesText;
        internal TextBox TextBox_MO;
        internal TextBox TextBox_DI;
        internal TextBox TextBox_MI;
        internal TextBox TextBox_DO;
        internal TextBox TextBox_FR;
        internal TextBox TextBox_SA;
        internal TextBox TextBox_SO;
        internal Button ButtonApplyDayNames;
        internal Expander ExpanderWeekDays;
        internal Button ButtonSelectFont_WorkingDays;
        internal DoubleUpDown NumericSizeWorkingDays;
        internal Button ColorPickerWorkingDays;
        internal ToggleButton ButtonBoldWorkingDays;
        internal Expander ExpanderFreeDays;
        internal Button ColorPickerFreeDays;
        internal CheckBox CheckSaturdaysAsFreedays;
        internal CheckBox CheckSundaysAsFreedays;
        internal CheckBox CheckPublicHolidays;
        /// <summary>
        /// Holiday region combos. All four start empty, and each has its own SelectionChanged
        /// handler.
        /// </summary>
        internal ComboBox ComboFeiertageStaat;
        internal ComboBox ComboFeiertageLaender;
        internal ComboBox ComboFeiertageLaenderSchweiz;
        internal ComboBox ComboFeiertageLaenderAu;
        internal Expander ExpanderSchoolHolidays;
        internal Button ColorPickerSchoolHolidays;
        internal CheckBox CheckSchoolHolidays;
        internal ComboBox ComboSchoolHolidaysLaender;
        internal StackPanel ControlsSchoolHolidays;
        internal CheckBox CheckSchoolHolidays_Force;
        internal TextBlock InfoSchoolHolidays;
        internal Expander ExpanderSpecialDays;
        internal Button ColorPickerSpecialDays;
        internal Button ButtonSpecialDaysExport;
        internal Button ButtonSpecialDaysImport;
        internal Expander ExpanderWeekNumbers;
        internal CheckBox CheckShowWeekNumbers;
        internal StackPanel PanelSettingsWeekNumbers;
        internal Button ButtonSelectFont_WeekNumbers;
        internal DoubleUpDown NumericSizeWeekNumbers;
        internal Button ColorPickerWeekNumbers;
        internal ToggleButton ButtonBoldWeekNumbers;
        internal StackPanel PanelWeekNumbersPosition;
        internal RadioButton RadioWeekNumbersPosition_Left;
        internal RadioButton RadioWeekNumbersPosition_Right;
        internal Expander ExpanderZusatztexte;
        internal CheckBox CheckTextBelowDays;
        internal StackPanel PanelTextBelowDays_Settings;
        internal DoubleUpDown RadioTextBelowDays;
        internal TextBlock TextBelowDays_Scale;
        internal DoubleUpDown UpDownTextBelowDays_Scale;
        internal RadioButton RadioTextBelowDaysColor_AsDays;
        internal RadioButton RadioTextBelowDaysColor_Separate;
        internal Button ColorPickerTextBelowDaysColor_Separate;
        internal Grid GridZusatztexteColumns;
        /// <summary>
        /// Count and width of the extra columns, in rows 1 and 3 of GridZusatztexteColumns, each
        /// below its label.
        /// </summary>
        internal IntegerUpDown UpDownDays_NumberOfZusatzspalten;
        internal DoubleUpDown UpDownDaysColumn1Width;
        internal Button ButtonTextBelowDaysExport;
        internal Button ButtonTextBelowDaysImport;
        internal Expander ExpanderDaysLayout;
        internal Button ButtonDataLayout00;
        internal Button ButtonDataLayout01;
        internal Button ButtonDataLayout02;
        internal Button ButtonDataLayout03;
        internal Expander ExpanderDaysBackground;
        internal CheckBox CheckMatrixBackground;
        internal Grid GridMatrixBackground;
        internal Button ColorPickerMatrixBackground;
        internal CheckBox CheckMatrixBorder;
        internal Grid GridMatrixBorder;
        internal DoubleUpDown UpDownMatrixBorderThickness;
        internal Button ColorPickerMatrixBorder;
        internal CheckBox CheckMatrixLinesH;
        internal Grid GridMatrixLinesH;
        internal DoubleUpDown UpDownMatrixLinesHThickness;
        internal RadioButton RadioMatrixLinesHBackgroundSolid;
        internal RadioButton RadioMatrixLinesHBackgroundLinearGradient;
        internal Button ColorPickerMatrixLinesH;
        internal Button ColorPickerMatrixLinesH2;
        internal CheckBox CheckMatrixLinesV;
        internal Grid GridMatrixLinesV;
        internal DoubleUpDown UpDownMatrixLinesVThickness;
        internal RadioButton RadioMatrixLinesVBackgroundSolid;
        internal RadioButton RadioMatrixLinesVBackgroundLinearGradient;
        internal Button ColorPickerMatrixLinesV;
        internal Button ColorPickerMatrixLinesV2;
        internal StackPanel PanelMatrixRundung;
        internal DoubleUpDown UpDownMatrixBorderRadius;
        internal Expander ExpanderDaysSkew;
        internal DoubleUpDown UpDownDaysSkewX;
        internal DoubleUpDown UpDownDaysSkewY;

        /// <summary>
        /// Month thumbnail expander fields, created by BuildMonthThumbsExpander. They cover the
        /// same kinds of settings as the day grid, but they are separate controls with separate
        /// handlers.
        /// </summary>
        internal Expander ExpanderMonthThumbs;
        internal TextBlock InfoApplySettingsMonthThumbs;
        internal Button ButtonAddMonthThumb;
        internal ComboBox ComboMonthThumbSelectMonth;
        internal ComboBox ComboMonthThumbSelectYear;
        internal StackPanel PanelMonthThumbsData;
        internal DoubleUpDown UpDownMonthThumbDaysColumns;
        internal DoubleUpDown UpDownMonthThumbDaysRows;
        internal DoubleUpDown UpDownMonthThumbDaysPosX;
        internal DoubleUpDown UpDownMonthThumbDaysPosY;
        internal CheckBox Check_ShowMonthThumbsYear;
        internal StackPanel PanelMonthThumbs_MonthNameAlignment;
        internal Button ButtonMonthThumbs_TitelAlignmentLeft;
        internal Button ButtonMonthThumbs_TitelAlignmentCenter;
        internal Button ButtonSelectFont_MonthThumbsTitle;
        internal DoubleUpDown NumericSizeMonthThumbsTitle;
        internal Button ColorPickerMonthThumbsTitle;
        internal ToggleButton ButtonBoldMonthThumbsTitle;
        internal CheckBox Check_ShowMonthThumbsDayNames;
        internal Button ButtonSelectFont_MonthThumbsDayNames;
        internal DoubleUpDown NumericSizeMonthThumbsDayNames;
        internal Button ColorPickerMonthThumbsDayNames;
        internal ToggleButton ButtonBoldMonthThumbsDayNames;
        internal Button ButtonSelectFont_MonthThumbsWorkingDays;
        internal DoubleUpDown NumericSizeMonthThumbsWorkingDays;
        internal Button ColorPickerMonthThumbsWorkingDays;
        internal ToggleButton ButtonBoldMonthThumbsWorkingDays;
        internal Button ColorPickerMonthThumbsFreeDays;
        internal StackPanel PanelMonthThumbsFreedays;
        internal CheckBox CheckMonthThumbsSaturdaysAsFreedays;
        internal CheckBox CheckMonthThumbsSundaysAsFreedays;
        internal CheckBox CheckMonthThumbsPublicHolidays;
        internal ComboBox ComboMonthThumbsFeiertageStaat;
        internal ComboBox ComboMonthThumbsFeiertageLaender;
        internal ComboBox ComboMonthThumbsFeiertageLaenderSchweiz;
        internal ComboBox ComboMonthThumbsFeiertageLaenderAu;
        internal CheckBox CheckMonthThumbsPublicHolidaysBackground;
        internal Button ColorPickerMonthThumbsFreeDaysBackground;
        internal Button ColorPickerMonthThumbsSchoolHolidays;
        internal CheckBox CheckMonthThumbsSchoolHolidaysBackground;
        internal Button ColorPickerMonthThumbsSchoolHolidaysBackground;
        internal StackPanel PanelMonthThumbsSchoolHolidays;
        internal CheckBox CheckMonthThumbsSchoolHolidays;
        internal ComboBox ComboMonthThumbsSchoolHolidaysLaender;
        internal TextBlock InfoSchoolHolidaysMonthThumbs;
        internal Expander ExpanderMonthThumbWeekNumbers;
        internal CheckBox CheckMonthThumbsShowWeekNumbers;
        internal StackPanel PanelSettingsWeekNumbers_MonthThumbs;
        internal Button ButtonSelectFont_MonthThumbsWeekNumbers;
        internal DoubleUpDown NumericSizeMonthThumbsWeekNumbers;
        internal Button ColorPickerMonthThumbsWeekNumbers;
        internal ToggleButton ButtonBoldMonthThumbsWeekNumbers;
        internal Button ButtonMonthThumbLayout00;
        internal Button ButtonMonthThumbLayout01;
        internal Button ButtonMonthThumbLayout02;

        /// <summary>
        /// Stamp, clip art, rectangle, line, apply-settings and guide fields, created by
        /// BuildObjectExpanders.
        /// </summary>
        internal Expander ExpanderStamps;
        internal Button ButtonAddStamp;
        internal DoubleUpDown UpDownStampWidth;
        internal DoubleUpDown UpDownStampPosX;
        internal DoubleUpDown UpDownStampPosY;
        internal DoubleUpDown UpDownStampRotationZ;
        internal Button ColorPickerStamp;
        internal ComboBox ComboStampText;
        internal Expander ExpanderCliparts;
        internal Button ButtonAddClipArt;
        internal DoubleUpDown UpDownClipArtWidth;
        internal DoubleUpDown UpDownClipArtPosX;
        internal DoubleUpDown UpDownClipArtPosY;
        internal DoubleUpDown UpDownClipArtRotationZ;
        /// <summary>
        /// One theme selector plus six themed clip art combos. Of the themed combos only
        /// ComboClips_Love starts visible.
        /// </summary>
        internal ComboBox ComboClips_Selection;
        internal ComboBox ComboClips_Love;
        internal ComboBox ComboClips_Easter;
        internal ComboBox ComboClips_School;
        internal ComboBox ComboClips_Plant;
        internal ComboBox ComboClips_Animals;
        internal ComboBox ComboClips_Christmas;
        internal Expander ExpanderRectangles;
        internal Button ButtonAddRectangle;
        internal StackPanel PanelRectanglesControls;
        internal DoubleUpDown UpDownRectangleWidth;
        internal DoubleUpDown UpDownRectangleHeight;
        internal DoubleUpDown UpDownRectanglePosX;
        internal CheckBox CheckRectangleCenterX;
        internal DoubleUpDown UpDownRectanglePosY;
        internal DoubleUpDown UpDownRectangleRotationZ;
        internal Button ColorPickerRectangleBackground1;
        internal DoubleUpDown UpDownRectangleBorderRadius;
        internal CheckBox CheckRectangleBorder;
        internal Grid GridRectangleStroke;
        internal DoubleUpDown UpDownRectangleBorderThickness;
        internal Button ColorPickerRectangleBorder;
        internal CheckBox CheckRectangleOpacityBrushFromImage;
        internal ComboBox ComboRectangleOpacityBrushFromImage;
        internal Expander ExpanderLines;
        internal Button ButtonAddLine;
        internal StackPanel PanelLinesControls;
        internal DoubleUpDown UpDownLineLength;
        internal DoubleUpDown UpDownLineThickness;
        internal DoubleUpDown UpDownLinePosX;
        internal DoubleUpDown UpDownLinePosY;
        internal DoubleUpDown UpDownLinesRotationZ;
        internal RadioButton RadioBackgroundLine_Solid;
        internal Button ColorPickerLinesBackground1;
        internal RadioButton RadioBackgroundLine_LinearGradient;
        internal Button ColorPickerLinesBackground2;
        internal TextBlock TextInfoLineWarning;
        /// <summary>
        /// Check boxes that choose which object kinds ButtonApplySettings covers. Three of them
        /// have no Click handler.
        /// </summary>
        internal Expander ExpanderApplySettings;
        internal CheckBox CheckApply_Background;
        internal CheckBox CheckApply_DataMatrix;
        internal CheckBox CheckApply_MonthThumbs;
        internal CheckBox CheckApply_Rectangles;
        internal CheckBox CheckApply_Lines;
        internal CheckBox CheckApply_Images;
        internal CheckBox CheckApply_Images_Content;
        internal CheckBox CheckApply_TextBox;
        internal CheckBox CheckApply_TextBox_Content;
        internal CheckBox CheckApply_2Cover;
        internal Button ButtonApplySettings;
        internal TextBlock TextButtonApplySettings;
        internal Expander ExpanderSmartGuides;
        internal CheckBox CheckSmartGuideH;
        internal CheckBox CheckSmartGuideH_center;
        internal CheckBox CheckSmartGuideV;
        internal CheckBox CheckSmartGuideV_center;
        internal CheckBox CheckRulerH;
        internal CheckBox CheckRulerV;
        internal TextBlock TextInfoApplySetting;

        /// <summary>
        /// Color and font selectors. Both are added to the right column after the expanders and are
        /// collapsed when built.
        /// </summary>
        internal StackPanel PanelEditorSelectColors;
        internal Button ButtonCloseColorSelector;
        /// <summary>
        /// A ColumnDefinition, not a UIElement, so it goes into the grid's ColumnDefinitions and
        /// never through AddTo.
        /// </summary>
        internal ColumnDefinition ColorSelectorAlpha;
        internal DoubleUpDown UpDownColorRed;
        internal DoubleUpDown UpDownColorGreen;
        internal DoubleUpDown UpDownColorBlue;
        internal DoubleUpDown UpDownColorAlpha;
        internal ListBox ListPredefinedColorsBasic;
        internal ListBox ListPredefinedColorsLight;
        internal ListBox ListPredefinedColorsDark;
        internal ListBox ListPredefinedColorsOther;
        internal Button ButtonAddSelfDefinedColor;
        internal Button ButtonRemoveSelfDefinedColor;
        internal ListBox ListPredefinedColorsSelf;
        internal Button ButtonShowColorDialog;
        internal Button ButtonColorPipette;
        internal TextBlock TextButtonPipette;
        internal StackPanel PanelEditorSelectFont;
        internal Button ButtonCloseFontSelector;
        internal TextBlock SelectFont_TextSelectedFont;
        internal ListBox SelectFont_ListBoxFonts;
        /// <summary>
        /// Despite its name ViewBox01 is a ScrollViewer. The actual Viewbox is ViewBox02, its
        /// content, and CanvasPage is the Viewbox's child.
        /// </summary>
        internal ScrollViewer ViewBox01;
        internal Viewbox ViewBox02;
        internal Canvas CanvasPage;

        /// <summary>
        /// Order tab fields, created by BuildOrderTab: printing, image export, and the online order
        /// with three inner tabs.
        /// </summary>
        internal TabItem TabOrder;
        internal Button ButtonTabOrder;
        internal TextBlock Text_TabOrder;
        internal Expander ExpanderPrintSelf;
        internal Button ButtonPrint;
        internal Button ButtonPrintAll;
        internal TextBlock Text_ButtonPrintAll;
        internal RadioButton RadioPrintFit;
        internal RadioButton RadioPrintNoResize;
        internal CheckBox CheckPrintRotateAuto;
        internal Expander ExpanderSaveAsImageFile;
        internal Button ButtonSaveAsImage;
        internal ComboBox ComboSavePageFormat;
        internal Expander ExpanderSaveAsImageFilesYear;
        internal TextBlock TextSaveAll2ImageFile;
        internal Button ButtonSaveAsImagesYear;
        internal TextBlock TextYearSaveAsImage;
        internal ComboBox ComboYearSaveAsImage;
        internal ComboBox ComboSavePageFormatYear;
        internal Expander ExpanderOrderSyriRel;
        /// <summary>
        /// Inner tab control with three tabs that have no header object: period at index 0, address
        /// at 1 and upload at 2.
        /// </summary>
        internal TabControl TabOrderData;
        internal TabItem TabItemZeitraum;
        internal TextBlock TextOrderMonthStart;
        internal IntegerUpDown RadioOrderMonthStart;
        internal IntegerUpDown RadioOrderYearStart;
        internal TextBlock TextOrderWeekNumberStart;
        internal TextBlock TextOrderMonthEnd;
        internal IntegerUpDown RadioOrderMonthEnd;
        internal IntegerUpDown RadioOrderYearEnd;
        internal TextBlock TextOrderWeekNumberEnd;
        internal CheckBox CheckPrintCover;
        internal TextBlock TextPrintCover;
        internal IntegerUpDown RadioOrderYearCover;
        internal TextBlock InfoOrderCover;
        /// <summary>
        /// Address tab: billing fields bound to the DataContext, delivery radios, the express
        /// option and a separate delivery address panel.
        /// </summary>
        internal TabItem TabItemAnschrift;
        internal ComboBox ComboAdresseAnrede;
        internal TextBox BoxVorname;
        internal TextBox BoxNachname;
        internal TextBox BoxZusatz;
        internal TextBox BoxStrasse;
        internal TextBox BoxHausnummer;
        internal ComboBox BoxLand;
        internal TextBox BoxPLZ;
        internal TextBox BoxOrt;
        internal TextBox BoxMail;
        internal CheckBox check_DHL_Mail;
        internal Button ButtonAdressDataSave;
        internal Button ButtonAdressDataOpen;
        internal TextBox TextBoxKommentar;
        internal RadioButton RadioLief01;
        internal TextBlock Hinweis_Lief_RG_01;
        internal RadioButton RadioLief02;
        internal TextBlock Hinweis_Lief_Seperat_01;
        internal TextBlock Hinweis_Lief_Seperat_02;
        internal RadioButton RadioLief03;
        /// <summary>
        /// Empty StackPanel between the third delivery radio and the express check box.
        /// </summary>
        internal StackPanel AdresseAbholung;
        internal CheckBox CheckExpressversand;
        internal StackPanel InfoExpressversand;
        internal TextBox TextBox_Telefon;
        /// <summary>
        /// Delivery address block, placed after the express option. Its text boxes bind to the
        /// properties ending in Lief.
        /// </summary>
        internal StackPanel PanelLieferanschrift;
        internal ComboBox ComboAdresseAnredeLief;
        internal TextBox BoxVornameLief;
        internal TextBox BoxNachnameLief;
        internal TextBox BoxZusatzLief;
        internal TextBox BoxStrasseLief;
        internal TextBox BoxHausnummerLief;
        internal ComboBox BoxLandLief;
        internal TextBox BoxPLZLief;
        internal TextBox BoxOrtLief;
        internal TabItem TabOrderUpload;
        internal StackPanel PanelOrder;
        internal TextBlock TextProductType;
        internal TextBlock TextProductSize;
        internal TextBlock TextProductPrice;
        internal StackPanel InfoRueckseitePearl;
        internal StackPanel InfoKarton;
        /// <summary>
        /// Grid in the upload tab. It holds count, edition, paper, binding, box colours, calendar
        /// kind and two extra check boxes, one per auto row.
        /// </summary>
        internal Grid GridOrderData;
        /// <summary>
        /// Number of products, held in a DoubleUpDown with Minimum 1 and Value 1, so the count is a
        /// double and not an int.
        /// </summary>
        internal DoubleUpDown NumericAnzahlProducts;
        internal ComboBox ComboCalendarPremiumEco;
        internal ComboBoxItem ComboItemCalendarPremium;
        internal ComboBoxItem ComboItemCalendarEco;
        internal TextBlock TextComboPaper;
        internal TextBlock TextPaperAlbum;
        internal ComboBox ComboPaper;
        internal ComboBoxItem ItemPaperGlossy;
        internal TextBlock ToolTipGlossy;
        internal ComboBoxItem ItemPaperLustre;
        internal TextBlock ToolTipLustre;
        internal ComboBoxItem ItemPaperSilk;
        internal ComboBoxItem ItemPaperPearl;
        internal ComboBoxItem ItemPaperKarton230;
        internal ComboBoxItem ItemPaperKarton305;
        internal ComboBoxItem ItemPaperVelvet;
        internal ComboBoxItem ItemPaperLinen;
        internal ComboBox ComboBindungUse;
        internal ComboBoxItem ComboBindungUse_Left;
        internal TextBlock TextBindungFarbe;
        internal ComboBox ComboBindungFarbe;
        internal TextBlock TextFarbeBoxAussen;
        internal ComboBox ComboFarbeBoxAussen;
        internal TextBlock TextFarbeBoxInnen;
        internal ComboBox ComboFarbeBoxInnen;
        internal RadioButton RadioWandkalender;
        internal RadioButton RadioTischkalender;
        internal CheckBox CheckFolie;
        internal CheckBox CheckBind2Parts;
        internal TextBlock TextPriceProductsType;
        internal TextBlock TextPriceProducts;
        internal TextBlock TextPriceShipping;
        internal TextBlock TextPriceSum;
        /// <summary>
        /// Legal links kept as Hyperlink fields. AddLink wraps each one in a TextBlock, and each is
        /// handled through Click, not RequestNavigate.
        /// </summary>
        internal Hyperlink HyperWiderruf;
        internal CheckBox CheckAGBAccepted;
        internal Hyperlink HyperAGB;
        internal CheckBox CheckDatenschutzAccepted;
        internal Hyperlink HyperDatenschutz;
        internal CheckBox CheckBox_MoreOrders;
        /// <summary>
        /// Despite its Text prefix this is a StackPanel; it holds one hyperlink with no text.
        /// </summary>
        internal StackPanel TextVersandEU;
        internal TextBlock TextIsPageInXML;
        internal Button ButtonOrder;
        internal Button ButtonOrderSaveLocal;
        internal RadioButton RadioUploadPNG;
        internal RadioButton RadioUploadJPG;
        internal RadioButton RadioUploadServer01;
        internal RadioButton RadioUploadServer02;
        internal CheckBox CheckNoSSL;
        internal RadioButton RadioUploadServer03;
        internal CheckBox CheckTestPagesBeforeUpload;
        internal CheckBox CheckVerifyUpload;
        /// <summary>
        /// Upload progress container, collapsed when built. It holds the cancel button, two status
        /// texts and a scrolling StackPanel for messages.
        /// </summary>
        internal StackPanel ContainerUploadInfo;
        internal Button ButtonCancelUpload;
        internal TextBlock TextUploadInfo;
        internal TextBlock TextBytesUploaded;
        internal ScrollViewer ViewerUploadInfo;
        internal StackPanel PanelUploadInfo;
        internal TextBlock InfoNoServerConnection;
        internal StackPanel InfoDinNoSyriRel;

        /// <summary>
        /// Tools tab fields, created by BuildToolsTab.
        /// </summary>
        internal TabItem TabTools;
        internal Button ButtonTabTools;
        internal TextBlock InfoOpenedProject;
        internal Button ButtonExportProjekt;
        internal CheckBox CheckExportProjektAuto;
        internal StackPanel PanelExportProjektAutoFolder;
        internal Button ButtonExportProjektAutoFolder;
        internal TextBlock TextExportProjektAutoFolder;
        internal Expander ExpanderSaveAsTemplate;
        internal Button ButtonSaveAsTemplate;
        internal StackPanel PanelTemplates2DefaultThemaGreetingCard;
        internal ComboBox ComboTemplates2DefaultThemaGreetingCard;
        internal Button ButtonTemplates2Default;
        internal CheckBox CheckTemplatWithImages;
        internal Expander ExpanderChangeSize;
        internal Button ButtonChangeSize;
        internal TextBlock InfoActualSize;
        internal StackPanel PanelChangeSize_InchDIN;
        internal RadioButton RadioFormateInch_OpenedProduct;
        internal RadioButton RadioFormateDIN_OpenedProduct;
        internal ComboBox ComboOpenedProductSizes;
        /// <summary>
        /// The fifteen items of ComboOpenedProductSizes, one field per size in the order they are
        /// added, so each field's index is its position: 0 for 10x10 up to 14 for 61x61.
        /// </summary>
        internal ComboBoxItem ComoItemChangeSize_10x10;
        internal ComboBoxItem ComoItemChangeSize_10x20;
        internal ComboBoxItem ComoItemChangeSize_13x13;
        internal ComboBoxItem ComoItemChangeSize_13x30;
        internal ComboBoxItem ComoItemChangeSize_13x45;
        internal ComboBoxItem ComoItemChangeSize_15x15;
        internal ComboBoxItem ComoItemChangeSize_15x23;
        internal ComboBoxItem ComoItemChangeSize_15x30;
        internal ComboBoxItem ComoItemChangeSize_15x45;
        internal ComboBoxItem ComoItemChangeSize_20x30;
        internal ComboBoxItem ComoItemChangeSize_30x30;
        internal ComboBoxItem ComoItemChangeSize_30x45;
        internal ComboBoxItem ComoItemChangeSize_30x61;
        internal ComboBoxItem ComoItemChangeSize_41x61;
        internal ComboBoxItem ComoItemChangeSize_61x61;
        internal ComboBox ComboProductSizesDIN_OpenedProduct;
        internal ComboBox ComboOpenedProductFormat;
        internal Expander ExpanderChangeCalendarType;
        internal Button ButtonChangeCalendarType;
        internal TextBlock TextChangeCalendarType;
        internal Expander ExpanderConvertYear;
        internal Button ButtonConvertYear;
        internal IntegerUpDown UpDownConvertYear_SourceYear;
        internal IntegerUpDown UpDownConvertYear_DestYear;
        internal Expander ExpanderSystemInfo;
        internal TextBlock InfoAvailableIS;
        /// <summary>
        /// Data folder and program folder paths, shown in TextBoxes, with a button that opens the
        /// data folder.
        /// </summary>
        internal TextBox IS_Speicherort;
        internal Button ButtonOpenExplorer_IS_Speicherort;
        internal TextBox Application_Speicherort;
        internal Expander ExpanderLogging;
        internal CheckBox CheckEnableLogging;
        internal TextBox TextLoggingLocation;
        /// <summary>
        /// Batch controls: three check boxes that share one handler, each followed by its own
        /// StackPanel of source controls.
        /// </summary>
        internal Expander ExpanderBatches;
        internal CheckBox CheckBatches_ReplaceImage01;
        internal StackPanel PanelBatches_ReplaceImage01;
        internal IntegerUpDown UpDownBatchesImageNumber;
        internal Button ButtonBatchesSelectSourceFolder_Image01;
        internal TextBlock TextBatchesSourceFolder_Image01;
        internal CheckBox CheckBatches_ReplaceText01;
        internal StackPanel PanelBatches_ReplaceText01;
        internal Button ButtonBatchesSelectSourceFile_Text01;
        internal TextBlock TextBatchesSourceFile_Text01;
        internal CheckBox CheckBatches_ReplaceText02;
        internal StackPanel PanelBatches_ReplaceText02;
        internal Button ButtonBatchesSelectSourceFile_Text02;
        internal TextBlock TextBatchesSourceFile_Text02;
        internal Button ButtonBatchesSelectDestFolder;
        internal TextBlock TextBatchesDestFolder;
        internal Button ButtonBatchesStart;
        internal CheckBox Check_IgnoreColorProfile;

        /// <summary>
        /// Overview tab fields, created by BuildOverviewTab.
        /// </summary>
        internal TabItem TabOverview;
        internal Button ButtonTabItem_Overview;
        internal ScrollViewer ScrollViewerTabOverview;
        internal TextBlock TextOverViewDragPage;
        internal ComboBox ComboYearOverview;
        internal Slider Slider_Overview;
        internal WrapPanel WrapPanel_Overview;
        internal Expander GroupBoxSaveOverviewImage;
        /// <summary>
        /// A ColorPicker from the Xceed toolkit, the same library that supplies the IntegerUpDown
        /// and DoubleUpDown controls used throughout.
        /// </summary>
        internal ColorPicker ColorPicker_OverviewImage;
        internal Button ButtonSaveOverviewImage;
        internal WrapPanel WrapPanel_OverviewImage;
        /// <summary>
        /// Viewbox whose child is WrapPanel_OverviewImageLarge, a panel with a fixed width of 2040.
        /// </summary>
        internal Viewbox Viewbox_OverviewImageLarge;
        internal WrapPanel WrapPanel_OverviewImageLarge;

        /// <summary>
        /// More tab fields, created by BuildMoreTab. The tabs from TabInfo on are added to
        /// MainTabControl after TabItem_More.
        /// </summary>
        internal TabItem TabItem_More;
        internal Button ButtonTabItem_More;
        internal TextBlock TextTooltipButtonTabItem_More;
        internal TabItem TabInfo;
        internal TextBlock TextVersionInfoGUI;
        internal TabItem TabWiderruf;
        internal ScrollViewer ScrollViewer_TabWiderruf;
        internal TabItem TabAGB;
        internal TabItem TabDatenschutz;
        internal TabItem TabKontakt;
        internal TabItem TabImpressum;
        internal Grid GridImpressum;
        /// <summary>
        /// Blur effect on GridImpressum. A new BlurEffect has a Radius of 5, so the imprint starts
        /// blurred.
        /// </summary>
        internal BlurEffect BlurEffektImpressum;
        internal TextBlock TextImpressum01;
        internal TextBlock TextImpressum02;
        internal TextBlock TextImpressum03;
        internal TextBlock TextImpressum04;
        internal TextBlock TextImpressum05;
        internal TextBlock TextImpressumTelefaxLorredex;
        internal TextBlock TextImpressumMail_SyriRel;
        internal Hyperlink HyperImpressumMail;
        internal TextBlock TextImpressumMail_Lorredex;
        internal TextBlock TextImpressumWWW_SyriRel;
        internal TextBlock TextImpressumWWW_Lorredex;
        internal TextBlock TextImpressumSteuernr;
        internal TextBlock TextImpressumUSt;
        /// <summary>
        /// Expert tab: two empty TextBlocks and a button whose content is not set here.
        /// </summary>
        internal TabItem TabExperte;
        internal TextBlock InfoExpert;
        internal TextBlock TextTools01;
        internal Button ButtonExperte;
        /// <summary>
        /// License tab. PanelLicense is the tab's content StackPanel, kept in a field.
        /// </summary>
        internal TabItem TabLicense;
        internal StackPanel PanelLicense;
        internal Button ButtonLicenseGetPCID;
        internal TextBox LicensePCID;
        internal TextBox LicenseSoftwareID;
        internal Button ButtonLicenseRegister;

        /// <summary>
        /// Builds the whole window in code. Each Build*Tab call appends one TabItem, so the call
        /// order sets the tab order and the index of each tab in MainTabControl.
        /// </summary>
        public void InitializeComponent()
        {
            Loaded += UserControl_Loaded;
            Closing += Window_Closing;

            MainDockPanel = new DockPanel();
            Content = new Grid { Children = { MainDockPanel } };
            InfoPanel = AddTo(MainDockPanel, new StackPanel());
            DockPanel.SetDock(InfoPanel, Dock.Top);
            InfoPanel_Text = AddTo(InfoPanel, new TextBlock());
            ((Grid)Content).Children.Add(InfoPanel02 = new StackPanel());
            InfoPanel02.Visibility = Visibility.Collapsed;
            InfoPanel_Text02 = AddTo(InfoPanel02, new TextBlock());
            PanelBroadcast = AddTo(MainDockPanel, new StackPanel());
            DockPanel.SetDock(PanelBroadcast, Dock.Top);
            PanelBroadcast.Visibility = Visibility.Collapsed;
            TextBroadcast = AddTo(PanelBroadcast, new TextBlock());
            AddTo(PanelBroadcast, new Button { Content = "Ausblenden" }).Click += BroadcastHide_Click;
            MainTabControl = AddTo(MainDockPanel, new TabControl());
            MainTabControl.SelectionChanged += MainTabControl_SelectionChanged;

            BuildLayoutTab();
            BuildTemplatesTab();
            BuildEditorTab();
            BuildOrderTab();
            BuildToolsTab();
            BuildOverviewTab();
            BuildMoreTab();
        }

        /// <summary>
        /// Start tab for choosing a new product type, or for opening, deleting or importing a saved
        /// project.
        /// </summary>
        private void BuildLayoutTab()
        {
            // The header is a Button rather than text, so a click on it raises
            // ButtonTabLayout_Click. Every main tab up to More uses this pattern.
            ButtonTabLayout = new Button { Content = "Layout" };
            ButtonTabLayout.Click += ButtonTabLayout_Click;
            // AddTab appends to MainTabControl. BuildLayoutTab is the first Build call, so this
            // tab gets index 0.
            TabLayout = AddTab(MainTabControl, ButtonTabLayout);
            // ContentPanel replaces the tab content with a new vertical StackPanel. The AddTo
            // calls below fill it from top to bottom in call order.
            var layout = ContentPanel(TabLayout);

            BoxInfoImportProject = AddTo(layout, new StackPanel());
            // Collapsed means the box takes no space until it is shown. Hidden would still reserve
            // its height at the top of the tab.
            BoxInfoImportProject.Visibility = Visibility.Collapsed;
            // Two TextBoxes, not TextBlocks, stacked above the progress bar.
            InfoImportProject01 = AddTo(BoxInfoImportProject, new TextBox());
            InfoImportProject02 = AddTo(BoxInfoImportProject, new TextBox());
            // A ProgressBar keeps its default range of 0 to 100 here.
            ProgressImportProject = AddTo(BoxInfoImportProject, new ProgressBar());

            // Unlike the import box, this panel is visible from the start.
            ExportProjektAutoFolder = AddTo(layout, new StackPanel());
            // The button is created inline and stored in no field, so code can reach it only
            // through ExportProjektAutoFolder.Children.
            AddTo(ExportProjektAutoFolder, new Button { Content = "Verzeichnis für Sicherungskopien wählen" }).Click += ButtonExportProjektAutoFolder_AfterStart_Click;

            // The GroupBox header is plain text; its content is set on the next lines.
            BoxNewProjects = AddTo(layout, new GroupBox { Header = "Neues Projekt" });
            // A WrapPanel lets the six product buttons flow onto more rows when the window is
            // narrow.
            var newProjects = new WrapPanel();
            // GroupBox.Content is set directly because ContentPanel always creates a StackPanel,
            // and this group needs the WrapPanel.
            BoxNewProjects.Content = newProjects;
            // AddProjectButton hands back the image panel and the text panel through out
            // parameters, so the field for each panel is set in the same statement that creates
            // its button.
            // No product picture ships, so the image panel shows the product name; the text panel
            // shows while hovered and starts collapsed, as MouseLeave leaves it.
            ButtonNewCalendar = AddProjectButton(newProjects, out Panel_ButtonNewCalendar_Img, out Panel_ButtonNewCalendar_Text);
            // Each product button has three handlers: Click for the product, and MouseEnter and
            // MouseLeave for the hover panels.
            ButtonNewCalendar.Click += ButtonNewCalendar_Click;
            // MouseEnter and MouseLeave are paired per button, so each hover handler knows its own
            // panels through its own fields.
            ButtonNewCalendar.MouseEnter += ButtonNewCalendar_MouseEnter;
            ButtonNewCalendar.MouseLeave += ButtonNewCalendar_MouseLeave;
            // The image panel gets its caption TextBlock here, after AddProjectButton has returned
            // it.
            AddTo(Panel_ButtonNewCalendar_Img, new TextBlock { Text = "Fotokalender" });
            AddTo(Panel_ButtonNewCalendar_Text, new TextBlock { Text = "Neuer Fotokalender" });
            // Collapsed takes no space, so until the mouse enters, the button's StackPanel shows
            // only the upper image panel.
            Panel_ButtonNewCalendar_Text.Visibility = Visibility.Collapsed;
            // Same pattern for the box calendar. The six buttons flow through the WrapPanel in
            // creation order.
            ButtonNewBoxCalendar = AddProjectButton(newProjects, out Panel_ButtonNewBoxCalendar_Img, out Panel_ButtonNewBoxCalendar_Text);
            ButtonNewBoxCalendar.Click += ButtonNewBoxCalendar_Click;
            ButtonNewBoxCalendar.MouseEnter += ButtonNewBoxCalendar_MouseEnter;
            ButtonNewBoxCalendar.MouseLeave += ButtonNewBoxCalendar_MouseLeave;
            AddTo(Panel_ButtonNewBoxCalendar_Img, new TextBlock { Text = "Rahmenbox-Kalender" });
            AddTo(Panel_ButtonNewBoxCalendar_Text, new TextBlock { Text = "Neuer Rahmenbox-Kalender" });
            Panel_ButtonNewBoxCalendar_Text.Visibility = Visibility.Collapsed;
            // Third product button, with the same three handlers and two panels.
            ButtonNewCountdownCalendar = AddProjectButton(newProjects, out Panel_ButtonNewCountdownCalendar_Img, out Panel_ButtonNewCountdownCalendar_Text);
            ButtonNewCountdownCalendar.Click += ButtonNewCountdownCalendar_Click;
            ButtonNewCountdownCalendar.MouseEnter += ButtonNewCountdownCalendar_MouseEnter;
            ButtonNewCountdownCalendar.MouseLeave += ButtonNewCountdownCalendar_MouseLeave;
            AddTo(Panel_ButtonNewCountdownCalendar_Img, new TextBlock { Text = "Countdown-Kalender" });
            AddTo(Panel_ButtonNewCountdownCalendar_Text, new TextBlock { Text = "Neuer Countdown-Kalender" });
            Panel_ButtonNewCountdownCalendar_Text.Visibility = Visibility.Collapsed;
            // Fourth product button, for collages.
            ButtonNewCollage = AddProjectButton(newProjects, out Panel_ButtonNewCollage_Img, out Panel_ButtonNewCollage_Text);
            ButtonNewCollage.Click += ButtonNewCollage_Click;
            ButtonNewCollage.MouseEnter += ButtonNewCollage_MouseEnter;
            ButtonNewCollage.MouseLeave += ButtonNewCollage_MouseLeave;
            AddTo(Panel_ButtonNewCollage_Img, new TextBlock { Text = "Fotocollage" });
            AddTo(Panel_ButtonNewCollage_Text, new TextBlock { Text = "Neue Fotocollage" });
            Panel_ButtonNewCollage_Text.Visibility = Visibility.Collapsed;
            // Fifth product button, for greeting cards.
            ButtonNewGreetingCard = AddProjectButton(newProjects, out Panel_ButtonNewGreetingCard_Img, out Panel_ButtonNewGreetingCard_Text);
            ButtonNewGreetingCard.Click += ButtonNewGreetingCard_Click;
            ButtonNewGreetingCard.MouseEnter += ButtonNewGreetingCard_MouseEnter;
            ButtonNewGreetingCard.MouseLeave += ButtonNewGreetingCard_MouseLeave;
            AddTo(Panel_ButtonNewGreetingCard_Img, new TextBlock { Text = "Grußkarte" });
            AddTo(Panel_ButtonNewGreetingCard_Text, new TextBlock { Text = "Neue Grußkarte" });
            Panel_ButtonNewGreetingCard_Text.Visibility = Visibility.Collapsed;
            // Sixth and last product button. Its position in the WrapPanel depends on the window
            // width.
            ButtonNewPVCCard = AddProjectButton(newProjects, out Panel_ButtonNewPVCCard_Img, out Panel_ButtonNewPVCCard_Text);
            ButtonNewPVCCard.Click += ButtonNewPVCCard_Click;
            ButtonNewPVCCard.MouseEnter += ButtonNewPVCCard_MouseEnter;
            ButtonNewPVCCard.MouseLeave += ButtonNewPVCCard_MouseLeave;
            AddTo(Panel_ButtonNewPVCCard_Img, new TextBlock { Text = "Plastikkarte" });
            AddTo(Panel_ButtonNewPVCCard_Text, new TextBlock { Text = "Neue Plastikkarte" });
            Panel_ButtonNewPVCCard_Text.Visibility = Visibility.Collapsed;

            // Second group on the Layout tab, placed after the new-project group.
            BoxOpenProject = AddTo(layout, new GroupBox { Header = "Vorhandenes Projekt" });
            // ContentPanel sets a StackPanel as the group box content and returns it for the AddTo
            // calls below.
            var openProject = ContentPanel(BoxOpenProject);
            // Empty TextBlock at the top of the group; no text is set here.
            TextExistingProjects = AddTo(openProject, new TextBlock());
            ExpanderExistingProjects = AddTo(openProject, new StackPanel());
            // The project combo gets no items and no SelectionChanged handler in this file.
            ComboExistingProjects = AddTo(ExpanderExistingProjects, new ComboBox());
            // Open button, placed after the combo inside ExpanderExistingProjects.
            ButtonLoadSettings = AddTo(ExpanderExistingProjects, new Button { Content = "Projekt öffnen" });
            ButtonLoadSettings.Click += ButtonLoadSettings_Click;
            // Delete button, inside the same panel as the combo.
            ButtonDeleteSettings = AddTo(ExpanderExistingProjects, new Button { Content = "Projekt löschen" });
            ButtonDeleteSettings.Click += ButtonDeleteSettings_Click;
            // Added to the group box panel itself, outside ExpanderExistingProjects, so it stays
            // visible when that panel is hidden.
            ButtonImportProjekt = AddTo(openProject, new Button { Content = "Projekt importieren" });
            ButtonImportProjekt.Click += ButtonImportProjekt_Click;
        }

        /// <summary>
        /// Template picker with one panel for each product family: photo, box and countdown
        /// calendars, collages, greeting cards and PVC cards.
        /// </summary>
        private void BuildTemplatesTab()
        {
            // Header button of the second tab, created before the tab so AddTab can use it as the
            // header.
            ButtonTabTemplates = new Button { Content = "Vorlagen" };
            ButtonTabTemplates.Click += ButtonTabTemplates_Click;
            // This is the second AddTab call on MainTabControl, so this tab gets index 1.
            TabTemplates = AddTab(MainTabControl, ButtonTabTemplates);
            // Templates, editor, order and tools start disabled: the Layout tab enables them when
            // a product is chosen (GetTemplates) or a project is made or opened (the
            // _ApplyTemplate_* methods, ButtonLoadSettings_Click).
            TabTemplates.IsEnabled = false;
            // The templates tab content is a StackPanel holding TextSelectTemplate, one panel per
            // product family and the download expander.
            var templates = ContentPanel(TabTemplates);
            // Empty TextBlock above all product panels.
            TextSelectTemplate = AddTo(templates, new TextBlock());

            // Photo calendar panel. It holds the format radios, size grid, format panel, type
            // combo, apply button, customer format box and preview viewer.
            PanelTemplatesPhotoCalendars = AddTo(templates, new StackPanel());
            // These three radio buttons share PanelTemplatesPhotoCalendars and have no GroupName,
            // so WPF treats them as one group and only one of inch, DIN or customer format can be
            // checked.
            RadioFormateInch = AddTo(PanelTemplatesPhotoCalendars, new RadioButton { Content = "Fotolabor-Formate" });
            // Checked runs both when the user clicks and when code sets IsChecked to true; Click
            // would run only for the user.
            RadioFormateInch.Checked += RadioFormateInch_Checked;
            RadioFormateDIN = AddTo(PanelTemplatesPhotoCalendars, new RadioButton { Content = "DIN-Formate" });
            RadioFormateDIN.Checked += RadioFormateDIN_Checked;
            RadioFormateCustomer = AddTo(PanelTemplatesPhotoCalendars, new RadioButton { Content = "Beliebiges Format" });
            RadioFormateCustomer.Checked += RadioFormateCustomer_Checked;
            // Grid_Templates_Labor_Din is a Grid, so AddTo gives each of the two size combos its
            // own auto-height row.
            Grid_Templates_Labor_Din = AddTo(PanelTemplatesPhotoCalendars, new Grid());
            // First child of Grid_Templates_Labor_Din, so AddTo places it in row 0.
            ComboProductSizes = AddTo(Grid_Templates_Labor_Din, new ComboBox());
            // The handler is attached before the items and SelectedIndex are set, so the
            // SelectedIndex assignment below already runs it during construction, while controls
            // built later in this method are still null.
            ComboProductSizes.SelectionChanged += ComboProductSizes_SelectionChanged;
            // Size items hold the size text that GetPageSizeTemplate and GetPageSize compare; the
            // list is the one of ComboOpenedProductSizes, with 20x30 (index 9) preselected.
            foreach (string strSize in new[] { "10x10", "10x20", "13x13", "13x30", "13x45", "15x15", "15x23", "15x30", "15x45", "20x30", "30x30", "30x45", "30x61", "41x61", "61x61" })
                AddItem(ComboProductSizes).Content = strSize;
            // Index 9 of the fifteen sizes is 20x30, counted from 0 for 10x10. Setting it raises
            // SelectionChanged at once.
            ComboProductSizes.SelectedIndex = 9;
            // Second child of the grid, so AddTo places it in row 1, under ComboProductSizes.
            ComboProductSizesDIN = AddTo(Grid_Templates_Labor_Din, new ComboBox());
            ComboProductSizesDIN.SelectionChanged += ComboProductSizesDIN_SelectionChanged;
            // GetPageSizeTemplate knows the DIN sizes A4 and A3.
            foreach (string strSize in new[] { "A4", "A3" })
                AddItem(ComboProductSizesDIN).Content = strSize;
            // Index 0 is A4. The handler is already attached, so it runs now.
            ComboProductSizesDIN.SelectedIndex = 0;
            // Panel that holds only the format combo.
            PanelTemplatesFormats = AddTo(PanelTemplatesPhotoCalendars, new StackPanel());
            ComboProductFormat = AddTo(PanelTemplatesFormats, new ComboBox());
            ComboProductFormat.SelectionChanged += ComboProductFormat_SelectionChanged;
            // Format combos are read by index: 0 portrait, 1 landscape.
            foreach (string strFormat in new[] { "Hochformat", "Querformat" })
                AddItem(ComboProductFormat).Content = strFormat;
            // Index 0 is portrait. This also raises ComboProductFormat_SelectionChanged during
            // construction.
            ComboProductFormat.SelectedIndex = 0;
            // Added to PanelTemplatesPhotoCalendars itself, after the formats panel and not inside
            // it.
            ComboProductType = AddTo(PanelTemplatesPhotoCalendars, new ComboBox());
            ComboProductType.SelectionChanged += ComboProductType_SelectionChanged;
            // The index is the product type (0 to 4) that the calendar code tests; the names are
            // those of the order ID suffixes in SendOrder.
            foreach (string strTyp in new[] { "Monatskalender", "Ewiger Kalender", "Jahreskalender", "2-Wochenkalender", "Wochenkalender" })
                AddItem(ComboProductType).Content = strTyp;
            // Index 0, the first product type, is selected, and the handler attached above runs.
            ComboProductType.SelectedIndex = 0;
            // Apply button placed after the type combo and before the selected-template text.
            ButtonApplyTemplate = AddTo(PanelTemplatesPhotoCalendars, new Button { Content = "Vorlage übernehmen" });
            ButtonApplyTemplate.Click += ButtonApplyTemplate_Click;
            TextSelectedTemplate = AddTo(PanelTemplatesPhotoCalendars, new TextBlock());
            // Customer format block: two labelled IntegerUpDowns, each with a pixel TextBlock, and
            // its own apply button.
            Container_Templates_Customer = AddTo(PanelTemplatesPhotoCalendars, new StackPanel());
            AddTo(Container_Templates_Customer, new TextBlock { Text = "Breite (mm)" });
            // No Minimum, Maximum or Value is set on this IntegerUpDown here.
            UpDown_CustomerFormat_Width = AddTo(Container_Templates_Customer, new IntegerUpDown());
            UpDown_CustomerFormat_Width.ValueChanged += UpDown_CustomerFormat_Width_ValueChanged;
            // Empty TextBlock beside the width box.
            CustomerFormatPixel_Width = AddTo(Container_Templates_Customer, new TextBlock());
            AddTo(Container_Templates_Customer, new TextBlock { Text = "Höhe (mm)" });
            UpDown_CustomerFormat_Height = AddTo(Container_Templates_Customer, new IntegerUpDown());
            UpDown_CustomerFormat_Height.ValueChanged += UpDown_CustomerFormat_Height_ValueChanged;
            CustomerFormatPixel_Height = AddTo(Container_Templates_Customer, new TextBlock());
            ButtonApplyTemplate_CustomerFormat = AddTo(Container_Templates_Customer, new Button { Content = "Vorlage übernehmen" });
            // This apply button has its own handler, separate from ButtonApplyTemplate_Click.
            ButtonApplyTemplate_CustomerFormat.Click += ButtonApplyTemplate_CustomerFormat_Click;
            // Last child of the photo calendar panel, so previews appear below every control.
            ViewerTemplates = AddTo(PanelTemplatesPhotoCalendars, new WrapPanel());

            // Box calendar panel, placed after the photo calendar panel.
            PanelTemplatesBoxCalendars = AddTo(templates, new StackPanel());
            // AddLink returns the Hyperlink, which has no text or NavigateUri here, so it shows
            // nothing until both are set.
            AddLink(PanelTemplatesBoxCalendars, new Hyperlink()).RequestNavigate += Hyperlink_WWWTo_RequestNavigate;
            // This size combo has no SelectionChanged handler, unlike the size combos of the other
            // product panels.
            ComboProductSizes_BoxCalendar = AddTo(PanelTemplatesBoxCalendars, new ComboBox());
            foreach (string strSize in new[] { "10x15", "13x19", "20x30" })
                AddItem(ComboProductSizes_BoxCalendar).Content = strSize;
            // Index 0 is 10x15. No handler is attached, so nothing runs.
            ComboProductSizes_BoxCalendar.SelectedIndex = 0;
            PanelTemplatesFormats_BoxCalendar = AddTo(PanelTemplatesBoxCalendars, new StackPanel());
            // Format combo inside its own StackPanel, as in the other product panels.
            ComboProductFormat_BoxCalendar = AddTo(PanelTemplatesFormats_BoxCalendar, new ComboBox());
            // Attached before SelectedIndex, so the assignment below runs it during construction.
            ComboProductFormat_BoxCalendar.SelectionChanged += ComboProductFormat_BoxCalendar_SelectionChanged;
            foreach (string strFormat in new[] { "Hochformat", "Querformat" })
                AddItem(ComboProductFormat_BoxCalendar).Content = strFormat;
            // Index 0 is portrait.
            ComboProductFormat_BoxCalendar.SelectedIndex = 0;
            ButtonApplyTemplate_BoxCalendar = AddTo(PanelTemplatesBoxCalendars, new Button { Content = "Vorlage übernehmen" });
            // Shares its handler with ButtonApplyTemplate, so that handler serves both the photo
            // calendar panel and the box calendar panel.
            ButtonApplyTemplate_BoxCalendar.Click += ButtonApplyTemplate_Click;
            // Empty text below the apply button.
            TextSelectedTemplate_BoxCalendar = AddTo(PanelTemplatesBoxCalendars, new TextBlock());
            // Preview WrapPanel for box calendar templates, the last child of this panel.
            ViewerTemplates_BoxCalendar = AddTo(PanelTemplatesBoxCalendars, new WrapPanel());

            // Countdown calendar panel, with the same layout as the box calendar panel apart from
            // the hyperlink.
            PanelTemplatesCountdownCalendar = AddTo(templates, new StackPanel());
            ComboProductSizesCountdownCalendar = AddTo(PanelTemplatesCountdownCalendar, new ComboBox());
            // Attached before SelectedIndex, so the handler runs during construction.
            ComboProductSizesCountdownCalendar.SelectionChanged += ComboProductSizesCountdownCalendar_SelectionChanged;
            foreach (string strSize in new[] { "20x30", "30x30" })
                AddItem(ComboProductSizesCountdownCalendar).Content = strSize;
            // Index 0 is 20x30.
            ComboProductSizesCountdownCalendar.SelectedIndex = 0;
            PanelTemplatesFormatsCountdownCalendar = AddTo(PanelTemplatesCountdownCalendar, new StackPanel());
            ComboProductFormatCountdownCalendar = AddTo(PanelTemplatesFormatsCountdownCalendar, new ComboBox());
            ComboProductFormatCountdownCalendar.SelectionChanged += ComboProductFormatCountdownCalendar_SelectionChanged;
            foreach (string strFormat in new[] { "Hochformat", "Querformat" })
                AddItem(ComboProductFormatCountdownCalendar).Content = strFormat;
            // Index 0 is portrait; the format handler runs now.
            ComboProductFormatCountdownCalendar.SelectedIndex = 0;
            ButtonApplyTemplateCountdownCalendar = AddTo(PanelTemplatesCountdownCalendar, new Button { Content = "Vorlage übernehmen" });
            // The countdown panel has its own apply handler.
            ButtonApplyTemplateCountdownCalendar.Click += ButtonApplyTemplateCountdownCalendar_Click;
            TextSelectedTemplateCountdownCalendar = AddTo(PanelTemplatesCountdownCalendar, new TextBlock());
            // Preview viewer, last in the countdown panel.
            ViewerTemplatesCountdownCalendar = AddTo(PanelTemplatesCountdownCalendar, new WrapPanel());

            // Collage panel with two size modes: preset sizes and free millimetre sizes.
            PanelTemplatesCollage = AddTo(templates, new StackPanel());
            // The two collage size radios share PanelTemplatesCollage and therefore form one
            // group. Checking one unchecks the other.
            RadioCollage_SyriRelSize = AddTo(PanelTemplatesCollage, new RadioButton { Content = "Fotolabor-Formate" });
            RadioCollage_SyriRelSize.Checked += RadioCollage_SyriRelSize_Checked;
            PanelCollage_SyriRelSize = AddTo(PanelTemplatesCollage, new StackPanel());
            // The size and format combos sit in a sub-panel of their own, apart from the apply
            // button and the free size boxes.
            ComboProductSizesCollage = AddTo(PanelCollage_SyriRelSize, new ComboBox());
            // Attached before SelectedIndex, so the handler runs during construction.
            ComboProductSizesCollage.SelectionChanged += ComboProductSizesCollage_SelectionChanged;
            // Collage templates exist for the ratios 1_1, 1_2, 2_1, 2_3 and 3_2 (card_*), so the
            // 1:3 sizes 13x45 and 15x45 are left out.
            foreach (string strSize in new[] { "10x10", "10x20", "13x13", "13x30", "15x15", "15x23", "15x30", "20x30", "30x30", "30x45", "30x61", "41x61", "61x61" })
                AddItem(ComboProductSizesCollage).Content = strSize;
            // Index 7 is 20x30: 0 10x10, 1 10x20, 2 13x13, 3 13x30, 4 15x15, 5 15x23, 6 15x30, 7
            // 20x30.
            ComboProductSizesCollage.SelectedIndex = 7;
            PanelTemplatesFormatsCollage = AddTo(PanelCollage_SyriRelSize, new StackPanel());
            ComboProductFormatCollage = AddTo(PanelTemplatesFormatsCollage, new ComboBox());
            ComboProductFormatCollage.SelectionChanged += ComboProductFormatCollage_SelectionChanged;
            foreach (string strFormat in new[] { "Hochformat", "Querformat" })
                AddItem(ComboProductFormatCollage).Content = strFormat;
            // Index 0 is portrait.
            ComboProductFormatCollage.SelectedIndex = 0;
            // The apply button sits between the two radios, outside the size sub-panel.
            ButtonApplyTemplateCollage = AddTo(PanelTemplatesCollage, new Button { Content = "Vorlage übernehmen" });
            ButtonApplyTemplateCollage.Click += ButtonApplyTemplateCollage_Click;
            // Added after the apply button but to the same parent, so it still belongs to the one
            // collage radio group.
            RadioCollage_CustomerSize = AddTo(PanelTemplatesCollage, new RadioButton { Content = "Beliebiges Format" });
            RadioCollage_CustomerSize.Checked += RadioCollage_CustomerSize_Checked;
            // Each free size is a StackPanel holding a label and a DoubleUpDown.
            PanelCollage_CustomerSizeWidth = AddTo(PanelTemplatesCollage, new StackPanel());
            AddTo(PanelCollage_CustomerSizeWidth, new TextBlock { Text = "Breite (mm)" });
            // No handler and no range are set on this box here.
            UpDownCollage_CustomerSizeWidth = AddTo(PanelCollage_CustomerSizeWidth, new DoubleUpDown());
            PanelCollage_CustomerSizeHeight = AddTo(PanelTemplatesCollage, new StackPanel());
            AddTo(PanelCollage_CustomerSizeHeight, new TextBlock { Text = "Höhe (mm)" });
            UpDownCollage_CustomerSizeHeight = AddTo(PanelCollage_CustomerSizeHeight, new DoubleUpDown());
            // Empty text below the free size boxes.
            TextSelectedTemplateCollage = AddTo(PanelTemplatesCollage, new TextBlock());
            ViewerTemplatesCollage = AddTo(PanelTemplatesCollage, new WrapPanel());

            // Greeting card panel, whose selection combos are held in a Grid.
            PanelTemplatesGreetingCard = AddTo(templates, new StackPanel());
            // As a Grid, each AddTo below adds a row: theme 0, size 1, format panel 2, style 3.
            GridTemplatesGreetingCards = AddTo(PanelTemplatesGreetingCard, new Grid());
            ComboProductThemaGreetingCard = AddTo(GridTemplatesGreetingCards, new ComboBox());
            // Attached before SelectedIndex, so the theme handler runs during construction.
            ComboProductThemaGreetingCard.SelectionChanged += ComboProductThemaGreetingCard_SelectionChanged;
            // The theme text is the template folder name under templates/gruss (CopyTemplates2IS).
            foreach (string strThema in new[] { "Liebe", "Neutral", "Ostern", "Schule", "Trauer", "Weihnachten" })
                AddItem(ComboProductThemaGreetingCard).Content = strThema;
            // Index 0 is the first theme in the list.
            ComboProductThemaGreetingCard.SelectedIndex = 0;
            ComboProductSizesGreetingCard = AddTo(GridTemplatesGreetingCards, new ComboBox());
            // Attached before SelectedIndex, so it runs during construction.
            ComboProductSizesGreetingCard.SelectionChanged += ComboProductSizesGreetingCard_SelectionChanged;
            foreach (string strSize in new[] { "10x15", "13x19", "10x20" })
                AddItem(ComboProductSizesGreetingCard).Content = strSize;
            // Index 0 is 10x15.
            ComboProductSizesGreetingCard.SelectedIndex = 0;
            PanelTemplatesFormatsGreetingCard = AddTo(GridTemplatesGreetingCards, new StackPanel());
            ComboProductFormatGreetingCard = AddTo(PanelTemplatesFormatsGreetingCard, new ComboBox());
            // Attached before the items, so selecting index 0 below raises it.
            ComboProductFormatGreetingCard.SelectionChanged += ComboProductFormatGreetingCard_SelectionChanged;
            // This item is created by hand and kept in a field, so code can reach this one format
            // entry directly. Any items added later come after it in the combo.
            ItemGreetingCardFormatHoch = new ComboBoxItem { Content = "Hochformat" };
            // Added with Items.Add directly rather than AddItem, because the item already exists
            // as a field.
            ComboProductFormatGreetingCard.Items.Add(ItemGreetingCardFormatHoch);
            // AddItem appends the second item, so landscape is index 1.
            AddItem(ComboProductFormatGreetingCard).Content = "Querformat";
            // Index 0 is ItemGreetingCardFormatHoch.
            ComboProductFormatGreetingCard.SelectedIndex = 0;
            // Fourth child of the grid, so it lands in row 3.
            ComboProductGreetingCard_Style = AddTo(GridTemplatesGreetingCards, new ComboBox());
            ComboProductGreetingCard_Style.SelectionChanged += ComboProductGreetingCard_Style_SelectionChanged;
            // The index is the card type 0 to 3 (UpdateOrderSettings).
            foreach (string strStil in new[] { "Grußkarte einseitig", "Klappkarte einseitig", "Grußkarte zweiseitig", "Klappkarte zweiseitig" })
                AddItem(ComboProductGreetingCard_Style).Content = strStil;
            // Index 0, the first card style, is selected, and the style handler runs now.
            ComboProductGreetingCard_Style.SelectedIndex = 0;
            ButtonApplyTemplateGreetingCard = AddTo(PanelTemplatesGreetingCard, new Button { Content = "Vorlage übernehmen" });
            // Greeting cards have their own apply handler.
            ButtonApplyTemplateGreetingCard.Click += ButtonApplyTemplateGreetingCard_Click;
            TextSelectedTemplateGreetingCard = AddTo(PanelTemplatesGreetingCard, new TextBlock());
            ViewerTemplatesGreetingCard = AddTo(PanelTemplatesGreetingCard, new WrapPanel());

            // PVC panel: two radios and an apply button.
            PanelTemplatesPVC = AddTo(templates, new StackPanel());
            // The two PVC radios have no Checked handler. The chosen template is read only when
            // ButtonApplyTemplatePVC is clicked.
            RadioPVCTemplate_Calendar = AddTo(PanelTemplatesPVC, new RadioButton { Content = "Kalenderkarte" });
            // Neither radio is checked here, so the PVC template starts with no choice made.
            RadioPVCTemplate_IDCard = AddTo(PanelTemplatesPVC, new RadioButton { Content = "Ausweiskarte" });
            ButtonApplyTemplatePVC = AddTo(PanelTemplatesPVC, new Button { Content = "Vorlage übernehmen" });
            // The apply handler is the only event on this panel.
            ButtonApplyTemplatePVC.Click += ButtonApplyTemplatePVC_Click;

            // Last element of the templates tab, below every product panel.
            ExpanderDownloadTemplates = AddTo(templates, new Expander { Header = "Weitere Vorlagen" });
            // ContentPanel sets the expander content to a StackPanel.
            var download = ContentPanel(ExpanderDownloadTemplates);
            InfoDownloadTemplates01 = AddTo(download, new TextBlock { Text = "Weitere Vorlagen für dieses Produkt vom Server laden" });
            // Second info line, which starts empty.
            InfoDownloadTemplates02 = AddTo(download, new TextBlock());
            ButtonDownloadTemplates = AddTo(download, new Button { Content = "Vorlagen herunterladen" });
            // The download button is the last child of the expander panel.
            ButtonDownloadTemplates.Click += ButtonDownloadTemplates_Click;
        }

        /// <summary>
        /// Editor layout: navigation and page tools are docked left, settings panels are docked
        /// right, and the page canvas fills the middle.
        /// </summary>
        private void BuildEditorTab()
        {
            // Header button of the editor tab.
            ButtonTabEditor = new Button { Content = "Editor" };
            ButtonTabEditor.Click += ButtonTabEditor_Click;
            // Third AddTab call on MainTabControl, so this tab gets index 2.
            TabEditor = AddTab(MainTabControl, ButtonTabEditor);
            // Starts disabled like the templates tab; the selectable tabs at start are Layout,
            // Overview, More and the tabs after it.
            TabEditor.IsEnabled = false;
            // A DockPanel becomes the tab content directly, since ContentPanel would create a
            // StackPanel.
            DockEditor = new DockPanel();
            TabEditor.Content = DockEditor;

            // First dock child, the left column of navigation and page tools.
            EditorLeft = AddTo(DockEditor, new StackPanel());
            // The dock side is set right after each panel is added. Any undocked child defaults to
            // the left side.
            DockPanel.SetDock(EditorLeft, Dock.Left);
            // Day combo, first in the left column. It gets no items in this file.
            ComboDay = AddTo(EditorLeft, new ComboBox());
            ComboDay.SelectionChanged += ComboDay_SelectionChanged;
            // Month combo, below the day combo.
            ComboMonth = AddTo(EditorLeft, new ComboBox());
            ComboMonth.SelectionChanged += ComboMonth_SelectionChanged;
            // ComboPage sits between ComboMonth and ComboYear, so its handler may run together
            // with the date combos.
            ComboPage = AddTo(EditorLeft, new ComboBox());
            ComboPage.SelectionChanged += ComboPage_SelectionChanged;
            // Year combo, below the page combo.
            ComboYear = AddTo(EditorLeft, new ComboBox());
            ComboYear.SelectionChanged += ComboYear_SelectionChanged;
            // The buttons below stack under the combos in this order: back, forward, zoom out,
            // zoom in, undo, redo.
            PageBack = AddTo(EditorLeft, new Button { Content = "Seite zurück" });
            PageBack.Click += PageBack_Click;
            PageForward = AddTo(EditorLeft, new Button { Content = "Seite vor" });
            PageForward.Click += PageForward_Click;
            // Zoom buttons, each with its own handler.
            ZoomDecrease = AddTo(EditorLeft, new Button { Content = "Verkleinern" });
            ZoomDecrease.Click += ZoomDecrease_Click;
            ZoomIncrease = AddTo(EditorLeft, new Button { Content = "Vergrößern" });
            ZoomIncrease.Click += ZoomIncrease_Click;
            // Undo and redo buttons.
            ButtonUndo = AddTo(EditorLeft, new Button { Content = "Rückgängig" });
            ButtonUndo.Click += ButtonUndo_Click;
            ButtonRedo = AddTo(EditorLeft, new Button { Content = "Wiederholen" });
            ButtonRedo.Click += ButtonRedo_Click;
            // Holds one radio button and nothing else.
            PanelBasic4NewPages = AddTo(EditorLeft, new StackPanel());
            // The only radio in PanelBasic4NewPages, so it forms a group of one: a click can check
            // it, but only code can uncheck it.
            NewPageCalendar_LayoutTemplate = AddTo(PanelBasic4NewPages, new RadioButton { Content = "Neue Seiten mit Layout der Vorlage" });
            // Page panel with the add and remove buttons and two radios.
            PanelAddPage = AddTo(EditorLeft, new StackPanel());
            ButtonAddPage = AddTo(PanelAddPage, new Button { Content = "Seite hinzufügen" });
            ButtonAddPage.Click += ButtonAddPage_Click;
            ButtonRemovePage = AddTo(PanelAddPage, new Button { Content = "Seite löschen" });
            ButtonRemovePage.Click += ButtonRemovePage_Click;
            // These two radios share PanelAddPage and form a group of two. Neither is checked here
            // and neither has a handler.
            NewPage_LayoutTemplate = AddTo(PanelAddPage, new RadioButton { Content = "Neue Seite mit Layout der Vorlage" });
            NewPage_LayoutPage = AddTo(PanelAddPage, new RadioButton { Content = "Neue Seite mit Bildern dieser Seite" });
            // Last control of the left column.
            ButtonCopySettings = AddTo(EditorLeft, new Button { Content = "Projektkopie erstellen" });
            ButtonCopySettings.Click += ButtonCopySettings_Click;

            // EditorRight is a ScrollViewer, so the long stack of setting expanders can scroll on
            // its own, apart from the page.
            EditorRight = AddTo(DockEditor, new ScrollViewer());
            // Docked right after being added, before the page area is added.
            DockPanel.SetDock(EditorRight, Dock.Right);
            // ContentPanel works here because ScrollViewer is a ContentControl; it returns the
            // StackPanel that scrolls.
            var right = ContentPanel(EditorRight);

            // Object buttons at the top of the right column, above the expanders.
            Panel_ObjectCopyPaste = AddTo(right, new StackPanel());
            ButtonObject2Front = AddTo(Panel_ObjectCopyPaste, new Button { Content = "Nach vorne" });
            ButtonObject2Front.Click += ButtonObject2Front_Click;
            // Empty TextBlock between the bring-to-front and send-to-back buttons.
            InfoObjectZIndex = AddTo(Panel_ObjectCopyPaste, new TextBlock());
            ButtonObject2Back = AddTo(Panel_ObjectCopyPaste, new Button { Content = "Nach hinten" });
            ButtonObject2Back.Click += ButtonObject2Back_Click;
            // Delete, copy and paste follow the z-order buttons.
            ButtonObjectDelete = AddTo(Panel_ObjectCopyPaste, new Button { Content = "Löschen" });
            ButtonObjectDelete.Click += ButtonObjectDelete_Click;
            ButtonObjectCopy = AddTo(Panel_ObjectCopyPaste, new Button { Content = "Kopieren" });
            ButtonObjectCopy.Click += ButtonObjectCopy_Click;
            ButtonObjectPaste = AddTo(Panel_ObjectCopyPaste, new Button { Content = "Einfügen" });
            ButtonObjectPaste.Click += ButtonObjectPaste_Click;

            // The Build* calls below fill PanelEditorExpanders in this order, and that order is
            // the top-to-bottom order of the expanders on screen.
            PanelEditorExpanders = AddTo(right, new StackPanel());
            BuildImageExpanders();
            BuildBackgroundExpander();
            BuildTextExpander();
            BuildDaysExpander();
            BuildMonthThumbsExpander();
            // BuildObjectExpanders also adds the apply-settings and guides expanders, so those two
            // end up last in PanelEditorExpanders.
            BuildObjectExpanders();
            // Opacity 0 hides the text but keeps its space in the layout, so the column does not
            // jump when the text fades in.
            TextInfoApplySetting = AddTo(right, new TextBlock { Text = "Einstellungen übernommen", Opacity = 0 });
            // The storyboard fades TextInfoApplySetting in and out.
            var storyApplySetting = new Storyboard();
            // The animation goes from 0 to 1 over 2 s, and AutoReverse adds 2 s back to 0: 4 s in
            // all. The default FillBehavior HoldEnd then holds the final value, which is 0 after
            // the reverse, so the text ends invisible.
            storyApplySetting.Children.Add(new DoubleAnimation(0, 1, System.TimeSpan.FromSeconds(2)) { AutoReverse = true });
            // A Target set on the Storyboard is inherited by its child animation, so the
            // DoubleAnimation needs no target of its own.
            Storyboard.SetTarget(storyApplySetting, TextInfoApplySetting);
            Storyboard.SetTargetProperty(storyApplySetting, new PropertyPath(UIElement.OpacityProperty));
            // ResourceDictionary.Add throws on a key that already exists, so this builder must run
            // only once per window. No field holds the storyboard; it can be reached only through
            // this key.
            Resources.Add("Storyboard_TextApplySetting", storyApplySetting);

            // The color and font selectors go into the same right-hand panel after the expanders,
            // so they appear below the settings.
            BuildColorSelector(right);
            // The font selector follows the color selector, also collapsed.
            BuildFontSelector(right);

            // ViewBox01 is added last and docked nowhere, so LastChildFill gives it all the space
            // left between the two side panels.
            ViewBox01 = AddTo(DockEditor, new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Auto });
            // KeyDown bubbles, so this handler sees key presses while focus is on the scroll
            // viewer or on any element inside it.
            ViewBox01.KeyDown += ViewBox01_KeyDown;
            // Double clicks anywhere on the page area reach this handler, including clicks on
            // elements placed on the canvas.
            ViewBox01.MouseDoubleClick += ViewBox01_MouseDoubleClick;
            // A Viewbox scales the canvas to the available space. The page keeps its own
            // coordinates, and only the zoom changes.
            ViewBox02 = new Viewbox();
            // A Viewbox's default Stretch is Uniform, so any scaling keeps the page's aspect
            // ratio.
            ViewBox01.Content = ViewBox02;
            // AllowDrop must be true or WPF never raises the Drop event on the canvas.
            CanvasPage = new Canvas { AllowDrop = true };
            // The canvas is the Viewbox's only child.
            ViewBox02.Child = CanvasPage;
            // MouseLeftButtonDown bubbles, so clicks on images, texts and shapes on the canvas
            // also reach this handler, with e.Source naming the element hit. No Background is set
            // here; WPF hit-tests empty canvas areas only when a Background is set.
            CanvasPage.MouseLeftButtonDown += CanvasPage_MouseLeftButtonDown;
            // Right button release on the canvas or on any element on it.
            CanvasPage.MouseRightButtonUp += CanvasPage_MouseRightButtonUp;
            // MouseMove also bubbles from the elements placed on the canvas.
            CanvasPage.MouseMove += CanvasPage_MouseMove;
            // Drop works only together with the AllowDrop set above.
            CanvasPage.Drop += CanvasPage_Drop;
        }

        /// <summary>
        /// Builds the photo expander, with size, border, effects, mirror, opacity, skew and crop
        /// settings, and then the online image search expander.
        /// </summary>
        private void BuildImageExpanders()
        {
            // First expander in PanelEditorExpanders, so it sits at the top of the settings.
            ExpanderFotos = AddTo(PanelEditorExpanders, new Expander { Header = "Fotos" });
            // Expander.Expanded and Collapsed are bubbling events, so these handlers also run when
            // the nested size or crop expanders open or close; e.OriginalSource tells the
            // expanders apart.
            ExpanderFotos.Expanded += ExpanderFotos_Expanded;
            ExpanderFotos.Collapsed += ExpanderFotos_Collapsed;
            // The photo expander content is a StackPanel.
            var fotos = ContentPanel(ExpanderFotos);
            // The replace and add buttons come first in the photo panel.
            ButtonOpenImage = AddTo(fotos, new Button { Content = "Foto austauschen" });
            ButtonOpenImage.Click += ButtonOpenImage_Click;
            ButtonAddImage = AddTo(fotos, new Button { Content = "Foto hinzufügen" });
            ButtonAddImage.Click += ButtonAddImage_Click;
            // Photo number row: a label and an IntegerUpDown.
            PanelImageNumber = AddTo(fotos, new StackPanel());
            AddTo(PanelImageNumber, new TextBlock { Text = "Fotonummer" });
            // No range or start value is set on this IntegerUpDown here.
            UpDown_ImageNumber = AddTo(PanelImageNumber, new IntegerUpDown());
            UpDown_ImageNumber.ValueChanged += UpDown_ImageNumber_ValueChanged;
            // Empty StackPanel, placed between the number row and the settings.
            TextImageNumber_Empty = AddTo(fotos, new StackPanel());
            // Holds every photo setting below, so hiding it hides all of them together.
            PanelImageSettings = AddTo(fotos, new StackPanel());

            // Nested expander for size and position, inside PanelImageSettings.
            ExpanderImageSize = AddTo(PanelImageSettings, new Expander { Header = "Größe und Position" });
            var size = ContentPanel(ExpanderImageSize);
            AddTo(size, new TextBlock { Text = "Breite (%)" });
            // Width box in percent, directly under its label.
            UpDownImageWidth = AddTo(size, new DoubleUpDown());
            UpDownImageWidth.ValueChanged += UpDownImageWidth_ValueChanged;
            // Rectangle with no size or fill here, placed before the quality text.
            ShapeImageQuality = AddTo(size, new Rectangle());
            InfoImageQuality = AddTo(size, new TextBlock());
            AddTo(size, new TextBlock { Text = "Position X (%)" });
            UpDownImagePosX = AddTo(size, new DoubleUpDown());
            UpDownImagePosX.ValueChanged += UpDownImagePosX_ValueChanged;
            CheckImageCenterX = AddTo(size, new CheckBox { Content = "Horizontal zentrieren" });
            // A CheckBox Click runs only on user clicks; setting IsChecked from code does not
            // raise it.
            CheckImageCenterX.Click += CheckImageCenterX_Click;
            AddTo(size, new TextBlock { Text = "Position Y (%)" });
            UpDownImagePosY = AddTo(size, new DoubleUpDown());
            UpDownImagePosY.ValueChanged += UpDownImagePosY_ValueChanged;
            CheckImageCenterY = AddTo(size, new CheckBox { Content = "Vertikal zentrieren" });
            CheckImageCenterY.Click += CheckImageCenterY_Click;
            AddTo(size, new TextBlock { Text = "Drehung (°)" });
            // Rotation box in degrees, followed by two 90-degree buttons.
            UpDownImageRotationZ = AddTo(size, new DoubleUpDown());
            UpDownImageRotationZ.ValueChanged += UpDownImageRotationZ_ValueChanged;
            ButtonRotateImage90Right = AddTo(size, new Button { Content = "90° nach rechts drehen" });
            ButtonRotateImage90Right.Click += ButtonRotateImage90Right_Click;
            ButtonRotateImage90Left = AddTo(size, new Button { Content = "90° nach links drehen" });
            ButtonRotateImage90Left.Click += ButtonRotateImage90Left_Click;
            // Button placed before the warning text TextInfoBlitzer.
            ButtonInfoImageWholePage = AddTo(size, new Button { Content = "Bild über die ganze Seite?" });
            ButtonInfoImageWholePage.Click += ButtonInfoImageWholePage_Click;
            // The warning stands on its own beside the button, because CheckImageBlitzer shows
            // either the warning or the button and collapses the other. No warning at the start.
            TextInfoBlitzer = AddTo(size, new TextBlock { Text = "Achtung: Bildrand weniger als 5 mm vom Seitenrand (Blitzer)", Visibility = Visibility.Collapsed });
            // Keep-ratio check box, followed by the two offset sliders.
            CheckImageKeepRatio = AddTo(size, new CheckBox { Content = "Seitenverhältnis beibehalten" });
            CheckImageKeepRatio.Click += CheckImageKeepRatio_Click;
            AddTo(size, new TextBlock { Text = "Bildausschnitt horizontal" });
            // Range -50 to 50 with the default Value 0, which is the centre.
            SliderImageOtherRatioMoveH = AddTo(size, new Slider { Minimum = -50, Maximum = 50 });
            SliderImageOtherRatioMoveH.ValueChanged += SliderImageOtherRatioMove_ValueChanged;
            // Thumb drag events bubble from the slider's thumb up to the slider. AddHandler
            // accepts a plain RoutedEventHandler for any routed event, so one method can serve
            // drag start and drag end. A click on the track moves the value without a drag and
            // raises only ValueChanged.
            SliderImageOtherRatioMoveH.AddHandler(Thumb.DragStartedEvent, new RoutedEventHandler(Slider_DragStarted));
            SliderImageOtherRatioMoveH.AddHandler(Thumb.DragCompletedEvent, new RoutedEventHandler(Slider_DragCompleted));
            AddTo(size, new TextBlock { Text = "Bildausschnitt vertikal" });
            SliderImageOtherRatioMoveV = AddTo(size, new Slider { Minimum = -50, Maximum = 50 });
            SliderImageOtherRatioMoveV.ValueChanged += SliderImageOtherRatioMove_ValueChanged;
            SliderImageOtherRatioMoveV.AddHandler(Thumb.DragStartedEvent, new RoutedEventHandler(Slider_DragStarted));
            SliderImageOtherRatioMoveV.AddHandler(Thumb.DragCompletedEvent, new RoutedEventHandler(Slider_DragCompleted));
            // The two offset sliders share the zoom handler, which applies zoom and both offsets
            // together.
            AddTo(size, new TextBlock { Text = "Zoom" });
            // Zoom range 0 to 74, starting at the default Value of 0.
            SliderImageZoom = AddTo(size, new Slider { Minimum = 0, Maximum = 74 });
            SliderImageZoom.ValueChanged += SliderImageZoom_ValueChanged;
            SliderImageZoom.AddHandler(Thumb.DragStartedEvent, new RoutedEventHandler(Slider_DragStarted));
            SliderImageZoom.AddHandler(Thumb.DragCompletedEvent, new RoutedEventHandler(Slider_DragCompleted));
            // Each zoom offset slider sits with its label in a StackPanel field, so label and
            // slider can be hidden together.
            ImageZoomMoveH = AddTo(size, new StackPanel());
            AddTo(ImageZoomMoveH, new TextBlock { Text = "Zoomausschnitt horizontal" });
            // Range -74 to 74, which matches the zoom maximum on both sides.
            SliderImageZoomMoveH = AddTo(ImageZoomMoveH, new Slider { Minimum = -74, Maximum = 74 });
            SliderImageZoomMoveH.ValueChanged += SliderImageZoom_ValueChanged;
            SliderImageZoomMoveH.AddHandler(Thumb.DragStartedEvent, new RoutedEventHandler(Slider_DragStarted));
            SliderImageZoomMoveH.AddHandler(Thumb.DragCompletedEvent, new RoutedEventHandler(Slider_DragCompleted));
            ImageZoomMoveV = AddTo(size, new StackPanel());
            AddTo(ImageZoomMoveV, new TextBlock { Text = "Zoomausschnitt vertikal" });
            SliderImageZoomMoveV = AddTo(ImageZoomMoveV, new Slider { Minimum = -74, Maximum = 74 });
            SliderImageZoomMoveV.ValueChanged += SliderImageZoom_ValueChanged;
            SliderImageZoomMoveV.AddHandler(Thumb.DragStartedEvent, new RoutedEventHandler(Slider_DragStarted));
            SliderImageZoomMoveV.AddHandler(Thumb.DragCompletedEvent, new RoutedEventHandler(Slider_DragCompleted));

            // Corner radius controls sit directly in PanelImageSettings, not inside the size
            // expander.
            AddTo(PanelImageSettings, new TextBlock { Text = "Eckenradius" });
            UpDownImageBorderRadius = AddTo(PanelImageSettings, new DoubleUpDown());
            UpDownImageBorderRadius.ValueChanged += UpDownImageBorderRadius_ValueChanged;
            CheckImageCornerRadius = AddTo(PanelImageSettings, new CheckBox { Content = "Abgerundete Ecken" });
            CheckImageCornerRadius.Click += CheckImageCornerRadius_Click;
            // Value 20 is set in the initializer, before the ValueChanged handler is attached, so
            // no event runs for it.
            SliderImageCornerRadius = AddTo(PanelImageSettings, new Slider { Minimum = 0, Maximum = 100, Value = 20 });
            SliderImageCornerRadius.ValueChanged += SliderImageCornerRadius_ValueChanged;
            SliderImageCornerRadius.AddHandler(Thumb.DragStartedEvent, new RoutedEventHandler(Slider_DragStarted));
            SliderImageCornerRadius.AddHandler(Thumb.DragCompletedEvent, new RoutedEventHandler(Slider_DragCompleted));
            // CheckImageBorderNONE, CheckImageBorder, CheckImageEffektShadow and
            // CheckImageEffektFrame share PanelImageSettings and form one radio group, so border,
            // shadow and frame exclude each other.
            CheckImageBorderNONE = AddTo(PanelImageSettings, new RadioButton { Content = "Ohne Effekt" });
            // Second radio of the effect group, after CheckImageBorderNONE.
            CheckImageBorder = AddTo(PanelImageSettings, new RadioButton { Content = "Umrandung" });
            // The same handler is attached to both Checked and Unchecked, so it runs whenever this
            // radio changes state.
            CheckImageBorder.Checked += CheckImageBorder_Click;
            // A radio is also unchecked when another radio of its group is checked. Clicking the
            // shadow radio therefore runs this handler through Unchecked, and
            // CheckImageEffektShadow_Click through Checked.
            CheckImageBorder.Unchecked += CheckImageBorder_Click;
            // As a Grid, it puts each child in its own row: thickness label 0, box 1, distance
            // label 2, box 3, color button 4.
            GridImageStroke = AddTo(PanelImageSettings, new Grid());
            AddTo(GridImageStroke, new TextBlock { Text = "Stärke" });
            UpDownImageBorderThickness = AddTo(GridImageStroke, new DoubleUpDown());
            UpDownImageBorderThickness.ValueChanged += UpDownImageBorderThickness_ValueChanged;
            AddTo(GridImageStroke, new TextBlock { Text = "Abstand" });
            UpDownImageBorderDistance = AddTo(GridImageStroke, new DoubleUpDown());
            UpDownImageBorderDistance.ValueChanged += UpDownImageBorderDistance_ValueChanged;
            // Border color button, last row of GridImageStroke.
            ColorPickerImageBorder = AddTo(GridImageStroke, new Button { Content = "Farbe" });
            ColorPickerImageBorder.Click += ColorPickerImageBorder_Click;
            // Third radio of the effect group, also wired to both Checked and Unchecked.
            CheckImageEffektShadow = AddTo(PanelImageSettings, new RadioButton { Content = "Schatten" });
            CheckImageEffektShadow.Checked += CheckImageEffektShadow_Click;
            CheckImageEffektShadow.Unchecked += CheckImageEffektShadow_Click;
            // Shadow grid: three labelled boxes and a color button, seven rows in all.
            GridImageEffektShadow = AddTo(PanelImageSettings, new Grid());
            AddTo(GridImageEffektShadow, new TextBlock { Text = "Tiefe" });
            UpDownImageEffektShadowDepth = AddTo(GridImageEffektShadow, new DoubleUpDown());
            UpDownImageEffektShadowDepth.ValueChanged += UpDownImageEffektShadowDepth_ValueChanged;
            AddTo(GridImageEffektShadow, new TextBlock { Text = "Unschärfe" });
            UpDownImageEffektBlurRadius = AddTo(GridImageEffektShadow, new DoubleUpDown());
            UpDownImageEffektBlurRadius.ValueChanged += UpDownImageEffektBlurRadius_ValueChanged;
            AddTo(GridImageEffektShadow, new TextBlock { Text = "Richtung (°)" });
            UpDownImageEffektDirection = AddTo(GridImageEffektShadow, new DoubleUpDown());
            UpDownImageEffektDirection.ValueChanged += UpDownImageEffektDirection_ValueChanged;
            // Shadow color button, last row of the shadow grid.
            ColorPickerImageEffekt = AddTo(GridImageEffektShadow, new Button { Content = "Schattenfarbe" });
            ColorPickerImageEffekt.Click += ColorPickerImageEffekt_Click;
            // Fourth radio of the effect group.
            CheckImageEffektFrame = AddTo(PanelImageSettings, new RadioButton { Content = "Rahmen" });
            CheckImageEffektFrame.Checked += CheckImageEffektFrame_Click;
            CheckImageEffektFrame.Unchecked += CheckImageEffektFrame_Click;
            // Frame grid: the thumbnail list in row 0, the distance label in row 1 and the
            // distance box in row 2.
            GridImageEffektFrame = AddTo(PanelImageSettings, new Grid());
            ListImageFramesThumbs = AddTo(GridImageEffektFrame, new ListBox());
            // SelectionChanged of a ListBox bubbles too, so the expander and tab controls above
            // can also see it.
            ListImageFramesThumbs.SelectionChanged += ListImageFramesThumbs_SelectionChanged;
            // Each item is an Image whose Tag is the frame path that SetImageEffektFrame and
            // SelectImageFrame read; the frame that ships is Frames/001.png.
            ListImageFramesThumbs.Items.Add(new Image { Width = 72, Height = 72, Tag = "Frames/001.png", Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(System.Windows.Navigation.BaseUriHelper.GetBaseUri(this), "Frames/001.png")) });
            // Distance label, placed below the frame list.
            AddTo(GridImageEffektFrame, new TextBlock { Text = "Abstand" });
            UpDownImageFrameDistance = AddTo(GridImageEffektFrame, new DoubleUpDown());
            UpDownImageFrameDistance.ValueChanged += UpDownImageFrameDistance_ValueChanged;

            // The mirror option is a CheckBox and is not part of the radio group, so a mirror can
            // be combined with a border, shadow or frame.
            CheckImageMirror = AddTo(PanelImageSettings, new CheckBox { Content = "Spiegelung" });
            CheckImageMirror.Click += CheckImageMirror_Click;
            // Mirror grid: six label and box pairs, which AddTo spreads over twelve rows.
            GridImageMirror = AddTo(PanelImageSettings, new Grid());
            AddTo(GridImageMirror, new TextBlock { Text = "Winkel (°)" });
            UpDownImageMirrorAngle = AddTo(GridImageMirror, new DoubleUpDown());
            UpDownImageMirrorAngle.ValueChanged += UpDownImageMirrorAngle_ValueChanged;
            AddTo(GridImageMirror, new TextBlock { Text = "Höhe (%)" });
            UpDownImageMirrorHeight = AddTo(GridImageMirror, new DoubleUpDown());
            UpDownImageMirrorHeight.ValueChanged += UpDownImageMirrorHeight_ValueChanged;
            AddTo(GridImageMirror, new TextBlock { Text = "Abstand" });
            UpDownImageMirrorDistance = AddTo(GridImageMirror, new DoubleUpDown());
            UpDownImageMirrorDistance.ValueChanged += UpDownImageMirrorDistance_ValueChanged;
            AddTo(GridImageMirror, new TextBlock { Text = "Stärke (%)" });
            UpDownImageMirrorStrength = AddTo(GridImageMirror, new DoubleUpDown());
            UpDownImageMirrorStrength.ValueChanged += UpDownImageMirrorStrength_ValueChanged;
            AddTo(GridImageMirror, new TextBlock { Text = "Verlauf 1 (%)" });
            // Two gradient stops in percent, each with its own handler.
            UpDownImageMirrorGradientStop01 = AddTo(GridImageMirror, new DoubleUpDown());
            UpDownImageMirrorGradientStop01.ValueChanged += UpDownImageMirrorGradientStop01_ValueChanged;
            AddTo(GridImageMirror, new TextBlock { Text = "Verlauf 2 (%)" });
            UpDownImageMirrorGradientStop02 = AddTo(GridImageMirror, new DoubleUpDown());
            UpDownImageMirrorGradientStop02.ValueChanged += UpDownImageMirrorGradientStop02_ValueChanged;

            // Whole-image transparency: this check box and the IntegerUpDown below it.
            CheckImageOpacityWholeImage = AddTo(PanelImageSettings, new CheckBox { Content = "Bild transparent" });
            CheckImageOpacityWholeImage.Click += CheckImageOpacityWholeImage_Click;
            // No range is set on this IntegerUpDown here.
            UpDownImageTransparency = AddTo(PanelImageSettings, new IntegerUpDown());
            UpDownImageTransparency.ValueChanged += UpDownImageTransparency_ValueChanged;
            // The opacity mode radios get their own StackPanel so they form a separate group and
            // do not uncheck the border and effect radios above.
            var opacityModes = AddTo(PanelImageSettings, new StackPanel());
            // These handlers listen to Click, not Checked, so they run only on user clicks.
            // Setting IsChecked from code does not call them.
            CheckImageOpacityNone = AddTo(opacityModes, new RadioButton { Content = "Ohne Maske" });
            CheckImageOpacityNone.Click += CheckImageOpacityNone_Click;
            CheckImageOpacityMask = AddTo(opacityModes, new RadioButton { Content = "Verlauf" });
            CheckImageOpacityMask.Click += CheckImageOpacityMask_Click;
            CheckImageOpacityTransparentBorder = AddTo(opacityModes, new RadioButton { Content = "Weicher Rand" });
            CheckImageOpacityTransparentBorder.Click += CheckImageOpacityTransparentBorder_Click;
            CheckImageOpacityBrushFromImage = AddTo(opacityModes, new RadioButton { Content = "Maske aus Bild" });
            CheckImageOpacityBrushFromImage.Click += CheckImageOpacityBrushFromImage_Click;
            // Panel for the image-mask mode: the mask combo and a button to load an own mask.
            PanelImageOpacityBrushFromImage = AddTo(PanelImageSettings, new StackPanel());
            ComboImageOpacityBrushFromImage = AddTo(PanelImageOpacityBrushFromImage, new ComboBox());
            ComboImageOpacityBrushFromImage.SelectionChanged += ComboImageOpacityBrushFromImage_SelectionChanged;
            // The Tag is the mask name that ShowOpacityBrushFromImage loads as Masks\<name>.jpg.
            ComboImageOpacityBrushFromImage.Items.Add(new ComboBoxItem { Content = "Maske 1", Tag = "mask01" });
            ComboImageOpacityBrushFromImage.Items.Add(new ComboBoxItem { Content = "Maske 2", Tag = "mask02" });
            // The handler is already attached, so selecting index 0 runs
            // ComboImageOpacityBrushFromImage_SelectionChanged during construction.
            ComboImageOpacityBrushFromImage.SelectedIndex = 0;
            // Button to load an own mask, below the mask combo.
            ButtonImageOpacityBrushFromImage = AddTo(PanelImageOpacityBrushFromImage, new Button { Content = "Eigene Maske laden" });
            ButtonImageOpacityBrushFromImage.Click += ButtonImageOpacityBrushFromImage_Click;
            // Soft-border grid: three label and box pairs, six rows.
            GridImageTransparentBorder = AddTo(PanelImageSettings, new Grid());
            AddTo(GridImageTransparentBorder, new TextBlock { Text = "Tiefe (%)" });
            UpDownImageTransparentBorder_Deepth = AddTo(GridImageTransparentBorder, new DoubleUpDown());
            UpDownImageTransparentBorder_Deepth.ValueChanged += UpDownImageTransparentBorder_Deepth_ValueChanged;
            AddTo(GridImageTransparentBorder, new TextBlock { Text = "Abstufung" });
            UpDownImageTransparentBorder_Abstufung = AddTo(GridImageTransparentBorder, new DoubleUpDown());
            UpDownImageTransparentBorder_Abstufung.ValueChanged += UpDownImageTransparentBorder_Abstufung_ValueChanged;
            AddTo(GridImageTransparentBorder, new TextBlock { Text = "Rundung" });
            UpDownImageTransparentBorder_Rundung = AddTo(GridImageTransparentBorder, new DoubleUpDown());
            UpDownImageTransparentBorder_Rundung.ValueChanged += UpDownImageTransparentBorder_Rundung_ValueChanged;
            // Gradient mask grid: six label and box pairs, twelve rows.
            GridImageOpacityMask = AddTo(PanelImageSettings, new Grid());
            AddTo(GridImageOpacityMask, new TextBlock { Text = "Verlauf 1 (%)" });
            UpDownImageOpacityMaskGradientStop01 = AddTo(GridImageOpacityMask, new DoubleUpDown());
            UpDownImageOpacityMaskGradientStop01.ValueChanged += UpDownImageOpacityMaskGradientStop01_ValueChanged;
            AddTo(GridImageOpacityMask, new TextBlock { Text = "Verlauf 2 (%)" });
            UpDownImageOpacityMaskGradientStop02 = AddTo(GridImageOpacityMask, new DoubleUpDown());
            UpDownImageOpacityMaskGradientStop02.ValueChanged += UpDownImageOpacityMaskGradientStop02_ValueChanged;
            AddTo(GridImageOpacityMask, new TextBlock { Text = "Radius X (%)" });
            UpDownImageOpacityMaskRadiusX = AddTo(GridImageOpacityMask, new DoubleUpDown());
            UpDownImageOpacityMaskRadiusX.ValueChanged += UpDownImageOpacityMaskRadiusX_ValueChanged;
            AddTo(GridImageOpacityMask, new TextBlock { Text = "Radius Y (%)" });
            UpDownImageOpacityMaskRadiusY = AddTo(GridImageOpacityMask, new DoubleUpDown());
            UpDownImageOpacityMaskRadiusY.ValueChanged += UpDownImageOpacityMaskRadiusY_ValueChanged;
            AddTo(GridImageOpacityMask, new TextBlock { Text = "Ursprung X (%)" });
            UpDownImageOpacityGradientOriginX = AddTo(GridImageOpacityMask, new DoubleUpDown());
            UpDownImageOpacityGradientOriginX.ValueChanged += UpDownImageOpacityGradientOriginX_ValueChanged;
            AddTo(GridImageOpacityMask, new TextBlock { Text = "Ursprung Y (%)" });
            UpDownImageOpacityGradientOriginY = AddTo(GridImageOpacityMask, new DoubleUpDown());
            UpDownImageOpacityGradientOriginY.ValueChanged += UpDownImageOpacityGradientOriginY_ValueChanged;
            // Skew check box. The two skew boxes follow it directly in PanelImageSettings, not in
            // a grid.
            CheckImageSkew = AddTo(PanelImageSettings, new CheckBox { Content = "Verzerren" });
            CheckImageSkew.Click += CheckImageSkew_Click;
            AddTo(PanelImageSettings, new TextBlock { Text = "Verzerrung X (°)" });
            // Skew X in degrees, with its own handler.
            UpDownImageSkewX = AddTo(PanelImageSettings, new DoubleUpDown());
            UpDownImageSkewX.ValueChanged += UpDownImageSkewX_ValueChanged;
            AddTo(PanelImageSettings, new TextBlock { Text = "Verzerrung Y (°)" });
            UpDownImageSkewY = AddTo(PanelImageSettings, new DoubleUpDown());
            UpDownImageSkewY.ValueChanged += UpDownImageSkewY_ValueChanged;

            // Nested crop expander. Its Expanded and Collapsed events bubble up to ExpanderFotos
            // as well.
            ExpanderImageCrop = AddTo(PanelImageSettings, new Expander { Header = "Zuschneiden" });
            var crop = ContentPanel(ExpanderImageCrop);
            // The three crop shape radios form one group inside the crop panel.
            RadioCropImage_Free = AddTo(crop, new RadioButton { Content = "Frei" });
            RadioCropImage_Free.Checked += RadioCropImage_Free_Checked;
            RadioCropImage_Ellipse = AddTo(crop, new RadioButton { Content = "Ellipse" });
            RadioCropImage_Ellipse.Checked += RadioCropImage_Ellipse_Checked;
            RadioCropImage_Rect = AddTo(crop, new RadioButton { Content = "Rechteck" });
            RadioCropImage_Rect.Checked += RadioCropImage_Rect_Checked;
            // Empty crop info text, placed before the crop buttons.
            TextInfoCrop = AddTo(crop, new TextBlock());
            // The button content is set two lines below, to a TextBlock kept in a field.
            ButtonImageStartCropping = AddTo(crop, new Button());
            ButtonImageStartCropping.Click += ButtonImageStartCropping_Click;
            // UserControl_Loaded sets symbol-font codes: scissors in Wingdings, a cross in Marlett.
            ButtonImageStartCropping_Symbol = new TextBlock { FontFamily = new System.Windows.Media.FontFamily("Wingdings") };
            // The TextBlock becomes the button content, so the symbol code set later appears on
            // the button.
            ButtonImageStartCropping.Content = ButtonImageStartCropping_Symbol;
            ButtonImageNoCropping = AddTo(crop, new Button());
            ButtonImageNoCropping.Click += ButtonImageNoCropping_Click;
            // The Marlett TextBlock for the no-crop button also starts with no text.
            ButtonImageNoCropping_Symbol = new TextBlock { FontFamily = new System.Windows.Media.FontFamily("Marlett") };
            // Same pattern as the start button: the button content is the field TextBlock.
            ButtonImageNoCropping.Content = ButtonImageNoCropping_Symbol;

            // Second expander in PanelEditorExpanders, after the photo expander.
            ExpanderImagesOnline = AddTo(PanelEditorExpanders, new Expander { Header = "Online-Bilder" });
            // Only Expanded is handled here; nothing runs when the expander collapses.
            ExpanderImagesOnline.Expanded += ExpanderImagesOnline_Expanded;
            var online = ContentPanel(ExpanderImagesOnline);
            // AddLink wraps the Hyperlink in a TextBlock, because a Hyperlink is an inline element
            // and cannot be a child of a Panel. The images come from pixabay.com, which
            // ButtonImagesOnlineSearch_Click queries.
            AddLink(online, new Hyperlink(new Run("Bilder von pixabay.com")) { NavigateUri = new System.Uri("https://pixabay.com") }).RequestNavigate += Hyperlink_WWWTo_RequestNavigate;
            // Empty TextBlock below the source link.
            TextBoxImagesOnline_DownloadInfo = AddTo(online, new TextBlock());
            AddTo(online, new TextBlock { Text = "Suchbegriff" });
            // Theme combo whose items carry a display text and a Tag. No SelectionChanged handler
            // is attached.
            ComboImagesOnline_Selection = AddTo(online, new ComboBox());
            // The Tag is the search word that ButtonImagesOnlineSearch_Click sends with lang=en.
            foreach (var thema in new[] { ("Natur", "nature"), ("Landschaft", "landscape"), ("Blumen", "flowers"), ("Tiere", "animals"), ("Ostern", "easter"), ("Weihnachten", "christmas") })
                ComboImagesOnline_Selection.Items.Add(new ComboBoxItem { Content = thema.Item1, Tag = thema.Item2 });
            // Index 0 is the first theme. Without a handler nothing runs.
            ComboImagesOnline_Selection.SelectedIndex = 0;
            // Free search text box, used when the own-search radio is chosen.
            TextBoxImagesOnline_Selection = AddTo(online, new TextBox());
            ButtonImagesOnlineSearch = AddTo(online, new Button { Content = "Suchen" });
            ButtonImagesOnlineSearch.Click += ButtonImagesOnlineSearch_Click;
            AddTo(online, new TextBlock { Text = "Anzahl Bilder" });
            // Minimum 3 and Maximum 200, starting at 20. A typed value outside this range is
            // coerced back into it.
            UpDownImagesOnlineAmount = AddTo(online, new IntegerUpDown { Minimum = 3, Maximum = 200, Value = 20 });
            // The two theme radios share the online panel with no other radios, so they form a
            // group of two.
            RadioImagesOnline_ThemaStandard = AddTo(online, new RadioButton { Content = "Thema wählen" });
            RadioImagesOnline_ThemaStandard.Click += RadioImagesOnline_ThemaStandard_Click;
            RadioImagesOnline_ThemaCustomer = AddTo(online, new RadioButton { Content = "Eigener Suchbegriff" });
            // Click runs only on user clicks, not when code sets IsChecked.
            RadioImagesOnline_ThemaCustomer.Click += RadioImagesOnline_ThemaCustomer_Click;
            // MouseDoubleClick fires for a double click anywhere in the list box, including empty
            // space, so SelectedItem may be null when it runs.
            ListImagesOnlineThumbs = AddTo(online, new ListBox());
            ListImagesOnlineThumbs.MouseDoubleClick += ListImagesOnlineThumbs_MouseDoubleClick;
            // Replace and add buttons for the online image, below the list.
            ButtonReplaceOnlineImage = AddTo(online, new Button { Content = "Foto austauschen" });
            ButtonReplaceOnlineImage.Click += ButtonReplaceOnlineImage_Click;
            ButtonAddOnlineImage = AddTo(online, new Button { Content = "Foto hinzufügen" });
            ButtonAddOnlineImage.Click += ButtonAddOnlineImage_Click;

            // Kept only in a local variable, so code can reach this expander only through
            // PanelEditorExpanders.
            var clipartsOnlineExpander = AddTo(PanelEditorExpanders, new Expander { Header = "Online-Cliparts" });
            // Only Expanded is handled, as for the online image expander.
            clipartsOnlineExpander.Expanded += ExpanderClipartsOnline_Expanded;
            var clipartsOnline = ContentPanel(clipartsOnlineExpander);
            // Theme combo with no items here, wired to its own handler.
            ComboClipartsOnline_Themes = AddTo(clipartsOnline, new ComboBox());
            ComboClipartsOnline_Themes.SelectionChanged += ComboClipartsOnline_Themes_SelectionChanged;
            // Clip art thumbnail list; a double click anywhere in it runs the handler.
            ListClipartsOnline_Thumbs = AddTo(clipartsOnline, new ListBox());
            ListClipartsOnline_Thumbs.MouseDoubleClick += ListClipartsOnlineThumbs_MouseDoubleClick;
            // The replace and add buttons are created inline and stored in no field.
            AddTo(clipartsOnline, new Button { Content = "Clipart austauschen" }).Click += ButtonReplaceClipartsOnline_Click;
            AddTo(clipartsOnline, new Button { Content = "Clipart hinzufügen" }).Click += ButtonAddClipartsOnline_Click;
        }

        /// <summary>
        /// Page background settings: solid color, linear or radial gradient, image or pattern, plus
        /// an optional border.
        /// </summary>
        private void BuildBackgroundExpander()
        {
            // Background expander, placed after the image expanders.
            ExpanderBackground = AddTo(PanelEditorExpanders, new Expander { Header = "Hintergrund" });
            // Expanded and Collapsed both have handlers.
            ExpanderBackground.Expanded += ExpanderBackground_Expanded;
            ExpanderBackground.Collapsed += ExpanderBackground_Collapsed;
            // Content StackPanel of the background expander.
            var background = ContentPanel(ExpanderBackground);
            // GridBackgroundRadios is a Grid, so AddTo stacks the five background kinds in rows,
            // and they form one radio group.
            GridBackgroundRadios = AddTo(background, new Grid());
            // First of five radios in GridBackgroundRadios. AddTo gives them rows 0 to 4.
            RadioBackgroundSolid = AddTo(GridBackgroundRadios, new RadioButton { Content = "Einfarbig" });
            // Each background radio uses Click, so setting IsChecked from code does not run it.
            RadioBackgroundSolid.Click += RadioBackgroundSolid_Click;
            RadioBackgroundLinearGradient = AddTo(GridBackgroundRadios, new RadioButton { Content = "Linearer Verlauf" });
            RadioBackgroundLinearGradient.Click += RadioBackgroundLinearGradient_Click;
            RadioBackgroundRadialGradient = AddTo(GridBackgroundRadios, new RadioButton { Content = "Radialer Verlauf" });
            RadioBackgroundRadialGradient.Click += RadioBackgroundRadialGradient_Click;
            RadioBackgroundImage = AddTo(GridBackgroundRadios, new RadioButton { Content = "Foto" });
            RadioBackgroundImage.Click += RadioBackgroundImage_Click;
            RadioBackgroundPattern = AddTo(GridBackgroundRadios, new RadioButton { Content = "Muster" });
            RadioBackgroundPattern.Click += RadioBackgroundPattern_Click;
            // First and second color buttons, in the background panel below the radio grid.
            ColorPickerBackground1 = AddTo(background, new Button { Content = "| 1 | Hintergrund" });
            ColorPickerBackground1.Click += ColorPickerBackground1_Click;
            ColorPickerBackground2 = AddTo(background, new Button { Content = "| 2 | Hintergrund" });
            ColorPickerBackground2.Click += ColorPickerBackground2_Click;
            // Image button, after the color buttons.
            ButtonBackgroundImage = AddTo(background, new Button { Content = "Bild wählen" });
            ButtonBackgroundImage.Click += ButtonBackgroundImage_Click;
            // Added to GridBackgroundRadios, not to the background panel, so the pattern controls
            // take row 5, right under the five radios.
            var patterns = AddTo(GridBackgroundRadios, new StackPanel { Orientation = Orientation.Horizontal });
            // Pattern combo inside the horizontal panel, before its label and tile count.
            ComboBackgroundPatterns = AddTo(patterns, new ComboBox());
            // The Tag is the file name in Pattern/ that SetBackgroundColor loads; pattern01 is the
            // start value of m_strBGpatternImage.
            ComboBackgroundPatterns.Items.Add(new ComboBoxItem { Content = "Muster 1", Tag = "pattern01" });
            ComboBackgroundPatterns.Items.Add(new ComboBoxItem { Content = "Muster 2", Tag = "pattern02" });
            // SelectedIndex is set before the handler is attached on the next line, so no event
            // runs for this first selection.
            ComboBackgroundPatterns.SelectedIndex = 0;
            // From here on, a change of pattern runs ComboBackgroundPatterns_SelectionChanged.
            ComboBackgroundPatterns.SelectionChanged += ComboBackgroundPatterns_SelectionChanged;
            AddTo(patterns, new TextBlock { Text = "Kacheln nebeneinander" });
            // Minimum 1 and start value 10, set before the handler is attached.
            BackgroundPatternsAnzahl = AddTo(patterns, new IntegerUpDown { Minimum = 1, Value = 10 });
            BackgroundPatternsAnzahl.ValueChanged += BackgroundPatternsAnzahl_ValueChanged;
            // The settings grid follows the image button in the background panel.
            GridBackgroundSettings = AddTo(background, new Grid());
            // MainWindow.Background.cs shows and hides the rows of GridBackgroundSettings by index, one row
            // per box: 0-3 linear gradient, 4-7 radial gradient, 8 image transparency. Each label
            // therefore shares the row of its box, in a horizontal panel.
            StackPanel SettingsRow(string strLabel)
            {
                // Each call adds one horizontal StackPanel to GridBackgroundSettings, and with it
                // one new auto row.
                var row = AddTo(GridBackgroundSettings, new StackPanel { Orientation = Orientation.Horizontal });
                AddTo(row, new TextBlock { Text = strLabel });
                // Returns the row panel so the caller can add the value box beside the label.
                return row;
            }
            // First SettingsRow call, so this box's row is row 0. The ninth call, for the
            // transparency box, gets row 8.
            LinearGradientStartX = AddTo(SettingsRow("Verlauf Start X (%)"), new DoubleUpDown());
            LinearGradientStartX.ValueChanged += LinearGradientStartX_ValueChanged;
            LinearGradientStartY = AddTo(SettingsRow("Verlauf Start Y (%)"), new DoubleUpDown());
            LinearGradientStartY.ValueChanged += LinearGradientStartY_ValueChanged;
            LinearGradientEndX = AddTo(SettingsRow("Verlauf Ende X (%)"), new DoubleUpDown());
            LinearGradientEndX.ValueChanged += LinearGradientEndX_ValueChanged;
            LinearGradientEndY = AddTo(SettingsRow("Verlauf Ende Y (%)"), new DoubleUpDown());
            LinearGradientEndY.ValueChanged += LinearGradientEndY_ValueChanged;
            // The radial gradient boxes take rows 4 to 7.
            RadialGradientCenterX = AddTo(SettingsRow("Mittelpunkt X (%)"), new DoubleUpDown());
            RadialGradientCenterX.ValueChanged += RadialGradientCenterX_ValueChanged;
            RadialGradientCenterY = AddTo(SettingsRow("Mittelpunkt Y (%)"), new DoubleUpDown());
            RadialGradientCenterY.ValueChanged += RadialGradientCenterY_ValueChanged;
            RadialGradientRadiusX = AddTo(SettingsRow("Radius X (%)"), new DoubleUpDown());
            RadialGradientRadiusX.ValueChanged += RadialGradientRadiusX_ValueChanged;
            RadialGradientRadiusY = AddTo(SettingsRow("Radius Y (%)"), new DoubleUpDown());
            RadialGradientRadiusY.ValueChanged += RadialGradientRadiusY_ValueChanged;
            // BGImageTransparenz is placed in the gradient settings grid, not in
            // PanelSettings_BackgroundImage, so any code that shows or hides that grid also
            // affects this control.
            BGImageTransparenz = AddTo(SettingsRow("Transparenz (%)"), new DoubleUpDown());
            BGImageTransparenz.ValueChanged += BGImageTransparenz_ValueChanged;
            // Grid for the background image section: position label, two sliders and two rotation
            // buttons, one per row.
            PanelSettings_BackgroundImage = AddTo(background, new Grid());
            TextBGImageSectionPosition = AddTo(PanelSettings_BackgroundImage, new TextBlock { Text = "Bildausschnitt" });
            // SetBGImagePos moves the image by ten steps to each side of the centre (value 0).
            SliderBGImageSectionV = AddTo(PanelSettings_BackgroundImage, new Slider { Minimum = -10, Maximum = 10 });
            SliderBGImageSectionV.ValueChanged += SliderBGImageSectionV_ValueChanged;
            // Horizontal section slider with the same range as the vertical one.
            SliderBGImageSectionH = AddTo(PanelSettings_BackgroundImage, new Slider { Minimum = -10, Maximum = 10 });
            SliderBGImageSectionH.ValueChanged += SliderBGImageSectionH_ValueChanged;
            // Rotation buttons, the last rows of PanelSettings_BackgroundImage.
            ButtonRotateBackgroundImage90Right = AddTo(PanelSettings_BackgroundImage, new Button { Content = "90° nach rechts drehen" });
            ButtonRotateBackgroundImage90Right.Click += ButtonRotateBackgroundImage90Right_Click;
            ButtonRotateBackgroundImage90Left = AddTo(PanelSettings_BackgroundImage, new Button { Content = "90° nach links drehen" });
            ButtonRotateBackgroundImage90Left.Click += ButtonRotateBackgroundImage90Left_Click;
            // Border check box, after the image settings grid.
            CheckBackgroundBorder = AddTo(background, new CheckBox { Content = "Rahmen" });
            CheckBackgroundBorder.Click += CheckBackgroundBorder_Click;
            // Border settings panel: width label, width box and color button.
            Panel_BG_BorderSettings = AddTo(background, new StackPanel());
            AddTo(Panel_BG_BorderSettings, new TextBlock { Text = "Rahmenbreite (%)" });
            // Border width in percent, with its own handler.
            UpDownBG_BorderWidth = AddTo(Panel_BG_BorderSettings, new DoubleUpDown());
            UpDownBG_BorderWidth.ValueChanged += UpDownBG_BorderWidth_ValueChanged;
            ColorPickerBG_Border = AddTo(Panel_BG_BorderSettings, new Button { Content = "Rahmenfarbe" });
            ColorPickerBG_Border.Click += ColorPickerBG_Border_Click;
        }

        /// <summary>
        /// Settings expander for the selected text box.
        /// </summary>
        private void BuildTextExpander()
        {
            // Text expander, placed after the background expander.
            ExpanderText = AddTo(PanelEditorExpanders, new Expander { Header = "Text" });
            // Expanded and Collapsed both have handlers.
            ExpanderText.Expanded += ExpanderText_Expanded;
            ExpanderText.Collapsed += ExpanderText_Collapsed;
            var text = ContentPanel(ExpanderText);
            // The add buttons come first in the text panel.
            ButtonAddText = AddTo(text, new Button { Content = "Textfeld hinzufügen" });
            ButtonAddText.Click += ButtonAddText_Click;
            // Second add button, for a holidays text field.
            ButtonFreeDaysAddTextField = AddTo(text, new Button { Content = "Feiertage als Textfeld" });
            ButtonFreeDaysAddTextField.Click += ButtonFreeDaysAddTextField_Click;
            // Text number row: a label and an IntegerUpDown.
            PanelTextNumber = AddTo(text, new StackPanel());
            AddTo(PanelTextNumber, new TextBlock { Text = "Textfeld Nr." });
            // No range or start value is set on this IntegerUpDown here.
            UpDown_TextNumber = AddTo(PanelTextNumber, new IntegerUpDown());
            UpDown_TextNumber.ValueChanged += UpDown_TextNumber_ValueChanged;
            // Empty StackPanel, placed between the number row and the settings.
            TextTextNumber_Empty = AddTo(text, new StackPanel());
            // Holds every text setting, so hiding it hides them all together.
            PanelTextSettings = AddTo(text, new StackPanel());
            // Style toggles; a ToggleButton keeps its IsChecked state between clicks.
            ButtonTextBold = AddTo(PanelTextSettings, new ToggleButton { Content = "Fett" });
            ButtonTextBold.Click += ButtonTextBold_Click;
            ButtonTextItalic = AddTo(PanelTextSettings, new ToggleButton { Content = "Kursiv" });
            ButtonTextItalic.Click += ButtonTextItalic_Click;
            ButtonTextUnderline = AddTo(PanelTextSettings, new ToggleButton { Content = "Unterstrichen" });
            ButtonTextUnderline.Click += ButtonTextUnderline_Click;
            // Four alignment toggles that do not exclude each other by themselves, unlike radio
            // buttons in one panel.
            ButtonTextAlignmentLeft = AddTo(PanelTextSettings, new ToggleButton { Content = "Links" });
            ButtonTextAlignmentLeft.Click += ButtonTextAlignmentLeft_Click;
            ButtonTextAlignmentCenter = AddTo(PanelTextSettings, new ToggleButton { Content = "Zentriert" });
            ButtonTextAlignmentCenter.Click += ButtonTextAlignmentCenter_Click;
            ButtonTextAlignmentRight = AddTo(PanelTextSettings, new ToggleButton { Content = "Rechts" });
            ButtonTextAlignmentRight.Click += ButtonTextAlignmentRight_Click;
            ButtonTextAlignmentBlock = AddTo(PanelTextSettings, new ToggleButton { Content = "Blocksatz" });
            ButtonTextAlignmentBlock.Click += ButtonTextAlignmentBlock_Click;
            // The font button opens the font selector through its own handler.
            ButtonSelectFont_TextBox = AddTo(PanelTextSettings, new Button { Content = "Schriftart" });
            ButtonSelectFont_TextBox.Click += ButtonSelectFont_TextBox_Click;
            AddTo(PanelTextSettings, new TextBlock { Text = "Schriftgröße" });
            // Font size box, with no range set here.
            NumericTextSize = AddTo(PanelTextSettings, new DoubleUpDown());
            NumericTextSize.ValueChanged += NumericTextSize_ValueChanged;
            // The two text color radios are the only radios in PanelTextSettings, so they form a
            // group of two.
            RadioTextBackgroundSolid = AddTo(PanelTextSettings, new RadioButton { Content = "Einfarbig" });
            // Both color-kind radios and all four gradient coordinates share OnSetTextColor, so
            // any change rebuilds the text color from every one of these controls.
            RadioTextBackgroundSolid.Click += OnSetTextColor;
            // Second color-kind radio; it shares OnSetTextColor with the first.
            RadioTextBackgroundLinearGradient = AddTo(PanelTextSettings, new RadioButton { Content = "Farbverlauf" });
            RadioTextBackgroundLinearGradient.Click += OnSetTextColor;
            // Color buttons for the first and second text color.
            ColorPickerText1 = AddTo(PanelTextSettings, new Button { Content = "Farbe 1" });
            ColorPickerText1.Click += ColorPickerText1_Click;
            ColorPickerText2 = AddTo(PanelTextSettings, new Button { Content = "Farbe 2" });
            ColorPickerText2.Click += ColorPickerText2_Click;
            // Gradient grid: four label and box pairs, eight rows.
            GridFontColorSettings_LinearGradient = AddTo(PanelTextSettings, new Grid());
            AddTo(GridFontColorSettings_LinearGradient, new TextBlock { Text = "Verlauf Start X (%)" });
            FontLinearGradientStartX = AddTo(GridFontColorSettings_LinearGradient, new DoubleUpDown());
            // OnSetTextColor handles ValueChanged here and Click on the radios, so its second
            // parameter must be RoutedEventArgs or a base of it; delegate contravariance lets one
            // method serve both event types.
            FontLinearGradientStartX.ValueChanged += OnSetTextColor;
            AddTo(GridFontColorSettings_LinearGradient, new TextBlock { Text = "Verlauf Start Y (%)" });
            FontLinearGradientStartY = AddTo(GridFontColorSettings_LinearGradient, new DoubleUpDown());
            FontLinearGradientStartY.ValueChanged += OnSetTextColor;
            AddTo(GridFontColorSettings_LinearGradient, new TextBlock { Text = "Verlauf Ende X (%)" });
            FontLinearGradientEndX = AddTo(GridFontColorSettings_LinearGradient, new DoubleUpDown());
            FontLinearGradientEndX.ValueChanged += OnSetTextColor;
            AddTo(GridFontColorSettings_LinearGradient, new TextBlock { Text = "Verlauf Ende Y (%)" });
            FontLinearGradientEndY = AddTo(GridFontColorSettings_LinearGradient, new DoubleUpDown());
            FontLinearGradientEndY.ValueChanged += OnSetTextColor;
            // Text position and rotation boxes sit directly in PanelTextSettings.
            AddTo(PanelTextSettings, new TextBlock { Text = "Position X (%)" });
            UpDownTextPosX = AddTo(PanelTextSettings, new DoubleUpDown());
            UpDownTextPosX.ValueChanged += UpDownTextPosX_ValueChanged;
            // Centering check box, after the X position box.
            CheckTextCenterX = AddTo(PanelTextSettings, new CheckBox { Content = "Horizontal zentrieren" });
            CheckTextCenterX.Click += CheckTextCenterX_Click;
            AddTo(PanelTextSettings, new TextBlock { Text = "Position Y (%)" });
            UpDownTextPosY = AddTo(PanelTextSettings, new DoubleUpDown());
            UpDownTextPosY.ValueChanged += UpDownTextPosY_ValueChanged;
            AddTo(PanelTextSettings, new TextBlock { Text = "Drehung (°)" });
            // Rotation in degrees, with its own handler.
            UpDownTextRotationZ = AddTo(PanelTextSettings, new DoubleUpDown());
            UpDownTextRotationZ.ValueChanged += UpDownTextRotationZ_ValueChanged;
            // A StackPanel that holds only the fixed-width check box, so that check box can be
            // hidden on its own.
            PanelCheckTextFixedWidth = AddTo(PanelTextSettings, new StackPanel());
            CheckTextFixedWidth = AddTo(PanelCheckTextFixedWidth, new CheckBox { Content = "Feste Breite" });
            CheckTextFixedWidth.Click += CheckTextFixedWidth_Click;
            AddTo(PanelTextSettings, new TextBlock { Text = "Breite (%)" });
            // Width box in percent, placed after the fixed-width check box.
            UpDownTextWidth = AddTo(PanelTextSettings, new DoubleUpDown());
            UpDownTextWidth.ValueChanged += UpDownTextWidth_ValueChanged;
            // Background check box, followed by its grid.
            CheckTextBackground = AddTo(PanelTextSettings, new CheckBox { Content = "Hintergrund" });
            CheckTextBackground.Click += CheckTextBackground_Click;
            // Background grid: a label in row 0 and a color button in row 1.
            GridTextBackground = AddTo(PanelTextSettings, new Grid());
            Text_TextBackground = AddTo(GridTextBackground, new TextBlock { Text = "Hintergrundfarbe" });
            ColorPickerTextBackground = AddTo(GridTextBackground, new Button { Content = "Farbe" });
            ColorPickerTextBackground.Click += ColorPickerTextBackground_Click;
            // Border check box, followed by its grid.
            CheckTextBorder = AddTo(PanelTextSettings, new CheckBox { Content = "Rahmen" });
            CheckTextBorder.Click += CheckTextBorder_Click;
            // Border grid: thickness label 0, thickness box 1, color button 2.
            GridTextBorder = AddTo(PanelTextSettings, new Grid());
            AddTo(GridTextBorder, new TextBlock { Text = "Rahmenstärke" });
            UpDownTextBorderThickness = AddTo(GridTextBorder, new DoubleUpDown());
            UpDownTextBorderThickness.ValueChanged += UpDownTextBorderThickness_ValueChanged;
            ColorPickerTextBorder = AddTo(GridTextBorder, new Button { Content = "Rahmenfarbe" });
            ColorPickerTextBorder.Click += ColorPickerTextBorder_Click;
            // Corner radius panel, kept apart from the border grid.
            PanelTextBorder = AddTo(PanelTextSettings, new StackPanel());
            AddTo(PanelTextBorder, new TextBlock { Text = "Eckenradius" });
            UpDownTextBorderRadius = AddTo(PanelTextBorder, new DoubleUpDown());
            UpDownTextBorderRadius.ValueChanged += UpDownTextBorderRadius_ValueChanged;
            // Shadow check box, followed by its grid.
            CheckTextEffektShadow = AddTo(PanelTextSettings, new CheckBox { Content = "Schatten" });
            CheckTextEffektShadow.Click += CheckTextEffektShadow_Click;
            // Shadow grid: three label and box pairs and a color button, seven rows.
            GridTextEffektShadow = AddTo(PanelTextSettings, new Grid());
            AddTo(GridTextEffektShadow, new TextBlock { Text = "Schattenabstand" });
            UpDownTextEffektShadowDepth = AddTo(GridTextEffektShadow, new DoubleUpDown());
            UpDownTextEffektShadowDepth.ValueChanged += UpDownTextEffektShadowDepth_ValueChanged;
            AddTo(GridTextEffektShadow, new TextBlock { Text = "Unschärfe" });
            UpDownTextEffektBlurRadius = AddTo(GridTextEffektShadow, new DoubleUpDown());
            UpDownTextEffektBlurRadius.ValueChanged += UpDownTextEffektBlurRadius_ValueChanged;
            AddTo(GridTextEffektShadow, new TextBlock { Text = "Schattenrichtung (°)" });
            UpDownTextEffektDirection = AddTo(GridTextEffektShadow, new DoubleUpDown());
            UpDownTextEffektDirection.ValueChanged += UpDownTextEffektDirection_ValueChanged;
            ColorPickerTextEffekt = AddTo(GridTextEffektShadow, new Button { Content = "Schattenfarbe" });
            ColorPickerTextEffekt.Click += ColorPickerTextEffekt_Click;
            // Mirror check box, followed by its grid.
            CheckTextMirror = AddTo(PanelTextSettings, new CheckBox { Content = "Spiegelung" });
            CheckTextMirror.Click += CheckTextMirror_Click;
            // Mirror grid: seven label and box pairs, fourteen rows.
            GridTextMirror = AddTo(PanelTextSettings, new Grid());
            AddTo(GridTextMirror, new TextBlock { Text = "Neigung (°)" });
            UpDownTextMirrorAngle = AddTo(GridTextMirror, new DoubleUpDown());
            UpDownTextMirrorAngle.ValueChanged += UpDownTextMirrorAngle_ValueChanged;
            AddTo(GridTextMirror, new TextBlock { Text = "Höhe (%)" });
            UpDownTextMirrorHeight = AddTo(GridTextMirror, new DoubleUpDown());
            UpDownTextMirrorHeight.ValueChanged += UpDownTextMirrorHeight_ValueChanged;
            AddTo(GridTextMirror, new TextBlock { Text = "Abstand" });
            UpDownTextMirrorDistance = AddTo(GridTextMirror, new DoubleUpDown());
            UpDownTextMirrorDistance.ValueChanged += UpDownTextMirrorDistance_ValueChanged;
            AddTo(GridTextMirror, new TextBlock { Text = "Versatz X" });
            // The X offset box is the one mirror setting that the photo mirror grid does not have.
            UpDownTextMirrorPosX = AddTo(GridTextMirror, new DoubleUpDown());
            UpDownTextMirrorPosX.ValueChanged += UpDownTextMirrorPosX_ValueChanged;
            AddTo(GridTextMirror, new TextBlock { Text = "Stärke (%)" });
            UpDownTextMirrorStrength = AddTo(GridTextMirror, new DoubleUpDown());
            UpDownTextMirrorStrength.ValueChanged += UpDownTextMirrorStrength_ValueChanged;
            AddTo(GridTextMirror, new TextBlock { Text = "Ausblenden ab (%)" });
            UpDownTextMirrorGradientStop01 = AddTo(GridTextMirror, new DoubleUpDown());
            UpDownTextMirrorGradientStop01.ValueChanged += UpDownTextMirrorGradientStop01_ValueChanged;
            AddTo(GridTextMirror, new TextBlock { Text = "Ausblenden bis (%)" });
            UpDownTextMirrorGradientStop02 = AddTo(GridTextMirror, new DoubleUpDown());
            UpDownTextMirrorGradientStop02.ValueChanged += UpDownTextMirrorGradientStop02_ValueChanged;
        }

        /// <summary>
        /// Settings for the day grid: active day type, position, size, day names, holidays, week
        /// numbers, extra texts, layout, background and skew.
        /// </summary>
        private void BuildDaysExpander()
        {
            // The day grid expander gets no Header in this file.
            ExpanderDays = AddTo(PanelEditorExpanders, new Expander());
            // Many expanders are nested in ExpanderDays, and their Expanded and Collapsed events
            // bubble up to these handlers too; e.OriginalSource tells which expander changed.
            ExpanderDays.Expanded += ExpanderDays_Expanded;
            ExpanderDays.Collapsed += ExpanderDays_Collapsed;
            var days = ContentPanel(ExpanderDays);
            // A CheckBox with no Content here, wired to CheckShowDays_Click.
            CheckShowDays = AddTo(days, new CheckBox());
            CheckShowDays.Click += CheckShowDays_Click;
            // Split check box, directly below the show check box.
            CheckmatrixSplitt = AddTo(days, new CheckBox { Content = "Datenfeld teilen" });
            CheckmatrixSplitt.Click += CheckmatrixSplitt_Click;

            // Group box for the selected day, with an empty TextBlock, four type radios and a
            // color choice.
            PanelActiveDay = AddTo(days, new GroupBox { Header = "Ausgewählter Tag" });
            var activeDay = ContentPanel(PanelActiveDay);
            // Empty TextBlock at the top of the group.
            TextActiveDay = AddTo(activeDay, new TextBlock());
            // The four day types share the activeDay panel, so one day has exactly one of these
            // types once one is checked.
            RadioDays_WorkingDay = AddTo(activeDay, new RadioButton { Content = "Arbeitstag" });
            // Checked runs also when code sets IsChecked, so showing a day's stored type from code
            // runs this handler as well.
            RadioDays_WorkingDay.Checked += RadioDays_WorkingDay_Checked;
            RadioDays_FreeDay = AddTo(activeDay, new RadioButton { Content = "Freier Tag" });
            RadioDays_FreeDay.Checked += RadioDays_FreeDay_Checked;
            RadioDays_SpecialDay = AddTo(activeDay, new RadioButton { Content = "Besonderer Tag" });
            RadioDays_SpecialDay.Checked += RadioDays_SpecialDay_Checked;
            RadioDays_SchoolHoliday = AddTo(activeDay, new RadioButton { Content = "Schulferien" });
            RadioDays_SchoolHoliday.Checked += RadioDays_SchoolHoliday_Checked;
            // Separate color for the selected day: a check box and a color button.
            CheckSeparateColor4ThisDay = AddTo(activeDay, new CheckBox { Content = "Eigene Farbe für diesen Tag" });
            CheckSeparateColor4ThisDay.Click += CheckSeparateColor4ThisDay_Click;
            ColorPicker_THIS_Day = AddTo(activeDay, new Button { Content = "Farbe" });
            ColorPicker_THIS_Day.Click += ColorPicker_THIS_Day_Click;

            // Nested position expander with no Header in this file.
            ExpanderDaysPosition = AddTo(days, new Expander());
            var position = ContentPanel(ExpanderDaysPosition);
            AddTo(position, new TextBlock { Text = "Position X (%)" });
            // X position in percent, with its own handler.
            UpDownDaysPosX = AddTo(position, new DoubleUpDown());
            UpDownDaysPosX.ValueChanged += UpDownDaysPosX_ValueChanged;
            CheckDaysCenterX = AddTo(position, new CheckBox { Content = "Horizontal zentrieren" });
            CheckDaysCenterX.Click += CheckDaysCenterX_Click;
            AddTo(position, new TextBlock { Text = "Position Y (%)" });
            UpDownDaysPosY = AddTo(position, new DoubleUpDown());
            UpDownDaysPosY.ValueChanged += UpDownDaysPosY_ValueChanged;
            AddTo(position, new TextBlock { Text = "Drehung (°)" });
            UpDownDaysRotationZ = AddTo(position, new DoubleUpDown());
            UpDownDaysRotationZ.ValueChanged += UpDownDaysRotationZ_ValueChanged;

            // A second position block, for the second part of the grid when the grid is split.
            ExpanderDays02Position = AddTo(days, new Expander { Header = "Position des zweiten Datenfeldes" });
            var position02 = ContentPanel(ExpanderDays02Position);
            AddTo(position02, new TextBlock { Text = "Position X (%)" });
            UpDownDays02PosX = AddTo(position02, new DoubleUpDown());
            UpDownDays02PosX.ValueChanged += UpDownDays02PosX_ValueChanged;
            CheckDays02CenterX = AddTo(position02, new CheckBox { Content = "Horizontal zentrieren" });
            CheckDays02CenterX.Click += CheckDays02CenterX_Click;
            AddTo(position02, new TextBlock { Text = "Position Y (%)" });
            UpDownDays02PosY = AddTo(position02, new DoubleUpDown());
            UpDownDays02PosY.ValueChanged += UpDownDays02PosY_ValueChanged;
            AddTo(position02, new TextBlock { Text = "Drehung (°)" });
            UpDownDays02RotationZ = AddTo(position02, new DoubleUpDown());
            UpDownDays02RotationZ.ValueChanged += UpDownDays02RotationZ_ValueChanged;

            // Size expander: column width and row height.
            ExpanderDaysSize = AddTo(days, new Expander { Header = "Größe" });
            var daysSize = ContentPanel(ExpanderDaysSize);
            AddTo(daysSize, new TextBlock { Text = "Spaltenbreite" });
            // Column width box, with no range set here.
            UpDownDaysColumns = AddTo(daysSize, new DoubleUpDown());
            UpDownDaysColumns.ValueChanged += UpDownDaysColumns_ValueChanged;
            AddTo(daysSize, new TextBlock { Text = "Zeilenhöhe" });
            UpDownDaysRows = AddTo(daysSize, new DoubleUpDown());
            UpDownDaysRows.ValueChanged += UpDownDaysRows_ValueChanged;

            // Day names expander: a show check box and a settings panel.
            ExpanderDayNames = AddTo(days, new Expander { Header = "Tagesnamen" });
            var dayNames = ContentPanel(ExpanderDayNames);
            // Show check box for the day names, above the settings panel.
            CheckShowDayNames = AddTo(dayNames, new CheckBox { Content = "Tagesnamen anzeigen" });
            CheckShowDayNames.Click += CheckShowDayNames_Click;
            // Holds every day name setting, so hiding it hides them together.
            PanelSettingsDayNames = AddTo(dayNames, new StackPanel());
            ButtonSelectFont_DayNames = AddTo(PanelSettingsDayNames, new Button { Content = "Schriftart" });
            ButtonSelectFont_DayNames.Click += ButtonSelectFont_DayNames_Click;
            AddTo(PanelSettingsDayNames, new TextBlock { Text = "Schriftgröße" });
            NumericSizeDayNames = AddTo(PanelSettingsDayNames, new DoubleUpDown());
            NumericSizeDayNames.ValueChanged += NumericSizeDayNames_ValueChanged;
            ColorPickerDayNames = AddTo(PanelSettingsDayNames, new Button { Content = "Farbe" });
            ColorPickerDayNames.Click += ColorPickerDayNames_Click;
            ButtonBoldDayNames = AddTo(PanelSettingsDayNames, new ToggleButton { Content = "Fett" });
            ButtonBoldDayNames.Click += ButtonBoldDayNames_Click;
            // Check box for separate day colors, followed by the grid of seven buttons.
            CheckDayNamesSeparateColors = AddTo(PanelSettingsDayNames, new CheckBox { Content = "Eigene Farbe je Tag" });
            CheckDayNamesSeparateColors.Click += CheckDayNamesSeparateColors_Click;
            // Grid of seven color buttons, one row each.
            GridDayNamesSeparateColors = AddTo(PanelSettingsDayNames, new Grid());
            ColorPickerDayNames_MO = AddTo(GridDayNamesSeparateColors, new Button { Content = "Mo" });
            ColorPickerDayNames_MO.Click += ColorPickerDayNames_MO_Click;
            ColorPickerDayNames_DI = AddTo(GridDayNamesSeparateColors, new Button { Content = "Di" });
            ColorPickerDayNames_DI.Click += ColorPickerDayNames_DI_Click;
            ColorPickerDayNames_MI = AddTo(GridDayNamesSeparateColors, new Button { Content = "Mi" });
            ColorPickerDayNames_MI.Click += ColorPickerDayNames_MI_Click;
            ColorPickerDayNames_DO = AddTo(GridDayNamesSeparateColors, new Button { Content = "Do" });
            ColorPickerDayNames_DO.Click += ColorPickerDayNames_DO_Click;
            ColorPickerDayNames_FR = AddTo(GridDayNamesSeparateColors, new Button { Content = "Fr" });
            ColorPickerDayNames_FR.Click += ColorPickerDayNames_FR_Click;
            ColorPickerDayNames_SA = AddTo(GridDayNamesSeparateColors, new Button { Content = "Sa" });
            ColorPickerDayNames_SA.Click += ColorPickerDayNames_SA_Click;
            ColorPickerDayNames_SO = AddTo(GridDayNamesSeparateColors, new Button { Content = "So" });
            ColorPickerDayNames_SO.Click += ColorPickerDayNames_SO_Click;
            // Own row height: a check box followed by its value box.
            CheckDayNamesRowHeight = AddTo(PanelSettingsDayNames, new CheckBox { Content = "Eigene Zeilenhöhe" });
            CheckDayNamesRowHeight.Click += CheckDayNamesRowHeight_Click;
            // Row height box, with no range set here.
            UpDownDayNamesRowHeight = AddTo(PanelSettingsDayNames, new DoubleUpDown());
            UpDownDayNamesRowHeight.ValueChanged += UpDownDayNamesRowHeight_ValueChanged;
            // Check box that ties the day name color to the day numbers.
            CheckDayNamesColor_LikeNumbers = AddTo(PanelSettingsDayNames, new CheckBox { Content = "Farbe wie Tageszahlen" });
            CheckDayNamesColor_LikeNumbers.Click += CheckDayNamesColor_LikeNumbers_Click;
            // Group box for own day names, with seven text boxes and an apply button.
            GroupBoxDayNamesText = AddTo(PanelSettingsDayNames, new GroupBox { Header = "Eigene Tagesnamen" });
            var dayNamesText = ContentPanel(GroupBoxDayNamesText);
            // Seven text boxes for Monday to Sunday, in that order. Their text is used only when
            // ButtonApplyDayNames is clicked and has no change handler.
            TextBox_MO = AddTo(dayNamesText, new TextBox());
            TextBox_DI = AddTo(dayNamesText, new TextBox());
            TextBox_MI = AddTo(dayNamesText, new TextBox());
            TextBox_DO = AddTo(dayNamesText, new TextBox());
            TextBox_FR = AddTo(dayNamesText, new TextBox());
            TextBox_SA = AddTo(dayNamesText, new TextBox());
            TextBox_SO = AddTo(dayNamesText, new TextBox());
            // Apply button, after the seven day name boxes.
            ButtonApplyDayNames = AddTo(dayNamesText, new Button { Content = "Übernehmen" });
            ButtonApplyDayNames.Click += ButtonApplyDayNames_Click;

            // Working days expander: font, size, color and bold.
            ExpanderWeekDays = AddTo(days, new Expander { Header = "Arbeitstage" });
            var weekDays = ContentPanel(ExpanderWeekDays);
            ButtonSelectFont_WorkingDays = AddTo(weekDays, new Button { Content = "Schriftart" });
            ButtonSelectFont_WorkingDays.Click += ButtonSelectFont_WorkingDays_Click;
            AddTo(weekDays, new TextBlock { Text = "Schriftgröße" });
            NumericSizeWorkingDays = AddTo(weekDays, new DoubleUpDown());
            NumericSizeWorkingDays.ValueChanged += NumericSizeWorkingDays_ValueChanged;
            ColorPickerWorkingDays = AddTo(weekDays, new Button { Content = "Farbe" });
            ColorPickerWorkingDays.Click += ColorPickerWorkingDays_Click;
            ButtonBoldWorkingDays = AddTo(weekDays, new ToggleButton { Content = "Fett" });
            ButtonBoldWorkingDays.Click += ButtonBoldWorkingDays_Click;

            // Free days expander: color, weekend check boxes, holiday check box and four region
            // combos.
            ExpanderFreeDays = AddTo(days, new Expander { Header = "Freie Tage" });
            var freeDays = ContentPanel(ExpanderFreeDays);
            ColorPickerFreeDays = AddTo(freeDays, new Button { Content = "Farbe" });
            ColorPickerFreeDays.Click += ColorPickerFreeDays_Click;
            CheckSaturdaysAsFreedays = AddTo(freeDays, new CheckBox { Content = "Samstage frei" });
            CheckSaturdaysAsFreedays.Click += CheckSaturdaysAsFreedays_Click;
            CheckSundaysAsFreedays = AddTo(freeDays, new CheckBox { Content = "Sonntage frei" });
            CheckSundaysAsFreedays.Click += CheckSundaysAsFreedays_Click;
            // Public holidays check box, followed by the region combos.
            CheckPublicHolidays = AddTo(freeDays, new CheckBox { Content = "Feiertage" });
            CheckPublicHolidays.Click += CheckPublicHolidays_Click;
            // First of four region combos, all empty here, each with its own handler.
            ComboFeiertageStaat = AddTo(freeDays, new ComboBox());
            ComboFeiertageStaat.SelectionChanged += ComboFeiertageStaat_SelectionChanged;
            ComboFeiertageLaender = AddTo(freeDays, new ComboBox());
            ComboFeiertageLaender.SelectionChanged += ComboFeiertageLaender_SelectionChanged;
            ComboFeiertageLaenderSchweiz = AddTo(freeDays, new ComboBox());
            ComboFeiertageLaenderSchweiz.SelectionChanged += ComboFeiertageLaenderSchweiz_SelectionChanged;
            ComboFeiertageLaenderAu = AddTo(freeDays, new ComboBox());
            ComboFeiertageLaenderAu.SelectionChanged += ComboFeiertageLaenderAu_SelectionChanged;

            // School holidays expander.
            ExpanderSchoolHolidays = AddTo(days, new Expander { Header = "Schulferien" });
            var schoolHolidays = ContentPanel(ExpanderSchoolHolidays);
            ColorPickerSchoolHolidays = AddTo(schoolHolidays, new Button { Content = "Farbe" });
            ColorPickerSchoolHolidays.Click += ColorPickerSchoolHolidays_Click;
            CheckSchoolHolidays = AddTo(schoolHolidays, new CheckBox { Content = "Schulferien anzeigen" });
            CheckSchoolHolidays.Click += CheckSchoolHolidays_Click;
            // School holiday region combo, empty here.
            ComboSchoolHolidaysLaender = AddTo(schoolHolidays, new ComboBox());
            ComboSchoolHolidaysLaender.SelectionChanged += ComboSchoolHolidaysLaender_SelectionChanged;
            // StackPanel holding only the force check box.
            ControlsSchoolHolidays = AddTo(schoolHolidays, new StackPanel());
            CheckSchoolHolidays_Force = AddTo(ControlsSchoolHolidays, new CheckBox { Content = "Zusatztexte überschreiben" });
            CheckSchoolHolidays_Force.Click += CheckSchoolHolidays_Force_Click;
            // Empty info text, last in the school holiday panel.
            InfoSchoolHolidays = AddTo(schoolHolidays, new TextBlock());

            // Special days expander: a color button and export and import buttons.
            ExpanderSpecialDays = AddTo(days, new Expander { Header = "Besondere Tage" });
            var specialDays = ContentPanel(ExpanderSpecialDays);
            ColorPickerSpecialDays = AddTo(specialDays, new Button { Content = "Farbe" });
            ColorPickerSpecialDays.Click += ColorPickerSpecialDays_Click;
            // Export and import buttons, each with its own handler.
            ButtonSpecialDaysExport = AddTo(specialDays, new Button { Content = "Exportieren" });
            ButtonSpecialDaysExport.Click += ButtonSpecialDaysExport_Click;
            ButtonSpecialDaysImport = AddTo(specialDays, new Button { Content = "Importieren" });
            ButtonSpecialDaysImport.Click += ButtonSpecialDaysImport_Click;

            // Week numbers expander.
            ExpanderWeekNumbers = AddTo(days, new Expander { Header = "Kalenderwochen" });
            var weekNumbers = ContentPanel(ExpanderWeekNumbers);
            CheckShowWeekNumbers = AddTo(weekNumbers, new CheckBox { Content = "Kalenderwochen anzeigen" });
            CheckShowWeekNumbers.Click += CheckShowWeekNumbers_Click;
            // Holds every week number setting below the show check box.
            PanelSettingsWeekNumbers = AddTo(weekNumbers, new StackPanel());
            ButtonSelectFont_WeekNumbers = AddTo(PanelSettingsWeekNumbers, new Button { Content = "Schriftart" });
            ButtonSelectFont_WeekNumbers.Click += ButtonSelectFont_WeekNumbers_Click;
            AddTo(PanelSettingsWeekNumbers, new TextBlock { Text = "Schriftgröße" });
            NumericSizeWeekNumbers = AddTo(PanelSettingsWeekNumbers, new DoubleUpDown());
            NumericSizeWeekNumbers.ValueChanged += NumericSizeWeekNumbers_ValueChanged;
            ColorPickerWeekNumbers = AddTo(PanelSettingsWeekNumbers, new Button { Content = "Farbe" });
            ColorPickerWeekNumbers.Click += ColorPickerWeekNumbers_Click;
            ButtonBoldWeekNumbers = AddTo(PanelSettingsWeekNumbers, new ToggleButton { Content = "Fett" });
            ButtonBoldWeekNumbers.Click += ButtonBoldWeekNumbers_Click;
            PanelWeekNumbersPosition = AddTo(PanelSettingsWeekNumbers, new StackPanel());
            // Left and right share PanelWeekNumbersPosition, so they exclude each other.
            RadioWeekNumbersPosition_Left = AddTo(PanelWeekNumbersPosition, new RadioButton { Content = "Links" });
            // Checked runs also when code sets IsChecked on the left or right radio.
            RadioWeekNumbersPosition_Left.Checked += RadioWeekNumbersPosition_Left_Checked;
            RadioWeekNumbersPosition_Right = AddTo(PanelWeekNumbersPosition, new RadioButton { Content = "Rechts" });
            RadioWeekNumbersPosition_Right.Checked += RadioWeekNumbersPosition_Right_Checked;

            // Extra texts expander.
            ExpanderZusatztexte = AddTo(days, new Expander { Header = "Zusatztexte" });
            var additionalTexts = ContentPanel(ExpanderZusatztexte);
            CheckTextBelowDays = AddTo(additionalTexts, new CheckBox { Content = "Zusatztexte anzeigen" });
            CheckTextBelowDays.Click += CheckTextBelowDays_Click;
            // Settings panel: size box, scale label and box, color radios and color button.
            PanelTextBelowDays_Settings = AddTo(additionalTexts, new StackPanel());
            // Despite its name this field holds a DoubleUpDown, and its handler is
            // DoubleUpDownTextBelowDays_ValueChanged.
            AddTo(PanelTextBelowDays_Settings, new TextBlock { Text = "Schriftgröße" });
            RadioTextBelowDays = AddTo(PanelTextBelowDays_Settings, new DoubleUpDown());
            RadioTextBelowDays.ValueChanged += DoubleUpDownTextBelowDays_ValueChanged;
            // Scale label kept in a field, unlike most labels in this file.
            TextBelowDays_Scale = AddTo(PanelTextBelowDays_Settings, new TextBlock { Text = "Skalierung" });
            UpDownTextBelowDays_Scale = AddTo(PanelTextBelowDays_Settings, new DoubleUpDown());
            UpDownTextBelowDays_Scale.ValueChanged += UpDownTextBelowDays_Scale_ValueChanged;
            // These two radios are the only radios in PanelTextBelowDays_Settings and form a group
            // of two, both using Click.
            RadioTextBelowDaysColor_AsDays = AddTo(PanelTextBelowDays_Settings, new RadioButton { Content = "Farbe wie Tage" });
            RadioTextBelowDaysColor_AsDays.Click += RadioTextBelowDaysColor_AsDays_Click;
            RadioTextBelowDaysColor_Separate = AddTo(PanelTextBelowDays_Settings, new RadioButton { Content = "Eigene Farbe" });
            RadioTextBelowDaysColor_Separate.Click += RadioTextBelowDaysColor_Separate_Click;
            ColorPickerTextBelowDaysColor_Separate = AddTo(PanelTextBelowDays_Settings, new Button { Content = "Farbe" });
            ColorPickerTextBelowDaysColor_Separate.Click += ColorPickerTextBelowDaysColor_Separate_Click;
            // Grid for the extra columns: count label 0, count box 1, width label 2, width box 3.
            GridZusatztexteColumns = AddTo(additionalTexts, new Grid());
            AddTo(GridZusatztexteColumns, new TextBlock { Text = "Anzahl Zusatzspalten" });
            // IntegerUpDown for the number of extra columns, with no range set here.
            UpDownDays_NumberOfZusatzspalten = AddTo(GridZusatztexteColumns, new IntegerUpDown());
            UpDownDays_NumberOfZusatzspalten.ValueChanged += UpDownDays_NumberOfZusatzspalten_ValueChanged;
            AddTo(GridZusatztexteColumns, new TextBlock { Text = "Breite Zusatzspalten" });
            UpDownDaysColumn1Width = AddTo(GridZusatztexteColumns, new DoubleUpDown());
            UpDownDaysColumn1Width.ValueChanged += UpDownDaysColumn1Width_ValueChanged;
            // Export and import buttons after the columns grid.
            ButtonTextBelowDaysExport = AddTo(additionalTexts, new Button { Content = "Exportieren" });
            ButtonTextBelowDaysExport.Click += ButtonTextBelowDaysExport_Click;
            ButtonTextBelowDaysImport = AddTo(additionalTexts, new Button { Content = "Importieren" });
            ButtonTextBelowDaysImport.Click += ButtonTextBelowDaysImport_Click;

            // Layout expander with four preset buttons.
            ExpanderDaysLayout = AddTo(days, new Expander { Header = "Layout" });
            var daysLayout = ContentPanel(ExpanderDaysLayout);
            // Each preset button has its own handler.
            ButtonDataLayout00 = AddTo(daysLayout, new Button { Content = "Standardkalender" });
            ButtonDataLayout00.Click += ButtonDataLayout00_Click;
            ButtonDataLayout01 = AddTo(daysLayout, new Button { Content = "Tage in einer Zeile" });
            ButtonDataLayout01.Click += ButtonDataLayout01_Click;
            ButtonDataLayout02 = AddTo(daysLayout, new Button { Content = "Tage in einer Spalte" });
            ButtonDataLayout02.Click += ButtonDataLayout02_Click;
            ButtonDataLayout03 = AddTo(daysLayout, new Button { Content = "Zwei Wochen" });
            ButtonDataLayout03.Click += ButtonDataLayout03_Click;

            // Background and lines expander for the day grid.
            ExpanderDaysBackground = AddTo(days, new Expander { Header = "Hintergrund und Linien" });
            var daysBackground = ContentPanel(ExpanderDaysBackground);
            CheckMatrixBackground = AddTo(daysBackground, new CheckBox { Content = "Hintergrund" });
            CheckMatrixBackground.Click += CheckMatrixBackground_Click;
            // Background grid with a single color button in row 0.
            GridMatrixBackground = AddTo(daysBackground, new Grid());
            ColorPickerMatrixBackground = AddTo(GridMatrixBackground, new Button { Content = "Farbe" });
            ColorPickerMatrixBackground.Click += ColorPickerMatrixBackground_Click;
            CheckMatrixBorder = AddTo(daysBackground, new CheckBox { Content = "Rahmen" });
            CheckMatrixBorder.Click += CheckMatrixBorder_Click;
            // Border grid: thickness label 0, box 1, color button 2.
            GridMatrixBorder = AddTo(daysBackground, new Grid());
            AddTo(GridMatrixBorder, new TextBlock { Text = "Rahmenstärke" });
            UpDownMatrixBorderThickness = AddTo(GridMatrixBorder, new DoubleUpDown());
            UpDownMatrixBorderThickness.ValueChanged += UpDownMatrixBorderThickness_ValueChanged;
            ColorPickerMatrixBorder = AddTo(GridMatrixBorder, new Button { Content = "Rahmenfarbe" });
            ColorPickerMatrixBorder.Click += ColorPickerMatrixBorder_Click;
            CheckMatrixLinesH = AddTo(daysBackground, new CheckBox { Content = "Horizontale Linien" });
            CheckMatrixLinesH.Click += CheckMatrixLinesH_Click;
            // Horizontal lines grid: thickness label, box, two radios and two color buttons, six
            // rows.
            GridMatrixLinesH = AddTo(daysBackground, new Grid());
            AddTo(GridMatrixLinesH, new TextBlock { Text = "Linienstärke" });
            UpDownMatrixLinesHThickness = AddTo(GridMatrixLinesH, new DoubleUpDown());
            UpDownMatrixLinesHThickness.ValueChanged += UpDownMatrixLinesHThickness_ValueChanged;
            // The horizontal line radios sit in GridMatrixLinesH and the vertical ones in
            // GridMatrixLinesV, so each direction has its own solid or gradient choice.
            RadioMatrixLinesHBackgroundSolid = AddTo(GridMatrixLinesH, new RadioButton { Content = "Einfarbig" });
            RadioMatrixLinesHBackgroundSolid.Click += RadioMatrixLinesHBackgroundSolid_Click;
            RadioMatrixLinesHBackgroundLinearGradient = AddTo(GridMatrixLinesH, new RadioButton { Content = "Farbverlauf" });
            RadioMatrixLinesHBackgroundLinearGradient.Click += RadioMatrixLinesHBackgroundLinearGradient_Click;
            // First and second colors of the horizontal lines.
            ColorPickerMatrixLinesH = AddTo(GridMatrixLinesH, new Button { Content = "Farbe 1" });
            ColorPickerMatrixLinesH.Click += ColorPickerMatrixLinesH_Click;
            ColorPickerMatrixLinesH2 = AddTo(GridMatrixLinesH, new Button { Content = "Farbe 2" });
            ColorPickerMatrixLinesH2.Click += ColorPickerMatrixLinesH2_Click;
            CheckMatrixLinesV = AddTo(daysBackground, new CheckBox { Content = "Vertikale Linien" });
            CheckMatrixLinesV.Click += CheckMatrixLinesV_Click;
            // Vertical lines grid, with the same six rows as the horizontal one.
            GridMatrixLinesV = AddTo(daysBackground, new Grid());
            AddTo(GridMatrixLinesV, new TextBlock { Text = "Linienstärke" });
            UpDownMatrixLinesVThickness = AddTo(GridMatrixLinesV, new DoubleUpDown());
            UpDownMatrixLinesVThickness.ValueChanged += UpDownMatrixLinesVThickness_ValueChanged;
            RadioMatrixLinesVBackgroundSolid = AddTo(GridMatrixLinesV, new RadioButton { Content = "Einfarbig" });
            RadioMatrixLinesVBackgroundSolid.Click += RadioMatrixLinesVBackgroundSolid_Click;
            RadioMatrixLinesVBackgroundLinearGradient = AddTo(GridMatrixLinesV, new RadioButton { Content = "Farbverlauf" });
            RadioMatrixLinesVBackgroundLinearGradient.Click += RadioMatrixLinesVBackgroundLinearGradient_Click;
            ColorPickerMatrixLinesV = AddTo(GridMatrixLinesV, new Button { Content = "Farbe 1" });
            ColorPickerMatrixLinesV.Click += ColorPickerMatrixLinesV_Click;
            ColorPickerMatrixLinesV2 = AddTo(GridMatrixLinesV, new Button { Content = "Farbe 2" });
            ColorPickerMatrixLinesV2.Click += ColorPickerMatrixLinesV2_Click;
            // Corner radius panel, last before the skew expander.
            PanelMatrixRundung = AddTo(daysBackground, new StackPanel());
            AddTo(PanelMatrixRundung, new TextBlock { Text = "Eckenradius" });
            UpDownMatrixBorderRadius = AddTo(PanelMatrixRundung, new DoubleUpDown());
            UpDownMatrixBorderRadius.ValueChanged += UpDownMatrixBorderRadius_ValueChanged;

            // Skew expander, the last nested expander in ExpanderDays.
            ExpanderDaysSkew = AddTo(days, new Expander { Header = "Neigung" });
            var skew = ContentPanel(ExpanderDaysSkew);
            AddTo(skew, new TextBlock { Text = "Neigung X (°)" });
            UpDownDaysSkewX = AddTo(skew, new DoubleUpDown());
            UpDownDaysSkewX.ValueChanged += UpDownDaysSkewX_ValueChanged;
            AddTo(skew, new TextBlock { Text = "Neigung Y (°)" });
            UpDownDaysSkewY = AddTo(skew, new DoubleUpDown());
            UpDownDaysSkewY.ValueChanged += UpDownDaysSkewY_ValueChanged;
        }

        /// <summary>
        /// Settings for small month thumbnails placed on a page, with their own fonts, colors,
        /// holidays and week numbers, separate from the main day grid.
        /// </summary>
        private void BuildMonthThumbsExpander()
        {
            // Month thumbnail expander, placed after the days expander.
            ExpanderMonthThumbs = AddTo(PanelEditorExpanders, new Expander { Header = "Daten-Vorschaufelder" });
            // The nested week number expander bubbles its Expanded and Collapsed events up to
            // these handlers too.
            ExpanderMonthThumbs.Expanded += ExpanderMonthThumbs_Expanded;
            ExpanderMonthThumbs.Collapsed += ExpanderMonthThumbs_Collapsed;
            var thumbs = ContentPanel(ExpanderMonthThumbs);
            // Fixed info text about applying thumbnail settings to other pages.
            InfoApplySettingsMonthThumbs = AddTo(thumbs, new TextBlock { Text = "Für andere Seiten: 'Einstellungen übernehmen -> Daten-Vorschaufelder'" });
            // Add button, placed before the month and year selection.
            ButtonAddMonthThumb = AddTo(thumbs, new Button { Content = "Daten-Vorschaufeld hinzufügen" });
            ButtonAddMonthThumb.Click += ButtonAddMonthThumb_Click;
            // Month combo whose items are plain strings, so SelectedItem is a string and not a
            // ComboBoxItem.
            ComboMonthThumbSelectMonth = AddTo(thumbs, new ComboBox());
            // January to December: SelectedIndex + 1 is the month of the thumb. Filled before the
            // handler is attached, so the first selection raises nothing.
            foreach (string strMonth in new[] { "Januar", "Februar", "März", "April", "Mai", "Juni", "Juli", "August", "September", "Oktober", "November", "Dezember" })
                ComboMonthThumbSelectMonth.Items.Add(strMonth);
            ComboMonthThumbSelectMonth.SelectedIndex = 0;
            ComboMonthThumbSelectMonth.SelectionChanged += ComboMonthThumbSelectMonth_SelectionChanged;
            // Year combo, empty here and with its handler attached.
            ComboMonthThumbSelectYear = AddTo(thumbs, new ComboBox());
            ComboMonthThumbSelectYear.SelectionChanged += ComboMonthThumbSelectYear_SelectionChanged;
            // Holds every thumbnail setting, so hiding it hides all of them, including the week
            // number expander.
            PanelMonthThumbsData = AddTo(thumbs, new StackPanel());
            AddTo(PanelMonthThumbsData, new TextBlock { Text = "Spaltenbreite" });
            UpDownMonthThumbDaysColumns = AddTo(PanelMonthThumbsData, new DoubleUpDown());
            UpDownMonthThumbDaysColumns.ValueChanged += UpDownMonthThumbDaysColumns_ValueChanged;
            AddTo(PanelMonthThumbsData, new TextBlock { Text = "Zeilenhöhe" });
            UpDownMonthThumbDaysRows = AddTo(PanelMonthThumbsData, new DoubleUpDown());
            UpDownMonthThumbDaysRows.ValueChanged += UpDownMonthThumbDaysRows_ValueChanged;
            AddTo(PanelMonthThumbsData, new TextBlock { Text = "Position X (%)" });
            UpDownMonthThumbDaysPosX = AddTo(PanelMonthThumbsData, new DoubleUpDown());
            UpDownMonthThumbDaysPosX.ValueChanged += UpDownMonthThumbDaysPosX_ValueChanged;
            AddTo(PanelMonthThumbsData, new TextBlock { Text = "Position Y (%)" });
            UpDownMonthThumbDaysPosY = AddTo(PanelMonthThumbsData, new DoubleUpDown());
            UpDownMonthThumbDaysPosY.ValueChanged += UpDownMonthThumbDaysPosY_ValueChanged;
            Check_ShowMonthThumbsYear = AddTo(PanelMonthThumbsData, new CheckBox { Content = "Jahr anzeigen" });
            Check_ShowMonthThumbsYear.Click += Check_ShowMonthThumbsYear_Click;
            // Alignment panel: left and centre buttons.
            PanelMonthThumbs_MonthNameAlignment = AddTo(PanelMonthThumbsData, new StackPanel());
            // Plain Buttons, not ToggleButtons, so they keep no pressed state.
            ButtonMonthThumbs_TitelAlignmentLeft = AddTo(PanelMonthThumbs_MonthNameAlignment, new Button { Content = "Titel links" });
            ButtonMonthThumbs_TitelAlignmentLeft.Click += ButtonMonthThumbs_TitelAlignmentLeft_Click;
            ButtonMonthThumbs_TitelAlignmentCenter = AddTo(PanelMonthThumbs_MonthNameAlignment, new Button { Content = "Titel zentriert" });
            ButtonMonthThumbs_TitelAlignmentCenter.Click += ButtonMonthThumbs_TitelAlignmentCenter_Click;
            // Title font, size, color and bold follow in this order.
            ButtonSelectFont_MonthThumbsTitle = AddTo(PanelMonthThumbsData, new Button { Content = "Schriftart Titel" });
            ButtonSelectFont_MonthThumbsTitle.Click += ButtonSelectFont_MonthThumbsTitle_Click;
            AddTo(PanelMonthThumbsData, new TextBlock { Text = "Schriftgröße Titel" });
            NumericSizeMonthThumbsTitle = AddTo(PanelMonthThumbsData, new DoubleUpDown());
            NumericSizeMonthThumbsTitle.ValueChanged += NumericSizeMonthThumbsTitle_ValueChanged;
            ColorPickerMonthThumbsTitle = AddTo(PanelMonthThumbsData, new Button { Content = "Farbe Titel" });
            ColorPickerMonthThumbsTitle.Click += ColorPickerMonthThumbsTitle_Click;
            ButtonBoldMonthThumbsTitle = AddTo(PanelMonthThumbsData, new ToggleButton { Content = "Titel fett" });
            ButtonBoldMonthThumbsTitle.Click += ButtonBoldMonthThumbsTitle_Click;
            // Day names show check box, followed by their font, size, color and bold.
            Check_ShowMonthThumbsDayNames = AddTo(PanelMonthThumbsData, new CheckBox { Content = "Tagesnamen anzeigen" });
            Check_ShowMonthThumbsDayNames.Click += Check_ShowMonthThumbsDayNames_Click;
            ButtonSelectFont_MonthThumbsDayNames = AddTo(PanelMonthThumbsData, new Button { Content = "Schriftart Tagesnamen" });
            ButtonSelectFont_MonthThumbsDayNames.Click += ButtonSelectFont_MonthThumbsDayNames_Click;
            AddTo(PanelMonthThumbsData, new TextBlock { Text = "Schriftgröße Tagesnamen" });
            NumericSizeMonthThumbsDayNames = AddTo(PanelMonthThumbsData, new DoubleUpDown());
            NumericSizeMonthThumbsDayNames.ValueChanged += NumericSizeMonthThumbsDayNames_ValueChanged;
            ColorPickerMonthThumbsDayNames = AddTo(PanelMonthThumbsData, new Button { Content = "Farbe Tagesnamen" });
            ColorPickerMonthThumbsDayNames.Click += ColorPickerMonthThumbsDayNames_Click;
            ButtonBoldMonthThumbsDayNames = AddTo(PanelMonthThumbsData, new ToggleButton { Content = "Tagesnamen fett" });
            ButtonBoldMonthThumbsDayNames.Click += ButtonBoldMonthThumbsDayNames_Click;
            ButtonSelectFont_MonthThumbsWorkingDays = AddTo(PanelMonthThumbsData, new Button { Content = "Schriftart Arbeitstage" });
            ButtonSelectFont_MonthThumbsWorkingDays.Click += ButtonSelectFont_MonthThumbsWorkingDays_Click;
            AddTo(PanelMonthThumbsData, new TextBlock { Text = "Schriftgröße Arbeitstage" });
            NumericSizeMonthThumbsWorkingDays = AddTo(PanelMonthThumbsData, new DoubleUpDown());
            NumericSizeMonthThumbsWorkingDays.ValueChanged += NumericSizeMonthThumbsWorkingDays_ValueChanged;
            ColorPickerMonthThumbsWorkingDays = AddTo(PanelMonthThumbsData, new Button { Content = "Farbe Arbeitstage" });
            ColorPickerMonthThumbsWorkingDays.Click += ColorPickerMonthThumbsWorkingDays_Click;
            ButtonBoldMonthThumbsWorkingDays = AddTo(PanelMonthThumbsData, new ToggleButton { Content = "Arbeitstage fett" });
            ButtonBoldMonthThumbsWorkingDays.Click += ButtonBoldMonthThumbsWorkingDays_Click;
            ColorPickerMonthThumbsFreeDays = AddTo(PanelMonthThumbsData, new Button { Content = "Farbe freie Tage" });
            ColorPickerMonthThumbsFreeDays.Click += ColorPickerMonthThumbsFreeDays_Click;
            // Free days panel: two weekend check boxes, a holidays check box, four region combos
            // and background options.
            PanelMonthThumbsFreedays = AddTo(PanelMonthThumbsData, new StackPanel());
            CheckMonthThumbsSaturdaysAsFreedays = AddTo(PanelMonthThumbsFreedays, new CheckBox { Content = "Samstage frei" });
            CheckMonthThumbsSaturdaysAsFreedays.Click += CheckMonthThumbsSaturdaysAsFreedays_Click;
            CheckMonthThumbsSundaysAsFreedays = AddTo(PanelMonthThumbsFreedays, new CheckBox { Content = "Sonntage frei" });
            CheckMonthThumbsSundaysAsFreedays.Click += CheckMonthThumbsSundaysAsFreedays_Click;
            CheckMonthThumbsPublicHolidays = AddTo(PanelMonthThumbsFreedays, new CheckBox { Content = "Feiertage" });
            CheckMonthThumbsPublicHolidays.Click += CheckMonthThumbsPublicHolidays_Click;
            // Four region combos, empty here, each with its own handler.
            ComboMonthThumbsFeiertageStaat = AddTo(PanelMonthThumbsFreedays, new ComboBox());
            ComboMonthThumbsFeiertageStaat.SelectionChanged += ComboMonthThumbsFeiertageStaat_SelectionChanged;
            ComboMonthThumbsFeiertageLaender = AddTo(PanelMonthThumbsFreedays, new ComboBox());
            ComboMonthThumbsFeiertageLaender.SelectionChanged += ComboMonthThumbsFeiertageLaender_SelectionChanged;
            ComboMonthThumbsFeiertageLaenderSchweiz = AddTo(PanelMonthThumbsFreedays, new ComboBox());
            ComboMonthThumbsFeiertageLaenderSchweiz.SelectionChanged += ComboMonthThumbsFeiertageLaenderSchweiz_SelectionChanged;
            ComboMonthThumbsFeiertageLaenderAu = AddTo(PanelMonthThumbsFreedays, new ComboBox());
            ComboMonthThumbsFeiertageLaenderAu.SelectionChanged += ComboMonthThumbsFeiertageLaenderAu_SelectionChanged;
            // Background check box and color for holidays.
            CheckMonthThumbsPublicHolidaysBackground = AddTo(PanelMonthThumbsFreedays, new CheckBox { Content = "Feiertage hinterlegen" });
            CheckMonthThumbsPublicHolidaysBackground.Click += CheckMonthThumbsPublicHolidaysBackground_Click;
            ColorPickerMonthThumbsFreeDaysBackground = AddTo(PanelMonthThumbsFreedays, new Button { Content = "Hintergrund freie Tage" });
            ColorPickerMonthThumbsFreeDaysBackground.Click += ColorPickerMonthThumbsFreeDaysBackground_Click;
            // School holiday color, background check box and background color, directly in
            // PanelMonthThumbsData.
            ColorPickerMonthThumbsSchoolHolidays = AddTo(PanelMonthThumbsData, new Button { Content = "Farbe Schulferien" });
            ColorPickerMonthThumbsSchoolHolidays.Click += ColorPickerMonthThumbsSchoolHolidays_Click;
            CheckMonthThumbsSchoolHolidaysBackground = AddTo(PanelMonthThumbsData, new CheckBox { Content = "Schulferien hinterlegen" });
            CheckMonthThumbsSchoolHolidaysBackground.Click += CheckMonthThumbsSchoolHolidaysBackground_Click;
            ColorPickerMonthThumbsSchoolHolidaysBackground = AddTo(PanelMonthThumbsData, new Button { Content = "Hintergrund Schulferien" });
            ColorPickerMonthThumbsSchoolHolidaysBackground.Click += ColorPickerMonthThumbsSchoolHolidaysBackground_Click;
            // School holidays panel: show check box, region combo and info text.
            PanelMonthThumbsSchoolHolidays = AddTo(PanelMonthThumbsData, new StackPanel());
            CheckMonthThumbsSchoolHolidays = AddTo(PanelMonthThumbsSchoolHolidays, new CheckBox { Content = "Schulferien anzeigen" });
            CheckMonthThumbsSchoolHolidays.Click += CheckMonthThumbsSchoolHolidays_Click;
            ComboMonthThumbsSchoolHolidaysLaender = AddTo(PanelMonthThumbsSchoolHolidays, new ComboBox());
            ComboMonthThumbsSchoolHolidaysLaender.SelectionChanged += ComboMonthThumbsSchoolHolidaysLaender_SelectionChanged;
            // Empty info text, last in the school holiday panel.
            InfoSchoolHolidaysMonthThumbs = AddTo(PanelMonthThumbsSchoolHolidays, new TextBlock());

            // The week number expander sits inside PanelMonthThumbsData, so hiding that panel also
            // hides it.
            ExpanderMonthThumbWeekNumbers = AddTo(PanelMonthThumbsData, new Expander { Header = "Kalenderwochen" });
            // ContentPanel sets the nested expander's content to a StackPanel.
            var thumbWeekNumbers = ContentPanel(ExpanderMonthThumbWeekNumbers);
            CheckMonthThumbsShowWeekNumbers = AddTo(thumbWeekNumbers, new CheckBox { Content = "Kalenderwochen anzeigen" });
            CheckMonthThumbsShowWeekNumbers.Click += CheckMonthThumbsShowWeekNumbers_Click;
            PanelSettingsWeekNumbers_MonthThumbs = AddTo(thumbWeekNumbers, new StackPanel());
            ButtonSelectFont_MonthThumbsWeekNumbers = AddTo(PanelSettingsWeekNumbers_MonthThumbs, new Button { Content = "Schriftart" });
            ButtonSelectFont_MonthThumbsWeekNumbers.Click += ButtonSelectFont_MonthThumbsWeekNumbers_Click;
            AddTo(PanelSettingsWeekNumbers_MonthThumbs, new TextBlock { Text = "Schriftgröße" });
            NumericSizeMonthThumbsWeekNumbers = AddTo(PanelSettingsWeekNumbers_MonthThumbs, new DoubleUpDown());
            NumericSizeMonthThumbsWeekNumbers.ValueChanged += NumericSizeMonthThumbsWeekNumbers_ValueChanged;
            ColorPickerMonthThumbsWeekNumbers = AddTo(PanelSettingsWeekNumbers_MonthThumbs, new Button { Content = "Farbe" });
            ColorPickerMonthThumbsWeekNumbers.Click += ColorPickerMonthThumbsWeekNumbers_Click;
            ButtonBoldMonthThumbsWeekNumbers = AddTo(PanelSettingsWeekNumbers_MonthThumbs, new ToggleButton { Content = "Fett" });
            ButtonBoldMonthThumbsWeekNumbers.Click += ButtonBoldMonthThumbsWeekNumbers_Click;

            // Three layout buttons, the last children of PanelMonthThumbsData.
            ButtonMonthThumbLayout00 = AddTo(PanelMonthThumbsData, new Button { Content = "Standardkalender" });
            ButtonMonthThumbLayout00.Click += ButtonMonthThumbLayout00_Click;
            ButtonMonthThumbLayout01 = AddTo(PanelMonthThumbsData, new Button { Content = "Tage in einer Zeile" });
            ButtonMonthThumbLayout01.Click += ButtonMonthThumbLayout01_Click;
            ButtonMonthThumbLayout02 = AddTo(PanelMonthThumbsData, new Button { Content = "Tage in einer Spalte" });
            ButtonMonthThumbLayout02.Click += ButtonMonthThumbLayout02_Click;
        }

        /// <summary>
        /// Expanders for stamps, clip art, rectangles and lines, then the expander that applies
        /// settings to other pages, and the smart guides.
        /// </summary>
        private void BuildObjectExpanders()
        {
            // Stamps expander, the first of the object expanders.
            ExpanderStamps = AddTo(PanelEditorExpanders, new Expander { Header = "Stempel" });
            ExpanderStamps.Expanded += ExpanderStamps_Expanded;
            ExpanderStamps.Collapsed += ExpanderStamps_Collapsed;
            var stamps = ContentPanel(ExpanderStamps);
            ButtonAddStamp = AddTo(stamps, new Button { Content = "Stempel hinzufügen" });
            ButtonAddStamp.Click += ButtonAddStamp_Click;
            AddTo(stamps, new TextBlock { Text = "Breite (%)" });
            // Width in percent of the page width; 5 is the start width of a MyImageControl.
            UpDownStampWidth = AddTo(stamps, new DoubleUpDown { Minimum = 1, Maximum = 100, Value = 5 });
            // The value is set in the initializer before the handler is attached, so no event runs
            // for the start width.
            UpDownStampWidth.ValueChanged += UpDownStampWidth_ValueChanged;
            AddTo(stamps, new TextBlock { Text = "Position X (%)" });
            // Position and rotation boxes with no range set here.
            UpDownStampPosX = AddTo(stamps, new DoubleUpDown());
            UpDownStampPosX.ValueChanged += UpDownStampPosX_ValueChanged;
            AddTo(stamps, new TextBlock { Text = "Position Y (%)" });
            UpDownStampPosY = AddTo(stamps, new DoubleUpDown());
            UpDownStampPosY.ValueChanged += UpDownStampPosY_ValueChanged;
            AddTo(stamps, new TextBlock { Text = "Drehung (°)" });
            UpDownStampRotationZ = AddTo(stamps, new DoubleUpDown());
            UpDownStampRotationZ.ValueChanged += UpDownStampRotationZ_ValueChanged;
            ColorPickerStamp = AddTo(stamps, new Button { Content = "Farbe" });
            ColorPickerStamp.Click += ColorPickerStamp_Click;
            // Stamp text combo, empty here, with its own handler.
            ComboStampText = AddTo(stamps, new ComboBox());
            ComboStampText.SelectionChanged += ComboStampText_SelectionChanged;

            // Clip art expander, after the stamps expander.
            ExpanderCliparts = AddTo(PanelEditorExpanders, new Expander { Header = "Cliparts" });
            ExpanderCliparts.Expanded += ExpanderCliparts_Expanded;
            ExpanderCliparts.Collapsed += ExpanderCliparts_Collapsed;
            var cliparts = ContentPanel(ExpanderCliparts);
            ButtonAddClipArt = AddTo(cliparts, new Button { Content = "Clipart hinzufügen" });
            ButtonAddClipArt.Click += ButtonAddClipArt_Click;
            AddTo(cliparts, new TextBlock { Text = "Breite (%)" });
            // Width in percent of the page width; 5 is about the clip art's own 100 px on a
            // 2000 px page.
            UpDownClipArtWidth = AddTo(cliparts, new DoubleUpDown { Minimum = 1, Maximum = 100, Value = 5 });
            UpDownClipArtWidth.ValueChanged += UpDownClipArtWidth_ValueChanged;
            AddTo(cliparts, new TextBlock { Text = "Position X (%)" });
            UpDownClipArtPosX = AddTo(cliparts, new DoubleUpDown());
            UpDownClipArtPosX.ValueChanged += UpDownClipArtPosX_ValueChanged;
            AddTo(cliparts, new TextBlock { Text = "Position Y (%)" });
            UpDownClipArtPosY = AddTo(cliparts, new DoubleUpDown());
            UpDownClipArtPosY.ValueChanged += UpDownClipArtPosY_ValueChanged;
            AddTo(cliparts, new TextBlock { Text = "Drehung (°)" });
            UpDownClipArtRotationZ = AddTo(cliparts, new DoubleUpDown());
            UpDownClipArtRotationZ.ValueChanged += UpDownClipArtRotationZ_ValueChanged;
            // Theme selector filled through AddItem, so its items are ComboBoxItems.
            ComboClips_Selection = AddTo(cliparts, new ComboBox());
            foreach (string strClips in new[] { "Liebe", "Ostern", "Pflanzen", "Schule", "Tiere", "Weihnachten" })
            {
                AddItem(ComboClips_Selection).Content = strClips;
            }
            // SelectedIndex is set before the handler is attached, so no event runs for it.
            ComboClips_Selection.SelectedIndex = 0;
            // From here on, choosing a theme runs ComboClips_Selection_SelectionChanged.
            ComboClips_Selection.SelectionChanged += ComboClips_Selection_SelectionChanged;
            // The love combo is the only themed combo left visible, which matches the first theme
            // selected above.
            ComboClips_Love = AddTo(cliparts, new ComboBox());
            // All six themed clip art combos share ComboClips_SelectionChanged, which must tell
            // them apart by the sender.
            ComboClips_Love.SelectionChanged += ComboClips_SelectionChanged;
            // Only ComboClips_Selection_SelectionChanged shows or hides the theme lists, and it
            // does nothing before init is ready, so they start as it sets them for Liebe.
            ComboClips_Easter = AddTo(cliparts, new ComboBox { Visibility = Visibility.Collapsed });
            ComboClips_Easter.SelectionChanged += ComboClips_SelectionChanged;
            ComboClips_School = AddTo(cliparts, new ComboBox { Visibility = Visibility.Collapsed });
            ComboClips_School.SelectionChanged += ComboClips_SelectionChanged;
            ComboClips_Plant = AddTo(cliparts, new ComboBox { Visibility = Visibility.Collapsed });
            ComboClips_Plant.SelectionChanged += ComboClips_SelectionChanged;
            ComboClips_Animals = AddTo(cliparts, new ComboBox { Visibility = Visibility.Collapsed });
            ComboClips_Animals.SelectionChanged += ComboClips_SelectionChanged;
            ComboClips_Christmas = AddTo(cliparts, new ComboBox { Visibility = Visibility.Collapsed });
            ComboClips_Christmas.SelectionChanged += ComboClips_SelectionChanged;

            // Rectangles expander.
            ExpanderRectangles = AddTo(PanelEditorExpanders, new Expander { Header = "Rechtecke" });
            ExpanderRectangles.Expanded += ExpanderRectangles_Expanded;
            ExpanderRectangles.Collapsed += ExpanderRectangles_Collapsed;
            var rectangles = ContentPanel(ExpanderRectangles);
            ButtonAddRectangle = AddTo(rectangles, new Button { Content = "Rechteck hinzufügen" });
            ButtonAddRectangle.Click += ButtonAddRectangle_Click;
            // Holds every rectangle setting under the add button.
            PanelRectanglesControls = AddTo(rectangles, new StackPanel());
            AddTo(PanelRectanglesControls, new TextBlock { Text = "Breite (%)" });
            UpDownRectangleWidth = AddTo(PanelRectanglesControls, new DoubleUpDown());
            UpDownRectangleWidth.ValueChanged += UpDownRectangleWidth_ValueChanged;
            AddTo(PanelRectanglesControls, new TextBlock { Text = "Höhe (%)" });
            UpDownRectangleHeight = AddTo(PanelRectanglesControls, new DoubleUpDown());
            UpDownRectangleHeight.ValueChanged += UpDownRectangleHeight_ValueChanged;
            AddTo(PanelRectanglesControls, new TextBlock { Text = "Position X (%)" });
            UpDownRectanglePosX = AddTo(PanelRectanglesControls, new DoubleUpDown());
            UpDownRectanglePosX.ValueChanged += UpDownRectanglePosX_ValueChanged;
            CheckRectangleCenterX = AddTo(PanelRectanglesControls, new CheckBox { Content = "Horizontal zentrieren" });
            CheckRectangleCenterX.Click += CheckRectangleCenterX_Click;
            AddTo(PanelRectanglesControls, new TextBlock { Text = "Position Y (%)" });
            UpDownRectanglePosY = AddTo(PanelRectanglesControls, new DoubleUpDown());
            UpDownRectanglePosY.ValueChanged += UpDownRectanglePosY_ValueChanged;
            AddTo(PanelRectanglesControls, new TextBlock { Text = "Drehung (°)" });
            UpDownRectangleRotationZ = AddTo(PanelRectanglesControls, new DoubleUpDown());
            UpDownRectangleRotationZ.ValueChanged += UpDownRectangleRotationZ_ValueChanged;
            ColorPickerRectangleBackground1 = AddTo(PanelRectanglesControls, new Button { Content = "Farbe" });
            ColorPickerRectangleBackground1.Click += ColorPickerRectangleBackground1_Click;
            AddTo(PanelRectanglesControls, new TextBlock { Text = "Eckenradius" });
            UpDownRectangleBorderRadius = AddTo(PanelRectanglesControls, new DoubleUpDown());
            UpDownRectangleBorderRadius.ValueChanged += UpDownRectangleBorderRadius_ValueChanged;
            CheckRectangleBorder = AddTo(PanelRectanglesControls, new CheckBox { Content = "Rahmen" });
            CheckRectangleBorder.Click += CheckRectangleBorder_Click;
            // Border grid: thickness label 0, box 1, color button 2.
            GridRectangleStroke = AddTo(PanelRectanglesControls, new Grid());
            AddTo(GridRectangleStroke, new TextBlock { Text = "Rahmenstärke" });
            UpDownRectangleBorderThickness = AddTo(GridRectangleStroke, new DoubleUpDown());
            UpDownRectangleBorderThickness.ValueChanged += UpDownRectangleBorderThickness_ValueChanged;
            ColorPickerRectangleBorder = AddTo(GridRectangleStroke, new Button { Content = "Rahmenfarbe" });
            ColorPickerRectangleBorder.Click += ColorPickerRectangleBorder_Click;
            // Mask check box, followed by the mask combo.
            CheckRectangleOpacityBrushFromImage = AddTo(PanelRectanglesControls, new CheckBox { Content = "Maske" });
            CheckRectangleOpacityBrushFromImage.Click += CheckRectangleOpacityBrushFromImage_Click;
            ComboRectangleOpacityBrushFromImage = AddTo(PanelRectanglesControls, new ComboBox());
            // The Tag is the mask name that ShowOpacityBrushFromImage loads from Masks/.
            ComboRectangleOpacityBrushFromImage.Items.Add(new ComboBoxItem { Content = "Maske 1", Tag = "mask01" });
            ComboRectangleOpacityBrushFromImage.Items.Add(new ComboBoxItem { Content = "Maske 2", Tag = "mask02" });
            // No SelectedIndex is set on this combo, so it starts with no mask selected and its
            // handler does not run during construction.
            ComboRectangleOpacityBrushFromImage.SelectionChanged += ComboRectangleOpacityBrushFromImage_SelectionChanged;

            // Lines expander.
            ExpanderLines = AddTo(PanelEditorExpanders, new Expander { Header = "Linien" });
            ExpanderLines.Expanded += ExpanderLines_Expanded;
            ExpanderLines.Collapsed += ExpanderLines_Collapsed;
            var lines = ContentPanel(ExpanderLines);
            ButtonAddLine = AddTo(lines, new Button { Content = "Linie hinzufügen" });
            ButtonAddLine.Click += ButtonAddLine_Click;
            // Holds every line setting under the add button.
            PanelLinesControls = AddTo(lines, new StackPanel());
            AddTo(PanelLinesControls, new TextBlock { Text = "Länge (%)" });
            // Length and thickness are given in percent.
            UpDownLineLength = AddTo(PanelLinesControls, new DoubleUpDown());
            UpDownLineLength.ValueChanged += UpDownLineLength_ValueChanged;
            AddTo(PanelLinesControls, new TextBlock { Text = "Linienstärke (%)" });
            UpDownLineThickness = AddTo(PanelLinesControls, new DoubleUpDown());
            UpDownLineThickness.ValueChanged += UpDownLineThickness_ValueChanged;
            AddTo(PanelLinesControls, new TextBlock { Text = "Position X (%)" });
            UpDownLinePosX = AddTo(PanelLinesControls, new DoubleUpDown());
            UpDownLinePosX.ValueChanged += UpDownLinePosX_ValueChanged;
            AddTo(PanelLinesControls, new TextBlock { Text = "Position Y (%)" });
            UpDownLinePosY = AddTo(PanelLinesControls, new DoubleUpDown());
            UpDownLinePosY.ValueChanged += UpDownLinePosY_ValueChanged;
            AddTo(PanelLinesControls, new TextBlock { Text = "Drehung (°)" });
            UpDownLinesRotationZ = AddTo(PanelLinesControls, new DoubleUpDown());
            UpDownLinesRotationZ.ValueChanged += UpDownLinesRotationZ_ValueChanged;
            // Both line color radios share OnSetLineColor and form one group inside
            // PanelLinesControls.
            RadioBackgroundLine_Solid = AddTo(PanelLinesControls, new RadioButton { Content = "Einfarbig" });
            RadioBackgroundLine_Solid.Click += OnSetLineColor;
            ColorPickerLinesBackground1 = AddTo(PanelLinesControls, new Button { Content = "Farbe 1" });
            ColorPickerLinesBackground1.Click += ColorPickerLinesBackground1_Click;
            RadioBackgroundLine_LinearGradient = AddTo(PanelLinesControls, new RadioButton { Content = "Farbverlauf" });
            RadioBackgroundLine_LinearGradient.Click += OnSetLineColor;
            ColorPickerLinesBackground2 = AddTo(PanelLinesControls, new Button { Content = "Farbe 2" });
            ColorPickerLinesBackground2.Click += ColorPickerLinesBackground2_Click;
            // Warning text, invisible through Opacity 0 but still taking layout space.
            TextInfoLineWarning = AddTo(PanelLinesControls, new TextBlock { Opacity = 0, Text = "Die Linie muss auf der Seite bleiben." });
            var storyLineWarning = new Storyboard();
            // Same fade as the apply-settings text: 2 s in and 2 s out, ending at 0.
            storyLineWarning.Children.Add(new DoubleAnimation(0, 1, System.TimeSpan.FromSeconds(2)) { AutoReverse = true });
            Storyboard.SetTarget(storyLineWarning, TextInfoLineWarning);
            Storyboard.SetTargetProperty(storyLineWarning, new PropertyPath(UIElement.OpacityProperty));
            // The warning storyboard also lives only in Resources, under its own key.
            Resources.Add("Storyboard_TextInfoLineWarning", storyLineWarning);

            // Apply-settings expander.
            ExpanderApplySettings = AddTo(PanelEditorExpanders, new Expander { Header = "Einstellungen übernehmen" });
            ExpanderApplySettings.Expanded += ExpanderApplySettings_Expanded;
            ExpanderApplySettings.Collapsed += ExpanderApplySettings_Collapsed;
            var apply = ContentPanel(ExpanderApplySettings);
            // One check box per object kind, each with its own Click handler except the three
            // noted below.
            CheckApply_Background = AddTo(apply, new CheckBox { Content = "Hintergrund" });
            CheckApply_Background.Click += CheckApply_Background_Click;
            CheckApply_DataMatrix = AddTo(apply, new CheckBox { Content = "Datenfeld" });
            CheckApply_DataMatrix.Click += CheckApply_DataMatrix_Click;
            CheckApply_MonthThumbs = AddTo(apply, new CheckBox { Content = "Daten-Vorschaufelder" });
            CheckApply_MonthThumbs.Click += CheckApply_MonthThumbs_Click;
            CheckApply_Rectangles = AddTo(apply, new CheckBox { Content = "Rechtecke" });
            CheckApply_Rectangles.Click += CheckApply_Rectangles_Click;
            CheckApply_Lines = AddTo(apply, new CheckBox { Content = "Linien" });
            CheckApply_Lines.Click += CheckApply_Lines_Click;
            CheckApply_Images = AddTo(apply, new CheckBox { Content = "Bilder" });
            CheckApply_Images.Click += CheckApply_Images_Click;
            // CheckApply_Images_Content, CheckApply_TextBox_Content and CheckApply_2Cover have no
            // Click handler. They are only read when ButtonApplySettings is clicked.
            CheckApply_Images_Content = AddTo(apply, new CheckBox { Content = "Mit Bildinhalt" });
            // The text box check box has a handler, while its content option has none.
            CheckApply_TextBox = AddTo(apply, new CheckBox { Content = "Textfelder" });
            CheckApply_TextBox.Click += CheckApply_TextBox_Click;
            CheckApply_TextBox_Content = AddTo(apply, new CheckBox { Content = "Mit Textinhalt" });
            CheckApply_2Cover = AddTo(apply, new CheckBox { Content = "Auch auf das Deckblatt" });
            // The button content is a TextBlock kept in a field, so its caption can change without
            // replacing the content.
            ButtonApplySettings = AddTo(apply, new Button());
            ButtonApplySettings.Click += ButtonApplySettings_Click;
            TextButtonApplySettings = new TextBlock { Text = "Einstellungen übernehmen" };
            ButtonApplySettings.Content = TextButtonApplySettings;

            // Guides expander, the last expander in PanelEditorExpanders.
            ExpanderSmartGuides = AddTo(PanelEditorExpanders, new Expander { Header = "Hilfslinien" });
            ExpanderSmartGuides.Expanded += ExpanderSmartGuides_Expanded;
            ExpanderSmartGuides.Collapsed += ExpanderSmartGuides_Collapsed;
            var guides = ContentPanel(ExpanderSmartGuides);
            // Four guide check boxes and two ruler check boxes, each with its own Click handler.
            CheckSmartGuideH = AddTo(guides, new CheckBox { Content = "Horizontale Hilfslinie" });
            CheckSmartGuideH.Click += CheckSmartGuideH_Click;
            CheckSmartGuideH_center = AddTo(guides, new CheckBox { Content = "In der Mitte" });
            CheckSmartGuideH_center.Click += CheckSmartGuideH_center_Click;
            CheckSmartGuideV = AddTo(guides, new CheckBox { Content = "Vertikale Hilfslinie" });
            CheckSmartGuideV.Click += CheckSmartGuideV_Click;
            CheckSmartGuideV_center = AddTo(guides, new CheckBox { Content = "In der Mitte" });
            CheckSmartGuideV_center.Click += CheckSmartGuideV_center_Click;
            CheckRulerH = AddTo(guides, new CheckBox { Content = "Horizontales Lineal" });
            CheckRulerH.Click += CheckRulerH_Click;
            CheckRulerV = AddTo(guides, new CheckBox { Content = "Vertikales Lineal" });
            CheckRulerV.Click += CheckRulerV_Click;
        }

        /// <summary>
        /// Color selector with red, green, blue and alpha values, preset palettes, user colors, a
        /// system dialog and a pipette.
        /// </summary>
        private void BuildColorSelector(Panel parent)
        {
            // Shown by SetSelectedColor and hidden again by a click on the page.
            PanelEditorSelectColors = AddTo(parent, new StackPanel { Visibility = Visibility.Collapsed });
            // Close button at the top of the color selector.
            ButtonCloseColorSelector = AddTo(PanelEditorSelectColors, new Button { Content = "Schließen" });
            ButtonCloseColorSelector.Click += ButtonCloseColorSelector_Click;

            // The value boxes sit side by side in columns. They are placed by hand, because AddTo
            // would give every child a new row.
            var colorValues = AddTo(PanelEditorSelectColors, new Grid());
            // A new ColumnDefinition has Width 1*, so the four columns share the width equally:
            // 200 px gives 50 each, and an alpha width of 0 leaves about 66.7 for each color
            // column.
            colorValues.ColumnDefinitions.Add(new ColumnDefinition());
            colorValues.ColumnDefinitions.Add(new ColumnDefinition());
            colorValues.ColumnDefinitions.Add(new ColumnDefinition());
            // The alpha column is kept in a field so its width can be changed, for example to hide
            // alpha where it does not apply.
            ColorSelectorAlpha = new ColumnDefinition();
            // The alpha column is added fourth, so the alpha box at column 3 uses it.
            colorValues.ColumnDefinitions.Add(ColorSelectorAlpha);
            UpDownColorRed = new DoubleUpDown();
            // Red goes in column 0; the grid has no RowDefinitions, so all four boxes share its
            // single row.
            Grid.SetColumn(UpDownColorRed, 0);
            colorValues.Children.Add(UpDownColorRed);
            UpDownColorRed.ValueChanged += UpDownColorRed_ValueChanged;
            UpDownColorGreen = new DoubleUpDown();
            Grid.SetColumn(UpDownColorGreen, 1);
            colorValues.Children.Add(UpDownColorGreen);
            UpDownColorGreen.ValueChanged += UpDownColorGreen_ValueChanged;
            UpDownColorBlue = new DoubleUpDown();
            Grid.SetColumn(UpDownColorBlue, 2);
            colorValues.Children.Add(UpDownColorBlue);
            UpDownColorBlue.ValueChanged += UpDownColorBlue_ValueChanged;
            // Alpha box in column 3, the ColorSelectorAlpha column.
            UpDownColorAlpha = new DoubleUpDown();
            Grid.SetColumn(UpDownColorAlpha, 3);
            colorValues.Children.Add(UpDownColorAlpha);
            UpDownColorAlpha.ValueChanged += UpDownColorAlpha_ValueChanged;

            // Each predefined list binds to a new collection instance and shows each item through
            // its ColorName property.
            ListPredefinedColorsBasic = AddTo(PanelEditorSelectColors, new ListBox { ItemsSource = new PredefinedColorsBasic(), DisplayMemberPath = "ColorName" });
            ListPredefinedColorsBasic.SelectionChanged += ListPredefinedColorsBasic_SelectionChanged;
            ListPredefinedColorsLight = AddTo(PanelEditorSelectColors, new ListBox { ItemsSource = new PredefinedColorsLight(), DisplayMemberPath = "ColorName" });
            ListPredefinedColorsLight.SelectionChanged += ListPredefinedColorsLight_SelectionChanged;
            ListPredefinedColorsDark = AddTo(PanelEditorSelectColors, new ListBox { ItemsSource = new PredefinedColorsDark(), DisplayMemberPath = "ColorName" });
            ListPredefinedColorsDark.SelectionChanged += ListPredefinedColorsDark_SelectionChanged;
            ListPredefinedColorsOther = AddTo(PanelEditorSelectColors, new ListBox { ItemsSource = new PredefinedColorsOther(), DisplayMemberPath = "ColorName" });
            ListPredefinedColorsOther.SelectionChanged += ListPredefinedColorsOther_SelectionChanged;
            ButtonAddSelfDefinedColor = AddTo(PanelEditorSelectColors, new Button { Content = "Farbe hinzufügen" });
            ButtonAddSelfDefinedColor.Click += ButtonAddSelfDefinedColor_Click;
            ButtonRemoveSelfDefinedColor = AddTo(PanelEditorSelectColors, new Button { Content = "Farbe entfernen" });
            ButtonRemoveSelfDefinedColor.Click += ButtonRemoveSelfDefinedColor_Click;
            // The own-colors list gets no ItemsSource here, only the display path.
            ListPredefinedColorsSelf = AddTo(PanelEditorSelectColors, new ListBox { DisplayMemberPath = "ColorName" });
            ListPredefinedColorsSelf.SelectionChanged += ListPredefinedColorsSelf_SelectionChanged;
            ButtonShowColorDialog = AddTo(PanelEditorSelectColors, new Button { Content = "Weitere Farben" });
            ButtonShowColorDialog.Click += ButtonShowColorDialog_Click;
            // The pipette button content is a TextBlock kept in a field, so its caption can be
            // changed.
            ButtonColorPipette = AddTo(PanelEditorSelectColors, new Button());
            ButtonColorPipette.Click += ButtonColorPipette_Click;
            TextButtonPipette = new TextBlock { Text = "Pipette aktivieren" };
            ButtonColorPipette.Content = TextButtonPipette;
        }

        /// <summary>
        /// Builds the font selector: a collapsed StackPanel with a close button, a TextBlock for
        /// the chosen font and a font list, added to the given parent after the color selector.
        /// </summary>
        private void BuildFontSelector(Panel parent)
        {
            // Collapsed when built, like the color selector.
            PanelEditorSelectFont = AddTo(parent, new StackPanel { Visibility = Visibility.Collapsed });
            ButtonCloseFontSelector = AddTo(PanelEditorSelectFont, new Button { Content = "Schließen" });
            ButtonCloseFontSelector.Click += ButtonCloseFontSelector_Click;
            // Empty TextBlock for the selected font name.
            SelectFont_TextSelectedFont = AddTo(PanelEditorSelectFont, new TextBlock());
            // The font list gets no items here.
            SelectFont_ListBoxFonts = AddTo(PanelEditorSelectFont, new ListBox());
            SelectFont_ListBoxFonts.SelectionChanged += SelectFont_ListBoxFonts_SelectionChanged;
        }

        /// <summary>
        /// Output tab: printing, image export, and the online order with period, address and upload
        /// sub-tabs.
        /// </summary>
        private void BuildOrderTab()
        {
            // Header button of the order tab; its content is set to a TextBlock on the next lines.
            ButtonTabOrder = new Button();
            ButtonTabOrder.Click += ButtonTabOrder_Click;
            // UpdateControlsAfterXML sets the caption for the loaded product; until then it shows
            // the full one.
            Text_TabOrder = new TextBlock { Text = "Drucken / Bestellen" };
            ButtonTabOrder.Content = Text_TabOrder;
            // Fourth AddTab call on MainTabControl, so this tab gets index 3.
            TabOrder = AddTab(MainTabControl, ButtonTabOrder);
            TabOrder.IsEnabled = false;
            var order = ContentPanel(TabOrder);

            // Print expander, the first part of the order tab.
            ExpanderPrintSelf = AddTo(order, new Expander { Header = "Selbst drucken" });
            var print = ContentPanel(ExpanderPrintSelf);
            ButtonPrint = AddTo(print, new Button { Content = "Seite drucken" });
            ButtonPrint.Click += ButtonPrint_Click;
            // The print-all button content is an empty TextBlock kept in a field, so its caption
            // is set elsewhere.
            ButtonPrintAll = AddTo(print, new Button());
            ButtonPrintAll.Click += ButtonPrintAll_Click;
            Text_ButtonPrintAll = new TextBlock();
            ButtonPrintAll.Content = Text_ButtonPrintAll;
            // RadioPrintFit and RadioPrintNoResize have no handlers and are read when printing.
            // They form one group inside the print panel.
            RadioPrintFit = AddTo(print, new RadioButton { Content = "An Papiergröße anpassen" });
            RadioPrintNoResize = AddTo(print, new RadioButton { Content = "Originalgröße" });
            // Rotate check box with no handler, placed after the two size radios.
            CheckPrintRotateAuto = AddTo(print, new CheckBox { Content = "Automatisch drehen" });

            // Single-page image export expander.
            ExpanderSaveAsImageFile = AddTo(order, new Expander { Header = "Seite als Bilddatei speichern" });
            var saveImage = ContentPanel(ExpanderSaveAsImageFile);
            ButtonSaveAsImage = AddTo(saveImage, new Button { Content = "Speichern" });
            ButtonSaveAsImage.Click += ButtonSaveAsImage_Click;
            // SaveAsImage reads the format by index: 0 png, 1 jpg, 2 bmp, 3 pdf.
            ComboSavePageFormat = AddTo(saveImage, new ComboBox { ItemsSource = new[] { "png", "jpg", "bmp", "pdf" }, SelectedIndex = 0 });

            // All-pages export expander.
            ExpanderSaveAsImageFilesYear = AddTo(order, new Expander { Header = "Alle Seiten speichern" });
            var saveYear = ContentPanel(ExpanderSaveAsImageFilesYear);
            // Empty info text at the top of the expander.
            TextSaveAll2ImageFile = AddTo(saveYear, new TextBlock());
            ButtonSaveAsImagesYear = AddTo(saveYear, new Button { Content = "Speichern" });
            ButtonSaveAsImagesYear.Click += ButtonSaveAsImagesYear_Click;
            TextYearSaveAsImage = AddTo(saveYear, new TextBlock { Text = "Jahr:" });
            // Year combo, empty here and without a handler.
            ComboYearSaveAsImage = AddTo(saveYear, new ComboBox());
            // Both format combos take a string array as ItemsSource, so their SelectedItem is a
            // string such as "png", not a ComboBoxItem; SelectedIndex 0 is png.
            ComboSavePageFormatYear = AddTo(saveYear, new ComboBox { ItemsSource = new[] { "png", "jpg", "bmp", "pdf" }, SelectedIndex = 0 });

            ExpanderOrderSyriRel = AddTo(order, new Expander { Header = "Beim SyriRel Printservice bestellen" });
            var orderOnline = ContentPanel(ExpanderOrderSyriRel);
            // Link with no text or NavigateUri here.
            AddLink(orderOnline, new Hyperlink()).RequestNavigate += Hyperlink_WWWTo_RequestNavigate;
            TabOrderData = AddTo(orderOnline, new TabControl());
            // SelectionChanged bubbles, so this handler can also receive it from the combo boxes
            // inside the three order tabs, such as the country and paper combos.
            TabOrderData.SelectionChanged += TabOrderData_SelectionChanged;

            // The order sub-tabs have no header object here. The order in which they are added,
            // period, address, then upload, is their index in TabOrderData.
            TabItemZeitraum = AddTab(TabOrderData, null);
            // Period tab content: start, end and cover controls.
            var period = ContentPanel(TabItemZeitraum);
            TextOrderMonthStart = AddTo(period, new TextBlock());
            // Despite the Radio prefix, the order period fields are IntegerUpDowns.
            RadioOrderMonthStart = AddTo(period, new IntegerUpDown { Minimum = 1, Value = 1 });
            RadioOrderMonthStart.ValueChanged += RadioOrderMonthStart_ValueChanged;
            // Start year, with no range or value set here.
            RadioOrderYearStart = AddTo(period, new IntegerUpDown());
            RadioOrderYearStart.ValueChanged += RadioOrderYearStart_ValueChanged;
            TextOrderWeekNumberStart = AddTo(period, new TextBlock());
            TextOrderMonthEnd = AddTo(period, new TextBlock());
            // End month: Minimum 1 but no Value and no Maximum set here.
            RadioOrderMonthEnd = AddTo(period, new IntegerUpDown { Minimum = 1 });
            RadioOrderMonthEnd.ValueChanged += RadioOrderMonthEnd_ValueChanged;
            RadioOrderYearEnd = AddTo(period, new IntegerUpDown());
            RadioOrderYearEnd.ValueChanged += RadioOrderYearEnd_ValueChanged;
            TextOrderWeekNumberEnd = AddTo(period, new TextBlock());
            // A CheckBox with no Content, followed by a separate TextBlock.
            CheckPrintCover = AddTo(period, new CheckBox());
            CheckPrintCover.Click += CheckPrintCover_Click;
            TextPrintCover = AddTo(period, new TextBlock());
            // Cover year IntegerUpDown with its own handler.
            RadioOrderYearCover = AddTo(period, new IntegerUpDown());
            RadioOrderYearCover.ValueChanged += RadioOrderYearCover_ValueChanged;
            InfoOrderCover = AddTo(period, new TextBlock());

            // Second AddTab call on TabOrderData, so the address tab gets index 1.
            TabItemAnschrift = AddTab(TabOrderData, null);
            var address = ContentPanel(TabItemAnschrift);
            // Salutation combo, empty here.
            ComboAdresseAnrede = AddTo(address, new ComboBox());
            AddTo(address, new TextBlock { Text = "Vorname" });
            BoxVorname = AddTo(address, new TextBox());
            AddTo(address, new TextBlock { Text = "Nachname" });
            BoxNachname = AddTo(address, new TextBox());
            AddTo(address, new TextBlock { Text = "Adresszusatz" });
            BoxZusatz = AddTo(address, new TextBox());
            AddTo(address, new TextBlock { Text = "Straße" });
            BoxStrasse = AddTo(address, new TextBox());
            AddTo(address, new TextBlock { Text = "Hausnummer" });
            BoxHausnummer = AddTo(address, new TextBox());
            // Country combo, empty here; its handler is shared with the delivery country combo.
            BoxLand = AddTo(address, new ComboBox());
            BoxLand.SelectionChanged += BoxLand_SelectionChanged;
            AddTo(address, new TextBlock { Text = "PLZ" });
            BoxPLZ = AddTo(address, new TextBox());
            AddTo(address, new TextBlock { Text = "Ort" });
            BoxOrt = AddTo(address, new TextBox());
            AddTo(address, new TextBlock { Text = "E-Mail" });
            BoxMail = AddTo(address, new TextBox());
            check_DHL_Mail = AddTo(address, new CheckBox { Content = "E-Mail an DHL weitergeben" });
            // Save and load buttons for the address.
            ButtonAdressDataSave = AddTo(address, new Button { Content = "Adresse speichern" });
            ButtonAdressDataSave.Click += ButtonAdressDataSave_Click;
            ButtonAdressDataOpen = AddTo(address, new Button { Content = "Adresse laden" });
            ButtonAdressDataOpen.Click += ButtonAdressDataOpen_Click;
            AddTo(address, new TextBlock { Text = "Bemerkung" });
            // Comment text box, placed before the delivery radios.
            TextBoxKommentar = AddTo(address, new TextBox());
            // The three delivery radios share the address panel and form one group. Their handlers
            // listen only to Checked, so each runs only when its option becomes selected.
            RadioLief01 = AddTo(address, new RadioButton { Content = "Lieferung an Rechnungsanschrift" });
            RadioLief01.Checked += RadioLief01_Click;
            Hinweis_Lief_RG_01 = AddTo(address, new TextBlock());
            RadioLief02 = AddTo(address, new RadioButton { Content = "Abweichende Lieferanschrift" });
            RadioLief02.Checked += RadioLief02_Click;
            Hinweis_Lief_Seperat_01 = AddTo(address, new TextBlock());
            Hinweis_Lief_Seperat_02 = AddTo(address, new TextBlock());
            RadioLief03 = AddTo(address, new RadioButton { Content = "Abholung im Ladengeschäft" });
            RadioLief03.Checked += RadioLief03_Click;
            // Empty StackPanel after the third delivery radio.
            AdresseAbholung = AddTo(address, new StackPanel());
            // Express check box using Click, followed by its info panel.
            CheckExpressversand = AddTo(address, new CheckBox { Content = "Express-Versand" });
            CheckExpressversand.Click += CheckExpressversand_Click;
            // Express info panel with a phone label and a text box.
            InfoExpressversand = AddTo(address, new StackPanel());
            AddTo(InfoExpressversand, new TextBlock { Text = "Telefonnummer" });
            TextBox_Telefon = AddTo(InfoExpressversand, new TextBox());
            // Delivery address panel after the express option.
            PanelLieferanschrift = AddTo(address, new StackPanel());
            ComboAdresseAnredeLief = AddTo(PanelLieferanschrift, new ComboBox());
            AddTo(PanelLieferanschrift, new TextBlock { Text = "Vorname" });
            BoxVornameLief = AddTo(PanelLieferanschrift, new TextBox());
            AddTo(PanelLieferanschrift, new TextBlock { Text = "Nachname" });
            BoxNachnameLief = AddTo(PanelLieferanschrift, new TextBox());
            AddTo(PanelLieferanschrift, new TextBlock { Text = "Adresszusatz" });
            BoxZusatzLief = AddTo(PanelLieferanschrift, new TextBox());
            AddTo(PanelLieferanschrift, new TextBlock { Text = "Straße" });
            BoxStrasseLief = AddTo(PanelLieferanschrift, new TextBox());
            AddTo(PanelLieferanschrift, new TextBlock { Text = "Hausnummer" });
            BoxHausnummerLief = AddTo(PanelLieferanschrift, new TextBox());
            // Delivery country combo, empty here.
            BoxLandLief = AddTo(PanelLieferanschrift, new ComboBox());
            // The delivery country box reuses the billing country handler, which must use the
            // sender to know which address changed.
            BoxLandLief.SelectionChanged += BoxLand_SelectionChanged;
            AddTo(PanelLieferanschrift, new TextBlock { Text = "PLZ" });
            BoxPLZLief = AddTo(PanelLieferanschrift, new TextBox());
            AddTo(PanelLieferanschrift, new TextBlock { Text = "Ort" });
            BoxOrtLief = AddTo(PanelLieferanschrift, new TextBox());
            // The address boxes bind to the Customer that the constructor sets as DataContext. A
            // value its rules reject marks the box, which CheckOrderData reads with
            // Validation.GetHasError. BoxPLZ and BoxPLZLief are bound in UpdateTabAnschrift.
            BoxVorname.SetBinding(TextBox.TextProperty, new Binding("FirstName") { ValidatesOnExceptions = true });
            BoxNachname.SetBinding(TextBox.TextProperty, new Binding("LastName") { ValidatesOnExceptions = true });
            BoxZusatz.SetBinding(TextBox.TextProperty, new Binding("Zusatz") { ValidatesOnExceptions = true });
            BoxStrasse.SetBinding(TextBox.TextProperty, new Binding("Street") { ValidatesOnExceptions = true });
            BoxHausnummer.SetBinding(TextBox.TextProperty, new Binding("StreetNr") { ValidatesOnExceptions = true });
            BoxOrt.SetBinding(TextBox.TextProperty, new Binding("Ort") { ValidatesOnExceptions = true });
            BoxMail.SetBinding(TextBox.TextProperty, new Binding("Mail") { ValidatesOnExceptions = true });
            // ValidatesOnExceptions turns an exception thrown by the bound setter into a
            // validation error on the box. TextBox.Text updates its source on LostFocus by
            // default, so each value reaches the Customer and is checked when the box loses focus.
            BoxVornameLief.SetBinding(TextBox.TextProperty, new Binding("FirstNameLief") { ValidatesOnExceptions = true });
            BoxNachnameLief.SetBinding(TextBox.TextProperty, new Binding("LastNameLief") { ValidatesOnExceptions = true });
            BoxZusatzLief.SetBinding(TextBox.TextProperty, new Binding("ZusatzLief") { ValidatesOnExceptions = true });
            BoxStrasseLief.SetBinding(TextBox.TextProperty, new Binding("StreetLief") { ValidatesOnExceptions = true });
            BoxHausnummerLief.SetBinding(TextBox.TextProperty, new Binding("StreetNrLief") { ValidatesOnExceptions = true });
            BoxOrtLief.SetBinding(TextBox.TextProperty, new Binding("OrtLief") { ValidatesOnExceptions = true });

            // Third AddTab call on TabOrderData, so the upload tab gets index 2.
            TabOrderUpload = AddTab(TabOrderData, null);
            var upload = ContentPanel(TabOrderUpload);
            // Holds every order control, so one Visibility change hides the whole form.
            PanelOrder = AddTo(upload, new StackPanel());
            TextProductType = AddTo(PanelOrder, new TextBlock());
            TextProductSize = AddTo(PanelOrder, new TextBlock());
            TextProductPrice = AddTo(PanelOrder, new TextBlock());
            // Info panel holding one empty hyperlink.
            InfoRueckseitePearl = AddTo(PanelOrder, new StackPanel());
            AddLink(InfoRueckseitePearl, new Hyperlink()).RequestNavigate += Hyperlink_WWWTo_RequestNavigate;
            // Empty StackPanel after the info panel.
            InfoKarton = AddTo(PanelOrder, new StackPanel());

            AddTo(PanelOrder, new TextBlock { Text = "Anzahl" });
            // GridOrderData rows, in call order: count 0, edition 1, paper 2, binding 3, binding
            // colour 4, outer and inner box colours 5 and 6, wall 7, desk 8, foil 9, two-part
            // binding 10.
            GridOrderData = AddTo(PanelOrder, new Grid());
            // Minimum 1 and Value 1 are set before the handler is attached.
            NumericAnzahlProducts = AddTo(GridOrderData, new DoubleUpDown { Minimum = 1, Value = 1 });
            NumericAnzahlProducts.ValueChanged += NumericAnzahlProducts_ValueChanged;
            // Edition combo in row 1. No SelectedIndex is set, so it starts with no selection.
            ComboCalendarPremiumEco = AddTo(GridOrderData, new ComboBox());
            ComboCalendarPremiumEco.SelectionChanged += ComboCalendarPremiumEco_SelectionChanged;
            // The edition items are added in a fixed order, premium then eco. Code that reads the
            // combo by index relies on this order.
            ComboItemCalendarPremium = new ComboBoxItem { Content = "Premium" };
            ComboCalendarPremiumEco.Items.Add(ComboItemCalendarPremium);
            ComboItemCalendarEco = new ComboBoxItem { Content = "Eco" };
            ComboCalendarPremiumEco.Items.Add(ComboItemCalendarEco);
            // UpdateOrderSettings sizes the rows of GridOrderData by index: 1 edition, 2 paper,
            // 3 binding, 4 binding colour, 5 and 6 box colours. A label and its combo therefore
            // share one row, in a horizontal panel.
            var paperRow = AddTo(GridOrderData, new StackPanel { Orientation = Orientation.Horizontal });
            TextComboPaper = AddTo(paperRow, new TextBlock { Text = "Papier:" });
            TextPaperAlbum = AddTo(paperRow, new TextBlock { Text = "Albumpapier" });
            ComboPaper = AddTo(paperRow, new ComboBox());
            ComboPaper.SelectionChanged += ComboPaper_SelectionChanged;
            // Tooltips are TextBlocks kept in fields, so their text can be set after construction.
            ToolTipGlossy = new TextBlock();
            // The order writes the paper item's Content as oberflaeche.
            ItemPaperGlossy = new ComboBoxItem { ToolTip = ToolTipGlossy, Content = "Glossy" };
            ComboPaper.Items.Add(ItemPaperGlossy);
            ToolTipLustre = new TextBlock();
            ItemPaperLustre = new ComboBoxItem { ToolTip = ToolTipLustre, Content = "Lustre" };
            ComboPaper.Items.Add(ItemPaperLustre);
            ItemPaperSilk = new ComboBoxItem { Content = "Silk" };
            ComboPaper.Items.Add(ItemPaperSilk);
            ItemPaperPearl = new ComboBoxItem { Content = "Pearl" };
            ComboPaper.Items.Add(ItemPaperPearl);
            ItemPaperKarton230 = new ComboBoxItem { Content = "Karton 230" };
            ComboPaper.Items.Add(ItemPaperKarton230);
            ItemPaperKarton305 = new ComboBoxItem { Content = "Karton 305" };
            ComboPaper.Items.Add(ItemPaperKarton305);
            ItemPaperVelvet = new ComboBoxItem { Content = "Velvet" };
            ComboPaper.Items.Add(ItemPaperVelvet);
            ItemPaperLinen = new ComboBoxItem { Content = "Linen" };
            ComboPaper.Items.Add(ItemPaperLinen);
            // The handler is already attached, so selecting Glossy at index 0 runs
            // ComboPaper_SelectionChanged during construction.
            ComboPaper.SelectedIndex = 0;
            // Binding combo in row 3.
            ComboBindungUse = AddTo(GridOrderData, new ComboBox());
            ComboBindungUse.SelectionChanged += ComboBindungUse_SelectionChanged;
            // Index 0 is "keine" (box calendars and cards), index 1 the binding of the other
            // calendars, and the last item is offered only for collages. The code reads the
            // Content and compares it with "keine".
            ComboBindungUse.Items.Add(new ComboBoxItem { Content = "keine" });
            ComboBindungUse.Items.Add(new ComboBoxItem { Content = "oben" });
            ComboBindungUse_Left = new ComboBoxItem { Content = "links" };
            ComboBindungUse.Items.Add(ComboBindungUse_Left);
            // Index 1 is the second binding item. The handler is already attached and runs now.
            ComboBindungUse.SelectedIndex = 1;
            // Binding colour row 4: a label and an empty combo.
            var bindingColorRow = AddTo(GridOrderData, new StackPanel { Orientation = Orientation.Horizontal });
            TextBindungFarbe = AddTo(bindingColorRow, new TextBlock { Text = "Farbe der Bindung:" });
            // The binding colour combo gets no items and no handler here.
            ComboBindungFarbe = AddTo(bindingColorRow, new ComboBox());
            var boxOutRow = AddTo(GridOrderData, new StackPanel { Orientation = Orientation.Horizontal });
            TextFarbeBoxAussen = AddTo(boxOutRow, new TextBlock { Text = "Farbe der Box außen:" });
            ComboFarbeBoxAussen = AddTo(boxOutRow, new ComboBox());
            // SendOrder writes the Tag of each box colour item into the order. The code names no
            // colour codes, so each item carries its colour name as both Content and Tag.
            foreach (string strFarbe in new[] { "weiß", "schwarz" })
                ComboFarbeBoxAussen.Items.Add(new ComboBoxItem { Content = strFarbe, Tag = strFarbe });
            // Index 0 is the first colour; there is no handler, so nothing runs.
            ComboFarbeBoxAussen.SelectedIndex = 0;
            var boxInRow = AddTo(GridOrderData, new StackPanel { Orientation = Orientation.Horizontal });
            TextFarbeBoxInnen = AddTo(boxInRow, new TextBlock { Text = "Farbe der Box innen:" });
            ComboFarbeBoxInnen = AddTo(boxInRow, new ComboBox());
            foreach (string strFarbe in new[] { "weiß", "schwarz" })
                ComboFarbeBoxInnen.Items.Add(new ComboBoxItem { Content = strFarbe, Tag = strFarbe });
            ComboFarbeBoxInnen.SelectedIndex = 0;
            // Wall and desk calendar share GridOrderData and form one radio group.
            RadioWandkalender = AddTo(GridOrderData, new RadioButton { Content = "Wandkalender" });
            RadioWandkalender.Checked += RadioWandkalender_Checked;
            RadioTischkalender = AddTo(GridOrderData, new RadioButton { Content = "Tischkalender" });
            RadioTischkalender.Checked += RadioTischkalender_Checked;
            // Foil check box in row 9.
            CheckFolie = AddTo(GridOrderData, new CheckBox { Content = "Transparente Deckfolie" });
            // One handler serves both Checked and Unchecked, so it must read IsChecked to tell the
            // two states apart.
            CheckFolie.Checked += CheckFolie_Checked;
            CheckFolie.Unchecked += CheckFolie_Checked;
            // Two-part binding check box in row 10, with no handler.
            CheckBind2Parts = AddTo(GridOrderData, new CheckBox { Content = "Bindung in zwei Teilen" });

            // Price texts, empty here, after the order grid.
            TextPriceProductsType = AddTo(PanelOrder, new TextBlock());
            TextPriceProducts = AddTo(PanelOrder, new TextBlock());
            TextPriceShipping = AddTo(PanelOrder, new TextBlock());
            TextPriceSum = AddTo(PanelOrder, new TextBlock());
            // AddLink wraps each Hyperlink in a TextBlock; these links use Click because they set
            // no NavigateUri.
            HyperWiderruf = AddLink(PanelOrder, new Hyperlink(new Run("Widerrufsbelehrung")));
            HyperWiderruf.Click += HyperWiderruf_Click;
            // Terms check box using Click.
            CheckAGBAccepted = AddTo(PanelOrder, new CheckBox { Content = "AGB akzeptieren" });
            CheckAGBAccepted.Click += CheckAGBAccepted_Click;
            HyperAGB = AddLink(PanelOrder, new Hyperlink(new Run("AGB")));
            HyperAGB.Click += HyperAGB_Click;
            CheckDatenschutzAccepted = AddTo(PanelOrder, new CheckBox { Content = "Datenschutzerklärung akzeptieren" });
            // The privacy check reuses the terms check handler, so one routine re-evaluates both
            // acceptances whichever box is clicked.
            CheckDatenschutzAccepted.Click += CheckAGBAccepted_Click;
            // Privacy link, after the privacy check box.
            HyperDatenschutz = AddLink(PanelOrder, new Hyperlink(new Run("Datenschutzerklärung")));
            HyperDatenschutz.Click += HyperDatenschutz_Click;
            // Combine-orders check box, with its own handler.
            CheckBox_MoreOrders = AddTo(PanelOrder, new CheckBox { Content = "Aufträge bündeln" });
            CheckBox_MoreOrders.Click += CheckBox_MoreOrders_Click;
            // StackPanel with one empty hyperlink.
            TextVersandEU = AddTo(PanelOrder, new StackPanel());
            AddLink(TextVersandEU, new Hyperlink()).RequestNavigate += Hyperlink_WWWTo_RequestNavigate;
            // Empty TextBlock before the order buttons.
            TextIsPageInXML = AddTo(PanelOrder, new TextBlock());
            // Send and save-locally buttons, each with its own handler.
            ButtonOrder = AddTo(PanelOrder, new Button { Content = "Auftrag übertragen" });
            ButtonOrder.Click += ButtonOrder_Click;
            ButtonOrderSaveLocal = AddTo(PanelOrder, new Button { Content = "Auftrag lokal speichern" });
            ButtonOrderSaveLocal.Click += ButtonOrderSaveLocal_Click;
            // The image format radios get their own panel so they form a group apart from the
            // server radios.
            var uploadFormat = AddTo(PanelOrder, new StackPanel());
            // Neither format radio is checked here and neither has a handler.
            RadioUploadPNG = AddTo(uploadFormat, new RadioButton { Content = "PNG" });
            RadioUploadJPG = AddTo(uploadFormat, new RadioButton { Content = "JPG" });
            // The server radios form a second group. CheckNoSSL sits between them and does not
            // affect the grouping.
            var uploadServer = AddTo(PanelOrder, new StackPanel());
            // No server radio is checked here and none has a handler.
            RadioUploadServer01 = AddTo(uploadServer, new RadioButton { Content = "Server 1" });
            RadioUploadServer02 = AddTo(uploadServer, new RadioButton { Content = "Server 2" });
            CheckNoSSL = AddTo(uploadServer, new CheckBox { Content = "Ohne SSL" });
            RadioUploadServer03 = AddTo(uploadServer, new RadioButton { Content = "Server 3" });
            // Page test check box, sharing its Click handler with CheckVerifyUpload.
            CheckTestPagesBeforeUpload = AddTo(PanelOrder, new CheckBox { Content = "Seiten vor der Übertragung prüfen" });
            // Both test options share CheckVerifyUpload_Click.
            CheckTestPagesBeforeUpload.Click += CheckVerifyUpload_Click;
            // Checked from the start, as m_bVerifyUpload starts true.
            CheckVerifyUpload = AddTo(PanelOrder, new CheckBox { IsChecked = true, Content = "Übertragung prüfen" });
            // Click runs only on user clicks, so the IsChecked set in the initializer calls
            // nothing.
            CheckVerifyUpload.Click += CheckVerifyUpload_Click;
            // SendOrder collapses PanelOrder and shows this panel in its place, so it sits beside
            // PanelOrder and starts collapsed.
            ContainerUploadInfo = AddTo(upload, new StackPanel { Visibility = Visibility.Collapsed });
            // Cancel button with Click and MouseEnter handlers.
            ButtonCancelUpload = AddTo(ContainerUploadInfo, new Button { Content = "Abbrechen" });
            ButtonCancelUpload.Click += ButtonCancelUpload_Click;
            // MouseEnter runs whenever the pointer moves onto the cancel button.
            ButtonCancelUpload.MouseEnter += ButtonCancelUpload_MouseEnter;
            TextUploadInfo = AddTo(ContainerUploadInfo, new TextBlock());
            TextBytesUploaded = AddTo(ContainerUploadInfo, new TextBlock());
            // The message panel scrolls inside this viewer.
            ViewerUploadInfo = AddTo(ContainerUploadInfo, new ScrollViewer());
            PanelUploadInfo = new StackPanel();
            ViewerUploadInfo.Content = PanelUploadInfo;

            // These two info elements sit outside the expanders, directly in the tab panel, so
            // they stay visible when every expander is collapsed.
            InfoNoServerConnection = AddTo(order, new TextBlock());
            // Empty StackPanel after the no-connection text.
            InfoDinNoSyriRel = AddTo(order, new StackPanel());
        }

        /// <summary>
        /// Tools tab: project export, templates, size, type and year conversion, system info,
        /// logging and batch runs.
        /// </summary>
        private void BuildToolsTab()
        {
            // Header button of the tools tab.
            ButtonTabTools = new Button { Content = "Werkzeuge" };
            ButtonTabTools.Click += ButtonTabTools_Click;
            // Fifth AddTab call on MainTabControl, so this tab gets index 4.
            TabTools = AddTab(MainTabControl, ButtonTabTools);
            // Starts disabled like the templates, editor and order tabs.
            TabTools.IsEnabled = false;
            var tools = ContentPanel(TabTools);

            // Empty TextBlock at the top of the tools tab.
            InfoOpenedProject = AddTo(tools, new TextBlock());
            ButtonExportProjekt = AddTo(tools, new Button { Content = "Sicherungskopie erstellen" });
            ButtonExportProjekt.Click += ButtonExportProjekt_Click;
            // Auto-backup check box, followed by the folder panel.
            CheckExportProjektAuto = AddTo(tools, new CheckBox { Content = "Sicherungskopien automatisch erstellen" });
            CheckExportProjektAuto.Click += CheckExportProjektAuto_Click;
            // Folder panel: a button and an empty TextBlock for the path.
            PanelExportProjektAutoFolder = AddTo(tools, new StackPanel());
            ButtonExportProjektAutoFolder = AddTo(PanelExportProjektAutoFolder, new Button { Content = "Verzeichnis für Sicherungskopien wählen" });
            ButtonExportProjektAutoFolder.Click += ButtonExportProjektAutoFolder_Click;
            TextExportProjektAutoFolder = AddTo(PanelExportProjektAutoFolder, new TextBlock());

            // Templates expander.
            ExpanderSaveAsTemplate = AddTo(tools, new Expander { Header = "Vorlagen" });
            var saveTemplate = ContentPanel(ExpanderSaveAsTemplate);
            ButtonSaveAsTemplate = AddTo(saveTemplate, new Button { Content = "Vorlage speichern" });
            ButtonSaveAsTemplate.Click += ButtonSaveAsTemplate_Click;
            // StackPanel holding the theme combo for greeting card reset.
            PanelTemplates2DefaultThemaGreetingCard = AddTo(saveTemplate, new StackPanel());
            ComboTemplates2DefaultThemaGreetingCard = AddTo(PanelTemplates2DefaultThemaGreetingCard, new ComboBox());
            foreach (string strThema in new[] { "Liebe", "Neutral", "Ostern", "Schule", "Trauer", "Weihnachten" })
                AddItem(ComboTemplates2DefaultThemaGreetingCard).Content = strThema;
            ComboTemplates2DefaultThemaGreetingCard.SelectedIndex = 0;
            // Reset button after the theme panel.
            ButtonTemplates2Default = AddTo(saveTemplate, new Button { Content = "Vorlagen zurücksetzen" });
            ButtonTemplates2Default.Click += ButtonTemplates2Default_Click;
            // With-images check box, with no handler.
            CheckTemplatWithImages = AddTo(saveTemplate, new CheckBox { Content = "Vorlage mit Bildern" });

            // Size and format expander.
            ExpanderChangeSize = AddTo(tools, new Expander { Header = "Größe / Format" });
            var changeSize = ContentPanel(ExpanderChangeSize);
            ButtonChangeSize = AddTo(changeSize, new Button { Content = "Größe / Format ändern" });
            ButtonChangeSize.Click += ButtonChangeSize_Click;
            InfoActualSize = AddTo(changeSize, new TextBlock());
            // Two radios in their own panel, forming one group.
            PanelChangeSize_InchDIN = AddTo(changeSize, new StackPanel());
            RadioFormateInch_OpenedProduct = AddTo(PanelChangeSize_InchDIN, new RadioButton { Content = "Fotolabor-Formate" });
            // Checked runs also when code sets IsChecked.
            RadioFormateInch_OpenedProduct.Checked += RadioFormateInch_OpenedProduct_Checked;
            RadioFormateDIN_OpenedProduct = AddTo(PanelChangeSize_InchDIN, new RadioButton { Content = "DIN-Formate" });
            RadioFormateDIN_OpenedProduct.Checked += RadioFormateDIN_OpenedProduct_Checked;
            // The size items are created in ascending order, and their index matches the order of
            // the fields below. Inserting an item shifts every later index.
            ComboOpenedProductSizes = AddTo(changeSize, new ComboBox());
            // The handler is attached before the items exist, but no SelectedIndex is set, so it
            // starts with no selection and does not run during construction.
            ComboOpenedProductSizes.SelectionChanged += ComboOpenedProductSizes_SelectionChanged;
            ComoItemChangeSize_10x10 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_10x20 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_13x13 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_13x30 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_13x45 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_15x15 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_15x23 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_15x30 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_15x45 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_20x30 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_30x30 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_30x45 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_30x61 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_41x61 = AddItem(ComboOpenedProductSizes);
            ComoItemChangeSize_61x61 = AddItem(ComboOpenedProductSizes);
            // Each item holds its size text, which ShowPageSize and GetPageSize compare.
            string[] arrChangeSizes = { "10x10", "10x20", "13x13", "13x30", "13x45", "15x15", "15x23", "15x30", "15x45", "20x30", "30x30", "30x45", "30x61", "41x61", "61x61" };
            // The loop gives Items[i] the i-th size, so index 9 becomes 20x30 and lands in
            // ComoItemChangeSize_20x30. The array and the fifteen AddItem calls must stay the same
            // length, since a longer array would index past the items.
            for (int i = 0; i < arrChangeSizes.Length; i++) ((ComboBoxItem)ComboOpenedProductSizes.Items[i]).Content = arrChangeSizes[i];
            // DIN size combo with no handler.
            ComboProductSizesDIN_OpenedProduct = AddTo(changeSize, new ComboBox());
            // The DIN items hold the sizes A4 and A3 that GetPageSize compares, as in
            // ComboProductSizesDIN.
            foreach (string strSize in new[] { "A4", "A3" })
                AddItem(ComboProductSizesDIN_OpenedProduct).Content = strSize;
            ComboProductSizesDIN_OpenedProduct.SelectedIndex = 0;
            // Format combo with no handler.
            ComboOpenedProductFormat = AddTo(changeSize, new ComboBox());
            // Read by index like ComboProductFormat: 0 portrait, 1 landscape.
            foreach (string strFormat in new[] { "Hochformat", "Querformat" })
                AddItem(ComboOpenedProductFormat).Content = strFormat;
            ComboOpenedProductFormat.SelectedIndex = 0;

            // Calendar type expander: a button and an empty TextBlock.
            ExpanderChangeCalendarType = AddTo(tools, new Expander { Header = "Kalendertyp" });
            var changeType = ContentPanel(ExpanderChangeCalendarType);
            ButtonChangeCalendarType = AddTo(changeType, new Button { Content = "Kalendertyp ändern" });
            ButtonChangeCalendarType.Click += ButtonChangeCalendarType_Click;
            TextChangeCalendarType = AddTo(changeType, new TextBlock());

            // Year conversion expander.
            ExpanderConvertYear = AddTo(tools, new Expander { Header = "Jahr konvertieren" });
            var convertYear = ContentPanel(ExpanderConvertYear);
            ButtonConvertYear = AddTo(convertYear, new Button { Content = "Konvertieren" });
            ButtonConvertYear.Click += ButtonConvertYear_Click;
            AddTo(convertYear, new TextBlock { Text = "Quelljahr" });
            // Source and target year boxes with no handlers and no range.
            UpDownConvertYear_SourceYear = AddTo(convertYear, new IntegerUpDown());
            AddTo(convertYear, new TextBlock { Text = "Zieljahr" });
            UpDownConvertYear_DestYear = AddTo(convertYear, new IntegerUpDown());

            // System info expander.
            ExpanderSystemInfo = AddTo(tools, new Expander { Header = "Systeminfo" });
            var systemInfo = ContentPanel(ExpanderSystemInfo);
            InfoAvailableIS = AddTo(systemInfo, new TextBlock());
            AddTo(systemInfo, new TextBlock { Text = "Datenverzeichnis" });
            // Data folder path in a TextBox, followed by an explorer button.
            IS_Speicherort = AddTo(systemInfo, new TextBox());
            ButtonOpenExplorer_IS_Speicherort = AddTo(systemInfo, new Button { Content = "Im Explorer öffnen" });
            ButtonOpenExplorer_IS_Speicherort.Click += ButtonOpenExplorer_IS_Speicherort_Click;
            AddTo(systemInfo, new TextBlock { Text = "Programmverzeichnis" });
            Application_Speicherort = AddTo(systemInfo, new TextBox());

            // Logging expander.
            ExpanderLogging = AddTo(tools, new Expander { Header = "Protokoll" });
            var logging = ContentPanel(ExpanderLogging);
            // Logging check box with no handler.
            CheckEnableLogging = AddTo(logging, new CheckBox { Content = "Protokoll schreiben" });
            AddTo(logging, new TextBlock { Text = "Protokolldatei" });
            TextLoggingLocation = AddTo(logging, new TextBox());

            // Batch expander.
            ExpanderBatches = AddTo(tools, new Expander { Header = "Stapelverarbeitung" });
            var batches = ContentPanel(ExpanderBatches);
            // First of three batch check boxes, each followed by its own panel.
            CheckBatches_ReplaceImage01 = AddTo(batches, new CheckBox { Content = "Bild ersetzen" });
            // All three batch checkboxes share one handler that refreshes the batch controls from
            // the state of all three.
            CheckBatches_ReplaceImage01.Click += CheckBatches_UpdateControls;
            // Image replace panel: number box, folder button and folder text.
            PanelBatches_ReplaceImage01 = AddTo(batches, new StackPanel());
            AddTo(PanelBatches_ReplaceImage01, new TextBlock { Text = "Bildnummer" });
            UpDownBatchesImageNumber = AddTo(PanelBatches_ReplaceImage01, new IntegerUpDown());
            ButtonBatchesSelectSourceFolder_Image01 = AddTo(PanelBatches_ReplaceImage01, new Button { Content = "Quellverzeichnis für Bilder" });
            ButtonBatchesSelectSourceFolder_Image01.Click += ButtonBatchesSelectSourceFolder_Image01_Click;
            TextBatchesSourceFolder_Image01 = AddTo(PanelBatches_ReplaceImage01, new TextBlock());
            CheckBatches_ReplaceText01 = AddTo(batches, new CheckBox { Content = "Text 1 ersetzen" });
            CheckBatches_ReplaceText01.Click += CheckBatches_UpdateControls;
            PanelBatches_ReplaceText01 = AddTo(batches, new StackPanel());
            ButtonBatchesSelectSourceFile_Text01 = AddTo(PanelBatches_ReplaceText01, new Button { Content = "Textdatei für Text 1" });
            ButtonBatchesSelectSourceFile_Text01.Click += ButtonBatchesSelectSourceFile_Text01_Click;
            TextBatchesSourceFile_Text01 = AddTo(PanelBatches_ReplaceText01, new TextBlock());
            CheckBatches_ReplaceText02 = AddTo(batches, new CheckBox { Content = "Text 2 ersetzen" });
            CheckBatches_ReplaceText02.Click += CheckBatches_UpdateControls;
            PanelBatches_ReplaceText02 = AddTo(batches, new StackPanel());
            ButtonBatchesSelectSourceFile_Text02 = AddTo(PanelBatches_ReplaceText02, new Button { Content = "Textdatei für Text 2" });
            ButtonBatchesSelectSourceFile_Text02.Click += ButtonBatchesSelectSourceFile_Text02_Click;
            TextBatchesSourceFile_Text02 = AddTo(PanelBatches_ReplaceText02, new TextBlock());
            // Target folder button and text.
            ButtonBatchesSelectDestFolder = AddTo(batches, new Button { Content = "Zielverzeichnis" });
            ButtonBatchesSelectDestFolder.Click += ButtonBatchesSelectDestFolder_Click;
            TextBatchesDestFolder = AddTo(batches, new TextBlock());
            // Start button, the last control of the batch expander.
            ButtonBatchesStart = AddTo(batches, new Button { Content = "Start" });
            ButtonBatchesStart.Click += ButtonBatchesStart_Click;

            // Color profile check box, directly in the tools panel after the expanders.
            Check_IgnoreColorProfile = AddTo(tools, new CheckBox { Content = "Farbprofile ignorieren" });
            Check_IgnoreColorProfile.Click += Check_IgnoreColorProfile_Click;
        }

        /// <summary>
        /// Overview of all pages, with drag support and export of the overview as an image.
        /// </summary>
        private void BuildOverviewTab()
        {
            // Header button of the overview tab.
            ButtonTabItem_Overview = new Button { Content = "Übersicht" };
            ButtonTabItem_Overview.Click += ButtonTabItem_Overview_Click;
            // Sixth AddTab call on MainTabControl, so this tab gets index 5.
            TabOverview = AddTab(MainTabControl, ButtonTabItem_Overview);
            // MainTabControl_SelectionChanged fills the overview when the selected tab has this tag.
            TabOverview.Tag = "Overview";
            ScrollViewerTabOverview = new ScrollViewer();
            // A ScrollViewer is the tab content directly, so the overview can scroll.
            TabOverview.Content = ScrollViewerTabOverview;
            // ContentPanel sets a StackPanel as the scroll viewer's content.
            var overview = ContentPanel(ScrollViewerTabOverview);

            // Fixed hint text at the top of the overview.
            TextOverViewDragPage = AddTo(overview, new TextBlock { Text = "Zum Verschieben eine Seite auf einen grauen Balken ziehen" });
            // Year combo, empty here, with its handler attached.
            ComboYearOverview = AddTo(overview, new ComboBox());
            ComboYearOverview.SelectionChanged += ComboYearOverview_SelectionChanged;
            AddTo(overview, new TextBlock { Text = "Vorschaugröße" });
            // The value is added to the base size of each page thumb (200 x 220) and drop target;
            // -190 or less would give negative sizes.
            Slider_Overview = AddTo(overview, new Slider { Minimum = -100, Maximum = 100 });
            // The default Value is 0, so thumbs start at the base size. At the maximum of 100 they
            // become 300 x 320, and at the minimum of -100 they become 100 x 120.
            Slider_Overview.ValueChanged += Slider_Overview_ValueChanged;
            // Overview panel that wraps page thumbnails onto new rows by width.
            WrapPanel_Overview = AddTo(overview, new WrapPanel());
            // PreviewMouseMove is a tunneling event, so the panel sees the mouse move before the
            // page thumbnails inside it do.
            WrapPanel_Overview.PreviewMouseMove += WrapPanel_Overview_PreviewMouseMove;

            // Despite its GroupBox prefix this is an Expander.
            GroupBoxSaveOverviewImage = AddTo(overview, new Expander { Header = "Übersicht als Bilddatei speichern" });
            var saveOverview = ContentPanel(GroupBoxSaveOverviewImage);
            // Background color picker for the saved overview image.
            ColorPicker_OverviewImage = AddTo(saveOverview, new ColorPicker());
            ColorPicker_OverviewImage.SelectedColorChanged += ColorPicker_OverviewImage_SelectedColorChanged;
            ButtonSaveOverviewImage = AddTo(saveOverview, new Button { Content = "Speichern" });
            ButtonSaveOverviewImage.Click += ButtonSaveOverviewImage_Click;
            // WrapPanel for the small overview image.
            WrapPanel_OverviewImage = AddTo(saveOverview, new WrapPanel());
            // Viewbox for the large overview image.
            Viewbox_OverviewImageLarge = AddTo(saveOverview, new Viewbox());
            // Each large thumb is 500 wide with a margin of 5, so this width holds four pages a
            // row: twelve months give three rows.
            WrapPanel_OverviewImageLarge = new WrapPanel { Width = 4 * 510 };
            // The wide WrapPanel is the Viewbox child, so the Viewbox scales the fixed 2040 width
            // down to the space it has.
            Viewbox_OverviewImageLarge.Child = WrapPanel_OverviewImageLarge;
        }

        /// <summary>
        /// "More" tab: its header button shows and hides the tabs after it in MainTabControl for
        /// info, legal texts, contact and imprint; expert options and license follow them.
        /// </summary>
        private void BuildMoreTab()
        {
            // Header button of the More tab.
            ButtonTabItem_More = new Button { Content = "Mehr" };
            ButtonTabItem_More.Click += ButtonTabItem_More_Click;
            // The tooltip is a TextBlock kept in a field, so its text can be changed.
            TextTooltipButtonTabItem_More = new TextBlock { Text = "weitere Menüpunkte anzeigen" };
            ButtonTabItem_More.ToolTip = TextTooltipButtonTabItem_More;
            // Seventh AddTab call on MainTabControl, so this tab gets index 6.
            TabItem_More = AddTab(MainTabControl, ButtonTabItem_More);
            // The extra tabs sit in MainTabControl itself: ButtonTabItem_More_Click shows and hides
            // them there, the order links select them, and MainTabControl_SelectionChanged reads
            // the tag of the selected main tab.
            var moreTabs = MainTabControl;

            // String header, so the tab shows plain text rather than a button. This tab gets index
            // 7.
            TabInfo = AddTab(moreTabs, "Info");
            var info = ContentPanel(TabInfo);
            // Empty TextBlock for version info.
            TextVersionInfoGUI = AddTo(info, new TextBlock());
            // Two empty links, each with the web navigation handler.
            AddLink(info, new Hyperlink()).RequestNavigate += Hyperlink_WWWTo_RequestNavigate;
            AddLink(info, new Hyperlink()).RequestNavigate += Hyperlink_WWWTo_RequestNavigate;

            // Withdrawal tab, index 8.
            TabWiderruf = AddTab(moreTabs, "Widerruf");
            // GotFocus bubbles, so this handler runs each time focus moves to any focusable
            // element inside the tab, not only when the tab is selected.
            TabWiderruf.GotFocus += TabWiderruf_GotFocus;
            // A ScrollViewer is the tab content, so long text can scroll.
            ScrollViewer_TabWiderruf = new ScrollViewer();
            TabWiderruf.Content = ScrollViewer_TabWiderruf;
            var withdrawal = ContentPanel(ScrollViewer_TabWiderruf);
            AddLink(withdrawal, new Hyperlink()).RequestNavigate += Hyperlink_WWWTo_RequestNavigate;

            // Terms tab, index 9; its content panel holds one empty link.
            TabAGB = AddTab(moreTabs, "AGB");
            AddLink(ContentPanel(TabAGB), new Hyperlink()).RequestNavigate += Hyperlink_WWWTo_RequestNavigate;

            // Privacy tab, index 10.
            TabDatenschutz = AddTab(moreTabs, "Datenschutz");
            AddLink(ContentPanel(TabDatenschutz), new Hyperlink()).RequestNavigate += Hyperlink_WWWTo_RequestNavigate;

            // Contact tab, index 11. Its link uses the mail handler.
            TabKontakt = AddTab(moreTabs, "Kontakt");
            AddLink(ContentPanel(TabKontakt), new Hyperlink()).RequestNavigate += Hyperlink_MailTo_RequestNavigate;

            // Imprint tab, index 12.
            TabImpressum = AddTab(moreTabs, "Impressum");
            // Tag read by MainTabControl_SelectionChanged, like the Overview tag.
            TabImpressum.Tag = "Impressum";
            TabImpressum.GotFocus += TabImpressum_GotFocus;
            // A Grid as content, so every AddTo below gives its child a new row.
            GridImpressum = new Grid();
            TabImpressum.Content = GridImpressum;
            // A new BlurEffect has a Radius of 5, so the imprint is blurred until the storyboard
            // runs.
            BlurEffektImpressum = new BlurEffect();
            // The blur is applied to the whole imprint grid. TabImpressum_GotFocus is attached to
            // this tab, so changes to the blur tied to focus are expected there.
            GridImpressum.Effect = BlurEffektImpressum;
            // MainTabControl_SelectionChanged starts this storyboard when the imprint is selected;
            // it takes the blur of the imprint down to 0.
            var unblurImpressum = new DoubleAnimation(0, new System.Windows.Duration(System.TimeSpan.FromSeconds(1)));
            // The target is the grid, and the property path below reaches its effect's radius.
            Storyboard.SetTarget(unblurImpressum, GridImpressum);
            // (0) is UIElement.EffectProperty and (1) is BlurEffect.RadiusProperty, so the path
            // reads GridImpressum.Effect.Radius.
            Storyboard.SetTargetProperty(unblurImpressum, new PropertyPath("(0).(1)", UIElement.EffectProperty, BlurEffect.RadiusProperty));
            // The animation goes from the current radius to 0 in 1 s and, with the default
            // HoldEnd, stays at 0.
            Resources.Add("Story_BlurEffektImpressum", new Storyboard { Children = { unblurImpressum } });
            // Five imprint TextBlocks, empty here, each in its own grid row.
            TextImpressum01 = AddTo(GridImpressum, new TextBlock());
            TextImpressum02 = AddTo(GridImpressum, new TextBlock());
            TextImpressum03 = AddTo(GridImpressum, new TextBlock());
            TextImpressum04 = AddTo(GridImpressum, new TextBlock());
            TextImpressum05 = AddTo(GridImpressum, new TextBlock());
            TextImpressumTelefaxLorredex = AddTo(GridImpressum, new TextBlock());
            TextImpressumMail_SyriRel = AddTo(GridImpressum, new TextBlock());
            // The first mail link is kept in a field. The other imprint links are local and can be
            // reached only through their TextBlocks.
            HyperImpressumMail = new Hyperlink();
            HyperImpressumMail.RequestNavigate += Hyperlink_MailTo_RequestNavigate;
            // The link goes into the TextBlock's Inlines, since a Hyperlink cannot be a panel
            // child.
            TextImpressumMail_SyriRel.Inlines.Add(HyperImpressumMail);
            TextImpressumMail_Lorredex = AddTo(GridImpressum, new TextBlock());
            // Second mail link, held only in a local variable.
            var mailLink = new Hyperlink();
            mailLink.RequestNavigate += Hyperlink_MailTo_RequestNavigate;
            TextImpressumMail_Lorredex.Inlines.Add(mailLink);
            TextImpressumWWW_SyriRel = AddTo(GridImpressum, new TextBlock());
            var webLink = new Hyperlink();
            webLink.RequestNavigate += Hyperlink_WWWTo_RequestNavigate;
            TextImpressumWWW_SyriRel.Inlines.Add(webLink);
            TextImpressumWWW_Lorredex = AddTo(GridImpressum, new TextBlock());
            var webLink02 = new Hyperlink();
            webLink02.RequestNavigate += Hyperlink_WWWTo_RequestNavigate;
            TextImpressumWWW_Lorredex.Inlines.Add(webLink02);
            TextImpressumSteuernr = AddTo(GridImpressum, new TextBlock());
            TextImpressumUSt = AddTo(GridImpressum, new TextBlock());
            // Last grid row: an empty link wrapped by AddLink.
            AddLink(GridImpressum, new Hyperlink()).RequestNavigate += Hyperlink_WWWTo_RequestNavigate;

            // m_bTabItemsShowAll starts false, so the extra tabs start hidden.
            TabInfo.Visibility = TabWiderruf.Visibility = TabAGB.Visibility = TabDatenschutz.Visibility = TabKontakt.Visibility = TabImpressum.Visibility = Visibility.Collapsed;

            // Expert tab, index 13. It stays visible, since only the six tabs before it are
            // collapsed.
            TabExperte = AddTab(moreTabs, "Experte");
            var expert = ContentPanel(TabExperte);
            InfoExpert = AddTo(expert, new TextBlock());
            TextTools01 = AddTo(expert, new TextBlock());
            // Button with no content here.
            ButtonExperte = AddTo(expert, new Button());
            ButtonExperte.Click += ButtonExperte_Click;

            // License tab, index 14, the last tab.
            TabLicense = AddTab(moreTabs, "Lizenz");
            // The ContentPanel result is kept in a field.
            PanelLicense = ContentPanel(TabLicense);
            ButtonLicenseGetPCID = AddTo(PanelLicense, new Button { Content = "PC-ID holen" });
            ButtonLicenseGetPCID.Click += ButtonLicenseGetPCID_Click;
            // PC ID text box, empty here.
            LicensePCID = AddTo(PanelLicense, new TextBox());
            AddTo(PanelLicense, new TextBlock { Text = "Software-ID" });
            LicenseSoftwareID = AddTo(PanelLicense, new TextBox());
            ButtonLicenseRegister = AddTo(PanelLicense, new Button { Content = "Lizenz registrieren" });
            ButtonLicenseRegister.Click += ButtonLicenseRegister_Click;
        }

        /// <summary>
        /// Adds a child to a panel and returns it typed, so one statement can create, attach and
        /// assign an element. For a Grid it first appends an auto-height row and places the child
        /// in it. Without that, every Grid child would sit in row 0 and overlap. The order of calls
        /// is therefore the visual order.
        /// </summary>
        private static T AddTo<T>(Panel parent, T child) where T : UIElement
        {
            // as returns null for any other panel, so only a Grid gets rows.
            var grid = parent as Grid;
            if (grid != null)
            {
                // Auto height sizes each row to its child.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Count - 1 is the index of the row just added. For example, the third child of a
                // grid gets row 2.
                Grid.SetRow(child, grid.RowDefinitions.Count - 1);
            }
            // Children.Add throws if the child already has a parent, so each element may be passed
            // to AddTo only once.
            parent.Children.Add(child);
            // Returns the same child typed as T, so the caller can assign and wire it in one
            // statement.
            return child;
        }

        /// <summary>
        /// Sets a new StackPanel as the owner's content and returns it. Any earlier content of the
        /// owner is replaced.
        /// </summary>
        private static StackPanel ContentPanel(ContentControl owner)
        {
            // A new vertical StackPanel, the default orientation.
            var panel = new StackPanel();
            // Setting Content replaces any earlier content of the owner.
            owner.Content = panel;
            return panel;
        }

        /// <summary>
        /// A Hyperlink is an inline element, so it is wrapped in a TextBlock before it can be added
        /// to a panel. The link itself is returned so the caller can attach events.
        /// </summary>
        private static Hyperlink AddLink(Panel parent, Hyperlink link)
        {
            // The TextBlock(Inline) constructor puts the link into the TextBlock's Inlines.
            AddTo(parent, new TextBlock(link));
            // The link, not the TextBlock, is returned; the wrapper can be reached only through
            // the panel.
            return link;
        }

        /// <summary>
        /// Appends a tab with the given header. A null header leaves the tab without a header
        /// object, and its caption must be set elsewhere.
        /// </summary>
        private static TabItem AddTab(TabControl owner, object header)
        {
            // A string header shows as text, a Button header as the button itself, and null shows
            // nothing.
            var tab = new TabItem { Header = header };
            // Items.Add appends, so each call gets the next index.
            owner.Items.Add(tab);
            return tab;
        }

        /// <summary>
        /// Appends an empty item and returns it. The call order sets the item's index in the combo.
        /// </summary>
        private static ComboBoxItem AddItem(ComboBox owner)
        {
            // Empty item; the caller sets Content or keeps the item in a field.
            var item = new ComboBoxItem();
            // Appended at the end, so the call order is the index.
            owner.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Creates a product button whose content is a StackPanel with an image panel above a text
        /// panel, and hands both panels back to the caller.
        /// </summary>
        private static Button AddProjectButton(Panel parent, out StackPanel image, out StackPanel text)
        {
            // The button is added to the parent before its content is built.
            var button = AddTo(parent, new Button());
            // ContentPanel makes a StackPanel the button content.
            var content = ContentPanel(button);
            // First child of the StackPanel, so the image panel is on top.
            image = AddTo(content, new StackPanel());
            // Second child, so the text panel sits below the image panel.
            text = AddTo(content, new StackPanel());
            return button;
        }
    }
}
