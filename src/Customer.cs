/*
 * Holds a customer's contact data in two parallel sets of string fields, the plain ones and the
 * ones ending in Lief, and checks each value as it is assigned. Every property setter passes the
 * incoming value and its own property name to Validator.ValidateProperty, so the data-annotation
 * attributes on that property decide whether the value is accepted. On failure a
 * ValidationException carrying the attribute's ErrorMessage is thrown, and the backing field keeps
 * its previous value. Getters return the stored field without any check. The four PLZ variants of
 * each set read and write one shared field.
 */
using System.ComponentModel.DataAnnotations;

namespace Designer
{
    public partial class MainWindow
    {
        /// <summary>
        /// Nested inside the partial MainWindow class, so outside code refers to it as
        /// MainWindow.Customer. Only the setters validate, so a fresh instance holds null in every
        /// Required property until each one is assigned.
        /// </summary>
        public class Customer
        {
            /// <summary>
            /// Backing fields for the first set of properties. m_PLZ is written by PLZ, PLZ_AUT,
            /// PLZ_SWE and PLZ_NLD alike, so whichever of them was set last decides what all four
            /// return.
            /// </summary>
            string m_FirstName;
            string m_LastName;
            string m_Street;
            string m_StreetNr;
            string m_Zusatz;
            string m_PLZ;
            string m_Ort;
            string m_Mail;
            /// <summary>
            /// Backing fields for the Lief properties, which repeat the rules of the first set.
            /// m_PLZLief is shared by PLZLief and its three suffixed variants in the same way that
            /// m_PLZ is shared.
            /// </summary>
            string m_FirstNameLief;
            string m_LastNameLief;
            string m_StreetLief;
            string m_StreetNrLief;
            string m_ZusatzLief;
            string m_PLZLief;
            string m_OrtLief;

            public Customer(string firstName, string lastName, string street)
            {
            }

