using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
	/// <summary>
	/// View data service for CustomizedViewType entities and CustomizedViewTypeDialogData view data.
	/// </summary>
	public class CustomizedViewTypeDialogDataService : EntityViewDataServiceBase<CustomizedViewTypeDialogData, CustomizedViewType>
	{
		/// <summary>
		/// Copies properties from CustomizedViewType entity instance <paramref name="sourceEntity"/> to the corresponding CustomizedViewTypeDialogData view data instance <paramref name="resultViewData"/>.
		/// </summary>
		/// <param name="session">
		///	The RIA session used to access the current database.
		/// </param>
		/// <param name="parentEntity">
		/// The parent entity of <paramref name="sourceEntity"/> or null if <paramref name="sourceEntity"/> is a root model object.
		/// </param>
		/// <param name="resultViewData">
		/// The view data instance whose properties are set to the corresponding property values of <paramref name="sourceEntity"/>.
		/// </param>
		/// <param name="sourceEntity">
		/// The CustomizedViewType entity instance whose property values are copied to the corresponding properties of <paramref name="resultViewData"/>.
		/// </param>
		/// <param name="entityType">
		/// The interface type used to browse the CustomizedViewType entity.
		/// </param>
		/// <param name="depth">
		/// The tree depth until which the tree should be browsed.
		/// </param>
		/// <param name="filter">
		/// An enumeration of filters to be applied to the view data to be queried from the <paramref name="sourceEntity"/>.
		/// </param>
		protected override void CopyFromEntity(RiaSession session, CustomizedViewTypeDialogData resultViewData, object parentEntity, CustomizedViewType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Child view data is queried one level shallower than this dialog, and never below
			// zero: depth 1 gives 0, depth 0 also gives 0.
			int neededDepth = Math.Max(0, depth - 1);
			ViewType existingView = null;
			IEnumerable<ViewType> availableViewTypes = new List<ViewType>();

			if (sourceEntity != null)
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);

			// Project contexts list plain tree-grid views; when the session context is an
			// organization, only organization tree-grid views are offered instead.
			string type = "TreeGridView";

			if (session.GetContextOrDefault() is Organization)
                type = "OrganizationTreeGridView";
			
			// The list is built even when sourceEntity is null, so a new customized view still
			// gets its choices.
			availableViewTypes = this.GetAvailableViewTypes(session, type, sourceEntity);

			if (sourceEntity != null)
			{
				// Only a row-level view type is kept for the property selection; any other kind is
				// dropped so no property selection view is loaded for it.
				existingView = sourceEntity.GetViewType(session);

				if (existingView != null && existingView.Type != "TreeGridRowView")
				{
					existingView = null;
				}
			}

			DatabaseUser user = session.GetDatabaseUser();
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

			// Defaults for a new entity; they are overwritten from sourceEntity when one exists.
			resultViewData.WorkloadUnit = WorkloadUnit.ManDays;
			resultViewData.TimeUnit = TimeUnit.Day;

			// The owning pattern comes from the entity itself, or for a new entity from a Pattern
			// parent or from the pattern owning an element parent. It stays null for any other
			// parent.
			Pattern pattern = null;
			if (sourceEntity != null)
			{
				pattern = sourceEntity.GetOwningPattern();
			}
			else if (parentEntity is Pattern)
			{
				pattern = (Pattern)parentEntity;
			}
			else if (parentEntity is IElement)
			{
				pattern = ((IElement)parentEntity).GetOwningPattern();
			}

			if (pattern != null)
			{
				resultViewData.OwningPatternId = EntityService.GetEntityId(session, pattern);
				resultViewData.OwningPatternHierarchicalId = pattern.HierarchicalOwnerId;
			}

			// The parent element takes precedence over the entity for finding the context, so a
			// new entity under an element still learns whether it sits in a template.
			var contextSource = parentEntity as IElement ?? sourceEntity;
			if (contextSource != null)
			{
				var literalContext = contextSource.GetElementContext(session);

				if (literalContext is Project)
				{
					// A template project or a template or backstop organization marks the setting
					// as belonging to a template; other contexts leave the flag unset.
					resultViewData.IsTemplateContext = ((Project)literalContext).ProjectKind == ProjectKind.TemplateProject;
				}
				else if (literalContext is Organization)
				{
					resultViewData.IsTemplateContext = ((Organization)literalContext).OrganizationKind == OrganizationKind.TemplateOrganization;
				}
			}

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;

				IEnumerable<CustomizedViewTypeComposition> childEntities;

				// Grandchild counts are fetched only at depth 1, where children are listed but
				// their own children are not loaded, so the client can still tell which children
				// have more below them.
				if (depth == 1)
				{
					var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, sourceEntityId);
				}

				resultViewData.ViewUuid = sourceEntity.ViewUuid;
				resultViewData.CustomizedViewUuid = sourceEntity.CustomizedViewUuid;
				resultViewData.Filter = sourceEntity.Filter;
				resultViewData.Name = sourceEntity.Name;
				resultViewData.WorkloadUnit = sourceEntity.WorkloadUnit;
				resultViewData.TimeUnit = sourceEntity.TimeUnit;
				resultViewData.AdditionalSettings = sourceEntity.AdditionalSettings;
				resultViewData.Icon = sourceEntity.Icon;
                

                if (sourceEntity.SourceContextElementStereoType != null)
				{
					resultViewData.SourceContextElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.SourceContextElementStereoType);
					resultViewData.SourceContextElementStereoTypeName = sourceEntity.SourceContextElementStereoType.Name;
				}

				if (sourceEntity.ContextElement != null)
				{
					resultViewData.ContextElementId = EntityService.GetEntityId(session, sourceEntity.ContextElement);
					resultViewData.ContextElementName = sourceEntity.ContextElement.Name;
				}

				if (sourceEntity.TargetContextElementStereoType != null)
				{
					resultViewData.TargetContextElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.TargetContextElementStereoType);
					resultViewData.TargetContextElementStereoTypeName = sourceEntity.TargetContextElementStereoType.Name;
				}

				// Children pass through the given filters before they are turned into view data at
				// the same depth.
				childEntities = GetItems(session, sourceEntity.ChildCustomizedViewTypeCompositions, "ChildCustomizedViewTypeCompositions", filter);
				resultViewData.ChildCustomizedViewTypeCompositions = ViewDataServiceFactory.QueryViewDataCollection<CustomizedViewTypeCompositionViewData>(session, childEntities, depth, filter, grandChildCounts);

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// A new entity reports its intended parent as owner so the client can save it in
				// the right place.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			if (existingView != null)
			{
				resultViewData.ViewTypePropertySelectionView = ViewDataServiceFactory.QueryViewData<ViewTypePropertySelectionViewData>(session, existingView, neededDepth, filter);
			}

			resultViewData.AvailableViewTypes = ViewDataServiceFactory.QueryViewDataCollection<ViewTypeViewData>(session, availableViewTypes, depth, filter);
		}

		/// <summary>
		/// Returns the permitted views of the given type, ordered by name. The view the setting
		/// already uses is appended even if filtering would hide it, so an existing selection never
		/// disappears from the list.
		/// </summary>
		private IEnumerable<ViewType> GetAvailableViewTypes(RiaSession session, string treeGridType, CustomizedViewType existingCustomizedViewType)
		{
			var nhSession = session.GetNHibernateSession();
			IList<ViewType> viewTypes = nhSession.CreateCriteria(typeof (ViewType))
			                                     .Add(Restrictions.Eq("Type", treeGridType))
			                                     .AddOrder(new Order("Name", true)).List<ViewType>();
			ViewType existingView = null;

			if (existingCustomizedViewType != null)
			{
				// This lookup runs on the unfiltered query result on purpose; after filtering the
				// current view could be gone.
				existingView = viewTypes.FirstOrDefault(vt => vt.ViewUuid == existingCustomizedViewType.ViewUuid);
			}

			List<ViewType> list = viewTypes.ApplyStaticFilter(session).ToList();
			list = list.Where(vt => ViewTypeUtil.IsAvailableViewType(vt, session)).ToList();

			// Added at the end, so a view kept only for this reason breaks the name order.
			if (existingView != null && list.Contains(existingView) == false)
			{
				list.Add(existingView);
			}

			return list;
		}

		/// <summary>
		/// Copies the properties of CustomizedViewTypeDialogData view data instance <paramref name="sourceViewData"/> to corresponding properties of CustomizedViewType entity instance <paramref name="targetEntity"/>.
		/// </summary>
		/// <param name="session">
		///	The RIA session used to access the current database.
		/// </param>
		/// <param name="targetEntity">
		/// The CustomizedViewType entity instance whose properties are set to the corresponding property values of <paramref name="sourceViewData"/>.
		/// </param>
		/// <param name="sourceViewData">
		/// The CustomizedViewTypeDialogData view data instance whose property values are copied to the corresponding properties of <paramref name="targetEntity"/>.
		/// </param>
		protected override void CopyToEntity(RiaSession session, CustomizedViewType targetEntity, CustomizedViewTypeDialogData sourceViewData)
		{
			// A new entity gets the global stereotype for CustomizedViewType before anything else
			// is written.
			if (targetEntity.StereoType == null)
			{
				targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof (CustomizedViewType));
			}

			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

			targetEntity.Touch();
			targetEntity.ViewUuid = sourceViewData.ViewUuid;
			targetEntity.CustomizedViewUuid = sourceViewData.CustomizedViewUuid;
			targetEntity.Filter = sourceViewData.Filter;
			targetEntity.Name = sourceViewData.Name;
			targetEntity.WorkloadUnit = sourceViewData.WorkloadUnit;
			targetEntity.TimeUnit = sourceViewData.TimeUnit;
			targetEntity.AdditionalSettings = sourceViewData.AdditionalSettings;
			targetEntity.Icon = sourceViewData.Icon;

			// Both stereotypes are reloaded from their ids on every save, so a cleared id on the
			// client clears the reference here.
			targetEntity.SourceContextElementStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.SourceContextElementStereoTypeId);
			targetEntity.TargetContextElementStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.TargetContextElementStereoTypeId);

			// The id of the context element the database now holds, compared below with what the
			// client loaded, to detect concurrent edits.
			EntityId existingContextElementId = targetEntity.ContextElement == null ? null : EntityService.GetEntityId(session, targetEntity.ContextElement);

			if (sourceViewData.ContextElementId == null)
			{
				targetEntity.ContextElement = null;
			}
			// The context element was removed or changed from without DialogData
			else if (!sourceViewData.ContextElementId.EqualsIgnoreVersion(existingContextElementId))
			{
				targetEntity.ContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ContextElementId);
			}
			// The context element has seemingly not changed from without DialogData
			else if (existingContextElementId == sourceViewData.ContextElementId)
			{
				targetEntity.ContextElement.Name = sourceViewData.ContextElementName;
				session.SaveOrUpdate(targetEntity.ContextElement);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// The entity is saved before its owned compositions so they have a persisted owner.
			session.SaveOrUpdate(targetEntity);

			ViewDataServiceFactory.SaveOwnedEntityList<CustomizedViewTypeComposition, CustomizedViewTypeCompositionViewData>(session, targetEntity, targetEntity.ChildCustomizedViewTypeCompositions, sourceViewData.ChildCustomizedViewTypeCompositions);
		}

		/// <summary>
		/// Creates a new CustomizedViewType instance contained by parent entity <paramref name="parentEntity"/>.
		/// </summary>
		protected override CustomizedViewType CreateEntity(RiaSession session, object parentEntity)
		{
			// Each known parent kind sets its own parent link; a plain element takes the new
			// entity into its owned elements instead. An unknown parent yields null, and a null
			// parent throws on GetType.
			CustomizedViewType result = null;

			if (parentEntity is IPackage)
			{
				var typedParentEntity = (IPackage)parentEntity;
				result = new CustomizedViewType();
				result.ParentAsPackage = typedParentEntity;
			}
			else if (parentEntity is CustomizedViewTypeComposition)
			{
				var typedParentEntity = (CustomizedViewTypeComposition)parentEntity;
				result = new CustomizedViewType();
				result.ParentAsCustomizedViewTypeComposition = typedParentEntity;
			}
			else if (parentEntity is CustomizedViewTypeExtension)
			{
				var typedParentEntity = (CustomizedViewTypeExtension)parentEntity;
				result = new CustomizedViewType();
				result.ParentAsCustomizedViewTypeExtension = typedParentEntity;
			}
			else if (parentEntity is Pattern)
			{
				var typedParentEntity = (Pattern)parentEntity;
				result = new CustomizedViewType();
				result.ParentAsPattern = typedParentEntity;
			}
			else if (parentEntity is IElement)
			{
				var typedParentEntity = (IElement)parentEntity;
				result = new CustomizedViewType();
				typedParentEntity.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrapped parents are unwrapped and handled as the entity they wrap, recursively.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
	}
}
