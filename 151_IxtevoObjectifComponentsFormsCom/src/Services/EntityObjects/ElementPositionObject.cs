/*
 * Wraps an element position, either a live entity or one of its revisions, for a RIA session; both
 * constructors pass straight to EntityObjectBase and add no members.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
    public class ElementPositionObject : EntityObjectBase
    {
        public ElementPositionObject(RiaSession session, ElementPosition entity) : base(session, entity)
        {
        }

        public ElementPositionObject(RiaSession session, ElementPositionRevision revision) : base(session, revision)
        {
        }
    }
}
