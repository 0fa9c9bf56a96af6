/*
 * Maps an XML document with root icalendar and one vcalendar child to Ical.Net Calendar objects.
 */
using Ical.Net;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Designer.User_Tools
{
    [XmlRoot("icalendar", IsNullable = false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SchoolHolidaysXML
    {
        [XmlElement(ElementName = "vcalendar", IsNullable = true)]
        public SchoolHolidaysJsonCalendarWrapper Calendar { get; set; }
    }

    public class SchoolHolidaysJsonCalendarWrapper
    {
        /// <summary>
        /// XmlElement on a List makes XmlSerializer write each item directly as its own Calendars
        /// element, with no surrounding wrapper element.
        /// </summary>
        [XmlElement(ElementName = "Calendars", IsNullable = true)]
        public List<Calendar> Calendars { get; set; }
    }
}
