using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	/// <summary>
	/// Provides a domain services class for <see cref="ElementGroupDialogData"/>
	/// </summary>
	public class ElementGroupDialogDataService : EntityAndRevisionViewDataServiceBase<ElementGroupDialogData, ElementGroup, ElementGroupRevision>
	{
		/// <summary>
		/// Initializes a view data from an entity in read mode. The members of the given <paramref name="resultViewData"/> 
		/// will be set to the same values as the corresponding members of the given <paramref name="sourceEntity"/>.
		/// </summary>
		/// <param name="session">The session used to load related entities and check user permissions.</param>
		/// <param name="resultViewData">The view data to be initialized with data of the given <paramref name="sourceEntity"/>.</param>
		/// <param name="parentEntity">The entity that holds the <paramref name="sourceEntity"/> 
		/// or null if the <paramref name="sourceEntity"/> is a top level element.</param>
		/// <param name="sourceEntity">The entity that holds information that should be copied into the given <paramref name="resultViewData"/>.</param>
		/// <param name="entityType">The type of the entity at the top of the processing tree part.</param>
		/// <param name="depth">Up to which level of nested view data objects should be initialized.</param>
		/// <param name="filter">Filter of search when filling resultViewData.</param>
		protected override void CopyFromEntity(RiaSession session, ElementGroupDialogData resultViewData, object parentEntity, ElementGroup sourceEntity,
											   System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Clamped so a depth of zero or less never yields a negative value; for depth 3 this
			// is 2, for depth 0 it stays 0.
			var remainingDepth = System.Math.Max(0, depth - 1);

			// With no source entity there is nothing to extend, so an empty list is used and the
			// later collection query always gets a non-null sequence.
			IEnumerable<KeyValuePair<object, System.Type>> additionalChildren =
				sourceEntity != null
					? ViewDataServiceFactory.LoadExtendingEntities<ElementGroupDialogData>(session, "AdditionalChildren", sourceEntity, filter)
					: new List<KeyValuePair<object, System.Type>>();

			// Tab settings are read for the current database user and the runtime view data type,
			// so they are set even when a new group is being created.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, session.GetDatabaseUser(), resultViewData.GetType());

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grand child counts are fetched only at depth 1; at other depths null is passed
				// on to the collection queries.
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, id);
				}

				resultViewData.Content = sourceEntity.Content;
				resultViewData.Name = sourceEntity.Name;

				resultViewData.Constraint = sourceEntity.Constraint;

				// Group items and criteria pass through GetItems with their collection name and
				// the filter before any view data is built from them.
				var aGroupItems = GetItems(session, sourceEntity.GroupItems, "GroupItems", filter);
				var aElementGroupCriteria = GetItems(session, sourceEntity.ElementGroupCriteria, "ElementGroupCriteria", filter);

				// The element state is built from the group itself, together with the type at the
				// top of the processing tree.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
				resultViewData.GroupItems = ViewDataServiceFactory.QueryViewDataCollection<ElementGroupItemViewData>(session, aGroupItems, depth, filter, grandChildCounts);
				resultViewData.ElementGroupCriteria = ViewDataServiceFactory.QueryViewDataCollection<ElementGroupCriterionViewData>(session, aElementGroupCriteria, depth, filter, grandChildCounts);
				resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildren, depth, filter,
					grandChildCounts);
				// A group without an owner leaves OwnerEntityId unset.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				// For a new group the owner id comes from the parent entity, and the element state
				// is initialised against that parent rather than queried.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		/// <summary>
		/// Initializes a view data from an entity revision. The members of the given <paramref name="resultViewData"/> 
		/// will be set to the same values as the corresponding members of the given <paramref name="sourceEntity"/>.
		/// </summary>
		/// <param name="session">The session used to load related entities and check user permissions.</param>
		/// <param name="resultViewData">The view data to be initialized with data of the given <paramref name="sourceEntity"/>.</param>
		/// <param name="parentEntity">The entity that holds the <paramref name="sourceEntity"/>.</param>
		/// <param name="sourceEntity">The entity that holds information that should be copied into the given <paramref name="resultViewData"/>.</param>
		/// <param name="depth">Up to which level of nested view data objects should be initialized.</param>
		/// <param name="filter">Filter of search when filling resultViewData.</param>
		protected override void CopyFromEntityRevision(RiaSession session, ElementGroupDialogData resultViewData, object parentEntity,
													   ElementGroupRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Clamped so a depth of zero or less never yields a negative value.
			var remainingDepth = System.Math.Max(0, depth - 1);

			// With no revision there is nothing to extend, so an empty list is used instead.
			IEnumerable<KeyValuePair<object, System.Type>> additionalChildren =
				sourceEntity != null
					? ViewDataServiceFactory.LoadExtendingEntities<ElementGroupDialogData>(session, "AdditionalChildren", sourceEntity, filter)
					: new List<KeyValuePair<object, System.Type>>();

			// With no revision nothing is copied, and unlike the entity path no owner id or tab
			// settings are set here.
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grand child counts are fetched only at depth 1 and keyed by the revision's id.
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, id);
				}

				resultViewData.Content = sourceEntity.Content;
				resultViewData.Name = sourceEntity.Name;

				resultViewData.Constraint = sourceEntity.Constraint;

				var aGroupItems = GetItems(session, sourceEntity.GroupItems, "GroupItems", filter);
				var aElementGroupCriteria = GetItems(session, sourceEntity.ElementGroupCriteria, "ElementGroupCriteria", filter);

				// Unlike the entity path, no entity type is passed when the element state is built
				// from a revision.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, depth, filter);
				resultViewData.GroupItems = ViewDataServiceFactory.QueryViewDataCollection<ElementGroupItemViewData>(session, aGroupItems, depth, filter, grandChildCounts);
				resultViewData.ElementGroupCriteria = ViewDataServiceFactory.QueryViewDataCollection<ElementGroupCriterionViewData>(session, aElementGroupCriteria, depth, filter, grandChildCounts);
				resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildren, depth, filter,
					grandChildCounts);
			}
		}

		/// <summary>
		/// Copies the specified <paramref name="sourceViewData">ViewData</paramref> to the member
		/// properties of the given <paramref name="targetEntity"/>.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="targetEntity">The entity that should be updated with the data from the given <paramref name="sourceViewData"/>.</param>
		/// <param name="sourceViewData">The view data containing the information to be copied into the given <paramref name="targetEntity"/>.</param>
		protected override void CopyToEntity(RiaSession session, ElementGroup targetEntity, ElementGroupDialogData sourceViewData)
		{
			// View settings are stored before any entity field is written.
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

			targetEntity.Content = sourceViewData.Content;
			targetEntity.Name = sourceViewData.Name;

			targetEntity.Constraint = sourceViewData.Constraint;

			// A null element state leaves the element part of the entity unchanged.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			}
			// The group is saved before its owned lists, so items and criteria are stored against
			// a saved owner.
			session.SaveOrUpdate(targetEntity);

			// Items and criteria are synchronised against the lists sent back by the dialog.
			ViewDataServiceFactory.SaveOwnedEntityList<ElementGroupItem, ElementGroupItemViewData>(session, targetEntity, targetEntity.GroupItems, sourceViewData.GroupItems);
			ViewDataServiceFactory.SaveOwnedEntityList<ElementGroupCriterion, ElementGroupCriterionViewData>(session, targetEntity, targetEntity.ElementGroupCriteria, sourceViewData.ElementGroupCriteria);
		}





		/// <summary>CreateEntity
		/// Creates a new Entity to be used to save ViewData information in.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="parentEntity">The parent entity.</param>
		/// <returns>
		/// New Entity.
		/// </returns>
		protected override ElementGroup CreateEntity(RiaSession session, object parentEntity)
		{
			// Stays null and is returned as null when the parent matches none of the known kinds.
			ElementGroup entity = null;

			// The order of the type checks decides which parent link is set; a parent that matches
			// more than one kind takes the first match.
			if (parentEntity is IPackage)
			{
				var package = (IPackage)parentEntity;
				entity = new ElementGroup();
				entity.Package = package;
			}
			else if (parentEntity is Pattern)
			{
				var parentPattern = (Pattern)parentEntity;
				entity = new ElementGroup();
				entity.ParentAsPattern = parentPattern;
			}
			else if (parentEntity is IElement)
			{
				var parentElement = (IElement)parentEntity;
				entity = new ElementGroup();
				// An element parent takes the group through its owned elements rather than a
				// direct property.
				parentElement.AddItemToOwnedElements(entity);
			}
			else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// The wrapped instance is unwrapped and the same rules are applied again.
				entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			return entity;
		}
	}
}
