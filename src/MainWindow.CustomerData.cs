/*
 * Defines a customer record as a nested class whose every setter checks the incoming value against
 * its data-annotation attributes. If any rule fails, the setter throws before storing the value.
 * There are two address sets, the plain properties and the ...Lief ones, each with its own backing
 * fields and matching rules. Several postal-code properties read and write one shared field, so
 * the property a caller picks only decides which length and pattern rules apply. Beside the record
 * sits a private enum of effect kinds with fixed numeric values.
 */
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Xml.Serialization;
using WinForms = System.Windows.Forms;
using Brushes = System.Windows.Media.Brushes;
using Image = System.Windows.Controls.Image;
using PenLineJoin = System.Windows.Media.PenLineJoin;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using Ical.Net;


namespace Designer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Holds one customer's name, address and mail, plus a second address set. It implements no
        /// change notification, so a bound view sees new values only when it reads the property
        /// again.
        /// </summary>
        public class Customer
        {
            /// <summary>
            /// Backing fields stay null until the matching setter accepts a value; the getters
            /// return them unchecked, so reading before setting yields null.
            /// </summary>
            private string m_FirstName;
            private string m_LastName;
            private string m_Street;
            private string m_StreetNr;
            private string m_Zusatz;
            private string m_PLZ;
            private string m_Ort;
            private string m_Mail;

            /// <summary>
            /// Separate backing fields for the ...Lief properties; writing one set never changes
            /// the other.
            /// </summary>
            private string m_FirstNameLief;
            private string m_LastNameLief;
            private string m_StreetLief;
            private string m_StreetNrLief;
            private string m_ZusatzLief;
            private string m_PLZLief;
            private string m_OrtLief;

            public Customer(string firstName, string lastName, string street)
            {
            }
            /// <summary>
            /// Required rejects null, empty and whitespace-only text. The pattern allows 1 to 80
            /// letters (including ä, ö, ü, ß and their capitals), whitespace and hyphens, so
            /// "Ab-Cd" passes and "Ab2" fails.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[a-zA-ZäöüßÄÖÜ\s-]{1,80}$", ErrorMessage = "Zahlen und Sonderzeichen nicht zulässig.")]
            public string FirstName
            {
                get { return m_FirstName; }
                set
                {
                    // ValidateProperty looks up MemberName on the object's type to find the
                    // attributes, so this string must equal the property name; a name that matches
                    // no property makes it throw ArgumentException. It throws ValidationException
                    // on the first failing rule, and because the assignment comes after, a
                    // rejected value leaves the previous one in place.
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "FirstName" });
                    m_FirstName = value;
                }
            }
            /// <summary>
            /// Adds a two-character minimum on top of the name pattern, so a single letter such as
            /// "X" passes the pattern but fails the length rule.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[a-zA-ZäöüßÄÖÜ\s-]{1,80}$", ErrorMessage = "Zahlen und Sonderzeichen nicht zulässig.")]
            [StringLength(80, MinimumLength = 2, ErrorMessage = "mindestens 2 Zeichen")]
            public string LastName
            {
                get { return m_LastName; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "LastName" });
                    m_LastName = value;
                }
            }
            /// <summary>
            /// Only a 100-character cap applies, and there is no Required attribute, so null and
            /// empty strings are accepted.
            /// </summary>
            [StringLength(100, ErrorMessage = "max. 100 Zeichen")]
            public string Zusatz
            {
                get { return m_Zusatz; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "Zusatz" });
                    m_Zusatz = value;
                }
            }
            /// <summary>
            /// There is no character pattern here, so digits and punctuation are allowed; only
            /// presence and a length of 2 to 80 are checked.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [StringLength(80, MinimumLength = 2, ErrorMessage = "mindestens 2 Zeichen")]
            public string Street
            {
                get { return m_Street; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "Street" });
                    m_Street = value;
                }
            }
            /// <summary>
            /// Accepts any text of 1 to 80 characters, so a value mixing digits and letters such as
            /// "12a" passes.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [StringLength(80, MinimumLength = 1, ErrorMessage = "mindestens 1 Zeichen")]
            public string StreetNr
            {
                get { return m_StreetNr; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "StreetNr" });
                    m_StreetNr = value;
                }
            }
            /// <summary>
            /// The pattern takes digits with one optional '.' or ',' followed by more digits. The
            /// length rule then demands exactly five characters, separator included, so "12345"
            /// passes and "1234" fails.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression("^[0-9]*[0-9](|\\.[0-9]*[0-9]|,[0-9]*[0-9])?$", ErrorMessage = "nur Ziffern zulässig")]
            [StringLength(5, MinimumLength = 5, ErrorMessage = "5 Zeichen erforderlich")]
            public string PLZ
            {
                get { return m_PLZ; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZ" });
                    m_PLZ = value;
                }
            }
            /// <summary>
            /// Uses the same backing field as PLZ, checked against the four-character rule. Setting
            /// it replaces whatever PLZ, PLZ_SWE or PLZ_NLD last stored, and reading any of them
            /// returns the same string.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression("^[0-9]*[0-9](|\\.[0-9]*[0-9]|,[0-9]*[0-9])?$", ErrorMessage = "nur Ziffern zulässig")]
            [StringLength(4, MinimumLength = 4, ErrorMessage = "4 Zeichen erforderlich")]
            public string PLZ_AUT
            {
                get { return m_PLZ; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZ_AUT" });
                    m_PLZ = value;
                }
            }
            /// <summary>
            /// No character pattern applies, so any 5 to 10 characters, letters and spaces
            /// included, pass before landing in the shared field.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [StringLength(10, MinimumLength = 5, ErrorMessage = "mind. 5 Zeichen erforderlich")]
            public string PLZ_SWE
            {
                get { return m_PLZ; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZ_SWE" });
                    m_PLZ = value;
                }
            }
            /// <summary>
            /// Works like PLZ_SWE but with a six-character minimum; the value still shares m_PLZ
            /// with the other postal-code properties.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [StringLength(10, MinimumLength = 6, ErrorMessage = "mind. 6 Zeichen erforderlich")]
            public string PLZ_NLD
            {
                get { return m_PLZ; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZ_NLD" });
                    m_PLZ = value;
                }
            }
            /// <summary>
            /// Requires 2 to 80 characters in addition to the character pattern.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[a-zA-ZäöüßÄÖÜ\s-/]{1,80}$", ErrorMessage = "Zahlen und Sonderzeichen nicht zulässig.")]
            [StringLength(80, MinimumLength = 2, ErrorMessage = "mindestens 2 Zeichen")]
            public string Ort
            {
                get { return m_Ort; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "Ort" });
                    m_Ort = value;
                }
            }
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^(?(\"")(\"".+?\""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$", ErrorMessage = "ungültige Eingaebe")]
            [StringLength(80, MinimumLength = 4, ErrorMessage = "mindestens 4 Zeichen")]
            public string Mail
            {
                get { return m_Mail; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "Mail" });
                    m_Mail = value;
                }
            }
            /// <summary>
            /// From here on, each ...Lief property repeats the attributes of its counterpart above
            /// but stores into the ...Lief fields.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[a-zA-ZäöüßÄÖÜ\s-]{1,80}$", ErrorMessage = "Zahlen und Sonderzeichen nicht zulässig.")]
            public string FirstNameLief
            {
                get { return m_FirstNameLief; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "FirstNameLief" });
                    m_FirstNameLief = value;
                }
            }
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[a-zA-ZäöüßÄÖÜ\s-]{1,80}$", ErrorMessage = "Zahlen und Sonderzeichen nicht zulässig.")]
            [StringLength(80, MinimumLength = 2, ErrorMessage = "mindestens 2 Zeichen")]
            public string LastNameLief
            {
                get { return m_LastNameLief; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "LastNameLief" });
                    m_LastNameLief = value;
                }
            }
            [StringLength(100, ErrorMessage = "max. 100 Zeichen")]
            public string ZusatzLief
            {
                get { return m_ZusatzLief; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "ZusatzLief" });
                    m_ZusatzLief = value;
                }
            }
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [StringLength(80, MinimumLength = 2, ErrorMessage = "mindestens 2 Zeichen")]
            public string StreetLief
            {
                get { return m_StreetLief; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "StreetLief" });
                    m_StreetLief = value;
                }
            }
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [StringLength(80, MinimumLength = 1, ErrorMessage = "mindestens 1 Zeichen")]
            public string StreetNrLief
            {
                get { return m_StreetNrLief; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "StreetNrLief" });
                    m_StreetNrLief = value;
                }
            }
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression("^[0-9]*[0-9](|\\.[0-9]*[0-9]|,[0-9]*[0-9])?$", ErrorMessage = "nur Ziffern zulässig")]
            [StringLength(5, MinimumLength = 5, ErrorMessage = "5 Zeichen erforderlich")]
            public string PLZLief
            {
                get { return m_PLZLief; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZLief" });
                    m_PLZLief = value;
                }
            }
            /// <summary>
            /// Shares m_PLZLief with PLZLief, PLZLief_SWE and PLZLief_NLD, just as the first set's
            /// postal-code properties share m_PLZ.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression("^[0-9]*[0-9](|\\.[0-9]*[0-9]|,[0-9]*[0-9])?$", ErrorMessage = "nur Ziffern zulässig")]
            [StringLength(4, MinimumLength = 4, ErrorMessage = "4 Zeichen erforderlich")]
            public string PLZLief_AUT
            {
                get { return m_PLZLief; }
                set
                {
                    // MemberName must be "PLZLief_AUT" here, not "PLZLief"; otherwise the
                    // five-character rule of PLZLief would be applied instead of this one.
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZLief_AUT" });
                    m_PLZLief = value;
                }
            }
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [StringLength(10, MinimumLength = 5, ErrorMessage = "mind. 5 Zeichen erforderlich")]
            public string PLZLief_SWE
            {
                get { return m_PLZLief; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZLief_SWE" });
                    m_PLZLief = value;
                }
            }
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [StringLength(10, MinimumLength = 6, ErrorMessage = "mind. 6 Zeichen erforderlich")]
            public string PLZLief_NLD
            {
                get { return m_PLZLief; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZLief_NLD" });
                    m_PLZLief = value;
                }
            }
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[a-zA-ZäöüßÄÖÜ\s-/]{1,80}$", ErrorMessage = "Zahlen und Sonderzeichen nicht zulässig.")]
            [StringLength(80, MinimumLength = 2, ErrorMessage = "mindestens 2 Zeichen")]
            public string OrtLief
            {
                get { return m_OrtLief; }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "OrtLief" });
                    m_OrtLief = value;
                }
            }
        }

        /// <summary>
        /// Its underlying type is ushort and each member has an explicit number, so the stored
        /// values 0 to 9 do not shift if members are reordered.
        /// </summary>
        private enum MyEffect : ushort
        {
            RoundedCorners = 0,
            Border = 1,
            Shadow = 2,
            Mirror = 3,
            TransparentAll = 4,
            TransparentBorder = 5,
            OpacityMask = 6,
            OpacityBrushFromImage = 7,
            Frame = 8,
            Skew = 9
        }
    }
}