            /// <summary>
            /// Required rejects null, empty and whitespace-only input, and Validator checks it
            /// before the pattern. The pattern allows 1 to 80 ASCII letters, German umlauts, ß,
            /// whitespace and hyphens, so a hyphenated double name passes while any digit, dot or
            /// apostrophe fails. Unlike LastName there is no StringLength, so a single letter is
            /// accepted.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[a-zA-ZäöüßÄÖÜ\s-]{1,80}$", ErrorMessage = "Zahlen und Sonderzeichen nicht zulässig.")]
            public string FirstName
            {
                get
                {
                    return m_FirstName;
                }
                set
                {
                    // The ValidationContext is built on this instance with no service provider and
                    // no items. MemberName must equal the property's own name because Validator
                    // looks up the attributes to apply by that name; a different name would check
                    // the value against another property's rules or find no property at all.
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "FirstName" });
                    // Reached only when validation did not throw, so the field never receives a
                    // value that broke this property's attributes at the moment it was set.
                    m_FirstName = value;
                }
            }
            /// <summary>
            /// Same character rule as FirstName, plus a StringLength of 2 to 80 characters, so "A"
            /// matches the pattern but still throws with the "mindestens 2 Zeichen" message.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[a-zA-ZäöüßÄÖÜ\s-]{1,80}$", ErrorMessage = "Zahlen und Sonderzeichen nicht zulässig.")]
            [StringLength(80, MinimumLength = 2, ErrorMessage = "mindestens 2 Zeichen")]
            public string LastName
            {
                get
                {
                    return m_LastName;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "LastName" });
                    m_LastName = value;
                }
            }
            /// <summary>
            /// Only a length limit applies. Null and empty strings are accepted because
            /// StringLength does not reject them, and a value of 101 or more characters throws.
            /// </summary>
            [StringLength(100, ErrorMessage = "max. 100 Zeichen")]
            public string Zusatz
            {
                get
                {
                    return m_Zusatz;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "Zusatz" });
                    m_Zusatz = value;
                }
            }
            /// <summary>
            /// No pattern is applied, so digits and punctuation are allowed. Required rejects blank
            /// input first, then the length must be 2 to 80 characters.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [StringLength(80, MinimumLength = 2, ErrorMessage = "mindestens 2 Zeichen")]
            public string Street
            {
                get
                {
                    return m_Street;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "Street" });
                    m_Street = value;
                }
            }
            /// <summary>
            /// Any characters are accepted. The minimum of 1 adds nothing beyond Required, which
            /// already rejects empty input, and the upper bound is 80.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [StringLength(80, MinimumLength = 1, ErrorMessage = "mindestens 1 Zeichen")]
            public string StreetNr
            {
                get
                {
                    return m_StreetNr;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "StreetNr" });
                    m_StreetNr = value;
                }
            }
            /// <summary>
            /// The pattern takes one or more digits, optionally followed by a dot or comma and more
            /// digits, and the length rule then demands exactly five characters. For example,
            /// "12345" passes both checks, "1234" passes the pattern but fails the length, and
            /// "1234a" fails the pattern.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[0-9]*[0-9](|\.[0-9]*[0-9]|,[0-9]*[0-9])?$", ErrorMessage = "nur Ziffern zulässig")]
            [StringLength(5, MinimumLength = 5, ErrorMessage = "5 Zeichen erforderlich")]
            public string PLZ
            {
                get
                {
                    return m_PLZ;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZ" });
                    m_PLZ = value;
                }
            }
            /// <summary>
            /// Reads and writes the same m_PLZ as PLZ but validates against exactly four
            /// characters. After "1234" is set here, PLZ also returns "1234", although PLZ's own
            /// setter would have rejected it. Callers choose which rules apply by choosing which
            /// variant to set.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[0-9]*[0-9](|\.[0-9]*[0-9]|,[0-9]*[0-9])?$", ErrorMessage = "nur Ziffern zulässig")]
            [StringLength(4, MinimumLength = 4, ErrorMessage = "4 Zeichen erforderlich")]
            public string PLZ_AUT
            {
                get
                {
                    return m_PLZ;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZ_AUT" });
                    m_PLZ = value;
                }
            }
            /// <summary>
            /// No pattern is applied, so letters and spaces are allowed, and the length must be 5
            /// to 10 characters; for example, "123 45" with six characters passes.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [StringLength(10, MinimumLength = 5, ErrorMessage = "mind. 5 Zeichen erforderlich")]
            public string PLZ_SWE
            {
                get
                {
                    return m_PLZ;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZ_SWE" });
                    m_PLZ = value;
                }
            }
            /// <summary>
            /// Writes the same shared field with 6 to 10 characters of any kind, so a
            /// five-character value that PLZ_SWE accepts throws here.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [StringLength(10, MinimumLength = 6, ErrorMessage = "mind. 6 Zeichen erforderlich")]
            public string PLZ_NLD
            {
                get
                {
                    return m_PLZ;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZ_NLD" });
                    m_PLZ = value;
                }
            }

            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[a-zA-ZäöüßÄÖÜ\s-/]{1,80}$", ErrorMessage = "Zahlen und Sonderzeichen nicht zulässig.")]
            [StringLength(80, MinimumLength = 2, ErrorMessage = "mindestens 2 Zeichen")]
            public string Ort
            {
                get
                {
                    return m_Ort;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "Ort" });
                    m_Ort = value;
                }
            }
            /// <summary>
            /// The pattern accepts a local part that is either quoted or starts and ends with a
            /// letter or digit and never has two dots in a row. That is followed by @ and either a
            /// bracketed dotted group of four 1-to-3-digit numbers or dot-separated labels ending
            /// in a top-level part of 2 to 6 letters. The value must also be 4 to 80 characters
            /// long.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^(?("")("".+?""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$", ErrorMessage = "ungültige Eingaebe")]
            [StringLength(80, MinimumLength = 4, ErrorMessage = "mindestens 4 Zeichen")]
            public string Mail
            {
                get
                {
                    return m_Mail;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "Mail" });
                    m_Mail = value;
                }
            }
            /// <summary>
            /// Mirrors FirstName for the Lief set, with the same pattern and no length bound, so
            /// one letter is enough.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[a-zA-ZäöüßÄÖÜ\s-]{1,80}$", ErrorMessage = "Zahlen und Sonderzeichen nicht zulässig.")]
            public string FirstNameLief
            {
                get
                {
                    return m_FirstNameLief;
                }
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
                get
                {
                    return m_LastNameLief;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "LastNameLief" });
                    m_LastNameLief = value;
                }
            }
            [StringLength(100, ErrorMessage = "max. 100 Zeichen")]
            public string ZusatzLief
            {
                get
                {
                    return m_ZusatzLief;
                }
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
                get
                {
                    return m_StreetLief;
                }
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
                get
                {
                    return m_StreetNrLief;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "StreetNrLief" });
                    m_StreetNrLief = value;
                }
            }
            /// <summary>
            /// Same rule as PLZ, applied to m_PLZLief: one or more digits with an optional dot or
            /// comma part, exactly five characters in total.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[0-9]*[0-9](|\.[0-9]*[0-9]|,[0-9]*[0-9])?$", ErrorMessage = "nur Ziffern zulässig")]
            [StringLength(5, MinimumLength = 5, ErrorMessage = "5 Zeichen erforderlich")]
            public string PLZLief
            {
                get
                {
                    return m_PLZLief;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZLief" });
                    m_PLZLief = value;
                }
            }
            /// <summary>
            /// Like PLZ_AUT, writes the shared m_PLZLief under a four-character rule, so PLZLief
            /// and the other variants return the value without checking it again.
            /// </summary>
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [RegularExpression(@"^[0-9]*[0-9](|\.[0-9]*[0-9]|,[0-9]*[0-9])?$", ErrorMessage = "nur Ziffern zulässig")]
            [StringLength(4, MinimumLength = 4, ErrorMessage = "4 Zeichen erforderlich")]
            public string PLZLief_AUT
            {
                get
                {
                    return m_PLZLief;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "PLZLief_AUT" });
                    m_PLZLief = value;
                }
            }
            [Required(ErrorMessage = "Eingabe erforderlich")]
            [StringLength(10, MinimumLength = 5, ErrorMessage = "mind. 5 Zeichen erforderlich")]
            public string PLZLief_SWE
            {
                get
                {
                    return m_PLZLief;
                }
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
                get
                {
                    return m_PLZLief;
                }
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
                get
                {
                    return m_OrtLief;
                }
                set
                {
                    Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = "OrtLief" });
                    m_OrtLief = value;
                }
            }
        }
    }
}
