using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	/// <summary>
	/// Provides queries for <see cref="ActorViewData"/> as defined in the Service Layer.
	/// </summary>
	public class ActorViewDataService : EntityViewDataServiceBase<ActorViewData, IActor>
	{
		/// <summary>
		/// This method is used to copy the default (non-foreign entity) properties of an <see cref="IActor"/> into the
		/// corresponding <see cref="ActorViewData"/>.
		/// </summary>
		/// <param name="session">Session to be used for any operations that require a database context, e.g. lazy loads.</param>
		/// <param name="resultViewData"><see cref="ActorViewData"/> to be initialized.</param>
		/// <param name="parentEntity">Entity that owns the "containment relation" to this entity. May be <c>null</c>. Reserved for
		/// internal use.</param>
		/// <param name="sourceEntity"><see cref="IActor"/> that resulted from the queries in the Service.</param>
		/// <param name="entityType"><see cref="Type"/> of the entity that is the immediate parent of the containment relation to this
		/// entity. It may represent an entity or revision of any level in the inheritance hierarchy (always >= Entity or Revision).
		/// May be <c>null</c> if the parent's entity type is unknown because the parent has been reached through a non-containment
		/// relation (e.g. m:n relation).</param>
		/// <param name="depth">Recursion depth. When a view data service firstly executes (that is not triggered by a parent service),
		/// level will be 1. When the view data service is triggered by a parent service, level will be the recursion value passed to the
		/// parent.</param>
		/// <param name="filter">List of filters supplied by the client</param>
		protected override void CopyFromEntity(RiaSession session, ActorViewData resultViewData, object parentEntity, IActor sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Stereotype hierarchy is filled only when the actor has a stereotype; otherwise the
			// view data keeps its default hierarchy value.
			if (sourceEntity != null)
			{
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
				}
			}
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// This method is used to copy the default (non-foreign entity) properties of an <see cref="ActorViewData"/> into the
		/// corresponding <see cref="IActor"/>.
		/// </summary>
		/// <param name="session">Session to be used for any operations that require a database context, e.g. lazy loads.</param>
		/// <param name="targetEntity"><see cref="IActor"/> to be initialized.</param>
		/// <param name="sourceViewData"><see cref="ActorViewData"/> that contains the property values sent from the client.</param>
		protected override void CopyToEntity(RiaSession session, IActor targetEntity, ActorViewData sourceViewData)
		{
			//Check if entity has been updated by other member since it has been loaded
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			targetEntity.Name = sourceViewData.Name;
			// A client that sends no stereotype id leaves the stereotype to whatever QueryEntity
			// returns for it, so an existing stereotype is replaced rather than kept.
			targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			// Name and stereotype are written before the save, so a rejected version check leaves
			// the entity untouched.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a new <see cref="IActor"/> within the specified parent entity.
		/// </summary>
		/// <param name="session">Current session.</param>
		/// <param name="parentEntity">Parent entity that the new entity should be contained in.</param>
		/// <returns>The newly created entity.</returns>
		protected override IActor CreateEntity(RiaSession session, object parentEntity)
		{
			IActor val = null;
			// Parent kinds are tested in order package, pattern, element; a package that is also
			// an element is attached through Parent, not through owned elements.
			if (parentEntity is IPackage)
			{
				IPackage parent = (IPackage)parentEntity;
				val = new IActor();
				val.Parent = parent;
			}
			else
			{
				if (parentEntity is Pattern)
				{
					Pattern parentAsPattern = (Pattern)parentEntity;
					val = new IActor();
					val.ParentAsPattern = parentAsPattern;
				}
				else
				{
					if (parentEntity is IElement)
					{
						IElement owner = (IElement)parentEntity;
						val = new IActor();
						owner.AddItemToOwnedElements(val);
					}
					else
					{
						// A wrapper is unwrapped and the method recurses on the wrapped instance,
						// so the same parent rules apply to it. A null parent reaches this GetType
						// call and throws; an unmatched type returns null.
						if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
						{
							val = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
						}
					}
				}
			}
			return val;
		}

		/// <summary>
		/// Called to obtain the entities of the <see cref="ActorViewData"/>s that serve as extension
		/// nodes on the specified view data.
		/// </summary>
		/// <param name="session">Current session.</param>
		/// <param name="parentViewDataType">Type of parent view data that is loading the extending entities.</param>
		/// <param name="extensionPointName">Name of the view data service extension point that needs the entities.</param>
		/// <param name="parentEntity">Parent entity of the view data that is loading the extensions</param>
		/// <param name="filter">List of filters supplied by the client</param>
		/// <returns>A list of entities to be served as extending view data.</returns>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// Actor on package
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
			{
				// Items pass through GetItems with the relation name, so client filters apply to
				// the package's actors before they are yielded.
				foreach (IActor entity in GetItems(session, ((IPackage)parentEntity).Actors, "Actors", filter))
				{
					yield return new KeyValuePair<object, Type>(entity, typeof(ActorViewData));
				}
			}
			// Actor on pattern
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
			{
				foreach (IActor entity in GetItems(session, ((Pattern)parentEntity).PatternActors, "PatternActors", filter))
				{
					yield return new KeyValuePair<object, Type>(entity, typeof(ActorViewData));
				}
			}
		}
	}
}
