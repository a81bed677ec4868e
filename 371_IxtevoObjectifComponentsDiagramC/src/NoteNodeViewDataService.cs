/*
 * Translates notes placed on diagrams between their stored form and the NoteNodeViewData sent to
 * the client, both for the live note and for its revisions. Reading copies position, size,
 * z-order, compartment heights, note text and the content-visibility flag, and on the live path
 * also resolves the id of the owning diagram. Writing copies the same values back onto the note
 * and saves it. A new note is attached to its parent according to the parent's runtime type: one
 * of ten diagram wrapper types, an IElement, or the instance inside another wrapper.
 * LoadExtendingEntities supplies existing notes to the "AdditionalNodes" extension point of ten
 * diagram window types, for live diagrams and for their revisions.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDataServices
{
    /// <summary>
    /// The generic arguments bind this service to three types: NoteNodeViewData on the client side,
    /// the live NoteNode wrapper read by CopyFromEntity and CopyToEntity, and the NoteNodeRevision
    /// wrapper read by CopyFromEntityRevision.
    /// </summary>
    public class NoteNodeViewDataService : EntityAndRevisionViewDataServiceBase<NoteNodeViewData, NoteNode, NoteNodeRevision>
    {
	    /// <summary>
	    /// Fills the view data from a live note. entityType, depth and filter are not read, so
	    /// nothing below the note is loaded. With a null source, only the owner id is set, taken
	    /// from parentEntity. With both null, the view data keeps every value it already had.
	    /// </summary>
	    protected override void CopyFromEntity(RiaSession session, NoteNodeViewData resultViewData, Object parentEntity, NoteNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
		    if (sourceEntity != null)
		    {
		        // Geometry, z-order and compartment heights sit on the wrapped Instance, while
		        // note text and the visibility flag sit on the wrapper itself. CopyToEntity and
		        // CopyFromEntityRevision handle the same eight values, so a field added here has
		        // to be added in both of those as well.
		        resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
		        resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
		        resultViewData.Width = sourceEntity.Instance.Width;
		        resultViewData.X = sourceEntity.Instance.X;
		        resultViewData.Y = sourceEntity.Instance.Y;
		        resultViewData.Height = sourceEntity.Instance.Height;
		        resultViewData.Note = sourceEntity.Note;
		        resultViewData.IsNoteContentVisible = sourceEntity.IsNoteContentVisible;
		        // The owner is the first non-null diagram reference in this fixed order, from
		        // UseCaseDiagram through RequirementsDiagram. For example, if both UseCaseDiagram
		        // and ClassDiagram were set, the use case diagram's id would win. If none is set,
		        // OwnerEntityId keeps its earlier value.
		        if (sourceEntity.UseCaseDiagram != null)
		        {
		            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
		        }
		        else if (sourceEntity.PackageDiagram != null)
		        {
		            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PackageDiagram);
		        }
		        else if (sourceEntity.BlockDiagram != null)
		        {
		            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
		        }
		        else if (sourceEntity.InternalBlockDiagram != null)
		        {
		            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
		        }
		        else if (sourceEntity.ClassDiagram != null)
		        {
		            // This lookup, like each branch, turns the diagram wrapper into the id the
		            // client uses to place the note in that diagram.
		            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
		        }
		        else if (sourceEntity.GoalDiagram != null)
		        {
		            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
		        }
		        else if (sourceEntity.SystemContextDiagram != null)
		        {
		            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
		        }
		        else if (sourceEntity.ActivityDiagram != null)
		        {
		            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
		        }
		        else if (sourceEntity.ProcessStateMachineDiagram != null)
		        {
		            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProcessStateMachineDiagram);
		        }
		        else if (sourceEntity.RequirementsDiagram != null)
		        {
		            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
		        }
		    }
            else if (parentEntity != null)
			{
				// With no note to read, the parent passed in stands as the owner. parentEntity
				// must therefore be a value EntityService can resolve to an id.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Creates the note through the two-argument overload, which attaches it to parentEntity.
		/// It then sets an empty name and the stereotype registered globally for the NoteNode type.
		/// sourceViewData is not read here; the note's coordinates and text are copied only by
		/// CopyToEntity.
		/// </summary>
		protected override NoteNode CreateEntity(RiaSession session, Object parentEntity, NoteNodeViewData  sourceViewData)
		{
		    var newEntity = CreateEntity(session, parentEntity);
            newEntity.Name = String.Empty;
			newEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(NoteNode));
		    return newEntity;
        }

		/// <summary>
		/// Writes the client's values onto an existing note and saves it. The owner is not touched,
		/// so a note cannot be moved to another diagram through this path. SaveOrUpdate runs after
		/// all eight assignments, so the save sees every new value at once.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, NoteNode targetEntity, NoteNodeViewData sourceViewData)
		{
		    targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
		    targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
		    targetEntity.Instance.Width = sourceViewData.Width;
		    targetEntity.Instance.X = sourceViewData.X;
		    targetEntity.Instance.Y = sourceViewData.Y;
		    targetEntity.Instance.Height = sourceViewData.Height;
		    targetEntity.Note = sourceViewData.Note;
		    targetEntity.IsNoteContentVisible = sourceViewData.IsNoteContentVisible;
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Decides how a new note is attached to its parent. Each diagram wrapper is matched by its
		/// exact runtime full name, so a subclass of one of these types does not match and falls
		/// through to the later checks. A matched diagram becomes the note's owner wrapper through
		/// SetOwnerWrapper.
		/// </summary>
		protected override NoteNode CreateEntity(RiaSession session, Object parentEntity)
		{
            NoteNode entity = null;
            // Each diagram check returns at once. A runtime type has exactly one full name, so at
            // most one of these ten checks can match, and their order does not change the result.
            if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                entity = new NoteNode(session);
                entity.SetOwnerWrapper(ownerWrapper);
                return entity;
            }		
            
            if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                entity = new NoteNode(session);
                entity.SetOwnerWrapper(ownerWrapper);
                return entity;
            }		
            
            if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                entity = new NoteNode(session);
                entity.SetOwnerWrapper(ownerWrapper);
                return entity;
            }		
            
            if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                entity = new NoteNode(session);
                entity.SetOwnerWrapper(ownerWrapper);
                return entity;
            }		
            
            if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                entity = new NoteNode(session);
                entity.SetOwnerWrapper(ownerWrapper);
                return entity;
            }		
            
            // GoalDiagram and SystemContextDiagram both come from the goal component, whose
            // namespace is spelled GoalEntityWrapper. The string has to match the type's namespace
            // exactly, or the parent falls through to the later checks.
            if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                entity = new NoteNode(session);
                entity.SetOwnerWrapper(ownerWrapper);
                return entity;
            }		
            
            if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                entity = new NoteNode(session);
                entity.SetOwnerWrapper(ownerWrapper);
                return entity;
            }		
            
            if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                entity = new NoteNode(session);
                entity.SetOwnerWrapper(ownerWrapper);
                return entity;
            }		
            
            if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                entity = new NoteNode(session);
                entity.SetOwnerWrapper(ownerWrapper);
                return entity;
            }		
            
            if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                entity = new NoteNode(session);
                entity.SetOwnerWrapper(ownerWrapper);
                return entity;
            }		
            
            // An element parent is linked through the note instance's Parent property, not through
            // an owner wrapper as the diagram parents are.
            if(parentEntity is IElement) 
            {
                var ownerElement = (IElement)parentEntity;
                entity = new NoteNode(session);
                entity.Instance.Parent = ownerElement;
                return entity;
            }
            
            // Only wrappers of diagram types not matched above reach this branch; this method
            // then receives the wrapped instance rather than the wrapper. If the parent matches
            // none of the checks, the method returns null.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Each call strips one wrapper layer and runs the same checks again on what
                // GetInstance returns.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // entity is still null here when no check matched.
            return entity;
        }        

		/// <summary>
		/// Copies the same eight values as CopyFromEntity, but from a stored revision.
		/// OwnerEntityId is never set on this path, either from the revision or from parentEntity.
		/// A null revision leaves the view data unchanged.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, NoteNodeViewData resultViewData, object parentEntity, NoteNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
		    if (sourceEntity != null)
		    {
		        resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
		        resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
		        resultViewData.Width = sourceEntity.Instance.Width;
		        resultViewData.X = sourceEntity.Instance.X;
		        resultViewData.Y = sourceEntity.Instance.Y;
		        resultViewData.Height = sourceEntity.Instance.Height;
		        resultViewData.Note = sourceEntity.Note;
		        resultViewData.IsNoteContentVisible = sourceEntity.IsNoteContentVisible;
		    }
		}

        /// <summary>
        /// Lists the notes to show for one extension point of one diagram window. The method is an
        /// iterator, so nothing runs until the result is enumerated, and each new enumeration runs
        /// the lookups again. A block yields only when three exact string matches hold: the window
        /// view data type, the point name "AdditionalNodes", and the parent's runtime type. Every
        /// block names a different parent type, so at most one block yields for a given call, and
        /// any other combination gives an empty sequence. Each pair names NoteNodeViewData as the
        /// view data type for its item.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // Live diagram: the children are fetched as NoteNode wrappers. They pass through
            // GetItems with the member name "DiagramChildWrappers" and the caller's filter before
            // being yielded.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            // Revision of a use case diagram: the window type and the point name are the same as
            // above, but the children are fetched from the revision wrapper as NoteNodeRevision
            // items.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            // Package diagrams, live and then revision, follow the same shape as the use case
            // pair, with the package component's own window and wrapper names.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            // Block diagrams follow the same pattern. The revision type lives in
            // BlockEntityWrappersRevisions.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            // Internal block diagrams have their own window type. A BlockDiagram parent shown
            // under InternalBlockDiagramWindowData therefore matches no block and yields nothing.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            // Class diagrams work like the pairs above: the live wrapper yields NoteNode children,
            // and the revision wrapper yields NoteNodeRevision children.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            // Goal diagrams use the goal component's singular namespace, GoalEntityWrapper, for
            // the live type and GoalEntityWrapperRevisions for the revision type. This differs
            // from the EntityWrappersRevisions spelling used by most other components.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            // System context diagrams share the goal component's namespaces but have their own
            // window data type, SystemContextDiagramWindowData.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            // Activity diagrams come from the model activity component; their revision type lives
            // in ModelActivityEntityWrappersRevisions.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            // Process state machine diagrams follow the same live and revision pattern as the
            // pairs above.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ProcessStateMachineDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ProcessStateMachineDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramRevision") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNode>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
            
            // The requirements revision namespace is RequirementEntityWrapperRevisions. As with
            // every name in this method, a spelling that does not match yields no notes rather
            // than raising an error.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision") 
            {
                var ownerWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach(var instance in GetItems(session, ownerWrapper.GetDiagramChildWrappers<NoteNodeRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(NoteNodeViewData));
                }
            }		
        }	
    }

}
