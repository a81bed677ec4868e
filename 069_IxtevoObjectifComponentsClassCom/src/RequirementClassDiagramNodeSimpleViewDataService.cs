/*
 * Fills a lightweight view data for a RequirementClassDiagramNode, or a revision of one, with its
 * position, size, expansion flag and z-order, plus the id and stereotype of the class diagram it
 * shows. For the live node it also finds the owning diagram by testing a fixed sequence of parent
 * references, and the first non-null one wins. The revision path copies only the geometry and the
 * class diagram details and sets no owner.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// Read-side hooks of EntityAndRevisionViewDataServiceBase for requirement nodes placed on a
    /// class diagram. Depth and filter are accepted but not used here, so no nested view data is
    /// built.
    /// </summary>
    public class RequirementClassDiagramNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<RequirementClassDiagramNodeSimpleViewData, RequirementClassDiagramNode, RequirementClassDiagramNodeRevision>
    {
        /// <summary>
        /// For an existing node, copies geometry and class diagram data and then resolves the
        /// owner. With no node but a parent, only the owner id is set, and with neither the view
        /// data is left unchanged.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RequirementClassDiagramNodeSimpleViewData resultViewData, object parentEntity, RequirementClassDiagramNode sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {

            if (sourceEntity != null)
            {
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
    
                // The stereotype comes from the referenced class diagram's Instance, not from the
                // node. When the node has no class diagram, both stereotype fields and
                // ClassDiagramId stay unset.
                if (sourceEntity.ClassDiagram != null)
                {                
                    if (sourceEntity.ClassDiagram.Instance.StereoType != null)
                    {
                        resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.ClassDiagram.Instance.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.ClassDiagram.Instance.StereoType.Name;
                    }

                    resultViewData.ClassDiagramId = session.GetEntityId(sourceEntity.ClassDiagram);
                }

                // Owner precedence runs RequirementsDiagram first, then the activity, block,
                // class, goal, internal block, system context and use case diagrams, and
                // ParentPackageDiagram last. Each return stops the search, so a node with both
                // ParentClassDiagram and ParentGoalDiagram set gets the class diagram's id. If
                // none is set, OwnerEntityId is not touched.
                if (sourceEntity.RequirementsDiagram != null)
                {   
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.RequirementsDiagram);
                    return;                    
                }
                if (sourceEntity.ParentActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentActivityDiagram);
                    return;                    
                }
                if (sourceEntity.ParentBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentBlockDiagram);
                    return;                    
                }
                if (sourceEntity.ParentClassDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentClassDiagram);
                    return;                    
                }
                if (sourceEntity.ParentGoalDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentGoalDiagram);
                    return;                    
                }
                if (sourceEntity.ParentInternalBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentInternalBlockDiagram);
                    return;                    
                }
                if (sourceEntity.ParentSystemContextDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentSystemContextDiagram);
                    return;                    
                }
                if (sourceEntity.ParentUseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentUseCaseDiagram);
                    return;                    
                }
                if (sourceEntity.ParentPackageDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentPackageDiagram);
                    return;                    
                }
            }
            else if (parentEntity != null)
            {
                // A new node takes its parent as owner.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        /// <summary>
        /// Same field copy as the live path for a stored revision. A null revision leaves the view
        /// data untouched, and no owner is resolved even when parentEntity is given.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementClassDiagramNodeSimpleViewData resultViewData, object parentEntity, RequirementClassDiagramNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {

            if (sourceEntity != null)
            {
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
    
                if (sourceEntity.ClassDiagram != null)
                {                
                    if (sourceEntity.ClassDiagram.Instance.StereoType != null)
                    {
                        resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.ClassDiagram.Instance.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.ClassDiagram.Instance.StereoType.Name;
                    }

                    resultViewData.ClassDiagramId = session.GetEntityId(sourceEntity.ClassDiagram);
                }

            }
        }
    }
}
