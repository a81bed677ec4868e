/*
 * Checks how ViewDataServiceFactory picks and runs view-data services against the test database.
 * The baseline test saves an element and two states through a session, then writes revision rows
 * with plain SQL over Npgsql. It then reads the element's state at several revision points. The
 * other tests cover a view-data type served by its base type's service, and a new context element
 * link starting with the global stereotype.
 */
namespace ViewDataServicesDatabase.Tests
{
    using System;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Npgsql;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// The factory on the view-data services the server's parts ship.
    /// </summary>
    [Collection("server database")]
    public class ViewDataServiceFactoryTests
    {
        // 199's CurrentElementStateViewDataService, which the element views ask for an element's
        // state: at a baseline it reads the element's revision by 122's revision query.
        [DatabaseFact]
        public void AtABaselineTheElementIsReadAsItStoodThen_ADeletedOneOnlyWhenAllRevisionsAreAskedFor()
        {
            // The ids are kept outside the first session because the revision rows and the second
            // session need them after it is disposed.
            long id;
            long draft;
            long released;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var draftState = new IState { Name = "draft" };
                var releasedState = new IState { Name = "released" };
                // The live element points at the released state; the draft state appears only in
                // the revision written below.
                var element = new IElement { Name = "now", CurrentState = releasedState };
                session.Save(draftState);
                session.Save(releasedState);
                session.Save(element);
                session.Commit();
                id = element.Id;
                draft = draftState.Id;
                released = releasedState.Id;
            }
            // The revision rows the server's CreateAutoRevision procedure writes (SQL Server only).
            WriteStateRevision(draft, 1);
            // Timeline: at point 1 both states are created, at point 3 the element is updated with
            // the draft state, and at point 7 it is deleted with the released state.
            WriteStateRevision(released, 1);
            WriteRevision(id, 3, draft, EntityRevisionKind.Update);
            WriteRevision(id, 7, released, EntityRevisionKind.Delete);
            using (var session = new RiaSession(new SessionInfo()))
            {
                var element = session.Get<IElement>(id);
                // At point 5 the latest element revision is the one at point 3, so the state found
                // is the draft one.
                var atFive = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, element, null, 1, null, false, true, null, 5, null);
                // The returned id points at an IStateRevision row, not at the IState itself.
                Assert.Equal(typeof(IStateRevision).FullName, atFive.CurrentStateId.EntityTypeId);
                Assert.Equal(draft, session.Get<IStateRevision>(long.Parse(atFive.CurrentStateId.Id)).IStateId);

