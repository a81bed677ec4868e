/*
 * Converts a class association link entity to and from its dialog data for the shared view-data
 * service base. Reading loads the nested association data and the owning diagram's id, or, for a
 * link not yet created, initialises association data from the parent. Writing rejects stale
 * versions, then inserts, relinks or updates the association before saving the link. New links are
 * attached to a diagram, an element, or the instance inside a wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	/// <summary>
    /// Class diagram class association link dialog datas service ViewData service
    /// </summary>
	public class ClassDiagramClassAssociationLinkDialogDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<ClassDiagramClassAssociationLinkDialogData,ClassAssociationLink>
	{
		#region Implementation  
		
		protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, ClassDiagramClassAssociationLinkDialogData resultViewData, object parentEntity, ClassAssociationLink sourceEntity, System.Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			// Depth drops by one for nested data and never goes negative: 2 becomes 1, and 1 or 0
			// becomes 0.
			int childdepth = Math.Max(0, depth - 1);
			object initializeEntity = parentEntity;

			if (sourceEntity != null)
			{
				Ixtevo.RiaFramework.RiaServices.GrandChildCounts grandChildCounts = null;
				// Counts are looked up only when depth is 1 and passed to the association query;
				// otherwise that argument is null.
				if (depth == 1)
				{
					var sourceEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}

				if (sourceEntity.Association != null)
				{
					resultViewData.Association = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<ClassDiagramClassAssociationDialogData>(session, sourceEntity.Association, childdepth, filter, grandChildCounts);
				}

				if (sourceEntity.ClassDiagram != null)
				{
					// The owner id is taken from the link's diagram; without one, OwnerEntityId is
					// not assigned here.
					resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
				}
			}
			else
			{
				// For a new link the parent is both the owner and the object the empty association
				// data is initialised from.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
				}

				resultViewData.Association = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.InitViewData<ClassDiagramClassAssociationDialogData>(session, initializeEntity, childdepth, filter);
			}
		}

		protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, ClassAssociationLink targetEntity, ClassDiagramClassAssociationLinkDialogData sourceViewData)
		{
    							// A mismatch between the entity's current version and the version
    							// in the view data raises a version-conflict exception, so nothing
    							// is overwritten.
    							if (Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
							{
								throw new Ixtevo.RiaFramework.RiaServiceInterface.MultiUserException(Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
							}
								
							if (sourceViewData.Association == null)
							{
								targetEntity.Association = null;
							}
							else if (sourceViewData.Association.IsTransient)
							{
								// Transient association data is inserted first, and the entity is
								// loaded by the id the insert returns.
								var newId = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.InsertViewData(session, sourceViewData.Association);

								targetEntity.Association = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IAssociation>(session, newId);
							}
							else
							{
								// The link is repointed only when it has no association or a
								// different id; the update after it applies the dialog's edits to
								// the association.
								if (targetEntity.Association == null || sourceViewData.Association.EntityId != Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, targetEntity.Association))
								{
									targetEntity.Association = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IAssociation>(session, sourceViewData.Association.EntityId);
								}

								Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Association);
							}


			session.SaveOrUpdate(targetEntity);
		}


		protected override ClassAssociationLink CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity)
		{
			ClassAssociationLink entity = null;
			// Diagram parents are tested before general elements, so they take this branch first.
			if (parentEntity is ClassDiagram)
			{
				var classdiagram = (ClassDiagram)parentEntity;	 
				entity = new ClassAssociationLink(session);
				entity.ClassDiagram = classdiagram;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				entity = new ClassAssociationLink(session);
				entity.Instance.Parent = parent;
			}
			else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrapped parents are unwrapped and handled recursively; any other parent leaves
				// the result null.
				entity = CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
			}
			
			return entity;
		}
		#endregion
	}
}
