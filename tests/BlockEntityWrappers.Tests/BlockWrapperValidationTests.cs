namespace BlockEntityWrappers.Tests
{
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class BlockWrapperValidationTests
    {
        // The wrapper only hands its session to the rules; a constructed session would open the
        // database session this part's references bring along.
        private static RiaSession Session() => (RiaSession)FormatterServices.GetUninitializedObject(typeof(RiaSession));

        [Fact]
        public void ANewGeneralisationWithoutTwoEndsOfOneKindIsRefused_UnlessItsSessionSkipsNotifications()
        {
            new GeneralisationRelationshipValidationExtension().SetExtensionDelegates();
            var session = Session();

            Assert.Equal("_MESSAGE_|GeneralisationRelationshipValidationExtension_Exceptions_GeneralisationNA", new GeneralisationRelationship(session).Validate());

            // As the database tools' revision clean-up (385) runs: the extensions' hooks stay silent.
            session.Mode |= RiaSessionMode.SkipNotifications;
            Assert.Equal(string.Empty, new GeneralisationRelationship(session).Validate());
        }
    }
}
