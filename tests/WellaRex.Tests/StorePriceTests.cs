using Torlavex.AppBase;
using Xunit;

namespace WellaRex.Tests
{
    public class StorePriceTests
    {
        [Fact]
        public void StorePriceGivesItsCurrencySymbolWhereverItStands()
        {
            var repository = new MicrosoftProductRepository();
            Assert.Equal("€", repository.ExtractCurrencySymbol("€9.99"));
            // Many European stores write a decimal comma and put the symbol after the number.
            Assert.Equal("€", repository.ExtractCurrencySymbol("9,99 €"));
        }
    }
}
