/*
 * Queries the program-activity selection view data for a project reference that is linked to no
 * project. It expects the reference's name back and no root activities. Only the stereotype is
 * saved; the reference stays an in-memory entity that is handed straight to the factory.
 */
namespace RiaServices.Tests
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 199's view data of a project reference, read through the factory.
    /// </summary>
    [Collection("persistence")]
    public class ProjectReferenceViewDataTests
    {
        [DatabaseFact]
        public void AProjectReferenceWithoutAReferencedProjectListsNoActivities()
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var stereoType = new IStereoType { Name = "ProjectReference" };
                var reference = new ProjectReference { Name = "not yet linked", StereoType = stereoType };
                session.Save(stereoType);

                var viewData = ViewDataServiceFactory.QueryViewData<SelectProgramActivityFromProjectReferencesViewData>(session, reference, 0);

                Assert.Equal("not yet linked", viewData.Name);
                // RootActivities must be non-null for this to pass; a reference with no linked
                // project yields an empty item list.
                Assert.Empty(viewData.RootActivities.Items);
            }
        }
    }
}
