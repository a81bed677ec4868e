/*
 * Wraps an event type, live or revision, and exposes its Stub flag and Name, hiding the base
 * members that share those names.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
    public class IEventTypeObject : EntityObjectBase
    {
        public IEventTypeObject(RiaSession session, IEventType entity) : base(session, entity)
        {
        }

        public IEventTypeObject(RiaSession session, IEventTypeRevision revision) : base(session, revision)
        {
        }

        /// <summary>
        /// The revision type is tested first, then the entity type; if Instance is neither, Stub is
        /// false and Name below is null.
        /// </summary>
        public new virtual bool Stub => Instance is IEventTypeRevision revision 
            ? revision.Stub
            : Instance is IEventType entity 
                ? entity.Stub 
                : false;

        public new virtual string Name => Instance is IEventTypeRevision revision
            ? revision.Name
            : Instance is IEventType entity
                ? entity.Name
                : null;
    }
}
