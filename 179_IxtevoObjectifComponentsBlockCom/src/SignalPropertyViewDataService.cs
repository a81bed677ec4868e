/*
 * Fills a SignalPropertyViewData from a SignalProperty: stereotype hierarchy, name, stereotype id
 * and name, and the id of the owning Signal. When no entity is given, the owner id comes from
 * parentEntity instead. That way view data for a property that does not exist yet still points to
 * its owner. This service only reads entities; it has no write-back or creation override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {
    #region SignalPropertyViewDataService
    /// <summary>
    /// Service class for SignalPropertyViewData.
    /// </summary>
    public class SignalPropertyViewDataService : EntityViewDataServiceBase<SignalPropertyViewData, SignalProperty> {
        ///<summary>
        ///Copies the data from the business entity.
        ///</summary>
        protected override void CopyFromEntity(RiaSession session, SignalPropertyViewData resultViewData, object parentEntity, SignalProperty sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)  {
            // The hierarchy is computed only when a stereotype exists; otherwise
            // StereoTypeHierarchy keeps its default.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null) {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null) {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId   = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // No children specified, so do not save them
                if ( sourceEntity.Signal != null ) {
                    // The owner is the property's Signal. A property without a Signal leaves
                    // OwnerEntityId unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Signal);
                }
            }
            else if (parentEntity != null) {
                // No entity yet, so the parent that was passed in is taken as the owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

    }
    #endregion // SignalPropertyViewDataService
}
