/*
 * Builds the view data for a signal property as it is shown inside a signal node, from either a
 * live SignalProperty or a SignalPropertyRevision. Both paths copy the name, the stereotype
 * (hierarchy, id and name) and the type (id and name). All ids come from the session rather than
 * from the wrappers. Only the live-entity path fills OwnerEntityId: from the owning signal, or
 * from parentEntity when there is no source entity yet.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class SignalNodeSignalPropertyViewDataService : EntityAndRevisionViewDataServiceBase<SignalNodeSignalPropertyViewData, SignalProperty, SignalPropertyRevision>
    {
        #region Methods

        protected override void CopyFromEntity(RiaSession session,
                                               SignalNodeSignalPropertyViewData resultViewData,
                                               object parentEntity,
                                               SignalProperty sourceEntity,
                                               Type entityType,
                                               int depth,
                                               IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is only resolved when a source exists and its instance has
            // a stereotype; otherwise StereoTypeHierarchy keeps whatever value the view data
            // already had.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            
            // With no source entity, the view data is being prepared for a new property, so only
            // the owner id can be filled, and only when a parent was passed.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    // Id and name are filled together, so a view data with a StereoTypeId always
                    // also carries the matching StereoTypeName.
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // A property without a type leaves TypeId and TypeName untouched rather than
                // clearing them.
                if (sourceEntity.Type is not null)
                {
                    resultViewData.TypeId = session.GetEntityId(sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }

                // The owner of an existing property is the signal that holds it, not the
                // parentEntity passed in.
                if (sourceEntity.Signal != null)
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Signal);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
        }

        /// <summary>
        /// The revision path mirrors CopyFromEntity for name, stereotype and type, but never sets
        /// OwnerEntityId; a null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
                                               SignalNodeSignalPropertyViewData resultViewData,
                                               object parentEntity,
                                               SignalPropertyRevision sourceEntity,
                                               int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if(sourceEntity.Type is not null)
                {
                    resultViewData.TypeId = session.GetEntityId(sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }
            }
        }

        #endregion Methods
    }
}
