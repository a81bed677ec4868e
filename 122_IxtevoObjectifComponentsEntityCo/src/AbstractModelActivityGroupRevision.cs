/*
 * Exposes one stored revision of an abstract activity group: its revision-point id, the group id,
 * and the group's element-reference revisions, which are fetched from RevisionQueryService on each
 * read. The three ways to read the references differ only in which revision point they pass and
 * whether they pass a cache. The property and the cache overload use the shared
 * ContextRevisionPointId, while the other overload takes the point from the caller. Every lookup
 * is keyed on _abstractModelActivityGroupId under the "ModelActivityGroup" owner role, so that
 * field must hold the group's id before any of these reads are meaningful.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Implements the revision type AbstractModelActivityGroupRevision.
    /// </summary>
    [RevisionedEntityType(typeof(AbstractModelActivityGroup))]
    public class AbstractModelActivityGroupRevision : IElementRevision
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance. 
        /// <remarks>Required by NHibernate.</remarks>
        /// </summary>
        public AbstractModelActivityGroupRevision()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the value of attribute 'abstractModelActivityGroupRevisionPointId'.
        /// </summary>
        public virtual long AbstractModelActivityGroupRevisionPointId
        {
            // Read-only; nothing in this class assigns the backing field, so a freshly constructed
            // instance reports 0 until the field is populated from storage.
            get { return _abstractModelActivityGroupRevisionPointId; }
        }
        /// <summary>
        /// Returns the value of attribute 'abstractModelActivityGroupId'.
        /// </summary>
        public virtual long AbstractModelActivityGroupId
        {
            // This id is the key for every reference lookup below; if it is 0, the queries search
            // for references owned by id 0.
            get { return _abstractModelActivityGroupId; }
        }
        /// <summary>
        /// Returns the value of role 'modelActivityElementReferences'.
        /// </summary>
        public virtual ReadOnlyCollection<ModelActivityGroupElementReferenceRevision> ModelActivityElementReferences
        {
            // Runs a new query on every access, with no caching here, so two reads can differ if
            // ContextRevisionPointId changes between them.
            get
            {
                // The string arguments name the base revision type, the reference revision type,
                // its id column, the owner role on the reference side and its revision-point
                // column; the owner id and ContextRevisionPointId choose which revisions are
                // returned.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityGroupElementReferenceRevision>(_session, "IElementRevision", "ModelActivityGroupElementReferenceRevision", "ModelActivityGroupElementReferenceId", "ModelActivityGroup", "ModelActivityGroupElementReferenceRevisionPointId", _abstractModelActivityGroupId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Returns the value of role 'modelActivityElementReferences'.
        /// </summary>
        public virtual ReadOnlyCollection<ModelActivityGroupElementReferenceRevision> GetModelActivityElementReferences(long contextRevisionPointId)
        {
            // Same query as the property, but the caller's point replaces ContextRevisionPointId,
            // which is neither read nor changed.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityGroupElementReferenceRevision>(_session, "IElementRevision", "ModelActivityGroupElementReferenceRevision", "ModelActivityGroupElementReferenceId", "ModelActivityGroup", "ModelActivityGroupElementReferenceRevisionPointId", _abstractModelActivityGroupId, contextRevisionPointId);
        }

        /// <summary>
        /// Returns the value of role 'modelActivityElementReferences'.
        /// </summary>
        public virtual ReadOnlyCollection<ModelActivityGroupElementReferenceRevision> GetModelActivityElementReferences(IEntityRevisionCache entityRevisionCache)
        {
            // Keeps ContextRevisionPointId as the point but passes the caller's cache as an extra
            // argument to the service.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityGroupElementReferenceRevision>(_session, "IElementRevision", "ModelActivityGroupElementReferenceRevision", "ModelActivityGroupElementReferenceId", "ModelActivityGroup", "ModelActivityGroupElementReferenceRevisionPointId", _abstractModelActivityGroupId, ContextRevisionPointId, entityRevisionCache);
        }
        #endregion

        #region Fields

        /// <summary>
        /// Attribute 'abstractModelActivityGroupRevisionPointId'
        /// </summary>
        private long _abstractModelActivityGroupRevisionPointId;

        /// <summary>
        /// Attribute 'abstractModelActivityGroupId'
        /// </summary>
        private long _abstractModelActivityGroupId;
        #endregion

    }
}
