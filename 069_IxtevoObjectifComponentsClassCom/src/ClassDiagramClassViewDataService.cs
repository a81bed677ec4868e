/*
 * Converts a class entity to and from the view data that a class diagram shows for it, as the
 * hooks of the shared view-data service base. Reading sets the assigned language, the name, the
 * attribute and property collections and the owner id, or only the owner id when there is no
 * entity yet. Writing rejects a stale version, saves the class, then saves its two owned lists
 * from the view data. Creation attaches a new class to a package, a class, a pattern, an element,
 * or a wrapped instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	/// <summary>
    /// Class diagram class ViewData service
    /// </summary>
	public class ClassDiagramClassViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<ClassDiagramClassViewData,Ixtevo.Objectif.Components.EntityComponent.Entities.IClass>
	{
		#region Implementation  
		
		protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, ClassDiagramClassViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.IClass sourceEntity, System.Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			// One level shallower than depth, clamped at zero: depth 2 gives 1, depth 0 stays 0.
			int childdepth = Math.Max(0, depth - 1);

			if (sourceEntity != null)
			{
   resultViewData.AssignedLanguage = sourceEntity.GetAssignedLanguage();
							// A class reporting an undefined language is shown as a modeling class
							// instead.
							if (resultViewData.AssignedLanguage == Ixtevo.Objectif.Components.UtilsComponent.Constants.LANGUAGE.UNDEFINED)
							{
								resultViewData.AssignedLanguage= Ixtevo.Objectif.Components.UtilsComponent.Constants.LANGUAGE.MODELING;
							}
						
			}

			
			if (sourceEntity != null)
			{
				Ixtevo.RiaFramework.RiaServices.GrandChildCounts grandChildCounts = null;
				// Grandchild counts are computed only at depth 1 and passed to both collection
				// queries; at other depths null is passed.
				if (depth == 1)
				{
					var sourceEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}

				resultViewData.Name = sourceEntity.Name;

				// Each collection is filtered under its own name, and both are then converted at
				// the same depth this call received, not the reduced depth.
				var AttributesQuery = GetItems(session, sourceEntity.Attributes, "Attributes",filter);
				var ClassPropertiesQuery = GetItems(session, sourceEntity.ClassProperties, "ClassProperties",filter);
				resultViewData.Attributes = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<ClassDiagramClassAttributeViewData>(session, AttributesQuery, depth, filter, grandChildCounts);
				resultViewData.ClassProperties = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<ClassDiagramClassPropertyViewData>(session, ClassPropertiesQuery, depth, filter, grandChildCounts);

				if (sourceEntity.Owner != null)
				{
					// The owner id comes from the class owner; with no owner it is not assigned
					// here.
					resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// With no entity, only the owner id is filled, from the parent; name and
				// collections are not set by this branch.
				resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IClass targetEntity, ClassDiagramClassViewData sourceViewData)
		{
    							// A version differing from the one the view data was read with
    							// throws a version-conflict exception before anything is saved.
    							if (Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
							{
								throw new Ixtevo.RiaFramework.RiaServiceInterface.MultiUserException(Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
							}
							
			// The class is saved before the attribute and property lists are written with it
			// passed as their owner.
			session.SaveOrUpdate(targetEntity);
			Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.Attributes, sourceViewData.Attributes);
			Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ClassProperties, sourceViewData.ClassProperties);
		}


		protected override Ixtevo.Objectif.Components.EntityComponent.Entities.IClass CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity)
		{
			Ixtevo.Objectif.Components.EntityComponent.Entities.IClass entity = null;
			// Parent kinds are tried in order: package, class, pattern, then general element; the
			// first match sets the link to the parent.
			if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)
			{
				var package = (Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)parentEntity;	 
				entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.IClass();
				entity.ParentAsPackage = package;
			}
			else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IClass)
			{
				var parent_IClass = (Ixtevo.Objectif.Components.EntityComponent.Entities.IClass)parentEntity;	 
				entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.IClass();
				entity.ParentAsClass = parent_IClass;
			}
			else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)
			{
				var pattern = (Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)parentEntity;	 
				entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.IClass();
				entity.ParentAsPattern = pattern;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.IClass();
				// For a general element the new class is added to the parent's owned elements
				// rather than given a typed parent reference.
				parent.AddItemToOwnedElements(entity);
			}
			else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the call repeats on its instance; a parent of no
				// listed kind returns null.
				entity = CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
			}
			
			return entity;
		}
		#endregion
	}
}
