/*
 * Fills the header view data for a class diagram shown as a node, from either the live diagram or
 * a stored revision. Both paths copy the diagram name and, when present, the stereotype id and
 * name from the wrapped instance. Only the live path sets the owner id, taken from the package
 * first and from the pattern parent second.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// Base view data service used just for header data of the RequirementClassDiagramNodeClassDiagram data type
    /// </summary>
    public class RequirementClassDiagramNodeClassDiagramViewDataService : EntityAndRevisionViewDataServiceBase<RequirementClassDiagramNodeClassDiagramViewData, ClassDiagram, ClassDiagramRevision>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementClassDiagramNodeClassDiagramViewData resultViewData, object parentEntity, ClassDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ClassDiagramName = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The package takes priority over ParentAsPattern: when both are set, the owner is
                // the package and the pattern is never examined. When neither is set, the owner id
                // stays unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                    return;
                }

                if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                    return;
                }
            }

            else if (parentEntity != null)
            {
                // Without a diagram, the owner id comes from parentEntity; when both are null, the
                // view data is left as it is.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                return;
            }
        }


        /// <summary>
        /// The revision copy sets no owner id and ignores parentEntity, depth and filter; a null
        /// revision leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementClassDiagramNodeClassDiagramViewData resultViewData, object parentEntity, ClassDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ClassDiagramName = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
    }
}
