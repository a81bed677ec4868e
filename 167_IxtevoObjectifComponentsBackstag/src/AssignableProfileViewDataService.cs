using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    // AppGen AssemblyName=BackstageViewDataServices Class=AssignableProfileViewData Entity=Profile
    public class AssignableProfileViewDataService : EntityViewDataServiceBase<AssignableProfileViewData, Profile>
    {
        /// <summary>
        /// Builds one profile's display data: its stereotype hierarchy, name and owner.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, AssignableProfileViewData resultViewData, object parentEntity, Profile sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // AppGen ExtensionPoint=ClassCopyFromEntity Class=AssignableProfileViewData
            // AppGen EndExtensionPoint

            if (sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            // AppGen ExtensionPoint=ClassCopyFromEntity Class=AssignableProfileViewData
            // AppGen EndExtensionPoint

            if (sourceEntity != null)
            {
                // Name is only set for an existing profile. The hierarchy line above is likewise
                // only set for an existing profile.
                resultViewData.Name = sourceEntity.Name;

                // AppGen ExtensionPoint=PropsCopyFromEntity Class=AssignableProfileViewData
                // AppGen EndExtensionPoint

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            // AppGen ExtensionPoint=NewEntity Class=AssignableProfileViewData
            else if (parentEntity != null)
            {
                // With no source, the owner comes from the parent passed in.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }
    }
}
