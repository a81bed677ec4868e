namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Dialog view data for refining a test case by an activity diagram; reads the diagram's name,
    /// package and pattern and writes back only the edited name.
    /// </summary>
    public class TestCaseRefineActDiagramDialogDataService : EntityViewDataServiceBase<TestCaseRefineActDiagramDialogData, IDomainElement>
    {
        /// <summary>
        /// Copies the configured view data from the entity to the view data instance.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to fill.</param>
        /// <param name="parentEntity">Parent entity of the processed view data instance.</param>
        /// <param name="sourceEntity">Entity.</param>
        /// <param name="entityType">Type of entity.</param>
        protected override void CopyFromEntity(RiaSession session, TestCaseRefineActDiagramDialogData resultViewData, object parentEntity, IDomainElement sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // Parent package fields stay unset when the parent is missing or is not an IPackage.
            if (sourceEntity?.Parent != null)
            {
                if (sourceEntity.Parent is IPackage parentPackage)
                {
                    resultViewData.ParentPackageId = EntityService.GetEntityId(session, parentPackage);
                    resultViewData.ParentPackageName = sourceEntity.Parent.Name;
                }
            }

            // Both pattern fields are cleared to null when no owning pattern exists, so stale
            // values never survive a refill.
            var owningPattern = sourceEntity?.GetOwningPattern();
            resultViewData.OwningPatternId = owningPattern != null ? EntityService.GetEntityId(session, owningPattern) : null;
            resultViewData.OwningPatternHierarchicalId = owningPattern != null ? owningPattern.HierarchicalOwnerId : null;

            // The diagram name stays null when there is no source entity, so the later null
            // check can reach its else branch.
            resultViewData.ActivityDiagramName = sourceEntity?.Name;

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // Without a source entity the owner falls back to the parent passed in by the
                // caller.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Only the name is written back; package, pattern and owner fields are read-only in this
        /// dialog.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IDomainElement targetEntity, TestCaseRefineActDiagramDialogData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;

            // update target
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when parentEntity is neither an IElement nor an IDomainEntityWrapper, and
        /// throws if parentEntity is null.
        /// </summary>
        protected override IDomainElement CreateEntity(RiaSession session, object parentEntity)
        {
            IDomainElement newInstance = null;
            if (parentEntity is IElement parentElement)
            {
                newInstance = new IDomainElement();

                // Use navigation property to create relation and set back reference children.Add( newInstance) works as well.
                newInstance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and creation retried on its inner instance, so nested
                // wrappers recurse until an IElement or another type is reached.
                IDomainEntityWrapper containingEntityWrapper = ((IDomainEntityWrapper)parentEntity);
                newInstance = this.CreateEntity(session, containingEntityWrapper.GetInstance());
            }

            return newInstance;
        }
    }
}
