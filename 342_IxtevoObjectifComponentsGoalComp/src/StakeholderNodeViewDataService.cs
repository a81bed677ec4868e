/*
 * Converts stakeholder nodes, the positioned and sized entries that place a stakeholder on a goal
 * or requirements diagram, to and from StakeholderNodeViewData. CopyFromEntity and
 * CopyFromEntityRevision read layout, stereotype and owner data, and fetch the linked stakeholder
 * through ViewDataServiceFactory one depth level lower. CopyToEntity checks the entity version
 * before writing, then inserts, relinks or updates the nested stakeholder. CreateEntity attaches a
 * new node to whichever parent kind it is given, and LoadExtendingEntities provides the nodes of a
 * requirements diagram, live or revised, for that diagram's "AdditionalNodes" extension point.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class StakeholderNodeViewDataService : EntityAndRevisionViewDataServiceBase<StakeholderNodeViewData, StakeholderNode, StakeholderNodeRevision>
    {
        #region Overridden methods

        /// <summary>
        /// Fills the view data from a live node, or prepares an empty one when sourceEntity is
        /// null; nested view data is loaded at the reduced depth computed first.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, StakeholderNodeViewData resultViewData, object parentEntity, StakeholderNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The depth is reduced by one for the nested stakeholder but never drops below zero,
            // so depth 3 gives 2 and depth 0 stays 0.
            int newDepth = Math.Max(0, depth - 1);
            object wrapperParent = parentEntity;

            if (sourceEntity != null && sourceEntity.Stakeholder != null)
            {
                // The colour comes from the linked stakeholder, so a node without one gets no
                // custom colour here.
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Stakeholder.Instance, session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are fetched only when the caller asked for exactly one level;
                // they are passed to the nested stakeholder query, which cannot descend any
                // further itself.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                // Without a stereotype, StereoTypeId and StereoTypeName keep whatever values the
                // view data already had.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Stakeholder != null)
                {
                    // A node with no linked stakeholder leaves the nested Stakeholder view data
                    // unset.
                    resultViewData.Stakeholder = ViewDataServiceFactory.QueryViewData<StakeholderNodeSemanticViewData>(session, sourceEntity.Stakeholder, newDepth, filter, grandChildCounts);
                }
                // When the node has a goal diagram it becomes the owner, even if a requirements
                // diagram is also set; with neither, OwnerEntityId is left unset.
                if (sourceEntity.GoalDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
                }
                else if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }            
            }
            else
            {
                // A null source means a new node: the owner comes from the parent, and a blank
                // nested stakeholder is initialised under that same parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Stakeholder = ViewDataServiceFactory.InitViewData<StakeholderNodeSemanticViewData>(session, wrapperParent, newDepth, filter);
            }
        }

        /// <summary>
        /// Writes the client's view data back onto a stored node and saves it, keeping the nested
        /// stakeholder in step.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, StakeholderNode targetEntity, StakeholderNodeViewData sourceViewData)
        {
            // The version check comes before any assignment, so a concurrent edit raises the
            // conflict and leaves the entity untouched.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The stereotype is always replaced by the global one named "StakeholderNode",
            // whatever id the client sent, and both stereotype properties below are set from that
            // id.
            sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("StakeholderNode"));

            // Node names are always cleared; the displayed name is taken from the linked
            // stakeholder.
            targetEntity.Name = string.Empty;
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // There are three cases: no nested view data removes the link, a transient one is
            // created first, and an existing one is relinked if needed and then updated.
            if (sourceViewData.Stakeholder == null)
            {
                targetEntity.Stakeholder = null;
            }
            else if (sourceViewData.Stakeholder.IsTransient)
            {
                // The new stakeholder is stored first, and its returned id is used to load the
                // entity that the node will reference.
                EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Stakeholder);
                targetEntity.Stakeholder = EntityService.QueryEntity<Stakeholder>(session, entityId);
            }
            else
            {
                // The node is relinked only when it had no stakeholder or pointed to a different
                // one than the view data names.
                if ((targetEntity.Stakeholder == null) || (sourceViewData.Stakeholder.EntityId != EntityService.GetEntityId(session, targetEntity.Stakeholder)))
                {
                    targetEntity.Stakeholder = EntityService.QueryEntity<Stakeholder>(session, sourceViewData.Stakeholder.EntityId);
                }
                // The nested stakeholder's own fields are saved even when the link itself is
                // unchanged.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Stakeholder);
            }
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds a new node and attaches it to the parent: a goal diagram, a requirements diagram,
        /// an element, or a wrapper that is unwrapped and tried again.
        /// </summary>
        protected override StakeholderNode CreateEntity(RiaSession session, object parentEntity)
        {
            StakeholderNode result = null;

            if (parentEntity is GoalDiagram)
            {
                GoalDiagram parent = (GoalDiagram) parentEntity;
                result = new StakeholderNode(session);
                result.GoalDiagram = parent;
            }
            else if ((parentEntity != null) && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"))
            {
                AbstractDomainEntityWrapper parent = (AbstractDomainEntityWrapper) parentEntity;
                result = new StakeholderNode(session);
                result.SetOwnerWrapper(parent);
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement) parentEntity;
                result = new StakeholderNode(session);
                result.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped to its underlying instance, and the same parent checks
                // run again on that instance.
                result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            // If no branch matches, null is returned.
            return result;
        }

        #endregion
        /// <summary>
        /// An iterator that runs only when enumerated; for the requirements diagram window's
        /// "AdditionalNodes" point, it pairs each of the diagram's nodes with
        /// StakeholderNodeViewData.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType,
            string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData")
            	&& (extensionPointName == "AdditionalNodes")
            	&& (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"))
            {
                AbstractDomainEntityWrapper diagram = (AbstractDomainEntityWrapper) parentEntity;
                // GetItems applies the filters to the diagram's child nodes under the property
                // name "DiagramChildWrappers".
                foreach(StakeholderNode node in GetItems(session, diagram.GetDiagramChildWrappers<StakeholderNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(node, typeof(StakeholderNodeViewData));
                }
            }
            // This second block handles a diagram revision; because the two blocks need different
            // parent type names, at most one of them yields items.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData")
            	&& (extensionPointName == "AdditionalNodes")
            	&& (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision"))
            {
                AbstractDomainEntityWrapperRevision diagram = (AbstractDomainEntityWrapperRevision) parentEntity;
                foreach(StakeholderNodeRevision node in GetItems(session, diagram.GetDiagramChildWrappers<StakeholderNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(node, typeof(StakeholderNodeViewData));
                }
            }
        }

        /// <summary>
        /// Matches the live mapping, except that no owner is set and a null revision leaves the
        /// view data unchanged instead of initialising a blank one.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, StakeholderNodeViewData resultViewData, object parentEntity, StakeholderNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            
            if (sourceEntity != null && sourceEntity.Stakeholder != null)
            {
            	// As in the live mapping, the colour is taken only when the revision has a
            	// Stakeholder.
            	resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Stakeholder.Instance, session);
            }

            if (sourceEntity != null)
            {
            	GrandChildCounts grandChildCounts = null;
            	
            	if (depth == 1)
            	{
            		EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
            		grandChildCounts = GetGrandChildCounts(session, entityId);
            	}
            	
            	resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
            	resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
            	resultViewData.Width = sourceEntity.Instance.Width;
            	resultViewData.X = sourceEntity.Instance.X;
            	resultViewData.Y = sourceEntity.Instance.Y;
            	resultViewData.Height = sourceEntity.Instance.Height;
            	if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            	if (sourceEntity.Stakeholder != null)
			    {
			        resultViewData.Stakeholder = ViewDataServiceFactory.QueryViewData<StakeholderNodeSemanticViewData>(session, sourceEntity.Stakeholder, newDepth, filter, grandChildCounts);
			    }
            }
        }
    }
}
