/*
 * Converts method entities and their revisions to and from ClassNodeMethodViewData. CopyFromEntity
 * and CopyFromEntityRevision fill the view data from a live method or from a revision. Both copy
 * the name, kind, position, stereotype and return type, but only the live path sets the owner id.
 * CopyToEntity first checks the entity version against the view data, then writes the name,
 * stereotype and return type back. CreateEntity builds a new method under a class, under an
 * element, or under the instance a wrapper holds.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using RiaServices = Ixtevo.RiaFramework.RiaServices;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	#region Class ClassNodeMethodViewDataService

	/// <summary>
	/// ViewData class service for ClassNodeMethodViewData.
	/// </summary>
	public class ClassNodeMethodViewDataService : EntityAndRevisionViewDataServiceBase<ClassNodeMethodViewData, IMethod, IMethodRevision>
	{
		/// <summary>
		/// A null sourceEntity means there is no method to read, so only OwnerEntityId is filled,
		/// taken from parentEntity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ClassNodeMethodViewData resultViewData, object parentEntity, IMethod sourceEntity, Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter)
		{
			if ((sourceEntity != null) && (sourceEntity.StereoType != null))
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;


				resultViewData.Kind = sourceEntity.Kind;

			

				// Position and its id are set only when an element position exists; otherwise
				// those view data fields keep their prior values.
				if (sourceEntity.ElementPosition != null)
				{
					resultViewData.ElementPositionId = RiaServices.EntityService.GetEntityId(session, sourceEntity.ElementPosition);
					resultViewData.Position = sourceEntity.ElementPosition.Position;
				}
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if (sourceEntity.ReturnType != null)
				{
					resultViewData.ReturnTypeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.ReturnType);
					resultViewData.ReturnTypeName = sourceEntity.ReturnType.Name;
				}
				// The owner comes from the method itself here, not from parentEntity, which is
				// used only in the null branch below.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, parentEntity);
				}
			}
		}


		protected override void CopyToEntity(RiaSession session, IMethod targetEntity, ClassNodeMethodViewData sourceViewData)
		{
			// Optimistic concurrency check: a version mismatch throws before any field of the
			// method is changed.
			if (RiaServices.EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			targetEntity.Name = sourceViewData.Name;
			// The stereotype is always replaced by the one looked up from StereoTypeId, even when
			// it is unchanged.
			targetEntity.StereoType = RiaServices.EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			// existingEntityId is null when the method currently has no return type.
			EntityId existingEntityId = targetEntity.ReturnType  == null ? null : RiaServices.EntityService.GetEntityId(session, targetEntity.ReturnType);
			// There are four outcomes. A null id clears the return type. An id for a different
			// entity, ignoring version, swaps in that type. An id equal by == keeps the type and
			// renames it. Any other match on the same entity throws a conflict.
			if (sourceViewData.ReturnTypeId == null)
			{
				targetEntity.ReturnType = null;
			}
			else if (sourceViewData.ReturnTypeId.EqualsIgnoreVersion(existingEntityId) == false)
			{
				targetEntity.ReturnType = RiaServices.EntityService.QueryEntity<IType>(session, sourceViewData.ReturnTypeId);
			}
			else if (existingEntityId == sourceViewData.ReturnTypeId)
			{
				// The return type entity is renamed in place and saved on its own, so the rename
				// affects every user of that type.
				targetEntity.ReturnType.Name = sourceViewData.ReturnTypeName;
				session.SaveOrUpdate(targetEntity.ReturnType);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}




			// The method is saved last, after any return type save.
			session.SaveOrUpdate(targetEntity);
			}


		/// <summary>
		/// Branch order matters: IClass is tested before IElement, so a class parent is set through
		/// Parent rather than added to owned elements. parentEntity must not be null, since the
		/// fallback calls GetType on it; an unmatched non-wrapper parent yields null.
		/// </summary>
		protected override IMethod CreateEntity(RiaSession session, object parentEntity)
		{
			IMethod result = null;
			if (parentEntity is IClass)
			{
				IClass parentClass = (IClass)(parentEntity);
				result = new IMethod();

				result.Parent =  parentClass;
			}
			else if (parentEntity is IElement)
			{
				IElement parentElement = (IElement)(parentEntity);
				result = new IMethod();

				parentElement.AddItemToOwnedElements(result);
			}
			else
			{
				if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				{
					// A wrapper is unwrapped and the same rules are applied to its instance.
					result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
				}
			}
			return result;
		}
		/// <summary>
		/// This mirrors CopyFromEntity for revisions, but sets no owner id and does nothing when
		/// sourceEntity is null.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ClassNodeMethodViewData resultViewData, object parentEntity, IMethodRevision sourceEntity, int depth, IEnumerable<RiaFilter.Filter> filter)
		{
			if ((sourceEntity != null) && (sourceEntity.StereoType != null))
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;


				resultViewData.Kind = sourceEntity.Kind;

			

				if (sourceEntity.ElementPosition != null)
				{
					resultViewData.ElementPositionId = RiaServices.EntityService.GetEntityId(session, sourceEntity.ElementPosition);
					resultViewData.Position = sourceEntity.ElementPosition.Position;
				}
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if (sourceEntity.ReturnType != null)
				{
					resultViewData.ReturnTypeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.ReturnType);
					resultViewData.ReturnTypeName = sourceEntity.ReturnType.Name;
				}
			}
		}


		

	}
	#endregion
}
