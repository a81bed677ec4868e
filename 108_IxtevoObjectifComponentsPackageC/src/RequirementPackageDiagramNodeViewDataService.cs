/*
 * Converts requirement package diagram nodes, and their revisions, to and from the view data a
 * diagram client works with. CopyFromEntity and CopyFromEntityRevision fill the view data from the
 * node. They copy its geometry and stereotype and, for live nodes only, its owner id and colour.
 * They then ask the view data factory for nested package diagram views one depth level lower.
 * CopyToEntity writes the geometry back and saves. The CreateEntity overloads build a new node and
 * attach it to an owner picked by the parent's runtime type. The static LoadExtendingEntities
 * lists the nodes already placed on other diagram kinds for their "AdditionalNodes" extension
 * point.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    /// <summary>
    /// Binds the node view data to the live node entity and to its revision type. The base class
    /// receives both, so one service covers the current model and its revisions.
    /// </summary>
    public class RequirementPackageDiagramNodeViewDataService : EntityAndRevisionViewDataServiceBase<RequirementPackageDiagramNodeViewData, RequirementPackageDiagramNode, RequirementPackageDiagramNodeRevision>
    {   
        #region ViewDataService Methods
	    #region Public Methods
        /// <summary>
        /// Fills resultViewData from a live node. When sourceEntity is null, it does not copy
        /// anything. Instead it builds a placeholder: the owner id comes from parentEntity and the
        /// PackageDiagram child is created empty through InitViewData. When sourceEntity is not
        /// null, the node's properties, its owner id and its nested diagram views are copied.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session, 
            RequirementPackageDiagramNodeViewData resultViewData,
            object parentEntity, 
            RequirementPackageDiagramNode sourceEntity, 
            Type entityType, 
            int depth, 
            IEnumerable<Filter> filter)
		{
            // Children are loaded one level shallower than this node, and the value never goes
            // below zero. For example, depth 3 gives childDepth 2, depth 1 gives 0, and depth 0
            // also stays at 0.
            int childDepth = Math.Max(0, depth - 1);            
            
            // Holds the package diagram found through the node instance's SemanticElement. It is
            // only used at the end to build PackageDiagramSimpleView, and it stays null on the
            // placeholder path.
            PackageDiagram packageDiagram = null;
            // Copy of parentEntity that is passed to InitViewData when no source node exists.
            object parent = parentEntity;

            if (sourceEntity != null)
            {
                // Looks up the PackageDiagram entity by the id of the instance's SemanticElement.
                // This lookup is separate from sourceEntity.PackageDiagram: that property feeds
                // the PackageDiagram view below, while this result feeds PackageDiagramSimpleView.
                packageDiagram = EntityService.QueryEntity<PackageDiagram>(
                                     session,
                                     EntityService.GetEntityId(session, sourceEntity.Instance.SemanticElement));
                    
                // The colour comes from the linked PackageDiagram's instance, not from the node
                // itself. A node without a linked package diagram leaves the colour unset.
                if (sourceEntity.PackageDiagram != null)
                {
                    resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(
                        sourceEntity.PackageDiagram.Instance,
                        session);
                }
            }

            // Everything from here to the matching else applies only to an existing node. The else
            // branch below handles the null case by building placeholders.
            if (sourceEntity != null)
            {
                #region optimization
                // Stays null unless depth is exactly 1. In that case it carries counts for the
                // node's grandchildren into the nested PackageDiagram query, which then runs at
                // depth 0.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The counts are keyed by this node's own entity id, not by its package
                    // diagram's id.
                    EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentId);
                }
                #endregion optimization
                                
                // Copy properties
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                // The compartment heights travel as one string and are copied verbatim in both
                // directions. Any parsing of that string happens elsewhere.
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                // The stereotype is optional. When it is missing, StereoTypeId and StereoTypeName
                // keep whatever value the view data already had.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Copy children
                if (sourceEntity.PackageDiagram != null)
                {
                    // Builds the nested package diagram view at childDepth and passes along
                    // grandChildCounts. That value is null unless this call was at depth 1.
                    resultViewData.PackageDiagram = ViewDataServiceFactory.QueryViewData<RequirementPackageDiagramNodePackageDiagramViewData>(
                        session,
                        sourceEntity.PackageDiagram,
                        childDepth,
                        filter,
                        grandChildCounts);
                }

                // The owner is the first non-null parent found, in this fixed order:
                // RequirementsDiagram, then the activity, block, class, goal, internal block,
                // package, system context and use case parent diagrams. For example, a node with
                // both ParentClassDiagram and ParentPackageDiagram set reports the class diagram's
                // id. If none of them is set, OwnerEntityId is left unchanged.
                if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
                else
                {
                    // Reached only when the node has no RequirementsDiagram. Each nested else
                    // falls through to the next kind of parent diagram.
                    if (sourceEntity.ParentActivityDiagram != null)
                    {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityDiagram);
                    }
                    else
                    {
                        if (sourceEntity.ParentBlockDiagram != null)
                        {
                            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockDiagram);
                        }
                        else
                        {
                            if (sourceEntity.ParentClassDiagram != null)
                            {
                                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentClassDiagram);
                            }
                            else
                            {
                                if (sourceEntity.ParentGoalDiagram != null)
                                {
                                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentGoalDiagram);
                                }
                                else
                                {
                                    if (sourceEntity.ParentInternalBlockDiagram != null)
                                    {
                                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentInternalBlockDiagram);
                                    }
                                    else
                                    {
                                        // The package diagram owner is checked after the class,
                                        // goal and internal block owners. It wins only when those
                                        // are all null.
                                        if (sourceEntity.ParentPackageDiagram != null)
                                        {
                                            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackageDiagram);
                                        }
                                        else
                                        {
                                            if (sourceEntity.ParentSystemContextDiagram != null)
                                            {
                                                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSystemContextDiagram);
                                            }
                                            else
                                            {
                                                // This is the last candidate. A node with no parent
                                                // set at all gets no owner id from this chain.
                                                if (sourceEntity.ParentUseCaseDiagram != null)
                                                {
                                                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentUseCaseDiagram);
                                                }
                                            }                                            
                                        }                                        
                                    }
                                }                                
                            }
                        }
                    }
                }
            }
            else
            {
                // Placeholder path: with no node to read, the owner id comes straight from the
                // caller's parent entity. If that parent is null, the owner id is left unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // Create child placeholders
                resultViewData.PackageDiagram = ViewDataServiceFactory.InitViewData<RequirementPackageDiagramNodePackageDiagramViewData>(session, parent, childDepth, filter);
            }
            
            // Non-null only when a live node existed and its semantic element resolved to a
            // package diagram. On the placeholder path this step is skipped.
            if (packageDiagram != null)
            {
                // Unlike the PackageDiagram query above, this one passes no grandchild counts.
                resultViewData.PackageDiagramSimpleView = ViewDataServiceFactory.QueryViewData<PackageDiagramSimpleViewData>(
                    session,
                    packageDiagram,
                    childDepth,
                    filter);
            }
            

		}

		/// <summary>
		/// Writes client edits back to the node. PackageDiagram is relinked only when
		/// CreationSemanticElementId is present, so an existing link survives updates that leave it
		/// null. Stereotype, name and owner are never written here. They are set only when the node
		/// is created.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, RequirementPackageDiagramNode targetEntity, RequirementPackageDiagramNodeViewData sourceViewData)
		{            
            // Init properties
            if (sourceViewData.CreationSemanticElementId != null)
            {
                // Resolves the diagram by the id the client sent and replaces the node's current
                // link.
                targetEntity.PackageDiagram = EntityService.QueryEntity<PackageDiagram>(session, sourceViewData.CreationSemanticElementId);
            }            
            // Geometry and expansion state are copied one-for-one, mirroring the read path in
            // CopyFromEntity.
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
            

            // Must come after all assignments so that the saved state includes them.
            session.SaveOrUpdate(targetEntity);                         		
		}
		#endregion Public Methods
		
		#region Private Methods
        /// <summary>
        /// Creates a node for new view data. It delegates the owner attachment to the two-argument
        /// overload, then sets an empty name. It also assigns the global stereotype whose name is
        /// the literal "RequirementPackageDiagramNode", looked up through the session.
        /// </summary>
        protected override RequirementPackageDiagramNode CreateEntity(RiaSession session, object parentEntity, RequirementPackageDiagramNodeViewData sourceViewData)
        {
            var rpd = CreateEntity(session, parentEntity);
            rpd.Name = string.Empty;
            // The stereotype is found by name at creation time. The view data's StereoTypeId is
            // not consulted.
            rpd.StereoType = session.GetGlobalStereoTypeByName("RequirementPackageDiagramNode");
            return rpd; 
        }        

		/// <summary>
		/// Creates a node and attaches it to parentEntity, choosing the branch from the parent's
		/// runtime type. Most diagram kinds are matched by comparing GetType().FullName with fixed
		/// strings. PackageDiagram, IElement and IDomainEntityWrapper are matched with type tests.
		/// The strings must match exactly, so a subclass or a moved type misses its branch and
		/// falls through to the later ones. If a non-null parent matches no branch, null is
		/// returned.
		/// </summary>
		protected override RequirementPackageDiagramNode CreateEntity(
            RiaSession session, 
            object parentEntity) 
		{   
            RequirementPackageDiagramNode sourceEntity = null;

            // Diagram wrappers in this chain are attached through SetOwnerWrapper. The cast to
            // AbstractDomainEntityWrapper is needed because the concrete diagram types are only
            // known here by name.
            if (parentEntity != null && parentEntity.GetType().FullName ==  "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                AbstractDomainEntityWrapper requirementsDiagram = (AbstractDomainEntityWrapper)parentEntity;
                // The new node is created in the caller's session, so it belongs to the same unit
                // of work that will later save it.
                sourceEntity = new RequirementPackageDiagramNode(session);
                AbstractDomainEntityWrapperExtension.SetOwnerWrapper(sourceEntity, requirementsDiagram);
            }
            else
            {
                // ActivityDiagram parent; attached the same way as the requirements diagram.
                if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
                {
                    AbstractDomainEntityWrapper activityDiagram = (AbstractDomainEntityWrapper)parentEntity;
                    sourceEntity = new RequirementPackageDiagramNode(session);
                    AbstractDomainEntityWrapperExtension.SetOwnerWrapper(sourceEntity, activityDiagram);

                }
                else
                {
                    // BlockDiagram parent. InternalBlockDiagram is a separate, later branch with
                    // its own type name.
                    if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                    {
                        AbstractDomainEntityWrapper blockDiagram = (AbstractDomainEntityWrapper)parentEntity;
                        sourceEntity = new RequirementPackageDiagramNode(session);
                        AbstractDomainEntityWrapperExtension.SetOwnerWrapper(sourceEntity, blockDiagram);

                    }
                    else
                    {
                        // ClassDiagram parent; attached through SetOwnerWrapper like the others.
                        if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
                        {
                            AbstractDomainEntityWrapper classDiagram = (AbstractDomainEntityWrapper)parentEntity;
                            sourceEntity = new RequirementPackageDiagramNode(session);
                            AbstractDomainEntityWrapperExtension.SetOwnerWrapper(sourceEntity, classDiagram);


                        }
                        else
                        {
                            // GoalDiagram parent. Its namespace segment is "GoalEntityWrapper" in
                            // the singular, and the comparison needs exactly that spelling.
                            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
                            {
                                AbstractDomainEntityWrapper goalDiagram = (AbstractDomainEntityWrapper)parentEntity;
                                sourceEntity = new RequirementPackageDiagramNode(session);
                                AbstractDomainEntityWrapperExtension.SetOwnerWrapper(sourceEntity, goalDiagram);

                            }
                            else
                            {
                                // InternalBlockDiagram parent, in the same namespace as
                                // BlockDiagram but with a different type name.
                                if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
                                {
                                    AbstractDomainEntityWrapper internalBlockDiagram = (AbstractDomainEntityWrapper)parentEntity;
                                    sourceEntity = new RequirementPackageDiagramNode(session);
                                    AbstractDomainEntityWrapperExtension.SetOwnerWrapper(sourceEntity, internalBlockDiagram);

                                }
                                else
                                {
                                    // PackageDiagram is a type known here, so it is tested with
                                    // `is`. The node is linked by setting ParentPackageDiagram
                                    // rather than through SetOwnerWrapper. CopyFromEntity later
                                    // reads that property when it resolves the owner id.
                                    if (parentEntity is PackageDiagram)
                                    {
                                        PackageDiagram packageDiagram = (PackageDiagram)parentEntity;
                                        sourceEntity = new RequirementPackageDiagramNode(session);
                                        sourceEntity.ParentPackageDiagram = packageDiagram;

                                    }
                                    else
                                    {
                                        // SystemContextDiagram parent, in the same goal namespace
                                        // as GoalDiagram.
                                        if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
                                        {

                                            AbstractDomainEntityWrapper systemContextDiagram = (AbstractDomainEntityWrapper)parentEntity;
                                            sourceEntity = new RequirementPackageDiagramNode(session);
                                            AbstractDomainEntityWrapperExtension.SetOwnerWrapper(sourceEntity, systemContextDiagram);
                                        }
                                        else
                                        {
                                            // UseCaseDiagram parent; this is the last diagram kind
                                            // matched by name.
                                            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                                            {

                                                AbstractDomainEntityWrapper useCaseDiagram = (AbstractDomainEntityWrapper)parentEntity;
                                                sourceEntity = new RequirementPackageDiagramNode(session);
                                                AbstractDomainEntityWrapperExtension.SetOwnerWrapper(sourceEntity, useCaseDiagram);

                                            }
                                            else
                                            {

                                                // A raw model element, rather than a wrapper,
                                                // becomes the parent of the node's underlying
                                                // instance directly.
                                                if (parentEntity is IElement)
                                                {
                                                    IElement element = (IElement)parentEntity;
                                                    sourceEntity = new RequirementPackageDiagramNode(session);
                                                    sourceEntity.Instance.Parent = element;
                                                }
                                                else
                                                {
                                                    // Any other wrapper is unwrapped and the method is
                                                    // called again with its instance. For example, a
                                                    // wrapper whose GetInstance returns an IElement ends
                                                    // in the IElement branch on the second call. If the
                                                    // unwrapped instance matches nothing, the inner call
                                                    // yields null, and that null is returned.
                                                    if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                                                    {
                                                        IDomainEntityWrapper parentWrapper = (IDomainEntityWrapper)parentEntity;
                                                        sourceEntity = CreateEntity(session, parentWrapper.GetInstance());
                                                    }
                                                }                                            
                                            }
                                        }                                        
                                    }
                                }
                            }
                        }
                    }
                }
            }

		    // Null here means no branch accepted the parent.
		    return sourceEntity;
		}



		
		/// <summary>
		/// Returns the node children a diagram should show at one of its extension points. Each if
		/// block is tested independently, not as else-if, and requires three exact matches: the
		/// parent view data type's full name, the extension point name "AdditionalNodes", and the
		/// parent entity's runtime type name. For every supported diagram kind there is one block
		/// for the live diagram and one for its revision. Every item is paired with
		/// RequirementPackageDiagramNodeViewData. Because the method uses yield, nothing runs until
		/// the result is enumerated, so the session must still be usable at that point.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
		    {
		        AbstractDomainEntityWrapper requirementsDiagram = (AbstractDomainEntityWrapper)parentEntity;
		        // Collects the diagram's child wrappers of the node type and passes them through
		        // GetItems together with the property name "DiagramChildWrappers" and the filter.
		        // Each returned node is then yielded.
		        foreach (RequirementPackageDiagramNode childEntity in GetItems<RequirementPackageDiagramNode>(session, requirementsDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNode>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Revision of a requirements diagram: the same lookup, but on
		    // AbstractDomainEntityWrapperRevision and yielding node revisions. It still pairs them
		    // with the same view data type, which CopyFromEntityRevision fills.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
		    {
		        AbstractDomainEntityWrapperRevision requirementsDiagram = (AbstractDomainEntityWrapperRevision)parentEntity;
		        foreach (RequirementPackageDiagramNodeRevision childEntity in GetItems<RequirementPackageDiagramNodeRevision>(session, requirementsDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Live activity diagram window; the entity type lives in the
		    // ModelActivityEntityWrappers namespace.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
		    {
		        AbstractDomainEntityWrapper modelActivityActivityDiagram = (AbstractDomainEntityWrapper)parentEntity;
		        foreach (RequirementPackageDiagramNode childEntity in GetItems<RequirementPackageDiagramNode>(session, modelActivityActivityDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNode>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Activity diagram revision. Its namespace is spelled
		    // "ModelActivityEntityWrappersRevisions" and must match exactly.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")
		    {
		        AbstractDomainEntityWrapperRevision modelActivityActivityDiagram = (AbstractDomainEntityWrapperRevision)parentEntity;
		        foreach (RequirementPackageDiagramNodeRevision childEntity in GetItems<RequirementPackageDiagramNodeRevision>(session, modelActivityActivityDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Live block diagram window.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
		    {
		        AbstractDomainEntityWrapper blockDiagram = (AbstractDomainEntityWrapper)parentEntity;
		        foreach (RequirementPackageDiagramNode childEntity in GetItems<RequirementPackageDiagramNode>(session, blockDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNode>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Block diagram revision, from the BlockEntityWrappersRevisions namespace.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")
		    {
		        AbstractDomainEntityWrapperRevision blockDiagram = (AbstractDomainEntityWrapperRevision)parentEntity;
		        foreach (RequirementPackageDiagramNodeRevision childEntity in GetItems<RequirementPackageDiagramNodeRevision>(session, blockDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Live class diagram window.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
		    {
		        AbstractDomainEntityWrapper classDiagram = (AbstractDomainEntityWrapper)parentEntity;
		        foreach (RequirementPackageDiagramNode childEntity in GetItems<RequirementPackageDiagramNode>(session, classDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNode>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Class diagram revision, from the ClassEntityWrappersRevisions namespace.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")
		    {
		        AbstractDomainEntityWrapperRevision classDiagram = (AbstractDomainEntityWrapperRevision)parentEntity;
		        foreach (RequirementPackageDiagramNodeRevision childEntity in GetItems<RequirementPackageDiagramNodeRevision>(session, classDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Live goal diagram window. As in CreateEntity, the entity namespace is the singular
		    // "GoalEntityWrapper".
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
		    {
		        AbstractDomainEntityWrapper goalDiagram = (AbstractDomainEntityWrapper)parentEntity;
		        foreach (RequirementPackageDiagramNode childEntity in GetItems<RequirementPackageDiagramNode>(session, goalDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNode>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Goal diagram revision. This namespace is "GoalEntityWrapperRevisions", unlike the
		    // plural forms used by the other components.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")
		    {
		        AbstractDomainEntityWrapperRevision goalDiagram = (AbstractDomainEntityWrapperRevision)parentEntity;
		        foreach (RequirementPackageDiagramNodeRevision childEntity in GetItems<RequirementPackageDiagramNodeRevision>(session, goalDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Live internal block diagram. It shares the block component's namespaces but has its
		    // own window view data type.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
		    {
		        AbstractDomainEntityWrapper internalBlockDiagram = (AbstractDomainEntityWrapper)parentEntity;
		        foreach (RequirementPackageDiagramNode childEntity in GetItems<RequirementPackageDiagramNode>(session, internalBlockDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNode>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Internal block diagram revision.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")
		    {
		        AbstractDomainEntityWrapperRevision internalBlockDiagram = (AbstractDomainEntityWrapperRevision)parentEntity;
		        foreach (RequirementPackageDiagramNodeRevision childEntity in GetItems<RequirementPackageDiagramNodeRevision>(session, internalBlockDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Live system context diagram. It belongs to the goal component, so it uses the same
		    // singular wrapper namespace as GoalDiagram.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
		    {
		        AbstractDomainEntityWrapper goalSystemContextDiagram = (AbstractDomainEntityWrapper)parentEntity;
		        foreach (RequirementPackageDiagramNode childEntity in GetItems<RequirementPackageDiagramNode>(session, goalSystemContextDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNode>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // System context diagram revision.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")
		    {
		        AbstractDomainEntityWrapperRevision goalSystemContextDiagram = (AbstractDomainEntityWrapperRevision)parentEntity;
		        foreach (RequirementPackageDiagramNodeRevision childEntity in GetItems<RequirementPackageDiagramNodeRevision>(session, goalSystemContextDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Live use case diagram window. No block in this method handles package diagrams,
		    // although CreateEntity can attach a node to one.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
		    {
		        AbstractDomainEntityWrapper useCaseDiagram = (AbstractDomainEntityWrapper)parentEntity;
		        foreach (RequirementPackageDiagramNode childEntity in GetItems<RequirementPackageDiagramNode>(session, useCaseDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNode>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		    // Use case diagram revision; this is the last pair. If no block matches, the sequence
		    // is empty.
		    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")
		    {
		        AbstractDomainEntityWrapperRevision useCaseDiagram = (AbstractDomainEntityWrapperRevision)parentEntity;
		        foreach (RequirementPackageDiagramNodeRevision childEntity in GetItems<RequirementPackageDiagramNodeRevision>(session, useCaseDiagram.GetDiagramChildWrappers<RequirementPackageDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
		        {
		            yield return new KeyValuePair<object, Type>(childEntity, typeof(RequirementPackageDiagramNodeViewData));
		        }
		    }
		} 
	    /// <summary>
	    /// Read path for a revision. It mirrors CopyFromEntity but copies no stereotype colour and
	    /// no owner id. When sourceEntity is null it builds no placeholders, so resultViewData is
	    /// left as passed in.
	    /// </summary>
	    protected override void CopyFromEntityRevision(RiaSession session, RequirementPackageDiagramNodeViewData resultViewData, object parentEntity, RequirementPackageDiagramNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
            // Same clamping as the live path: depth 2 gives 1, and depth 0 stays at 0.
            int childDepth = Math.Max(0, depth - 1);            
			PackageDiagramRevision packageDiagram = null;
            if (sourceEntity != null)
            {
                // Resolves the revision of the package diagram through the revision node's
                // semantic element. It feeds PackageDiagramSimpleView below.
                packageDiagram = EntityService.QueryEntity<PackageDiagramRevision>(
                                     session,
                                     EntityService.GetEntityId(session, sourceEntity.Instance.SemanticElement));
            }

            if (sourceEntity != null)
            {
                #region optimization
                GrandChildCounts grandChildCounts = null;
                // At depth 1 the grandchild counts are fetched with the revision node's id and
                // passed to the nested PackageDiagram query. At other depths they stay null.
                if (depth == 1)
                {
                    EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentId);
                }
                #endregion optimization
                
                // Copy properties
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                // Geometry fields copied exactly as in CopyFromEntity, so live and revision views
                // carry the same layout data.
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                // The stereotype is optional here too. When it is absent, the id and name are left
                // as they were.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Copy children
                if (sourceEntity.PackageDiagram != null)
                {
                    // The revision's package diagram is projected into the same nested view data
                    // type as the live one, at childDepth.
                    resultViewData.PackageDiagram = ViewDataServiceFactory.QueryViewData<RequirementPackageDiagramNodePackageDiagramViewData>(
                        session,
                        sourceEntity.PackageDiagram,
                        childDepth,
                        filter,
                        grandChildCounts);
                }
            }                      
            
            // Set only when a revision node existed and its semantic element resolved to a package
            // diagram revision.
            if (packageDiagram != null)
            {
                resultViewData.PackageDiagramSimpleView = ViewDataServiceFactory.QueryViewData<PackageDiagramSimpleViewData>(
                    session,
                    packageDiagram,
                    childDepth,
                    filter);
            }
		}
		#endregion Private Methods
        #endregion ViewDataService Methods
    }
}
