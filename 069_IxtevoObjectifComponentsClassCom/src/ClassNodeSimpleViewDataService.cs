/*
 * Fills a ClassNodeSimpleViewData from either a live ClassNode or a ClassNodeRevision. Both
 * methods copy position, size, expansion state and z-order from the node's Instance, and take
 * stereotype data and ClassId from the linked Class. They also compute a custom colour through
 * StereoTypeCustomColorHelper. Only the live path records an owner id, taken from the node's
 * ClassDiagram or, when there is no source, from parentEntity.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class ClassNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ClassNodeSimpleViewData, ClassNode, ClassNodeRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ClassNodeSimpleViewData resultViewData, object parentEntity, ClassNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The colour comes from the node's Class and the special-classes list, which is
                // fetched here on each call.
                var specialClasses = SpecialClassesHelper.GetSpecialClasses();
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Class, specialClasses, session);
            }

            if (sourceEntity != null)
            {
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                // A node with no Class keeps default ClassId, StereoTypeId and StereoTypeName. The
                // layout fields above are set regardless.
                if (sourceEntity.Class != null)
                {
                    if (sourceEntity.Class.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Class.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Class.StereoType.Name;
                    }
                    resultViewData.ClassId = EntityService.GetEntityId(session, sourceEntity.Class);
                }

                // The owner is the diagram holding the node. With no diagram, OwnerEntityId is
                // left unassigned.
                if (sourceEntity.ClassDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
                }
            }
            else
            {
                // With no source node, the owner comes from parentEntity when one is given.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity: it sets the same colour, layout and class fields
        /// but no OwnerEntityId on either path, so a null sourceEntity leaves resultViewData
        /// unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassNodeSimpleViewData resultViewData, object parentEntity, ClassNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                var specialClasses = SpecialClassesHelper.GetSpecialClasses();
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Class, specialClasses, session);
            }

            if (sourceEntity != null)
            {
                // Layout values are copied straight from the revision's Instance with no range
                // checks.
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                if (sourceEntity.Class != null)
                {
                    if (sourceEntity.Class.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Class.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Class.StereoType.Name;
                    }
                    resultViewData.ClassId = EntityService.GetEntityId(session, sourceEntity.Class);
                }
            }
        }
    }
}
