using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Xunit;

namespace CoreViewModels.Tests
{
    public class CommandSettingsTests
    {
        [Fact]
        public void ReviewAttachment_OffersGenericCommandsOnTheElementAndGenericDynamicOnesOnItsRevision()
        {
            var attachment = new ReviewAttachmentViewModel();

            Assert.True(attachment.ShowGenericEntityCommands);
            Assert.False(attachment.ShowGenericDynamicCommands);
            Assert.False(attachment.ShowGenericEntityRevisionCommands);
            Assert.True(attachment.ShowGenericDynamicRevisionCommands);
        }
    }
}
