/*
 * Parses one "format:price" text line into a format name and a decimal price.
 */
using System;
using System.Globalization;
namespace Designer
{
    class MyPrice
    {
        private decimal m_dPrice;
        private string m_strFormat = "";
        public MyPrice() { }
        public string GetFormat()
        {
            return m_strFormat;
        }
        public decimal GetPrice()
        {
            return m_dPrice;
        }
        /// <summary>
        /// Splits on ':' and parses the second part under invariant culture after turning commas
        /// into dots, so "A4:2,50" yields format "A4" and price 2.50. A line without ':' throws
        /// IndexOutOfRangeException, and any parts after the second are ignored.
        /// </summary>
        public void SetPrice(string strLine)
        {
            string[] strAndPackingFee = strLine.Split(':');
            this.m_strFormat = strAndPackingFee[0];
            this.m_dPrice = Convert.ToDecimal(strAndPackingFee[1].Replace(",", "."), CultureInfo.InvariantCulture);
        }
    }

}
