/*
 * Read-only revision view of an actor generalization link: it stores raw keys and text, and
 * resolves the related actor revisions on demand through RevisionQueryService, using the session
 * and owner key inherited from IElementRevision. GeneralizedActor follows the stored
 * _generalizedActor key, while SpecializedActor follows the inherited _owner key. Each relation
 * has a property form bound to this object's ContextRevisionPointId and a method form that takes
 * an explicit revision point. IActorRevision.Generalizations stamps its own context point onto
 * these objects before returning them, so these properties resolve at the same point as the owning
 * actor.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(IActorGeneralization))]
    public class IActorGeneralizationRevision : IElementRevision
    {
        private long _iActorGeneralizationRevisionPointId;
        private long _iActorGeneralizationId;
        /// <summary>
        /// Key of the generalized actor; it is the lookup value for every IActorRevision
        /// inverse-relationship query in this class and is returned unchanged by
        /// GetGeneralizedActorId.
        /// </summary>
        protected long _generalizedActor;
        private string _note;
        
        public virtual long IActorGeneralizationRevisionPointId {
            get { return _iActorGeneralizationRevisionPointId;}
        }
        
        public virtual long IActorGeneralizationId {
            get { return _iActorGeneralizationId;}
        }
        
        public virtual IActorRevision GeneralizedActor {
            get { return RevisionQueryService.GetInverseRelationshipRevision<IActorRevision>(
                    _session, "IElementRevision", "IActorRevision", "IActorId", "IActorRevisionPointId", 
                        _generalizedActor, ContextRevisionPointId); }
        }
        
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IActorRevision SpecializedActor {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<IActorRevision>(
                    _session, "IActorRevision", "IActorId", "IActorRevisionPointId", 
                        _owner, ContextRevisionPointId); }
        }
        
        public virtual IActorRevision GetGeneralizedActor(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<IActorRevision>(
                    _session, "IElementRevision", "IActorRevision", "IActorId", "IActorRevisionPointId", 
                        _generalizedActor, contextRevisionPointId); 
            }
        
        public virtual IActorRevision GetSpecializedActor(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IActorRevision>(
                    _session, "IActorRevision", "IActorId", "IActorRevisionPointId", 
                        _owner, contextRevisionPointId); 
            }
        
        [LargeTextFormat("RTF")]
        public virtual string Note {
            get { return _note; }
        }
        
        /// <summary>
        /// The backing field is a plain long, so this nullable result is never null.
        /// </summary>
        public virtual long? GetGeneralizedActorId() {
                return _generalizedActor;
            }
        
        /// <summary>
        /// Same lookup as GeneralizedActor, with the cache handed to the service as an extra
        /// argument; the revision point still comes from ContextRevisionPointId, not from a
        /// parameter.
        /// </summary>
        public virtual IActorRevision GetGeneralizedActor(IEntityRevisionCache entityRevisionCache) {
                return RevisionQueryService.GetInverseRelationshipRevision<IActorRevision>(
                    _session, "IElementRevision", "IActorRevision", "IActorId", "IActorRevisionPointId", 
                        _generalizedActor, ContextRevisionPointId, entityRevisionCache);
            }
    }
}
