using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// Diese Klasse enthält ViewData-Services.
    /// </summary>
    public class UseCaseRefineActDiagramDialogDataService : EntityViewDataServiceBase<UseCaseRefineActDiagramDialogData, IUseCase>
    {
        /// <summary>
        /// Kopiert ein Domänenobjekt in ein ViewData
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="resultViewData">ViewData</param>
        /// <param name="parentEntity">Containerobjekt</param>
        /// <param name="sourceEntity">Domänenobjekt</param>
        /// <param name="entityType">Type</param>
        /// <param name="depth">Tiefe</param>
        /// <param name="filter">Der auf die Anfrage anzuwendende Filter.</param>
        protected override void CopyFromEntity(RiaSession session, UseCaseRefineActDiagramDialogData resultViewData, object parentEntity, IUseCase sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Both parts check the same parent, so a parent of any type is shown as the package.
            if (sourceEntity != null && sourceEntity.Parent != null && sourceEntity.Parent != null)
            {
                resultViewData.ParentPackageId = EntityService.GetEntityId(session, sourceEntity.Parent);
                resultViewData.ParentPackageName = sourceEntity.Parent.Name;
            }

            // The cast to Pattern means the owning pattern must be a Pattern or null; both pattern
            // fields are null when there is none.
            Pattern owningPattern = sourceEntity != null ? sourceEntity.GetOwningPattern() : null;
            resultViewData.OwningPatternId = owningPattern != null
                ? EntityService.GetEntityId(session, owningPattern)
                : null;
            resultViewData.OwningPatternHierarchicalId = owningPattern != null
                ? owningPattern.HierarchicalOwnerId
                : null;

            // The use case's own name is shown as the diagram name as well, so the dialog starts
            // with a diagram named after the use case.
            resultViewData.ActivityDiagramName = sourceEntity != null ? sourceEntity.Name : null;

            // This null test separates an existing use case from a new one that has only a parent.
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
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Kopiert ein ViewData in ein Domänenobjekt.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="targetEntity">Domänenobjekt-Ziel</param>
        /// <param name="sourceViewData">ViewData-Quelle</param>
        protected override void CopyToEntity(RiaSession session, IUseCase targetEntity, UseCaseRefineActDiagramDialogData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;

            // Only the name is written back; the pattern and package fields are for display.
            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// Legt ein Entity einem bestimmten Parent Entity an.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="parentEntity">Gibt das Containerobjekt an, das zum Parent für das Domänenobjekt wird.</param>
        /// <returns></returns>
        protected override IUseCase CreateEntity(RiaSession session, object parentEntity)
        {
            IUseCase newInstance = null;

            // Order matters: Package and Pattern are tested before the general IElement so each
            // gets its dedicated parent property.
            if (parentEntity is IPackage)
            {
                IPackage parent = (IPackage)parentEntity;
                newInstance = new IUseCase();
                newInstance.Parent = parent;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parent = (Pattern)parentEntity;
                newInstance = new IUseCase();
                newInstance.ParentAsPattern = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                newInstance = new IUseCase();
                // Other elements take the use case as an owned element rather than a parent.
                parent.AddItemToOwnedElements(newInstance);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null when the parent matches no branch.
            return newInstance;
        }
    }
}
