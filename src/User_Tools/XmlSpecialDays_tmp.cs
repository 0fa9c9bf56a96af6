/*
 * XmlSerializer mapping for a special_day root element: five string header elements plus a nested
 * list of type XmlSpecialDaysList_tmp.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Designer.User_Tools
{
    [Serializable]
    [XmlRoot("special_day", IsNullable = false)]
    public class XmlSpecialDays_tmp
    {
        /// <summary>
        /// IsNullable = true makes XmlSerializer write a null value as an empty element marked
        /// xsi:nil instead of leaving the element out. The same applies to every element in this
        /// class.
        /// </summary>
        [XmlElement(ElementName = "XML_description", IsNullable = true)]
        public String XML_description { get; set; }

        [XmlElement(ElementName = "XML_version", IsNullable = true)]
        public String XML_version { get; set; }

        [XmlElement(ElementName = "XML_company", IsNullable = true)]
        public String XML_company { get; set; }

        [XmlElement(ElementName = "Productgroup", IsNullable = true)]
        public String Productgroup { get; set; }

        [XmlElement(ElementName = "Productdescription", IsNullable = true)]
        public String Productdescription { get; set; }

        [XmlElement(ElementName = "list", IsNullable = true)]
        public XmlSpecialDaysList_tmp list { get; set; }
    }
}
