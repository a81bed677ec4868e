/*
 * Reads and initialises core view data through ViewDataServiceFactory against the database. The
 * class shares the persistence collection with the other database tests, so xUnit runs them one
 * after another rather than in parallel.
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
    /// 199's view-data services read through the factory.
    /// </summary>
    [Collection("persistence")]
    public class CoreViewDataServicesTests
    {
        [DatabaseFact]
        public void ADashBoardItemWithoutAStereotypeIsReadWithItsName()
        {
            // Stored.Element returns the id of a stored element named chart, which is then loaded
            // as an IElement.
            long item = Stored.Element("chart");
            using (var session = new RiaSession(new SessionInfo()))
            {
                var viewData = ViewDataServiceFactory.QueryViewData<SelectedDashBoardItemViewData>(session, session.Get<IElement>(item), 0);

                Assert.Equal("chart", viewData.Name);
                // Without a stereotype, the hierarchy is expected to be null.
                Assert.Null(viewData.StereoTypeHierarchy);
            }
        }

        [DatabaseFact]
        public void ANewSystemStereotypeIsInitialisedUnderItsOrganization()
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var organization = new Organization { Name = "Acme" };
                session.Save(organization);

                var viewData = ViewDataServiceFactory.InitViewData<SystemStereoTypeSimpleViewData>(session, organization, 0, null);

                // The owner id is the organization's id as a string, which exists because the
                // organization was saved before InitViewData.
                Assert.Equal(organization.Id.ToString(), viewData.OwnerEntityId.Id);
            }
        }
    }
}
