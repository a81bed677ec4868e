/*
 * Read-only revision view of a communication link between an actor and a use case, holding
 * cardinality and constraint text for each end plus a note. The use case end is resolved from the
 * stored _useCase key through the inverse relationship query. The actor end is resolved from the
 * inherited _owner key through the mapping query, so the owning actor is the one whose
 * CommunicatesRelationships lists this link. Properties resolve at ContextRevisionPointId, which
 * IActorRevision sets when it returns these objects; the Get methods take the revision point as an
 * argument.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(ICommunicatesRelationship))]
    public class ICommunicatesRelationshipRevision : IElementRevision
    {
        private long _iCommunicatesRelationshipRevisionPointId;
        private long _iCommunicatesRelationshipId;
        /// <summary>
        /// The four end descriptors are plain strings; nothing here parses or checks them.
        /// </summary>
        private string _actorCardinality;
        private string _actorConstraints;
        private string _useCaseCardinality;
        private string _useCaseConstraints;
        /// <summary>
        /// Key of the linked use case; it is the lookup value in UseCase and its overloads and is
        /// returned by GetUseCaseId.
        /// </summary>
        protected long _useCase;
        private string _note;
        
        public virtual long ICommunicatesRelationshipRevisionPointId {
            get { return _iCommunicatesRelationshipRevisionPointId;}
        }
        
        public virtual long ICommunicatesRelationshipId {
            get { return _iCommunicatesRelationshipId;}
        }
        
        public virtual string ActorCardinality {
            get { return _actorCardinality;}
        }
        
        public virtual string ActorConstraints {
            get { return _actorConstraints;}
        }
        
        public virtual string UseCaseCardinality {
            get { return _useCaseCardinality;}
        }
        
        public virtual string UseCaseConstraints {
            get { return _useCaseConstraints;}
        }
        
        public virtual IUseCaseRevision UseCase {
            get { return RevisionQueryService.GetInverseRelationshipRevision<IUseCaseRevision>(
                    _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _useCase, ContextRevisionPointId); }
        }
        
        /// <summary>
        /// Tagged as a subset of IElementRevision's Owner, matching its lookup through the same
        /// _owner key.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IActorRevision Actor {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<IActorRevision>(
                    _session, "IActorRevision", "IActorId", "IActorRevisionPointId", 
                        _owner, ContextRevisionPointId); }
        }
        
        public virtual IUseCaseRevision GetUseCase(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<IUseCaseRevision>(
                    _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _useCase, contextRevisionPointId); 
            }
        
        public virtual IActorRevision GetActor(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IActorRevision>(
                    _session, "IActorRevision", "IActorId", "IActorRevisionPointId", 
                        _owner, contextRevisionPointId); 
            }
        
        [LargeTextFormat("RTF")]
        public virtual string Note {
            get { return _note; }
        }
        
        /// <summary>
        /// Never null, because the backing field is a plain long.
        /// </summary>
        public virtual long? GetUseCaseId() {
                return _useCase;
            }
        
        /// <summary>
        /// Cache-taking overload; the revision point is still this object's ContextRevisionPointId.
        /// </summary>
        public virtual IUseCaseRevision GetUseCase(IEntityRevisionCache entityRevisionCache) {
                return RevisionQueryService.GetInverseRelationshipRevision<IUseCaseRevision>(
                    _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _useCase, ContextRevisionPointId, entityRevisionCache);
            }
    }
}
