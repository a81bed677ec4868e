/*
 * Models one revision of a method element as a read-only snapshot: scalar values are held in
 * private fields with getters only, and related revisions are looked up through
 * RevisionQueryService each time they are read. Lookups use the session, `_owner` and
 * `ContextRevisionPointId`, which come from the `IElementRevision` base. Each relationship has
 * three entry points. The property form resolves at `ContextRevisionPointId`. The `Get*(long)`
 * form resolves at a point the caller passes. The `Get*(IEntityRevisionCache)` form resolves at
 * `ContextRevisionPointId` and also passes the cache along. Collection results drop Delete
 * revisions and stamp each child with the point used for the lookup.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.ObjectModel;
    using NHibernate;
    using NHibernate.Classic;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

    /// <summary>
    /// The RevisionedEntityType attribute pairs this revision class with the IMethod entity type.
    /// The class declares no setters or constructors, so the fields below are only read here.
    /// </summary>
    [RevisionedEntityType(typeof(IMethod))]
    public class IMethodRevision : IElementRevision
    {
        private long _iMethodRevisionPointId;
        private long _iMethodId;
        private string _technicalName;
        private string _script;
        private MethodKind _kind;
        private string _note;
        private long _classMethod;
        private long _abstract;
        private bool _generic;
        private Guid _mddId;
        private bool _isPartial;
        private bool _isPartialDefinition;
        private AccessRight _accessType;
        private long _specifiers;
        /// <summary>
        /// This is the key of the return type as stored on this revision. It is nullable, so null
        /// means no key is stored. ReturnType, both GetReturnType overloads and GetReturnTypeId all
        /// read it. It is protected, unlike the other fields.
        /// </summary>
        protected long? _returnType;

        public virtual long IMethodRevisionPointId
        {
            get
            {
                return _iMethodRevisionPointId;
            }
        }

        public virtual long IMethodId
        {
            get
            {
                return _iMethodId;
            }
        }

        public virtual string TechnicalName
        {
            get
            {
                return _technicalName;
            }
        }

        public virtual string Script
        {
            get
            {
                return _script;
            }
        }

        public virtual MethodKind Kind
        {
            get
            {
                return _kind;
            }
        }

        [LargeTextFormatAttribute("RTF")]
        public virtual string Note
        {
            get
            {
                return _note;
            }
        }

        public virtual long ClassMethod
        {
            get
            {
                return _classMethod;
            }
        }

        public virtual long Abstract
        {
            get
            {
                return _abstract;
            }
        }

        public virtual bool Generic
        {
            get
            {
                return _generic;
            }
        }

        public virtual Guid MddId
        {
            get
            {
                return _mddId;
            }
        }

        public virtual bool IsPartial
        {
            get
            {
                return _isPartial;
            }
        }

        public virtual bool IsPartialDefinition
        {
            get
            {
                return _isPartialDefinition;
            }
        }

        public virtual AccessRight AccessType
        {
            get
            {
                return _accessType;
            }
        }

        public virtual long Specifiers
        {
            get
            {
                return _specifiers;
            }
        }

        public virtual ITypeRevision ReturnType
        {
            get
            {
                // Nothing is cached in this class, so every read of ReturnType issues a new
                // lookup. The lookup passes the stored `_returnType` key together with the current
                // `ContextRevisionPointId`. Changing `ContextRevisionPointId` before reading
                // therefore changes which revision of the type comes back.
                return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(_session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", _returnType, ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IParameterRevision> Parameters
        {
            get
            {
                // The children are found from the owning side: the lookup passes this method's own
                // `_iMethodId` and the child property name "Owner". No key stored on this revision
                // is used.
                IList<IParameterRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IParameterRevision>(_session, "IParameterRevision", "IParameterId", "IParameterRevisionPointId", "Owner", _iMethodId, ContextRevisionPointId);
                IList<IParameterRevision> result = new List<IParameterRevision>();
                // Revisions whose kind is Delete are dropped. For example, if the lookup yields
                // three parameter revisions and one of them is a Delete, the collection holds two.
                foreach (IParameterRevision revision in revisions.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    // Each kept child is stamped with this revision's context point, so every
                    // returned child carries the same point as the parent it was read from.
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    result.Add(revision);
                }
                // A new ReadOnlyCollection wraps a fresh list on every read. Callers cannot add to
                // it, and two reads never share an instance.
                return new ReadOnlyCollection<IParameterRevision>(result);
            }
        }

        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<TypeParameterRevision> TypeParameters
        {
            get
            {
                // Same shape as Parameters: an owner lookup by `_iMethodId` through "Owner",
                // Delete revisions removed, and survivors stamped with `ContextRevisionPointId`.
                IList<TypeParameterRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<TypeParameterRevision>(_session, "TypeParameterRevision", "TypeParameterId", "TypeParameterRevisionPointId", "Owner", _iMethodId, ContextRevisionPointId);
                IList<TypeParameterRevision> result = new List<TypeParameterRevision>();
                foreach (TypeParameterRevision revision in revisions.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    result.Add(revision);
                }
                return new ReadOnlyCollection<TypeParameterRevision>(result);
            }
        }

        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IClassRevision Parent
        {
            get
            {
                // Parent resolves the inherited `_owner` key as a class revision at the current
                // context point.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        #region Explicit methods
        /// <summary>
        /// Gets the ReturnType from the database for a given entity revision point
        /// </summary>
        /// <param name="contextRevisionPointId"></param>
        /// <returns></returns>
        public virtual ITypeRevision GetReturnType(long contextRevisionPointId)
        {
            // This matches ReturnType, but the caller's point replaces `ContextRevisionPointId`.
            // This revision's own `ContextRevisionPointId` is left unchanged.
            return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(_session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", _returnType, contextRevisionPointId);
        }

        /// <summary>
        /// Gets the Parameters from the database for a given entity revision point
        /// </summary>
        /// <param name="contextRevisionPointId"></param>
        /// <returns></returns>
        public virtual ReadOnlyCollection<IParameterRevision> GetParameters(long contextRevisionPointId)
        {
            // This repeats the Parameters logic with an explicit point, and the returned children
            // are stamped with that passed point rather than with this revision's context. Changes
            // to the filtering or stamping should be made in both places so the two forms stay
            // consistent.
            IList<IParameterRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IParameterRevision>(_session, "IParameterRevision", "IParameterId", "IParameterRevisionPointId", "Owner", _iMethodId, contextRevisionPointId);
            IList<IParameterRevision> result = new List<IParameterRevision>();
            foreach (IParameterRevision revision in revisions.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                result.Add(revision);
            }
            return new ReadOnlyCollection<IParameterRevision>(result);
        }

        /// <summary>
        /// Gets the ReturnType key from the database for a given entity revision point
        /// </summary>
        /// <returns></returns>
        public virtual long? GetReturnTypeId()
        {
            // Returns the stored key directly and runs no query, so it is cheap. It yields null
            // when no return-type key is stored.
            return _returnType;
        }

        /// <summary>
        /// Gets the TypeParameters from the database for a given entity revision point
        /// </summary>
        /// <param name="contextRevisionPointId"></param>
        /// <returns></returns>
        public virtual ReadOnlyCollection<TypeParameterRevision> GetTypeParameters(long contextRevisionPointId)
        {
            // This mirrors TypeParameters with an explicit point, and the survivors are stamped
            // with `contextRevisionPointId`.
            IList<TypeParameterRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<TypeParameterRevision>(_session, "TypeParameterRevision", "TypeParameterId", "TypeParameterRevisionPointId", "Owner", _iMethodId, contextRevisionPointId);
            IList<TypeParameterRevision> result = new List<TypeParameterRevision>();
            foreach (TypeParameterRevision revision in revisions.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                result.Add(revision);
            }
            return new ReadOnlyCollection<TypeParameterRevision>(result);
        }
        /// <summary>
        /// Gets the Parent from the database for a given entity revision point
        /// </summary>
        /// <param name="contextRevisionPointId"></param>
        /// <returns></returns>
        public virtual IClassRevision GetParent(long contextRevisionPointId)
        {
            // Resolves the inherited `_owner` key at the caller's point instead of
            // `ContextRevisionPointId`.
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _owner, contextRevisionPointId);
        }
        #endregion Explicit methods

        #region Implicit methods with Cache
        /// <summary>
        /// Gets the ReturnType from the database for a given entity revision point
        /// </summary>
        /// <param name="entityRevisionCache"></param>
        /// <returns></returns>
        public virtual ITypeRevision GetReturnType(IEntityRevisionCache entityRevisionCache)
        {
            // The point still comes from `ContextRevisionPointId`; the only difference from
            // ReturnType is the extra cache argument.
            return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(_session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", _returnType, ContextRevisionPointId, entityRevisionCache);
        }
        #endregion Implicit methods with Cache
    }
}
