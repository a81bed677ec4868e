/*
 * Builds the view data for the Word requirements import dialog around a FileProduct, and creates
 * or saves that file product. CopyFromEntity sets the owner id from the file's Owner, or from the
 * parent entity when no file exists. It asks the view-data factory for the settings, imports and
 * results sub-views one level shallower, but only when each one's detail filter object is set.
 * CreateEntity attaches a new file product to a directory, pattern or element, unwrapping entity
 * wrappers first. CopyToEntity only persists the entity.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class ImportRequirementsFromWordDialogDataService : EntityViewDataServiceBase<ImportRequirementsFromWordDialogData, FileProduct>
    {
        protected override void CopyFromEntity(RiaSession session, ImportRequirementsFromWordDialogData resultViewData, object parentEntity, FileProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Child views are requested one level shallower, with a floor of zero: depth 2 gives
            // 1, and depth 0 gives 0 rather than -1.
            var grandChildCountsDepth = Math.Max(0, depth - 1);
            object SettingsDetailFilters = null, ImportsDetailFilters = null, ResultsDetailFilters = null;

            if (sourceEntity != null)
            {
                // Grand-child counts are looked up only when the dialog itself is requested at
                // depth 1.
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    var dependentComponents = GetGrandChildCounts(session, sourceEntityId);
                }
                // An existing file takes its owner id from Owner, and a file without an owner
                // leaves OwnerEntityId unset.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no file yet, the parent that a new file would go under supplies the owner
                // id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // Each sub-view is queried only when its detail filter object is non-null, using the
            // reduced depth and the caller's filters.
            if (SettingsDetailFilters != null)
            {
                resultViewData.SettingsView = ViewDataServiceFactory.QueryViewData<ImportRequirementsFromWordSettingsViewData>(session, SettingsDetailFilters, grandChildCountsDepth, filter);
            }

            if (ImportsDetailFilters != null)
            {
                resultViewData.ImportsView = ViewDataServiceFactory.QueryViewData<ImportRequirementsFromWordImportsViewData>(session, ImportsDetailFilters, grandChildCountsDepth, filter);
            }

            if (ResultsDetailFilters != null)
            {
                resultViewData.ResultsView = ViewDataServiceFactory.QueryViewData<ImportRequirementsFromWordResultsViewData>(session, ResultsDetailFilters, grandChildCountsDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, FileProduct targetEntity, ImportRequirementsFromWordDialogData sourceViewData)
        {
            // No dialog field is copied back to the entity, which is saved as it stands.
            session.SaveOrUpdate(targetEntity);
        }

        protected override FileProduct CreateEntity(RiaSession session, object parentEntity)
        {
            FileProduct result = null;
            // The type tests run in order, so a parent matching more than one of them takes the
            // first matching branch.
            if (parentEntity is DirectoryProduct)
            {
                var directoryProduct = (DirectoryProduct)parentEntity;
                result = new FileProduct();
                result.ParentDirectoryProduct = directoryProduct;
            }
            else if (parentEntity is Pattern)
            {
                var pattern = (Pattern)parentEntity;
                result = new FileProduct();
                result.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                result = new FileProduct();
                element.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
