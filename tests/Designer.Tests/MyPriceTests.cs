using System;
using Xunit;

namespace Designer.Tests
{
    // MyPrice reads one line of the downloaded price list (GetPriceList, order tab).
    public class MyPriceTests
    {
        [Fact]
        public void SetPrice_ReadsFormatAndGermanDecimalPrice()
        {
            MyPrice thePrice = new MyPrice();
            thePrice.SetPrice("A4:12,50");

            Assert.Equal("A4", thePrice.GetFormat());
            Assert.Equal(12.50m, thePrice.GetPrice());
        }

        [Fact]
        public void SetPrice_LineWithoutColon_Throws()
        {
            // GetPriceList catches this and reports no price list, which hides the order expander.
            Assert.Throws<IndexOutOfRangeException>(() => new MyPrice().SetPrice("A4 12,50"));
        }
    }
}
