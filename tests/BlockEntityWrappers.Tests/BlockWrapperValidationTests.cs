namespace BlockEntityWrappers.Tests
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class BlockWrapperValidationTests
    {
        // The wrapper only hands its session to the rules; a constructed session would open the
        // database session this part's references bring along.
        private static RiaSession Session() => (RiaSession)FormatterServices.GetUninitializedObject(typeof(RiaSession));

        private class FirstRule : EntityWrapperExtensionBase<BlockAssociation>
        {
            public override EntityExtensionType GetExtensionType() { return EntityExtensionType.Validation; }
            public override string OnValidate(RiaSession session, BlockAssociation entity) { return "A"; }
        }

        private class SecondRule : EntityWrapperExtensionBase<BlockAssociation>
        {
            public override EntityExtensionType GetExtensionType() { return EntityExtensionType.Validation; }
            public override string OnValidate(RiaSession session, BlockAssociation entity) { return "B"; }
        }

        [Fact]
        public void BlockAssociationJoinsItsRulesMessagesWithALineBreakBetween()
        {
            new FirstRule().SetExtensionDelegates();
            new SecondRule().SetExtensionDelegates();

            var association = new BlockAssociation(Session());

            Assert.Equal("A" + Environment.NewLine + "B", association.Validate());
        }

        [Fact]
        public void ANewGeneralisationWithoutTwoEndsOfOneKindIsRefused()
        {
            new GeneralisationRelationshipValidationExtension().SetExtensionDelegates();

            var generalisation = new GeneralisationRelationship(Session());

            Assert.Equal("_MESSAGE_|GeneralisationRelationshipValidationExtension_Exceptions_GeneralisationNA", generalisation.Validate());
        }
    }
}
