/*
 * Fills the pattern selection dialog from a project: its packages, as pattern package view data,
 * and the owner id. For a null project the owner id comes from the parent, and the context element
 * variations are always queried from an empty list.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class SelectPatternDialogDataService : EntityViewDataServiceBase<SelectPatternDialogData, Project>
    {
        protected override void CopyFromEntity(RiaSession session,
                                                SelectPatternDialogData resultViewData,
                                                Object parentEntity,
                                                Project sourceEntity,
                                                Type entityType,
                                                int depth,
                                                IEnumerable<Filter> filter)
        {
            // Nothing is added to this list, so the variation collection query always receives an
            // empty input.
            var contextElementVariations = new List<Variation>();

            if (sourceEntity != null)
            {
                // Stays null unless depth is 1, and is then passed along with the package
                // collection query.
                GrandChildCounts childCounts = null;
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    childCounts = GetGrandChildCounts(session, sourceEntityId);
                }
                
                // Packages are selected through the "Packages" member name and the filter before
                // conversion.
                var packagesCollection = GetItems<IPackage>(session, sourceEntity.Packages, "Packages", filter);
                resultViewData.Packages = ViewDataServiceFactory.QueryViewDataCollection<PatternViewDatas.PackageViewData>(session, packagesCollection, depth, filter, childCounts);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

            resultViewData.ContextElementVariations = ViewDataServiceFactory.QueryViewDataCollection<PatternVariationViewData>(session, contextElementVariations, depth, filter);
        }
    }
}
