namespace ActivityEntityWrappers.Tests
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class ActivityWrapperValidationTests
    {
        // The wrapper only hands its session to the rules; a constructed session would open the
        // database session this part's references bring along.
        private static RiaSession Session() => (RiaSession)FormatterServices.GetUninitializedObject(typeof(RiaSession));

        private class FirstRule : EntityWrapperExtensionBase<KanbanBoard>
        {
            public override EntityExtensionType GetExtensionType() { return EntityExtensionType.Validation; }
            public override string OnValidate(RiaSession session, KanbanBoard entity) { return "A"; }
        }

        private class SecondRule : EntityWrapperExtensionBase<KanbanBoard>
        {
            public override EntityExtensionType GetExtensionType() { return EntityExtensionType.Validation; }
            public override string OnValidate(RiaSession session, KanbanBoard entity) { return "B"; }
        }

        [Fact]
        public void KanbanBoardJoinsItsRulesMessagesWithALineBreakBetween()
        {
            new FirstRule().SetExtensionDelegates();
            new SecondRule().SetExtensionDelegates();

            var board = new KanbanBoard(Session());

            Assert.Equal("A" + Environment.NewLine + "B", board.Validate());
        }
    }
}
