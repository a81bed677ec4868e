/*
 * Read-only revision view of an actor that exposes its scalar fields and resolves related
 * revisions on demand through RevisionQueryService. Child collections are keyed by its own
 * _iActorId, and the parent is keyed by the inherited _owner. Each relation comes both as a
 * property bound to ContextRevisionPointId and as a method taking an explicit revision point. The
 * owned-element collections, Generalizations and CommunicatesRelationships, drop revisions of kind
 * Delete and stamp the chosen revision point onto every returned child, so the child's own
 * navigation properties resolve at the same point. Specializations goes through the
 * persistent-relationship query instead and returns the service result unchanged.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(IActor))]
    public class IActorRevision : IElementRevision
    {
        /// <summary>
        /// No member of this class writes these fields; they are exposed only through getters.
        /// </summary>
        private long _iActorRevisionPointId;
        private long _iActorId;
        private bool _abstract;
        private string _actorDescription;
        private string _identifier;
        
        public virtual long IActorRevisionPointId {
            get { return _iActorRevisionPointId;}
        }
        
        public virtual long IActorId {
            get { return _iActorId;}
        }
        
        public virtual bool Abstract {
            get { return _abstract;}
        }
        
        [LargeTextFormat("RTF")]
        public virtual string ActorDescription {
            get { return _actorDescription; }
        }
        
        /// <summary>
        /// Finds generalization revisions whose GeneralizedActor column equals this actor's
        /// _iActorId, so this actor is the generalized side of each link. Unlike Generalizations,
        /// the result is returned as the service yields it, with no Delete filtering and no
        /// revision point stamped on the items.
        /// </summary>
        public virtual ReadOnlyCollection<IActorGeneralizationRevision> Specializations {
            get {return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IActorGeneralizationRevision>(
                    _session, "IElementRevision", "IActorGeneralizationRevision", "IActorGeneralizationId", "GeneralizedActor",
                    "IActorGeneralizationRevisionPointId", _iActorId, ContextRevisionPointId);
            }
        }
        
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IActorGeneralizationRevision> Generalizations {
            get { 
                // ToList materializes the result so the Delete filter runs once before the loop;
                // for example, if the query returns three revisions and one has kind Delete, two
                // remain.
                IList<IActorGeneralizationRevision> collectionInConstruction = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IActorGeneralizationRevision>(
                        _session, "IActorGeneralizationRevision", "IActorGeneralizationId", "IActorGeneralizationRevisionPointId", "Owner", 
                            _iActorId, ContextRevisionPointId).Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList();
                
                IList<IActorGeneralizationRevision> collection = new List<IActorGeneralizationRevision>();
                
                // Each child gets this actor's ContextRevisionPointId, so its SpecializedActor and
                // GeneralizedActor getters, which read that field, resolve at the same point; this
                // mutates the objects the service returned.
                foreach (IActorGeneralizationRevision entity in collectionInConstruction) {
                        entity.ContextRevisionPointId = ContextRevisionPointId;
                        collection.Add(entity);
                    }
                    
                // Wrapped read-only so callers cannot add to or remove from the list; the items
                // themselves are the stamped objects.
                return new ReadOnlyCollection<IActorGeneralizationRevision>(collection);
            }
        }
        
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<ICommunicatesRelationshipRevision> CommunicatesRelationships {
            get { 
                // Same filter-then-stamp sequence as Generalizations, applied to communicates
                // relationships owned by this actor; the stamped point is what
                // ICommunicatesRelationshipRevision.UseCase and Actor then use.
                IList<ICommunicatesRelationshipRevision> collectionInConstruction = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ICommunicatesRelationshipRevision>(
                        _session, "ICommunicatesRelationshipRevision", "ICommunicatesRelationshipId", "ICommunicatesRelationshipRevisionPointId", "Owner", 
                            _iActorId, ContextRevisionPointId).Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList();
                
                IList<ICommunicatesRelationshipRevision> collection = new List<ICommunicatesRelationshipRevision>();
                
                foreach (ICommunicatesRelationshipRevision entity in collectionInConstruction) {
                        entity.ContextRevisionPointId = ContextRevisionPointId;
                        collection.Add(entity);
                    }
                    
                return new ReadOnlyCollection<ICommunicatesRelationshipRevision>(collection);
            }
        }
        
        /// <summary>
        /// Looks up the inherited _owner key in the package mapping; ParentAsPattern looks up the
        /// same key in the pattern mapping.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Parent {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(
                    _session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", 
                        _owner, ContextRevisionPointId); }
        }
        
        /// <summary>
        /// Method form of Specializations at a caller-chosen revision point; the items are likewise
        /// not stamped with that point.
        /// </summary>
        public virtual ReadOnlyCollection<IActorGeneralizationRevision> GetSpecializations(long contextRevisionPointId) {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IActorGeneralizationRevision>(
                    _session, "IElementRevision", "IActorGeneralizationRevision", "IActorGeneralizationId", "GeneralizedActor",
                    "IActorGeneralizationRevisionPointId", _iActorId, contextRevisionPointId);
        }
        
        /// <summary>
        /// Same as Generalizations, but both the query and the stamp use the argument, so the
        /// children resolve their links at contextRevisionPointId rather than at this object's own
        /// point.
        /// </summary>
        public virtual ReadOnlyCollection<IActorGeneralizationRevision> GetGeneralizations(long contextRevisionPointId) {
                IList<IActorGeneralizationRevision> collectionInConstruction = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IActorGeneralizationRevision>(
                        _session, "IActorGeneralizationRevision", "IActorGeneralizationId", "IActorGeneralizationRevisionPointId", "Owner", 
                            _iActorId, contextRevisionPointId).Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList();
                
                IList<IActorGeneralizationRevision> collection = new List<IActorGeneralizationRevision>();
                
                foreach (IActorGeneralizationRevision entity in collectionInConstruction) {
                        entity.ContextRevisionPointId = contextRevisionPointId;
                        collection.Add(entity);
                    }
                    
                return new ReadOnlyCollection<IActorGeneralizationRevision>(collection);
            }
        
        /// <summary>
        /// Filters out Delete revisions and stamps contextRevisionPointId on each item, as
        /// GetGeneralizations does.
        /// </summary>
        public virtual ReadOnlyCollection<ICommunicatesRelationshipRevision> GetCommunicatesRelationships(long contextRevisionPointId) {
                IList<ICommunicatesRelationshipRevision> collectionInConstruction = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ICommunicatesRelationshipRevision>(
                        _session, "ICommunicatesRelationshipRevision", "ICommunicatesRelationshipId", "ICommunicatesRelationshipRevisionPointId", "Owner", 
                            _iActorId, contextRevisionPointId).Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList();
                
                IList<ICommunicatesRelationshipRevision> collection = new List<ICommunicatesRelationshipRevision>();
                
                foreach (ICommunicatesRelationshipRevision entity in collectionInConstruction) {
                        entity.ContextRevisionPointId = contextRevisionPointId;
                        collection.Add(entity);
                    }
                    
                return new ReadOnlyCollection<ICommunicatesRelationshipRevision>(collection);
            }
        
        /// <summary>
        /// Explicit-point form of Parent, using the same _owner key.
        /// </summary>
        public virtual IPackageRevision GetParent(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(
                    _session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", 
                        _owner, contextRevisionPointId); 
            }
        
        public virtual string Identifier {
            get { return _identifier; }
        }
        
        /// <summary>
        /// Shares the _owner key with Parent but queries the PatternRevision mapping; both getters
        /// carry the Subsets tie to IElementRevision's Owner.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern {
                get { return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(
                        _session, "PatternRevision", "PatternId", "PatternRevisionPointId", 
                            _owner, ContextRevisionPointId); }
            }
        
        public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(
                    _session, "PatternRevision", "PatternId", "PatternRevisionPointId", 
                        _owner, contextRevisionPointId); 
            }
        
        /// <summary>
        /// Passes the cache to the service as an extra argument. The revision point is this
        /// object's ContextRevisionPointId and, as with Specializations, the items are not stamped.
        /// </summary>
        public virtual ReadOnlyCollection<IActorGeneralizationRevision> GetSpecializations(IEntityRevisionCache entityRevisionCache) {
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IActorGeneralizationRevision>(
                        _session, "IElementRevision", "IActorGeneralizationRevision", "IActorGeneralizationId", "GeneralizedActor",
                        "IActorGeneralizationRevisionPointId", _iActorId, ContextRevisionPointId, entityRevisionCache);
            }
    }
}
