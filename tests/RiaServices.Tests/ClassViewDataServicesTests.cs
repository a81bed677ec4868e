/*
 * Checks, against the database, that an attribute's view data written back after its newly chosen
 * type was deleted leaves the attribute with no type. Each step runs in its own session: one
 * commits a class, two types and an attribute, one reads the attribute's view data and points it
 * at the second type, one deletes that type, one writes the earlier view data, and one reads the
 * attribute back.
 */
namespace RiaServices.Tests
{
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 069's view-data services of the class diagram, written through the factory.
    /// </summary>
    [Collection("persistence")]
    public class ClassViewDataServicesTests
    {
        [DatabaseFact]
        public void AnAttributeSavedWithATypeDeletedMeanwhileLosesItsType()
        {
            long attribute, gone;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var owner = new IClass { Name = "Customer" };
                var text = new IType { Name = "string", TechnicalName = "string" };
                var other = new IType { Name = "Text", TechnicalName = "Text" };
                // The attribute starts on the first type, so the null asserted at the end also
                // shows the original type was not kept.
                var entity = new IAttribute { Name = "name", TechnicalName = "name", Type = text, Parent = owner };
                session.Save(owner);
                session.Save(text);
                session.Save(other);
                session.Save(entity);
                session.Commit();
                attribute = entity.Id;
                gone = other.Id;
            }
            ClassDiagramClassAttributeViewData read;
            using (var session = new RiaSession(new SessionInfo()))
            {
                read = ViewDataServiceFactory.QueryViewData<ClassDiagramClassAttributeViewData>(session, session.Get<IAttribute>(attribute), 0);
                // The id is taken while the type still exists; after the delete that follows it
                // names a row that is gone.
                read.TypeId = EntityService.GetEntityId(session, session.Get<IType>(gone));
            }
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                session.Delete(session.Get<IType>(gone));
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // This writes the view data read before the delete, as a client holding an older
                // copy would.
                ViewDataServiceFactory.UpdateViewData(session, read);
                session.Commit();
            }
            using (var session = new RiaSession(new SessionInfo()))
            {
                Assert.Null(session.Get<IAttribute>(attribute).Type);
            }
        }
    }
}
