/*
 * Read-only revision view of an extends link between two use cases. ExtendedUseCase resolves the
 * stored _extendedUseCase key through the inverse relationship query. ExtendingUseCase resolves
 * the inherited _owner key through the mapping query, so the owner is the extending side. Property
 * forms read ContextRevisionPointId, and the Get methods take an explicit revision point.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(IExtendsRelationship))]
    public class IExtendsRelationshipRevision : IElementRevision
    {
        private long _iExtendsRelationshipRevisionPointId;
        private long _iExtendsRelationshipId;
        /// <summary>
        /// Key of the use case being extended; it is the only link this class stores itself, and
        /// the value returned by GetExtendedUseCaseId.
        /// </summary>
        protected long _extendedUseCase;
        private string _note;
        
        public virtual long IExtendsRelationshipRevisionPointId {
            get { return _iExtendsRelationshipRevisionPointId;}
        }
        
        public virtual long IExtendsRelationshipId {
            get { return _iExtendsRelationshipId;}
        }
        
        public virtual IUseCaseRevision ExtendedUseCase {
            get { return RevisionQueryService.GetInverseRelationshipRevision<IUseCaseRevision>(
                    _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _extendedUseCase, ContextRevisionPointId); }
        }
        
        /// <summary>
        /// The extending use case is this element's owner, which matches the Subsets tie to
        /// IElementRevision's Owner.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IUseCaseRevision ExtendingUseCase {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(
                    _session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _owner, ContextRevisionPointId); }
        }
        
        /// <summary>
        /// Same query as ExtendedUseCase, with the revision point supplied by the caller instead of
        /// ContextRevisionPointId.
        /// </summary>
        public virtual IUseCaseRevision GetExtendedUseCase(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<IUseCaseRevision>(
                    _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _extendedUseCase, contextRevisionPointId); 
            }
        
        public virtual IUseCaseRevision GetExtendingUseCase(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(
                    _session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _owner, contextRevisionPointId); 
            }
        
        [LargeTextFormat("RTF")]
        public virtual string Note {
            get { return _note; }
        }
        
        /// <summary>
        /// Returns the raw key without a lookup; it is never null, since the field is a plain long.
        /// </summary>
        public virtual long? GetExtendedUseCaseId() {
                return _extendedUseCase;
            }
        
        /// <summary>
        /// Adds the cache as a final argument to the same query; the revision point is not a
        /// parameter here.
        /// </summary>
        public virtual IUseCaseRevision GetExtendedUseCase(IEntityRevisionCache entityRevisionCache) {
                return RevisionQueryService.GetInverseRelationshipRevision<IUseCaseRevision>(
                    _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _extendedUseCase, ContextRevisionPointId, entityRevisionCache);
            }
    }
}
