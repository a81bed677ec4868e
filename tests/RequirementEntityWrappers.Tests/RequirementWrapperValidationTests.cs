/*
 * Checks that RequirementsDiagramLane.Validate runs every registered validation extension for its
 * type and joins their messages with Environment.NewLine.
 */
namespace RequirementEntityWrappers.Tests
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class RequirementWrapperValidationTests
    {
        /// <summary>
        /// Two validation rules that always return fixed messages, so the joined text shows both
        /// messages and their order.
        /// </summary>
        private class FirstRule : EntityWrapperExtensionBase<RequirementsDiagramLane>
        {
            public override EntityExtensionType GetExtensionType() { return EntityExtensionType.Validation; }
            public override string OnValidate(RiaSession session, RequirementsDiagramLane entity) { return "A"; }
        }

        private class SecondRule : EntityWrapperExtensionBase<RequirementsDiagramLane>
        {
            public override EntityExtensionType GetExtensionType() { return EntityExtensionType.Validation; }
            public override string OnValidate(RiaSession session, RequirementsDiagramLane entity) { return "B"; }
        }

        [Fact]
        public void RequirementsDiagramLaneJoinsItsRulesMessagesWithALineBreakBetween()
        {
            // SetExtensionDelegates registers each rule for RequirementsDiagramLane. The expected
            // text lists A before B, the order in which the rules are registered.
            new FirstRule().SetExtensionDelegates();
            new SecondRule().SetExtensionDelegates();

            // The wrapper only hands its session to the rules; this part's references bring the
            // database session along, so the session is made without opening one.
            var session = (RiaSession)FormatterServices.GetUninitializedObject(typeof(RiaSession));
            var lane = new RequirementsDiagramLane(session);

            Assert.Equal("A" + Environment.NewLine + "B", lane.Validate());
        }
    }
}
