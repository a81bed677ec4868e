/*
 * Maps a SignalNode diagram node to and from dialog view data that nests a SignalDialogData for
 * the signal the node shows. Reading copies geometry and z-order, plus the signal's view data one
 * level shallower. A given parent's owner must be a package or a pattern, and that owner is used
 * when initialising a signal for a new node. Writing copies geometry back, then either clears the
 * signal, inserts a transient one, or relinks to an existing one before saving. CreateEntity
 * places new nodes on a block diagram or under an element.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class SignalNodeDialogDataService : EntityViewDataServiceBase<SignalNodeDialogData, SignalNode>
	{
		protected override void CopyFromEntity(RiaSession session, SignalNodeDialogData resultViewData, object parentEntity, SignalNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Clamped so the nested depth never goes negative: depth 2 gives 1, while depth 1 and
			// depth 0 both give 0.
			var grandChildDepth = Math.Max(0, depth - 1);

			// Starts as the parent and is replaced below by the package or pattern that owns the
			// parent's instance; it stays null when no parent is given.
			var dialogSettingsOwner = parentEntity;

			if (parentEntity != null)
			{
				// The parent must be an AbstractDomainEntityWrapper whose instance is an IElement;
				// any other parent makes these casts throw InvalidCastException.
				var parentOfParentEntity = ((IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
				var package = parentOfParentEntity as IPackage;
				if (package != null)
				{
					dialogSettingsOwner = package;
				}
				else
				{
					var pattern = parentOfParentEntity as Pattern;
					if (pattern != null)
					{
						dialogSettingsOwner = pattern;
					}
					else
					{
						// Any other owner, including a null Owner, aborts the read with this
						// message key.
						throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
					}
				}
			}

			if (sourceEntity != null)
			{
				GrandChildCounts childCounts = null;
				// Grandchild counts are fetched only at depth 1 and passed into the nested signal
				// query; at other depths childCounts stays null.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					childCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				if (sourceEntity.Signal != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<SignalDialogData>(session, sourceEntity.Signal, grandChildDepth, filter, childCounts);
				}

				// The owner is the node's block diagram; without one, OwnerEntityId remains unset.
				if (sourceEntity.BlockDiagram != null)
				{
				    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
				}
			}
			else
			{
				if (parentEntity != null)
				{
				    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

                // A new node's signal is initialised against the package or pattern found above
                // rather than the diagram, or against null when no parent was given.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<SignalDialogData>(session, dialogSettingsOwner, grandChildDepth, filter);
			}

		}

		protected override void CopyToEntity(RiaSession session, SignalNode targetEntity, SignalNodeDialogData sourceViewData)
		{
			// The node's own name is always blanked, and its stereotype is reset to the global
			// SignalNode stereotype on every save.
			targetEntity.Instance.Name = "";
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("SignalNode");

			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;

			// A null SemanticElement unlinks the signal. A transient one is inserted first and
			// linked by its returned id. A persisted one is relinked only if its id differs from
			// the current link.
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.Signal = null;
			}
			else
			{
				if (sourceViewData.SemanticElement.IsTransient)
				{
					var newId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
					targetEntity.Signal = EntityService.QueryEntity<Signal>(session, newId);
				}
				else
				{
					// The lookup is skipped when the node already points at the signal with the
					// same id, avoiding a needless query.
					if (targetEntity.Signal == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.Signal))
					{
						targetEntity.Signal = EntityService.QueryEntity<Signal>(session, sourceViewData.SemanticElement.EntityId);
					}

					// Runs even when the link did not change, so edits made to the signal in this
					// dialog are still persisted.
					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
				}
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override SignalNode CreateEntity(RiaSession session, object parentEntity)
		{
			SignalNode entity = null;
			// BlockDiagram is checked before IElement, wrappers are unwrapped and retried on their
			// instance, and any unmatched parent yields null.
			if (parentEntity is BlockDiagram)
			{
				var blockDiagram = (BlockDiagram)parentEntity;

				entity = new SignalNode(session)
				{
					BlockDiagram = blockDiagram
				};
			}
			else if (parentEntity is IElement)
			{
				var element = (IElement)parentEntity;

				entity = new SignalNode(session);
				entity.Instance.Parent = element;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}
	}
}
