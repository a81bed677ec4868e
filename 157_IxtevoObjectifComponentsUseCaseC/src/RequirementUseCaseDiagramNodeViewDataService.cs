/*
 * Maps a requirement node placed on a use case diagram between its stored entity (or a stored
 * revision of it) and the view data sent to the client, and creates new nodes under a parent.
 * Reading starts in CopyFromEntity or CopyFromEntityRevision: these copy geometry and stereotype,
 * then ask ViewDataServiceFactory for nested view data one depth level lower. Saving goes through
 * CreateEntity, which attaches the new node to its parent, and then CopyToEntity, which checks the
 * version and writes the view data back. LoadExtendingEntities is a static hook that hands these
 * nodes to the windows of the other diagram kinds at the "AdditionalNodes" extension point.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// Binds one view data type to both a live entity type and its revision type through the
    /// generic base class, which routes calls to the live or the revision copy method.
    /// </summary>
    public class RequirementUseCaseDiagramNodeViewDataService : EntityAndRevisionViewDataServiceBase<RequirementUseCaseDiagramNodeViewData, RequirementUseCaseDiagramNode, RequirementUseCaseDiagramNodeRevision>
    {
        /// <summary>
        /// Fills resultViewData from a live node. A null sourceEntity means a new, unsaved node, so
        /// only the owner and an empty nested use case diagram view are set up.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RequirementUseCaseDiagramNodeViewData resultViewData, object parentEntity, RequirementUseCaseDiagramNode sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
      			// Nested view data is loaded one level shallower and never below zero. For
      			// example, depth 2 loads children at depth 1, while depth 0 and depth 1 both give
      			// children depth 0.
      			int childDepth = Math.Max(0, depth - 1);
            // Holds the diagram found through the instance's semantic element. It is kept outside
            // the two null checks so that the simple view can still be filled at the end of the
            // method.
            UseCaseDiagram sourceEntity_UseCaseDiagram = null;
            // Is never reassigned, so InitViewData below gets the same parent that came in.
            object newParentEntity = parentEntity;
            
            if ( sourceEntity != null)
            {
        // Looks up a UseCaseDiagram by the id of the instance's SemanticElement. This is a
        // separate lookup from the sourceEntity.UseCaseDiagram property, and its result only feeds
        // UseCaseDiagramSimpleView.
        sourceEntity_UseCaseDiagram = EntityService.QueryEntity<UseCaseDiagram>(session, EntityService.GetEntityId(session, sourceEntity.Instance.SemanticElement));
				// The stereotype colour comes from the linked use case diagram's instance, so a
				// node without a linked diagram keeps whatever StereoTypeCustomColor the view data
				// already had.
				if (sourceEntity.UseCaseDiagram != null)
					resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.UseCaseDiagram.Instance, session);
      }
      if ( sourceEntity != null)
            {
    				// Grandchild counts are gathered only when exactly one level is requested
    				// (depth 1). In that case the nested view gets depth 0, and the counts let it
    				// report how much lies below without loading it. At any other depth null is
    				// passed on.
    				GrandChildCounts grandchildcounts = null;
				if (depth == 1)
				{
				    EntityId id = EntityService.GetEntityId(session, sourceEntity);
				    grandchildcounts = this.GetGrandChildCounts(session, id);
				}
				// Layout fields are copied one to one from the diagram instance. CopyToEntity
				// writes the same set back, so adding a field means changing both methods.
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				// StereoTypeId and StereoTypeName are set only when a stereotype exists. Otherwise
				// they keep their prior values, and CopyToEntity later fills a null id with a
				// default.
				if (sourceEntity.Instance.StereoType != null)
				{
				    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if ( sourceEntity.UseCaseDiagram != null)
				{
				    // Passes the grandchild counts computed above, which the revision path does
				    // likewise. The InitViewData call in the else branch takes no counts.
				    resultViewData.UseCaseDiagram = ViewDataServiceFactory.QueryViewData<RequirementUseCaseDiagramNodeUseCaseDiagramViewData>(session, sourceEntity.UseCaseDiagram, childDepth, filter, grandchildcounts);
				}
				// OwnerEntityId comes from the first non-null parent reference, checked in this
				// fixed order: requirements, activity, block, class, goal, internal block,
				// package, system context, then use case diagram. If the node has several parents
				// set, the earlier one wins. If none is set, OwnerEntityId is left as it was.
				if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
                else if (sourceEntity.ParentActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityDiagram);
                }
                else if (sourceEntity.ParentBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockDiagram);
                }
                else if (sourceEntity.ParentClassDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentClassDiagram);
                }
                else if (sourceEntity.ParentGoalDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentGoalDiagram);
                }
                else if (sourceEntity.ParentInternalBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentInternalBlockDiagram);
                }
                else if (sourceEntity.ParentPackageDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackageDiagram);
                }
                else if (sourceEntity.ParentSystemContextDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSystemContextDiagram);
                }
                else if (sourceEntity.ParentUseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentUseCaseDiagram);
                }
            }
            else
      			{
				    // A null sourceEntity is how a new node is prepared. The owner is taken from
				    // the parent passed in, and the nested diagram view is created empty instead
				    // of being queried.
				    if (parentEntity != null)
                		{
                   		 resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                		}
				// InitViewData builds a blank nested view under the same parent with the reduced
				// depth. Unlike QueryViewData, it reads no stored entity.
				resultViewData.UseCaseDiagram = ViewDataServiceFactory.InitViewData<RequirementUseCaseDiagramNodeUseCaseDiagramViewData>(session, newParentEntity, childDepth, filter);
			}
    		// Runs in both branches, but sourceEntity_UseCaseDiagram can only be non-null when
    		// sourceEntity was non-null and the semantic element lookup found a diagram.
    		if ( sourceEntity_UseCaseDiagram != null)
			{
				resultViewData.UseCaseDiagramSimpleView = ViewDataServiceFactory.QueryViewData<UseCaseDiagramSimpleViewData>(session, sourceEntity_UseCaseDiagram, childDepth, filter);
			}
            }

        /// <summary>
        /// Writes client edits back into targetEntity and saves it. It is expected after
        /// CreateEntity for new nodes, or on a loaded node for updates.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, RequirementUseCaseDiagramNode targetEntity, RequirementUseCaseDiagramNodeViewData sourceViewData)
        {
			// Optimistic concurrency check. If the entity's stored version no longer matches the
			// version the client read, it throws before any field is changed, so a conflicting
			// save leaves the entity untouched.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			    throw new MultiUserException (MultiUserExceptionKind.EntityVersionConflict);
        			// Fills a missing stereotype id with the global stereotype named
        			// "RequirementUseCaseDiagramNode". This changes sourceViewData itself, so the
        			// caller's object afterwards carries the default id.
        			if( sourceViewData.StereoTypeId == null) 
		{
			sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("RequirementUseCaseDiagramNode"));
		}

			// Name is overwritten on every save, whatever the view data holds, so the view data
			// has no way to set a name for this node.
			targetEntity.Name = "";

				// When the client sends a creation semantic element id, the node is linked to that
				// UseCaseDiagram. Without one, the existing UseCaseDiagram link is left unchanged.
				if( sourceViewData.CreationSemanticElementId != null) 
	{
		targetEntity.UseCaseDiagram = EntityService.QueryEntity<UseCaseDiagram>(session, sourceViewData.CreationSemanticElementId);
	}			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
			// Resolves the stereotype from the id, which the default above has filled if it was
			// missing. The stereotype is replaced on every save.
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			// Saving goes through the session passed in. This method does not commit a transaction
			// itself.
			session.SaveOrUpdate(targetEntity);
        }
        /// <summary>
        /// Creates a node and attaches it to parentEntity, choosing how to attach it from the
        /// parent's runtime type. Returns null when no branch matches.
        /// </summary>
        protected override RequirementUseCaseDiagramNode CreateEntity(RiaSession session, object parentEntity)
        {
            RequirementUseCaseDiagramNode newEntity = null;
			// The diagram wrapper parents are matched by exact full type name, not with "is". A
			// subclass or proxy of these types therefore does not match, and falls through to the
			// later branches.
			if (parentEntity != null &&
			    parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
			{
			    // All eight name-matched diagram kinds are treated as AbstractDomainEntityWrapper
			    // and linked with SetOwnerWrapper. The branches differ only in the type name they
			    // compare against.
			    var wrapperParentEntity = (AbstractDomainEntityWrapper) parentEntity;
                    newEntity = new RequirementUseCaseDiagramNode(session);
				    newEntity.SetOwnerWrapper(wrapperParentEntity);
			}
			else if (parentEntity != null &&
			    parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
			{
			    var wrapperParentEntity = (AbstractDomainEntityWrapper) parentEntity;
                    newEntity = new RequirementUseCaseDiagramNode(session);
				    newEntity.SetOwnerWrapper(wrapperParentEntity);
			}
			else if (parentEntity != null &&
			    parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
			{
			    var wrapperParentEntity = (AbstractDomainEntityWrapper) parentEntity;
                    newEntity = new RequirementUseCaseDiagramNode(session);
				    newEntity.SetOwnerWrapper(wrapperParentEntity);
			}
			else if (parentEntity != null &&
			    parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
			{
			    var wrapperParentEntity = (AbstractDomainEntityWrapper) parentEntity;
                    newEntity = new RequirementUseCaseDiagramNode(session);
				    newEntity.SetOwnerWrapper(wrapperParentEntity);
			}
			else if (parentEntity != null &&
			    parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
			{
			    var wrapperParentEntity = (AbstractDomainEntityWrapper) parentEntity;
                    newEntity = new RequirementUseCaseDiagramNode(session);
				    newEntity.SetOwnerWrapper(wrapperParentEntity);
			}
			else if (parentEntity != null &&
			    parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
			{
			    var wrapperParentEntity = (AbstractDomainEntityWrapper) parentEntity;
                    newEntity = new RequirementUseCaseDiagramNode(session);
				    newEntity.SetOwnerWrapper(wrapperParentEntity);
			}
			else if (parentEntity != null &&
			    parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
			{
			    var wrapperParentEntity = (AbstractDomainEntityWrapper) parentEntity;
                    newEntity = new RequirementUseCaseDiagramNode(session);
				    newEntity.SetOwnerWrapper(wrapperParentEntity);
			}
			else if (parentEntity != null &&
			    parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
			{
			    var wrapperParentEntity = (AbstractDomainEntityWrapper) parentEntity;
                    newEntity = new RequirementUseCaseDiagramNode(session);
				    newEntity.SetOwnerWrapper(wrapperParentEntity);
			}
			else if (parentEntity is UseCaseDiagram)
			{
			    // A UseCaseDiagram parent is matched with "is", so subclasses count too. It is
			    // linked through the ParentUseCaseDiagram property instead of SetOwnerWrapper.
			    var wrapperParentEntity = (UseCaseDiagram) parentEntity;
                    newEntity = new RequirementUseCaseDiagramNode(session);
				    newEntity.ParentUseCaseDiagram = wrapperParentEntity;
			}
			else if (parentEntity is IElement)
			{
                // A raw element parent, as opposed to a wrapper, becomes the Parent of the node's
                // underlying instance.
                IElement instanceParentEntity = (IElement) parentEntity;
                newEntity = new RequirementUseCaseDiagramNode(session);
                newEntity.Instance.Parent = instanceParentEntity;
			}
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
                newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
            // Null here means none of the parent kinds matched.
            return newEntity;
        }
        /// <summary>
        /// Lazily yields this node type's entries for other diagram windows that ask for extra
        /// nodes. Each result pairs a child entity with RequirementUseCaseDiagramNodeViewData, the
        /// view data type used to render it. Because this is an iterator, nothing is queried until
        /// the caller enumerates the result.
        /// </summary>
        public static IEnumerable<KeyValuePair<Object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
        {
            // Each block needs three matches: the window view data type name, the extension point
            // name "AdditionalNodes", and the parent's exact type name. Any other window,
            // extension point or parent type yields nothing.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                AbstractDomainEntityWrapper p = (AbstractDomainEntityWrapper)parentEntity;
                // Gets the parent's diagram children of this node type, passes them through
                // GetItems with the "DiagramChildWrappers" name and the filter, and yields each
                // one that remains.
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNode>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            // Revision counterpart of the block above. The same window type is matched against the
            // parent's revision type name, so revision parents yield revision children.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
            {
                // Revision parents are cast to AbstractDomainEntityWrapperRevision. Otherwise the
                // pattern is identical to the live branch.
                AbstractDomainEntityWrapperRevision p = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNodeRevision>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    // Revision children are paired with the same view data type as live ones. They
                    // become a single view data type, which CopyFromEntityRevision fills.
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            // Activity diagram windows: a live parent here, and its revision form in the next
            // block.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
            {
                AbstractDomainEntityWrapper p = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNode>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision p = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNodeRevision>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            // Block diagram windows, again a live parent followed by its revision form.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                AbstractDomainEntityWrapper p = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNode>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision p = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNodeRevision>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            // Class diagram windows, with a live and a revision block.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
            {
                AbstractDomainEntityWrapper p = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNode>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision p = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNodeRevision>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            // Goal diagram windows, live and revision.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
            {
                AbstractDomainEntityWrapper p = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNode>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision p = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNodeRevision>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            // Internal block diagram windows, live and revision.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                AbstractDomainEntityWrapper p = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNode>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision p = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNodeRevision>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            // Package diagram windows, live and revision.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
            {
                AbstractDomainEntityWrapper p = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNode>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision p = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNodeRevision>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            // System context diagram windows, live and revision. The blocks are separate if
            // statements, not else-if, but a parent has a single type name, so at most one block
            // yields for a given call.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
            {
                AbstractDomainEntityWrapper p = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNode>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" &&
                extensionPointName == "AdditionalNodes" &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision p = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var childEntity in GetItems<RequirementUseCaseDiagramNodeRevision>(session, p.GetDiagramChildWrappers<RequirementUseCaseDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<Object, System.Type>(childEntity, typeof(RequirementUseCaseDiagramNodeViewData));
                }
            }
        }
        /// <summary>
        /// Revision counterpart of CopyFromEntity. It copies the same layout and stereotype fields
        /// and the nested use case diagram, but sets no custom colour and no OwnerEntityId. With a
        /// null source it fills nothing.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementUseCaseDiagramNodeViewData resultViewData, object parentEntity, RequirementUseCaseDiagramNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
      			// Same depth reduction as the live path: depth 3 becomes 2, and 0 stays 0.
      			int childDepth = Math.Max(0, depth - 1);
            UseCaseDiagramRevision sourceEntity_UseCaseDiagram = null;
            
            if ( sourceEntity != null)
            {
        // The semantic element's id is looked up as a UseCaseDiagramRevision, so the simple view
        // below is built from revision data as well.
        sourceEntity_UseCaseDiagram = EntityService.QueryEntity<UseCaseDiagramRevision>(session, EntityService.GetEntityId(session, sourceEntity.Instance.SemanticElement));
      }
      if ( sourceEntity != null)
            {
    				GrandChildCounts grandchildcounts = null;
				// As in the live path, grandchild counts are fetched only at depth 1, here using
				// the revision's entity id.
				if (depth == 1)
				{
				    EntityId id = EntityService.GetEntityId(session, sourceEntity);
				    grandchildcounts = this.GetGrandChildCounts(session, id);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				if (sourceEntity.Instance.StereoType != null)
				{
				    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// Passes the revision's linked use case diagram and the grandchild counts to the
				// same nested view data type that the live path uses.
				if ( sourceEntity.UseCaseDiagram != null)
				{
				    resultViewData.UseCaseDiagram = ViewDataServiceFactory.QueryViewData<RequirementUseCaseDiagramNodeUseCaseDiagramViewData>(session, sourceEntity.UseCaseDiagram, childDepth, filter, grandchildcounts);
				}            }
            // The simple view is filled only when the semantic element lookup above found a
            // revision diagram.
            if ( sourceEntity_UseCaseDiagram != null)
			{
				resultViewData.UseCaseDiagramSimpleView = ViewDataServiceFactory.QueryViewData<UseCaseDiagramSimpleViewData>(session, sourceEntity_UseCaseDiagram, childDepth, filter);
			}
        }
    }
}
