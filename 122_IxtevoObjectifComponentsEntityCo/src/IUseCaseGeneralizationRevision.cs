/*
 * Read-only revision view of a generalization link between two use cases, built the same way as
 * the actor generalization revision. The generalized use case is resolved from the stored
 * _generalizedUseCase key through the inverse relationship query. The specialized use case is
 * resolved from the inherited _owner key through the mapping query. Properties read
 * ContextRevisionPointId; Get methods accept the revision point as an argument.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(IUseCaseGeneralization))]
    public class IUseCaseGeneralizationRevision : IElementRevision
    {
        private long _iUseCaseGeneralizationRevisionPointId;
        private long _iUseCaseGeneralizationId;
        /// <summary>
        /// Key of the generalized use case; it is used as the lookup value and returned unchanged
        /// by GetGeneralizedUseCaseId.
        /// </summary>
        protected long _generalizedUseCase;
        private string _note;
        
        public virtual long IUseCaseGeneralizationRevisionPointId {
            get { return _iUseCaseGeneralizationRevisionPointId;}
        }
        
        public virtual long IUseCaseGeneralizationId {
            get { return _iUseCaseGeneralizationId;}
        }
        
        public virtual IUseCaseRevision GeneralizedUseCase {
            get { return RevisionQueryService.GetInverseRelationshipRevision<IUseCaseRevision>(
                    _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _generalizedUseCase, ContextRevisionPointId); }
        }
        
        /// <summary>
        /// The specialized use case is the owner of this link, so it is found from _owner and tied
        /// to IElementRevision's Owner through Subsets.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IUseCaseRevision SpecializedUseCase {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(
                    _session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _owner, ContextRevisionPointId); }
        }
        
        public virtual IUseCaseRevision GetGeneralizedUseCase(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<IUseCaseRevision>(
                    _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _generalizedUseCase, contextRevisionPointId); 
            }
        
        /// <summary>
        /// Explicit-point form of SpecializedUseCase, with the same table and column names and the
        /// same _owner key.
        /// </summary>
        public virtual IUseCaseRevision GetSpecializedUseCase(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(
                    _session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _owner, contextRevisionPointId); 
            }
        
        [LargeTextFormat("RTF")]
        public virtual string Note {
            get { return _note; }
        }
        
        /// <summary>
        /// Never null, since it widens a plain long field.
        /// </summary>
        public virtual long? GetGeneralizedUseCaseId() {
                return _generalizedUseCase;
            }
        
        /// <summary>
        /// Cache-taking overload bound to ContextRevisionPointId rather than to a caller-supplied
        /// point.
        /// </summary>
        public virtual IUseCaseRevision GetGeneralizedUseCase(IEntityRevisionCache entityRevisionCache) {
                return RevisionQueryService.GetInverseRelationshipRevision<IUseCaseRevision>(
                    _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", 
                        _generalizedUseCase, ContextRevisionPointId, entityRevisionCache);
            }
    }
}
