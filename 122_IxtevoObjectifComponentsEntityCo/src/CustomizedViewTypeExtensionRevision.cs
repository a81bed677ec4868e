/*
 * Adds to the CustomizedViewTypeExtensionRevision partial class the extension's own stored values
 * and navigation to the two customized view type revisions it joins. The extending view type is
 * found from the _owner id through an inverse mapping lookup. The extended view type is found by
 * querying revisions whose Owner column holds this extension's id. Each navigation comes in two
 * forms: a property bound to ContextRevisionPointId, and a method that takes an explicit revision
 * point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(CustomizedViewTypeExtension))]
    public partial class CustomizedViewTypeExtensionRevision : IElementRevision
    {
        #region Private variables

        /// <summary>
        /// OnLoad-style context aside, this is the extension's own revision point, which the
        /// property below exposes as stored.
        /// </summary>
        private long _customizedViewTypeExtensionRevisionPointId = default(long);
        /// <summary>
        /// The entity id of the extension, which the extended-view-type query matches against the
        /// Owner column.
        /// </summary>
        private long _customizedViewTypeExtensionId = default(long);
        private Guid _extensionUuid = default(Guid);
        private Guid _customizedExtensionUuid = default(Guid);
        #endregion

        #region Public properties

        /// <summary>
        /// Holds the value of the 'RevisionPointId' from the corresponding entity.
        /// In most cases it also corresponds to the database ID of the CustomizedViewTypeExtension (if not versioned), or all its properties. 
        /// </summary>
        public virtual long CustomizedViewTypeExtensionRevisionPointId
        {
            get { return _customizedViewTypeExtensionRevisionPointId; }
        }

        public CustomizedViewTypeExtensionRevision() { }

        #region Methods and properties from IOriginalRevision

        public virtual long CustomizedViewTypeExtensionId
        {
            get { return _customizedViewTypeExtensionId; }
        }

        #endregion

        public virtual Guid ExtensionUuid
        {
            get { return _extensionUuid; }
        }

        public virtual Guid CustomizedExtensionUuid
        {
            get { return _customizedExtensionUuid; }
        }

        /// <summary>
        /// Marked with Subsets against IElementRevision's Owner member; the value comes from the
        /// _owner id resolved at ContextRevisionPointId.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual CustomizedViewTypeRevision ExtendingCustomizedViewType
        {
            get
            {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<CustomizedViewTypeRevision>(_session, "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        /// <summary> 
        /// Get the revision for the extending Customized View Type.
        /// </summary>
        public virtual CustomizedViewTypeRevision GetExtendingCustomizedViewType(long contextRevisionPointId)
        {
            // Same lookup as the property, but at the caller's revision point.
            return RevisionQueryService.GetInverseMappingRelationshipRevision<CustomizedViewTypeRevision>(_session, "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", _owner, contextRevisionPointId);
        }


        /// <summary>
        /// Marked with Subsets against IElementRevision's OwnedElements member, yet it returns a
        /// single revision rather than a collection.
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual CustomizedViewTypeRevision ExtendedCustomizedViewType
        {
            get
            {
                // Fetches view type revisions whose Owner column equals this extension's entity id
                // at the context point.
                var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeRevision>(_session, "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", "Owner", _customizedViewTypeExtensionId, ContextRevisionPointId);
                IList<CustomizedViewTypeRevision> result = new List<CustomizedViewTypeRevision>();
                // Revisions of kind Delete are dropped, and each kept one gets this object's
                // ContextRevisionPointId so its own navigation resolves at the same point.
                foreach (var revision in revisions.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    result.Add(revision);
                }
                // Only the first surviving revision is returned. With three matches of which one
                // is a Delete, two are kept and the first of those is returned; with none left,
                // the result is null.
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            }
        }

        /// <summary> 
        /// Get the revision for the extended Customized View Type.
        /// </summary>
        public virtual CustomizedViewTypeRevision GetExtendedCustomizedViewType(long contextRevisionPointId)
        {
            // Works like the property, but the caller's contextRevisionPointId both drives the
            // query and is stamped on each returned revision.
            var revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeRevision>(_session, "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", "Owner", _customizedViewTypeExtensionId, contextRevisionPointId);
            IList<CustomizedViewTypeRevision> result = new List<CustomizedViewTypeRevision>();
            foreach (var revision in revisions.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                result.Add(revision);
            }
            if (result.Count > 0)
            {
                return result[0];
            }
            return null;
        }

        #endregion
    }
}
