/*
 * Maps a cumulative flow diagram to and from its dialog view data. For an existing diagram,
 * CopyFromEntity fills in the owning pattern, the context and the state-name settings, and asks
 * CumulativeFlowDiagramService, by name, to derive state names from existing data points. For a
 * new diagram it fills only the pattern and owner fields, taken from the parent. CopyToEntity
 * writes the edited settings back and saves. CreateEntity attaches a new diagram to a package or
 * element parent, unwrapping entity wrappers first.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	public class CumulativeFlowDiagramDialogDataService : EntityViewDataServiceBase<CumulativeFlowDiagramDialogData, CumulativeFlowDiagram>
	{
		protected override void CopyFromEntity(RiaSession session, CumulativeFlowDiagramDialogData resultViewData, 
			object parentEntity, CumulativeFlowDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A null source means a new diagram is being prepared, so the owning pattern is looked
            // up from the parent element instead.
            if (sourceEntity == null)
            {
                IElement element = parentEntity as IElement;
                if (element != null)
                {
                    Pattern owningPattern = IElementExtension.GetOwningPattern(element);
                    // The pattern id and hierarchical owner id stay null when the element has no
                    // owning pattern.
                    resultViewData.OwningPatternId = owningPattern != null ? EntityService.GetEntityId(session, owningPattern) : null;
                    resultViewData.OwningPatternHierarchicalId = owningPattern != null ? owningPattern.HierarchicalOwnerId : null;
                }
            }
            else
            {
                Pattern owningPattern = IElementExtension.GetOwningPattern(sourceEntity.Instance);
                resultViewData.OwningPatternId = owningPattern != null ? EntityService.GetEntityId(session, owningPattern) : null;
                resultViewData.OwningPatternHierarchicalId = owningPattern != null ? owningPattern.HierarchicalOwnerId : null;
                // Activity context wins over package context: when both are set, only the
                // activity's id and name are copied.
                if (sourceEntity.ContextActivity != null)
                {
                    resultViewData.ContextActivityId = EntityService.GetEntityId(session, sourceEntity.ContextActivity);
                    resultViewData.ContextActivityName = sourceEntity.ContextActivity.Name;
                }
                else if (sourceEntity.ContextPackage != null)
                {
                    resultViewData.ContextPackageId = EntityService.GetEntityId(session, sourceEntity.ContextPackage);
                    resultViewData.ContextPackageName = sourceEntity.ContextPackage.Name;
                }

                // The command receives this view data wrapped in a one-item collection, alongside
                // the diagram.
                ICollection<ViewData> viewData = new List<ViewData>(new ViewData[1]
                {
              resultViewData
                });
                ResultViewData resultViewData1 = (ResultViewData)ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramService", "CalculateStateNamesFromExisitingDataPoints", sourceEntity, viewData, Enumerable.Empty<Filter>());
                resultViewData.StateNamesFromExistingDataPoints = resultViewData1.StringResult;
                // A null or empty command result is turned into an empty string, so the dialog
                // never receives null here.
                if (string.IsNullOrEmpty(resultViewData.StateNamesFromExistingDataPoints))
                    resultViewData.StateNamesFromExistingDataPoints = "";
            }
            if (sourceEntity != null)
            {
                resultViewData.DisplayRequirementCount = sourceEntity.DisplayRequirementCount;
                resultViewData.BacklogStateNames = sourceEntity.BacklogStateNames;
                resultViewData.DevelopmentStateNames = sourceEntity.DevelopmentStateNames;
                resultViewData.TestingStateNames = sourceEntity.TestingStateNames;
                resultViewData.RealizedStateNames = sourceEntity.RealizedStateNames;
                resultViewData.Name = sourceEntity.Instance.Name;
                // When the diagram has a parent package, its id becomes the owner and the method
                // returns. An existing diagram without a parent package gets no OwnerEntityId,
                // whereas a new one takes the parent's id.
                if (sourceEntity.ParentPackage != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
                    return;
                }
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

		protected override void CopyToEntity(RiaSession session, CumulativeFlowDiagram targetEntity, CumulativeFlowDiagramDialogData sourceViewData)
        {
            // A stereotype is assigned only when it is missing, using the global one for
            // CumulativeFlowDiagram, so an existing stereotype is kept.
            if (targetEntity.StereoType == null)
                targetEntity.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(CumulativeFlowDiagram));
            // Mirrors the read order: an activity id takes precedence over a package id, and with
            // neither id the instance's referenced element is cleared.
            if (sourceViewData.ContextActivityId != null)
            {
                targetEntity.ContextActivity = EntityService.QueryEntity<Activity>(session, sourceViewData.ContextActivityId);
            }
            else if (sourceViewData.ContextPackageId != null)
            {
                targetEntity.ContextPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.ContextPackageId);
            }
            else
                targetEntity.Instance.ReferencedElement = null;
            targetEntity.DisplayRequirementCount = sourceViewData.DisplayRequirementCount;
            targetEntity.BacklogStateNames = sourceViewData.BacklogStateNames;
            targetEntity.DevelopmentStateNames = sourceViewData.DevelopmentStateNames;
            targetEntity.TestingStateNames = sourceViewData.TestingStateNames;
            targetEntity.RealizedStateNames = sourceViewData.RealizedStateNames;
            targetEntity.Instance.Name = sourceViewData.Name;
            // All fields are assigned before SaveOrUpdate, so the session persists the complete
            // edit in one call.
            session.SaveOrUpdate(targetEntity);
        }

		protected override CumulativeFlowDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            CumulativeFlowDiagram entity = null;
            // A package parent becomes ParentPackage, while any other element becomes the
            // instance's Parent. A wrapper is unwrapped via GetInstance and the method recurses on
            // the inner object, returning null if no case matches.
            if (parentEntity is IPackage)
            {
                IPackage parentPackage = (IPackage)parentEntity;
                entity =  new CumulativeFlowDiagram(session);
                entity.ParentPackage = parentPackage;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                entity =  new CumulativeFlowDiagram(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            return entity;
        }
	}
}
