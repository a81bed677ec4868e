namespace RiaServices.Tests
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Npgsql;

    using Persistence.Tests;

    using Xunit;

    public class ElementStateViewData : ViewData
    {
        public string Name { get; set; }
        public long ReadAtRevisionPoint { get; set; }
    }

    /// <summary>Reads an element or its revision; at a revision point, its revision by 122's revision query.</summary>
    public class ElementStateViewDataService : EntityAndRevisionViewDataServiceBase<ElementStateViewData, IElement, IElementRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ElementStateViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            resultViewData.Name = sourceEntity == null ? null : sourceEntity.Name;
        }

        protected override void CopyFromEntityRevision(RiaSession session, ElementStateViewData resultViewData, object parentEntity, IElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            resultViewData.Name = sourceEntity.Name;
            resultViewData.ReadAtRevisionPoint = sourceEntity.ContextRevisionPointId;
        }

        protected override IElementRevision QueryEntityRevision(RiaSession session, IElement entity, long revisionPointId)
        {
            return entity.GetRevisionByRevisionPointId(session, revisionPointId);
        }
    }

    [Collection("persistence")]
    public class BaselineViewDataTests
    {
        [DatabaseFact]
        public void AtABaselineTheElementIsReadAsItStoodThen_ADeletedOneOnlyWhenAllRevisionsAreAskedFor()
        {
            long id = Stored.Element("now");
            // The revision rows the server's CreateAutoRevision procedure writes (SQL Server only).
            WriteRevision(id, 3, "at 3", EntityRevisionKind.Update);
            WriteRevision(id, 7, "deleted at 7", EntityRevisionKind.Delete);
            using (var session = new RiaSession(new SessionInfo()))
            {
                var element = session.Get<IElement>(id);
                var atFive = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, element, null, 1, null, false, true, null, 5, null);
                Assert.Equal("at 3", atFive.Name);
                Assert.Equal(5, atFive.ReadAtRevisionPoint);

                Assert.Equal("now", ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, element, null, 1, null, false, false, null, 5, null).Name);
                Assert.Null(ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, element, null, 1, null, false, true, null, 2, null));
                Assert.Null(ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, element, null, 1, null, false, true, null, 8, null));
                Assert.Equal("deleted at 7", ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, element, null, 1, null, true, true, null, 8, null).Name);
            }
        }

        private static void WriteRevision(long elementId, long revisionPointId, string name, EntityRevisionKind kind)
        {
            using (var connection = new NpgsqlConnection(PostgreSqlDatabase.ConnectionString))
            {
                connection.Open();
                var revision = new NpgsqlCommand("INSERT INTO IElementRevision (IElementRevisionID, Version, EntityTypeName, IElementRevisionPointId, IElementId, Name, RevisionKind, DeletedRevisionStub, Uuid, Cuid) VALUES (@id, 1, 'IElement', @point, @element, @name, @kind, @deleted, @uuid, @uuid)", connection);
                revision.Parameters.AddWithValue("id", revisionPointId * 1000000 + elementId);
                revision.Parameters.AddWithValue("point", revisionPointId);
                revision.Parameters.AddWithValue("element", elementId);
                revision.Parameters.AddWithValue("name", name);
                revision.Parameters.AddWithValue("kind", (int)kind);
                revision.Parameters.AddWithValue("deleted", kind == EntityRevisionKind.Delete);
                revision.Parameters.AddWithValue("uuid", Guid.NewGuid());
                revision.ExecuteNonQuery();
            }
        }
    }
}
