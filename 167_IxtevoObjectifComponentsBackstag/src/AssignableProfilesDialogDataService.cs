/*
 * Builds AssignableProfilesDialogData without reading any entity. The AssignableProfileView
 * collection is produced by the view-data factory from a Profile sequence, using the requested
 * depth and filter.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    // AppGen AssemblyName=BackstageViewDataServices Class=AssignableProfilesDialogData
    public class AssignableProfilesDialogDataService : EntityViewDataServiceBase<AssignableProfilesDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, AssignableProfilesDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // AppGen ExtensionPoint=ClassCopyFromEntity Class=AssignableProfilesDialogData
            // AppGen EndExtensionPoint

            int grandDepth = Math.Max(0, (depth - 1));

            // AppGen CollectionAssociation=List Multiplicity=* Target=Profile Property=Profile Target.Multiplicity=0..1 Type=AssignableProfilesDialogData
            IEnumerable<Profile> AssignableProfilesDialogDataTargetEntity_refItems = new List<Profile>();

            // The sequence is created inside this method, so the result does not depend on
            // sourceEntity or parentEntity. Depth and filter are passed on unchanged, and no
            // grandchild counts are supplied.
            resultViewData.AssignableProfileView = ViewDataServiceFactory.QueryViewDataCollection<AssignableProfileViewData>(session, AssignableProfilesDialogDataTargetEntity_refItems, depth, filter);
            // AppGen ExtensionPoint=PropsCopyFromEntity Class=AssignableProfilesDialogData
            // AppGen EndExtensionPoint
        }
    }
}
