using System.Windows;

namespace Designer
{
    /// <summary>
    /// Names for the numbers the code stores in byte fields. m_nProductType is
    /// 0 Monatskalender, 1 Ewiger Kalender, 2 Jahreskalender, 3 2-Wochenkalender,
    /// 4 Wochenkalender, 10 Collage, 11 PVC-Karte, 12 Grußkarte, 20 Countdown-Kalender
    /// (see the order ID suffixes in SendOrder). Each enum names only the members its
    /// callers use, with the values their comparisons and switch cases stand for.
    /// </summary>
    public partial class MainWindow : Window
    {
        // Produkttypen (m_nProductType), used by the template list in GetTemplatesFromIS
        private enum CalendarType
        {
            Photo = 3,
            DinABreitKalender = 1,
            WallCalendarLandscape = 2,  // "yearly" templates
            Notepad = 9,                // every type below it uses the calendar viewers
            Collage = 10,
            WorkCalendar = 11,
            GreetingCard = 12,
            CountdownCalendar = 20
        }

        // Layout of the date control (m_DateControl.m_nLayout): 0 Standard, 3 ZweiWochen
        private enum CalendarLayoutType
        {
            Page01 = 0,
            Page02 = 3
        }

        // Produkttypen (m_nProductType), used by the upload page loop
        private enum ProductIDs
        {
            ePhotoBook = 0,
            eMyMagnet = 1,
            eYearPlanner = 3,   // 24 Seiten
            eWallPlanner = 4,   // eine Seite je Kalenderwoche
            eCollage = 10,
            ePostcard = 11,
            ePuzzle = 12,
            eSticker = 20       // 19 Seiten
        }

        // Produkttypen (m_nProductType), used by PageBack
        private enum eProdType
        {
            PT_Standard = 0,
            PT_Deluxe = 1,
            PT_DeluxeQuer = 3,
            PT_Wochenkalender = 4,
            PT_CrossRow_Countdown = 20
        }

        // Produkttyp (m_nProductType) for the rounded PVC card background
        private enum eProduct
        {
            PRODUCT_CARD = 11
        }

        // Produkttyp (m_nProductType) whose days are shown without the year: Ewiger Kalender
        private enum PRODUCT_TYPE
        {
            EDATE = 1
        }

        // Art des Tages (m_nDayKind)
        private enum DAYS
        {
            WORKING = 0,
            FREE = 1,
            SPECIAL = 2,
            SCHOOLHOLIDAY = 3
        }

        // Produkttypen (m_nProductType) for applying settings and saving thumbnails
        private const byte PRODUCT_FOTOBUCH = 3;        // 24 Seiten
        private const byte PRODUCT_PLANER_WOCHEN = 4;   // eine Seite je Kalenderwoche
        private const byte PRODUCT_COLLAGE = 10;
        private const byte PRODUCT_JAHRESUHR = 20;      // 19 Seiten über ComboDay
        private const byte PRODUCT_USER = 2;            // one page, nothing is copied

        // Target of the shared colour picker (m_nColorButtonPressed), see SetColor
        private enum CONSTANTS
        {
            TEXTFIELD_FONT_COLOR = 4,
            TEXTFIELD_FONT_COLOR2 = 32,
            BACKGROUND_BORDER_COLOR = 52
        }

        // Target of the font selector (m_nFontButtonPressed), see SetSelectedFont
        private enum FONTBUTTON
        {
            FONT_TEXTFIELD = 0
        }

        /// <summary>
        /// Millimetres to device units, the pixels of the page at 300 DPI (11.811 per mm).
        /// </summary>
        private static float mm2DU(float fMM)
        {
            return fMM * 300.0f / 25.4f;
        }
    }
}
