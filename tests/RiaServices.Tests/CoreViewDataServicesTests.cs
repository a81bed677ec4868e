/*
 * Reads and initialises core and state-machine view data through ViewDataServiceFactory against
 * the test database. One test reads a dashboard item that was committed in a session of its own.
 * The other tests save an owner inside an open transaction and initialise new view data under it.
 * They then check that the owner's id comes back as the view data's owner entity id.
 */
namespace RiaServices.Tests
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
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
            // Stored.Element commits the element in a separate session, so this session reads it
            // as already saved data; it is given no stereotype.
            long item = Stored.Element("chart");
            using (var session = new RiaSession(new SessionInfo()))
            {
                var viewData = ViewDataServiceFactory.QueryViewData<SelectedDashBoardItemViewData>(session, session.Get<IElement>(item), 0);

                Assert.Equal("chart", viewData.Name);
                // An element without a stereotype is read with a null stereotype hierarchy.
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
                // The organization is saved first so that it has the id compared below; the
                // transaction is never committed.
                session.Save(organization);

                var viewData = ViewDataServiceFactory.InitViewData<SystemStereoTypeSimpleViewData>(session, organization, 0, null);

                Assert.Equal(organization.Id.ToString(), viewData.OwnerEntityId.Id);
            }
        }

        // 021's guard and action of a transition, as a new one starts: no entity yet, only its transition.
        [DatabaseFact]
        public void ANewGuardAndActionOfATransitionAreInitialisedUnderTheTransition()
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var machine = new IStateMachine { Name = "Review process" };
                var draft = new IState { Name = "Draft", StateMachine = machine };
                var reviewed = new IState { Name = "Reviewed", StateMachine = machine };
                // Both states belong to the same machine as the transition, so the transition is
                // complete before it is saved.
                var transition = new ITransitionType { Name = "Submit", StateMachine = machine, SourceState = draft, TargetState = reviewed };
                session.Save(machine);
                session.Save(draft);
                session.Save(reviewed);
                session.Save(transition);

                // The guard and the action are both initialised from the same uncommitted
                // transition, and each must report that transition as its owner.
                var guard = ViewDataServiceFactory.InitViewData<TransitionGuardViewData>(session, transition, 0, null);
                var action = ViewDataServiceFactory.InitViewData<TransitionActionViewData>(session, transition, 0, null);

                Assert.Equal(transition.Id.ToString(), guard.OwnerEntityId.Id);
                Assert.Equal(transition.Id.ToString(), action.OwnerEntityId.Id);
            }
        }
    }
}
