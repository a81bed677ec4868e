/*
 * Read-only revision view of a uses link, in which one use case includes another. The included use
 * case is resolved from the stored _includedUseCase key through the inverse relationship query.
 * The including use case is the owner, resolved from the inherited _owner key through the mapping
 * query. Property forms use ContextRevisionPointId, and the Get methods take the revision point
 * explicitly.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(IUsesRelationship))]
    public class IUsesRelationshipRevision : IElementRevision
    {
        private long _iUsesRelationshipRevisionPointId;
        private long _iUsesRelationshipId;
        /// <summary>
        /// Key of the included use case; it is fed to every IncludedUseCase lookup and returned by
        /// GetIncludedUseCaseId.
        /// </summary>
        protected long _includedUseCase;
        private string _note;
        
        public virtual long IUsesRelationshipRevisionPointId {
            get { return _iUsesRelationshipRevisionPointId;}
        }
        
        public virtual long IUsesRelationshipId {
            get { return _iUsesRelationshipId;}
        }
        
        public virtual IUseCaseRevision IncludedUseCase {
            get { return RevisionQueryService.GetInverseRelationshipRevision<IUseCaseRevision>(
                    _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _includedUseCase, ContextRevisionPointId); }
        }
        
        /// <summary>
        /// Subsets ties this to IElementRevision's Owner, matching its use of the _owner key.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IUseCaseRevision IncludingUseCase {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(
                    _session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _owner, ContextRevisionPointId); }
        }
        
        /// <summary>
        /// Like IncludedUseCase, but resolved at the caller's revision point instead of
        /// ContextRevisionPointId.
        /// </summary>
        public virtual IUseCaseRevision GetIncludedUseCase(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<IUseCaseRevision>(
                    _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _includedUseCase, contextRevisionPointId); 
            }
        
        public virtual IUseCaseRevision GetIncludingUseCase(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(
                    _session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _owner, contextRevisionPointId); 
            }
        
        [LargeTextFormat("RTF")]
        public virtual string Note {
            get { return _note; }
        }
        
        /// <summary>
        /// Returns the stored key directly, with no query; the result is never null because the
        /// field is a plain long.
        /// </summary>
        public virtual long? GetIncludedUseCaseId() {
                return _includedUseCase;
            }
        
        /// <summary>
        /// The cache is passed as the last argument; the revision point comes from
        /// ContextRevisionPointId.
        /// </summary>
        public virtual IUseCaseRevision GetIncludedUseCase(IEntityRevisionCache entityRevisionCache) {
                return RevisionQueryService.GetInverseRelationshipRevision<IUseCaseRevision>(
                    _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _includedUseCase, ContextRevisionPointId, entityRevisionCache);
            }
    }
}
