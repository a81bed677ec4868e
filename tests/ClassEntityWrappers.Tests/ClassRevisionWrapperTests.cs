namespace ClassEntityWrappers.Tests
{
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class ClassRevisionWrapperTests
    {
        [Fact]
        public void RequirementClassDiagramNodeRevisionsAreReadThroughTheirRevisionWrapper()
        {
            Assert.Equal(typeof(RequirementClassDiagramNodeRevision), EntityWrapperInformation.GetRelatedEntityWrapperRevisionType(typeof(RequirementClassDiagramNode)));
        }
    }
}
