using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Mapper from <see cref="UnitNode"/> to <see cref="UnitNodeDialogData"/>.
	/// </summary>
	public class UnitNodeDialogDataService : EntityViewDataServiceBase<UnitNodeDialogData, UnitNode>
	{
		/// <summary>
		/// Copies only the property values of the simple properties from the given entity to the given view data.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="resultViewData">The view data to which the property values are copied to.</param>
		/// <param name="parentEntity">The parent of the entity from which to copy.</param>
		/// <param name="sourceEntity">The entity from which to copy.</param>
		/// <param name="entityType">The type of <see cref="UnitNode"/> used for mapping.</param>
		/// <param name="depth">The recursive depth of the mapping.</param>
		/// <param name="filter">The filter that is used for mapping.</param>
		protected override void CopyFromEntity(RiaSession session, UnitNodeDialogData resultViewData, object parentEntity, UnitNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
            var childDepth = Math.Max(0, depth - 1);

            // The default owner for the new unit's initial state is the parent itself. It is
            // replaced by the parent's owner when that owner is a package or a pattern.
            object ownerOfCreatedElement = parentEntity;

            IElement parent = null;
            if (parentEntity != null)
            {
                // A non-null parent must be a wrapper whose instance is an IElement. Any other
                // parent type makes this cast throw.
                parent = ((IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
                if (parent is IPackage)
                {
                    ownerOfCreatedElement = (parent as IPackage);
                }
                else if (parent is Pattern)
                {
                    ownerOfCreatedElement = ((Pattern)parent);
                }
                else
                {
                    // A parent owned by anything other than a package or a pattern is rejected
                    // with this message key.
                    throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
                }
            }

			//// do the query
			if (sourceEntity != null)
			{
				GrandChildCounts unitViews = null;
				if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					// At depth 1 the counts are passed into the unit query below.
					unitViews = GetGrandChildCounts(session, entityId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				if (sourceEntity.Unit != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<UnitDialogData>(session, sourceEntity.Unit, childDepth, filter, unitViews);
				}

				if (sourceEntity.BlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
					// The early return applies only when the node belongs to a diagram. The two
					// branches set the owner differently.
					return;
				}
			}
			else
			{
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // A new node gets a fresh unit dialog, initialised with the resolved package or
                // pattern as its owner.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<UnitDialogData>(session, ownerOfCreatedElement, childDepth, filter);
			}
		}
		
		/// <summary>
		/// Copies only the property values of the simple properties from the given view data to the given entity.
		/// </summary>
		/// <remarks>The entity is neither saved nor inserted.<br></br>The version of the entity is not changed by this method.</remarks>
		/// <param name="session">The session.</param>
		/// <param name="targetEntity">The <see cref="UnitNode"/> to which the property values are copied to.</param>
		/// <param name="sourceViewData">The <see cref="UnitNodeDialogData"/> from which to copy.</param>
		protected override void CopyToEntity(RiaSession session, UnitNode targetEntity, UnitNodeDialogData sourceViewData)
		{	
			// The node's name is always cleared. The node is named through its unit, not through
			// this dialog.
			targetEntity.Instance.Name = "";
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("UnitNode");

			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.Unit = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				EntityId insertedEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.Unit = EntityService.QueryEntity<Unit>(session, insertedEntityId);
			}
			else
			{
                // The unit is reassigned only when the dialog refers to a different unit. Edits to
                // the unit's own fields are written in either case.
                if (targetEntity.Unit == null
                    || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.Unit))
				{
					targetEntity.Unit = EntityService.QueryEntity<Unit>(session, sourceViewData.SemanticElement.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);			
			}
            session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a new entity of type <see cref="UnitNode"/> and sets the properties required on creation.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="parentEntity">The parent for the entity.</param>
		/// <returns>The created and saved entity.</returns>
		protected override UnitNode CreateEntity(RiaSession session, object parentEntity)
		{
			UnitNode resultEntity = null;
			// A diagram parent must be matched before IElement, so that the node is attached as a
			// diagram node.
			if (parentEntity is BlockDiagram)
			{
				BlockDiagram parent = (BlockDiagram)parentEntity;
				resultEntity = new UnitNode(session);
				resultEntity.BlockDiagram = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				resultEntity = new UnitNode(session);
				resultEntity.Instance.Parent = parent;
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
				resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return resultEntity;
		}
	}
}
