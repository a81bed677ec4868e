using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	/// <summary>
	/// Viewdata service for ProcessStateMachineDiagramReference and its derivates.
	/// </summary>
	public  class ProcessStateMachineDiagramReferenceViewDataService
		: EntityAndRevisionViewDataServiceBase<ProcessStateMachineDiagramReferenceViewData, ProcessStateMachineDiagramReference, ProcessStateMachineDiagramReferenceRevision>
	{
		/// <summary>
		/// Populates the view data from restored entity.
		/// </summary>
		/// <param name="session">User session.</param>
		/// <param name="resultViewData">View data which will be returned to the client.</param>
		/// <param name="parentEntity">The parent entity of source entity.</param>
		/// <param name="sourceEntity">Source data of view data population.</param>
		/// <param name="entityType">Given entity type.</param>
		/// <param name="depth">Number of additional recursion in entity/viewdata hierarchy.</param>
		/// <param name="filter">Additional filtering parameters.</param>
		protected override void CopyFromEntity(RiaSession session, ProcessStateMachineDiagramReferenceViewData resultViewData, object parentEntity, ProcessStateMachineDiagramReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// A null source means a new item is being initialised, so only the owner can be filled
			// in, and it is taken from the parent the item will be created under.
			if (sourceEntity != null)
			{
				// The stereotype hierarchy is only set when the reference has a stereotype, so the
				// client receives no hierarchy for an untyped reference.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
				}

				if (sourceEntity != null)
				{
					// The diagram id and diagram name are only filled in when a diagram is linked;
					// otherwise they keep whatever the view data already held.
					if (sourceEntity.ProcessStateMachineDiagram != null)
					{
						resultViewData.ProcessStateMachineDiagramId = EntityService.GetEntityId(session, sourceEntity.ProcessStateMachineDiagram);

						// The state machine id and the displayed Name both come from the diagram's
						// state machine, not from the reference itself, so a diagram without a
						// state machine leaves both unset.
						if (sourceEntity.ProcessStateMachineDiagram.StateMachine != null)
						{
							resultViewData.StateMachineId = EntityService.GetEntityId(session, sourceEntity.ProcessStateMachineDiagram.StateMachine);
							resultViewData.Name = sourceEntity.ProcessStateMachineDiagram.StateMachine.Name;
						}

						resultViewData.ProcessStateMachineDiagramName = sourceEntity.ProcessStateMachineDiagram.Instance.Name;
					}
				}

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// The owner is the parent package, which lets the client place the reference under
				// the right package in the tree.
				if (sourceEntity.ParentPackage != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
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
		/// Populates the entity form given view data.
		/// </summary>
		/// <param name="session">User session.</param>
		/// <param name="targetEntity">Target entity.</param>
		/// <param name="sourceViewData">Source view data.</param>
		protected override void CopyToEntity(RiaSession session, ProcessStateMachineDiagramReference targetEntity, ProcessStateMachineDiagramReferenceViewData sourceViewData)
		{
			// The owner only fills an empty ClientPackage, so an edit never moves an existing
			// reference to another package.
			IPackage owner = EntityService.QueryEntity<IPackage>(session, sourceViewData.OwnerEntityId);
			if (targetEntity.ClientPackage == null && owner != null)
			{
				targetEntity.ClientPackage = owner;
			}

			// When the client sends no stereotype, the global stereotype for this entity type is
			// used, so the reference is never saved without one. The default is written back into
			// the view data before the lookup below.
			if (sourceViewData.StereoTypeId == null)
			{
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByType(typeof(ProcessStateMachineDiagramReference)));
			}

			// Name is never stored as null; it is stored as an empty string instead.
			if (targetEntity.Name == null)
			{
				targetEntity.Name = string.Empty;
			}

			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			// The diagram is always overwritten from the view data, so a null diagram id from the
			// client clears the link.
			targetEntity.ProcessStateMachineDiagram = EntityService.QueryEntity<ProcessStateMachineDiagram>(session, sourceViewData.ProcessStateMachineDiagramId);
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Create instances for the entity.
		/// </summary>
		/// <param name="session">User session.</param>
		/// <param name="parentEntity">Parent of the created entity</param>
		/// <returns>Created instance.</returns>
		protected override ProcessStateMachineDiagramReference CreateEntity(RiaSession session, object parentEntity)
		{
			ProcessStateMachineDiagramReference result = null;
			// A package parent becomes the ClientPackage and any other element becomes Parent. A
			// wrapper is unwrapped and the call retried on its instance. Any other parent yields
			// null, and a null parent throws at GetType.
			if (parentEntity is IPackage)
			{
				IPackage parentPackage = (IPackage)parentEntity;

				result = new ProcessStateMachineDiagramReference(session);
				result.ClientPackage = parentPackage;
			}
			else if (parentEntity is IElement)
			{
				IElement parentElement = (IElement)parentEntity;

				result = new ProcessStateMachineDiagramReference(session);
				result.Parent = parentElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

		/// <summary>
        /// Adds additional child entities (but not viewdatas) to a parent entity.
        /// Child entities which have corresponding viewdatas should be returned by extension
        /// methods of corresponding entity wrappers. The actual filtering of the entities
        /// is performed by viewdata services generically.
		/// The method should be overridable so that derived entities can add their own
		/// additional entities.
		/// </summary>
		/// <param name="session">User session.</param>
		/// <param name="parentViewDataType">Viewdata type of the parent entity.</param>
		/// <param name="parentEntity">Entity for which the given viewdata type was initialized.</param>
		/// <param name="filter">Filter parameters related to query.</param>
		/// <returns>Additional entities.</returns>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
						// This only contributes children when a system package view data asks for
						// its "AdditionalChildren" extension point. It matches by full type name,
						// so renaming that view data type silently stops these children from being
						// listed.
						if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)
			{
				foreach(object item in GetItems(session, ((Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)parentEntity).GetChildProcessStateMachineDiagramReferences(session), "ChildProcessStateMachineDiagramReferences", filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof(Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ProcessStateMachineDiagramReferenceViewData));
				}
			}

			// The same listing is repeated for package revisions, so references are shown in
			// historic package views too. Both checks run, but a parent can match only one of
			// them.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision)
			{
				foreach(object item in GetItems(session, ((Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision)parentEntity).GetChildProcessStateMachineDiagramReferences(session), "ChildProcessStateMachineDiagramReferences", filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof(Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ProcessStateMachineDiagramReferenceViewData));
				}
			}
		}

		/// <summary>
		/// Populates the view data from restored entity revision.
		/// </summary>
		/// <param name="session">User session.</param>
		/// <param name="resultViewData">View data which will be returned to the client.</param>
		/// <param name="parentEntity">The parent entity of source entity.</param>
		/// <param name="sourceEntity">Source data of view data population.</param>
		/// <param name="depth">Number of additional recursion in entity/viewdata hierarchy.</param>
		/// <param name="filter">Additional filtering parameters.</param>
		protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineDiagramReferenceViewData resultViewData, object parentEntity, ProcessStateMachineDiagramReferenceRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// The revision copy fills no owner, and a null revision leaves the view data
			// untouched, unlike the live-entity copy.
			if (sourceEntity != null)
			{
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
				}

				if (sourceEntity != null)
				{
					if (sourceEntity.ProcessStateMachineDiagram != null)
					{
						resultViewData.ProcessStateMachineDiagramId = EntityService.GetEntityId(session, sourceEntity.ProcessStateMachineDiagram);

						if (sourceEntity.ProcessStateMachineDiagram.StateMachine != null)
						{
							resultViewData.StateMachineId = EntityService.GetEntityId(session, sourceEntity.ProcessStateMachineDiagram.StateMachine);
							// Here the name is read through IElementRevision, because the
							// revision's state machine is accessed as a revision element.
							resultViewData.Name = sourceEntity.ProcessStateMachineDiagram.StateMachine.Name;
						}

						resultViewData.ProcessStateMachineDiagramName = sourceEntity.ProcessStateMachineDiagram.Instance.Name;
					}
				}

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
			}
		}
	}
}
