using System.Collections.Generic;
using System.Windows.Forms;
using Ixtevo.RiaFramework.RiaServiceInterface;
using LicenseUserJalvonor;
using Xunit;

namespace LicenseUserJalvonor.Tests
{
    /// <summary>
    /// The copy protection's messages decide whether the program goes on: a missing licence stops it.
    /// </summary>
    public class UserMessageTests
    {
        [Fact]
        public void AMissingLicenceStopsAndAnUnknownCodeCancels()
        {
            var userMessage = new UserMessage();

            Assert.Throws<LicenseException>(() => userMessage.ShowMessage(0, new Dictionary<string, object>()));
            Assert.Equal(DialogResult.Cancel, userMessage.ShowMessage(123456, null));
        }
    }
}
