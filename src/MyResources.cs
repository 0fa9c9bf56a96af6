namespace Designer
{
    /// <summary>
    /// Shared names for the Designer.
    /// </summary>
    public static class MyResources
    {
        // Produkttypen (m_nProductType), used by the export and import of the day texts:
        // Normal and Urlaubsplaner have 12 pages, TageskalenderMitMV 24, Wochenkalender one
        // page per calendar week.
        public enum enumProductType
        {
            Normal = 0,
            Urlaubsplaner = 1,
            TageskalenderMitMV = 3,
            Wochenkalender = 4
        }
    }
}