                // With the seventh argument false the revision point is not applied, and the live
                // released state's id comes back.
                Assert.Equal(released.ToString(), ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, element, null, 1, null, false, false, null, 5, null).CurrentStateId.Id);
                // At point 2 no element revision exists yet (the first is at 3), so there is
                // nothing to return.
                Assert.Null(ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, element, null, 1, null, false, true, null, 2, null));
                // At point 8 the latest revision is the deletion at 7. It yields null unless the
                // sixth argument is true, as in the next call, which returns the deleted
                // revision's released state.
                Assert.Null(ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, element, null, 1, null, false, true, null, 8, null));
                var deleted = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, element, null, 1, null, true, true, null, 8, null);
                Assert.Equal(released, session.Get<IStateRevision>(long.Parse(deleted.CurrentStateId.Id)).IStateId);
            }
        }

        // 006's requirement descriptive-links extension of a form, read by 287's service of the form
        // data extension it derives from.
        [DatabaseFact]
        public void AViewDataTypeWithoutAServiceIsReadByTheServiceOfItsBaseType()
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var element = new IElement { Name = "requirement" };
                session.Save(element);
                // This view-data type has no service of its own. The result is still the derived
                // type, filled for the element by its base type's service.
                var viewData = ViewDataServiceFactory.QueryViewData<FormDataExtensionReqDescriptiveLinksViewData>(session, element, 0);

                Assert.IsType<FormDataExtensionReqDescriptiveLinksViewData>(viewData);
                Assert.Equal(element.Id.ToString(), viewData.EntityId.Id);
            }
        }

        // 342's context element link of a system context diagram, as its view starts for a new
        // link: with the global ContextElementLink stereotype, the one its save falls back to.
        [DatabaseFact]
        public void ANewContextElementLinkStartsWithTheContextElementLinkStereotype()
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                // The view data is initialised by its type name. StereoTypeId is therefore read by
                // reflection, since the type is not referenced at compile time.
                var viewData = ViewDataServiceFactory.InitViewData(session, "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.ContextElementLinkViewData", null, 1, null);
                var stereoTypeId = (EntityId)viewData.GetType().GetProperty("StereoTypeId").GetValue(viewData, null);

                // The expected id is looked up by the same global stereotype name, so the test
                // does not depend on a fixed id.
                Assert.Equal(IStereoTypeExtension.GetGlobalStereoTypeByName(session, "ContextElementLink").Id.ToString(), stereoTypeId.Id);
            }
        }

        /// <summary>
        /// Writes one IElementRevision row directly over Npgsql, bypassing the session. The row id
        /// is point * 1000000 + element id, so point 3 and element 42 give 3000042; ids stay unique
        /// while entity ids stay below 1000000. DeletedRevisionStub is true only for a Delete
        /// revision, and Uuid and Cuid share one new GUID.
        /// </summary>
        private static void WriteRevision(long elementId, long revisionPointId, long stateId, EntityRevisionKind kind)
        {
            using (var connection = new NpgsqlConnection(PostgreSqlDatabase.ConnectionString))
            {
                connection.Open();
                var revision = new NpgsqlCommand("INSERT INTO IElementRevision (IElementRevisionID, Version, EntityTypeName, IElementRevisionPointId, IElementId, Name, CurrentStateID, RevisionKind, DeletedRevisionStub, Uuid, Cuid) VALUES (@id, 1, 'IElement', @point, @element, 'revision', @state, @kind, @deleted, @uuid, @uuid)", connection);
                revision.Parameters.AddWithValue("id", revisionPointId * 1000000 + elementId);
                revision.Parameters.AddWithValue("point", revisionPointId);
                revision.Parameters.AddWithValue("element", elementId);
                revision.Parameters.AddWithValue("state", stateId);
                revision.Parameters.AddWithValue("kind", (int)kind);
                revision.Parameters.AddWithValue("deleted", kind == EntityRevisionKind.Delete);
                revision.Parameters.AddWithValue("uuid", Guid.NewGuid());
                revision.ExecuteNonQuery();
            }
        }

        /// <summary>A state's revision: its rows in the revision tables of IElement, IStateElement and IState.</summary>
        private static void WriteStateRevision(long stateId, long revisionPointId)
        {
            using (var connection = new NpgsqlConnection(PostgreSqlDatabase.ConnectionString))
            {
                connection.Open();
                // The three inserts run as one command and share the same id, point and state id,
                // so the state's rows line up across the IElement, IStateElement and IState
                // revision tables.
                var revision = new NpgsqlCommand("INSERT INTO IElementRevision (IElementRevisionID, Version, EntityTypeName, IElementRevisionPointId, IElementId, Name, RevisionKind, DeletedRevisionStub, Uuid, Cuid) VALUES (@id, 1, 'IState', @point, @state, 'state', @kind, false, @uuid, @uuid);"
                    + " INSERT INTO IStateElementRevision (IStateElementRevisionID, IStateElementRevisionPointId, IStateElementId) VALUES (@id, @point, @state);"
                    + " INSERT INTO IStateRevision (IStateRevisionID, IStateRevisionPointId, IStateId) VALUES (@id, @point, @state)", connection);
                // Same id formula as WriteRevision. The states are written at point 1 and the
                // element at points 3 and 7, so their ids differ.
                revision.Parameters.AddWithValue("id", revisionPointId * 1000000 + stateId);
                revision.Parameters.AddWithValue("point", revisionPointId);
                revision.Parameters.AddWithValue("state", stateId);
                revision.Parameters.AddWithValue("kind", (int)EntityRevisionKind.Create);
                revision.Parameters.AddWithValue("uuid", Guid.NewGuid());
                revision.ExecuteNonQuery();
            }
        }
    }
}
