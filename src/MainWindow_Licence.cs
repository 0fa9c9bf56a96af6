/*
 * Declares four nested data classes that hold only auto-properties with no logic. Most properties
 * are strings. InformationgPCIDexpire carries a single bool, so a missing value reads as false.
 */
using System.Management;
using System.Security.Cryptography;
using System.Windows;

namespace Designer
{
    public partial class MainWindow : Window
    {
        public class LicenseInformation
        {
            public string license { get; set; }
        }

        public class InformationgPCID
        {
            public string pcids { get; set; }
            public string expires { get; set; }
            public string brutto { get; set; }
            public string netto { get; set; }
        }

        public class InformationgPCIDexpire
        {
            public bool aboFinished { get; set; }
        }

        public class LicenseResult
        {
            public string result { get; set; }
            public string software_id { get; set; }
            public string pcid { get; set; }
            public string message { get; set; }
            public string license { get; set; }
        }
    }
}
