/*
 * Adds accessors to FormulaParameterRevision for the entity it references, either as the raw
 * stored id or as that entity's revision fetched through the generic IEntityRevision lookup.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    public partial class FormulaParameterRevision : ILifecycle, IRevision
    {
        /// <summary>
        /// Returns the stored id as is, possibly null, without a query.
        /// </summary>
        public virtual System.Nullable<long> GetReferencedEntityId()
        {
            return _referencedEntity;
        }

        public virtual IEntityRevision GetReferencedEntity(IEntityRevisionCache entityRevisionCache)
        {
            // Fetches the referenced entity's revision at ContextRevisionPointId through the given
            // cache, using the generic IEntityRevision mapping rather than a specific revision
            // type.
            return RevisionQueryService.GetRevisionByRevisionPointId<IEntityRevision>(_session, entityRevisionCache, "IEntityRevision", "EntityId", "EntityRevisionPointId", _referencedEntity, ContextRevisionPointId);
        }
    }
}
