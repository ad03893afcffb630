using CALNOREN;
using Silverlight.Host;
using Xunit;

namespace BELVIRIO.Tests
{
    public class ResourceProviderTests
    {
        [Fact]
        public void GetStringReadsTheLibrarysOwnStrings()
        {
            PluginHost.Start(null);

            Assert.Equal("Search", ResourceProvider.GetString("Search"));
        }
    }
}
