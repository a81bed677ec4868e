/*
 * Fills the view data that a requirement diagram node uses to refer to a block diagram, from
 * either a live diagram or a stored revision. Only the diagram's name, its stereotype id and name,
 * and, for live diagrams, the owner id are copied. The owner is the diagram's package when it has
 * one, otherwise its parent pattern. When no diagram exists, the owner is the parent that was
 * passed in.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices;

public class RequirementBlockDiagramNodeBlockDiagramViewDataService : EntityAndRevisionViewDataServiceBase<RequirementBlockDiagramNodeBlockDiagramViewData, BlockDiagram, BlockDiagramRevision>
{
    #region EntityViewDataServiceBase overrides
    protected override void CopyFromEntity(RiaSession session, RequirementBlockDiagramNodeBlockDiagramViewData resultViewData,
                                           object parentEntity, BlockDiagram sourceEntity,
                                           Type entityType, int depth, IEnumerable<Filter> filter)
    {
        if (sourceEntity != null)
        {
            resultViewData.Name = sourceEntity.Instance.Name;
            // The stereotype is optional; without one, both the stereotype id and the name are
            // left unset.
            if (sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }

            // The package takes precedence, so a diagram that has both a package and a parent
            // pattern reports the package as its owner. If it has neither, OwnerEntityId is left
            // unset.
            if (sourceEntity.Package != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
            }
            else if (sourceEntity.ParentAsPattern != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
            }
        }
        else
        {
            if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }

    /// <summary>
    /// A revision supplies only the name and stereotype, and sets no owner. A null revision leaves
    /// the view data untouched.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, RequirementBlockDiagramNodeBlockDiagramViewData resultViewData,
                                                   object parentEntity, BlockDiagramRevision sourceEntity,
                                                   int depth, IEnumerable<Filter> filter)
    {
        if (sourceEntity != null)
        {
            resultViewData.Name = sourceEntity.Instance.Name;
            if (sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }
        }
    }
    #endregion
}
