/*
 * Converts query entities to and from view-data objects through four services. The column and row
 * services fill their detail-grid collections from empty source lists. The query grid service runs
 * the "Query" command of the query grid service and copies its fields, then works out locally
 * whether calendar export is possible and whether the create row may be shown. Writing back
 * updates the query instance, its query type and its owned command and pattern item lists. The
 * system query service copies name, icon, stereotype and owner ids, and yields query instances as
 * extra children of package and pattern view data.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using SC = System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
	public class ColumnViewDataService : EntityViewDataServiceBase<ColumnViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, ColumnViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			var newDepth = Math.Max(0, depth - 1);
			IEnumerable<object> children = new List<object>();
			// DetailGridColumns is built from an empty source list, passed along with the incoming
			// depth and filter, so nothing from sourceEntity reaches it.
			resultViewData.DetailGridColumns = ViewDataServiceFactory.QueryViewDataCollection<ColumnViewData>(session, children, depth, filter);
		}
	}
}

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
	public class RowViewDataService : EntityViewDataServiceBase<RowViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, RowViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			var newDepth = Math.Max(0, depth - 1);
			IEnumerable<object> children = new List<object>();
			// DetailGridRows is built the same way from an empty source list, with the incoming
			// depth and filter.
			resultViewData.DetailGridRows = ViewDataServiceFactory.QueryViewDataCollection<RowViewData>(session, children, depth, filter);
		}
	}
}

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
	public class QueryGridViewDataService : EntityViewDataServiceBase<QueryGridViewData, QueryInstance>
	{
		protected override void CopyFromEntity(RiaSession session, QueryGridViewData resultViewData, object parentEntity, QueryInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
    		var newDepth = Math.Max(0, depth - 1);
    		IEnumerable<object> copies = new List<object>();
    		IEnumerable<object> children = new List<object>();
    		
            QueryInstanceSettings settings = null; 
            IEnumerable<QueryCommandItem> queryCommandItems = new List<QueryCommandItem>();
            if (sourceEntity != null)
                queryCommandItems = GetItems<QueryCommandItem>(session, sourceEntity.GetChildQueryCommandItems(session), "ChildQueryCommandItems", filter);
            IEnumerable<QueryPatternItem> queryPatternItems = new List<QueryPatternItem>();
            if (sourceEntity != null)
                queryPatternItems = GetItems<QueryPatternItem>(session, sourceEntity.GetChildQueryPatternItems(session), "ChildQueryPatternItems", filter);

            // The grid content comes from executing the "Query" command with the query instance,
            // an empty view-data array and the filter. The result is cast with "as", so the field
            // copies below assume the command returned a QueryGridViewData.
            QueryGridViewData result = ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService", "Query", sourceEntity, new ViewData[]{}, filter) as QueryGridViewData;
            resultViewData.Name = result.Name;
            resultViewData.ContextMenuConfiguration = result.ContextMenuConfiguration;
            resultViewData.ObservedContextIds = result.ObservedContextIds;
            resultViewData.Columns = result.Columns;
            resultViewData.QueryId = result.QueryId;
            resultViewData.QueryTypeId = result.QueryTypeId;
            resultViewData.QueryFormId = result.QueryFormId;
            resultViewData.ShowMultiLineRTF = result.ShowMultiLineRTF;
            resultViewData.ShowRowNumbers = result.ShowRowNumbers;
            resultViewData.Rows = result.Rows;

            resultViewData.CommandItems = result.CommandItems;
            resultViewData.PatternItems = result.PatternItems;
            resultViewData.QueryInstanceSettings = result.QueryInstanceSettings;
            resultViewData.QueryTypeContextElementFullName = result.QueryTypeContextElementFullName;
            // Unlike the neighbouring fields, calendar export is computed here from the query
            // instance rather than taken from the command result.
            resultViewData.IsCalendarExportPossible = IsCalendarExportPossible(session, sourceEntity);

            resultViewData.GridPagingIsEnabled = result.GridPagingIsEnabled;
            resultViewData.GridPagingDefaultSize = result.GridPagingDefaultSize;

            if (sourceEntity != null)
			{
				resultViewData.ShowToCreateEntityRow = sourceEntity.ShowToCreateEntityRow;
				// The flag copied above is only re-evaluated when a create target is set and the
				// flag is on. In that case access rights can switch it off, but never on.
				if(sourceEntity.ToCreateEntityTarget != null && sourceEntity.ShowToCreateEntityRow)
				{
					resultViewData.ToCreateEntityTargetId = EntityService.GetEntityId (session, sourceEntity.ToCreateEntityTarget);
					IElement toCreateEntityTargetContext = session.GetContext(sourceEntity.ToCreateEntityTarget);
					IStereoType toCreateEntityTargetStereotype = IStereoTypeExtension.GetContextOrGlobalStereoType(session, sourceEntity.ToCreateEntityStereotype, toCreateEntityTargetContext);

					// With no stereotype access scope configured, the default hierarchy access
					// applies. Otherwise access is looked up for the target's context id, the
					// session user and the stereotype id as a string.
					var InstanceCreateAccessKind = AccessScope.StereoTypeAccessScope == null ? 
						StereoTypeAccessInfo.DefaultHierarchyAccessInfo : 
						AccessScope.StereoTypeAccessScope.GetAccessKind(toCreateEntityTargetContext.Id, 
						session.SessionInfo.UserId, toCreateEntityTargetStereotype.Id.ToString());
					bool sessionKindCreate = EntityService.GetEntityId(session, sourceEntity.ToCreateEntityTarget).HasCreateAccessKind();

					// Both checks must pass. For example, if the scope grants Create but the
					// target's entity id has no create access kind, the create row is hidden.
					resultViewData.ShowToCreateEntityRow = InstanceCreateAccessKind.HasFlag(AccessKind.Create) && sessionKindCreate;
						
				}

   				if (sourceEntity.StereoType != null)
   					resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}
		}

		/// <summary>
		/// Returns true only for a query whose element context is a Project. That project's first
		/// ICS settings must exist and have an IcsDirectoryProduct. On top of that, the query type
		/// must target Activity, or target Requirement with a configured start date property.
		/// </summary>
		private bool IsCalendarExportPossible(RiaSession session, QueryInstance queryInstance)
		{
			var project = queryInstance?.GetElementContext() as Project;
			if (project == null)
				return false;

			var icsSettings = project.GetProjectIcsFileSettings (session).FirstOrDefault();
			if (icsSettings == null)
				return false;

			if (icsSettings.IcsDirectoryProduct == null)
				return false;

			// Activity queries qualify as soon as the project settings checks above pass; no
			// property check is needed.
			if (queryInstance?.QueryType?.ContextElementFullName == typeof(Activity).FullName)
				return true;

			if (queryInstance?.QueryType?.ContextElementFullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
			{
				var stereotype = session.TryGetGlobalStereoTypeByFullTypeName ("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement");
				// Collects the names of the Requirement stereotype's property types in this
				// project whose type is date or date-time.
				var pts = stereotype.GetContextPropertyTypes (project).Where(pt => pt.Type == PropertyTypeType.PTT_DATETIMEPROPERTY || pt.Type == PropertyTypeType.PTT_DATEPROPERTY).
					Select(pt => pt.Name);
				// For example, RequirementStartDateProperty "Start" yields true only if "Start" is
				// among those date property names. An empty or null setting yields false.
				return !String.IsNullOrEmpty(icsSettings.RequirementStartDateProperty) && pts.Contains(icsSettings.RequirementStartDateProperty);
			}
			return false;
		}
		
		protected override void CopyToEntity(RiaSession session, QueryInstance targetEntity, QueryGridViewData sourceViewData)
 		{
   			targetEntity.Name = sourceViewData.Name;
			targetEntity.ShowToCreateEntityRow = sourceViewData.ShowToCreateEntityRow;
   			targetEntity.ToCreateEntityTarget = EntityService.QueryEntity<IElement> (session, sourceViewData.ToCreateEntityTargetId);
  			
  			// queryTypeId is null when the instance has no query type, so any non-null incoming id
  			// takes the replace branch below.
  			var queryTypeId = targetEntity.QueryType == null ? null : EntityService.GetEntityId(session, targetEntity.QueryType);
            // A null incoming id clears the query type. An id that differs even ignoring version
            // loads the new type. A == match updates the existing type's ContextElementFullName
            // and saves it. Ids equal ignoring version but not == raise a version conflict.
            if(sourceViewData.QueryTypeId == null)
                targetEntity.QueryType = null;
            else if(!sourceViewData.QueryTypeId.EqualsIgnoreVersion(queryTypeId))
                targetEntity.QueryType = EntityService.QueryEntity<QueryType>(session, sourceViewData.QueryTypeId);
            else if(queryTypeId == sourceViewData.QueryTypeId)
            {
                targetEntity.QueryType.ContextElementFullName = sourceViewData.QueryTypeContextElementFullName;
                session.SaveOrUpdate(targetEntity.QueryType);
            }
            else throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            // The query instance is saved before its owned lists, which are passed the instance as
            // owner.
            session.SaveOrUpdate(targetEntity);
            
            // Command and pattern items are written from the view data against the instance's
            // current child lists.
            ViewDataServiceFactory.SaveOwnedEntityList<QueryCommandItem, QueryCommandItemViewData>(session, targetEntity, targetEntity.GetChildQueryCommandItems(session), sourceViewData.CommandItems);
            ViewDataServiceFactory.SaveOwnedEntityList<QueryPatternItem, QueryPatternItemViewData>(session, targetEntity, targetEntity.GetChildQueryPatternItems(session), sourceViewData.PatternItems);
		}
		
		/// <summary>
		/// The type checks run in order, so a parent matching several types takes the first branch.
		/// For example, a Pattern that is also an IElement gets ParentAsPattern and is not added to
		/// owned elements.
		/// </summary>
		protected override QueryInstance CreateEntity(RiaSession session, object parentEntity) 
		{
            QueryInstance queryInstance = null;
            if (parentEntity is IPackage)
            {
                IPackage diagramPackage = (IPackage)parentEntity;
                queryInstance = new QueryInstance();
                queryInstance.Package = diagramPackage;
            }
            else if (parentEntity is QueryInstance)
            {
                QueryInstance parentQuery = (QueryInstance)parentEntity;
                queryInstance = new QueryInstance();
                queryInstance.MasterQueryInstance = parentQuery;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern)parentEntity;
                queryInstance = new QueryInstance();
                queryInstance.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                queryInstance = new QueryInstance();
                // For a plain element, the link is made by adding the new instance to the
                // element's owned elements, not by setting a property on the instance.
                element.AddItemToOwnedElements(queryInstance);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                queryInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            return queryInstance;
		}  
	}
}

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
	public class SystemQueryViewDataService : EntityViewDataServiceBase<SystemQueryViewData, QueryInstance>
	{
		protected override void CopyFromEntity(RiaSession session, SystemQueryViewData resultViewData, object parentEntity, QueryInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
 		{
 			// The stereotype hierarchy is filled only when both the instance and its stereotype
 			// exist.
 			if (sourceEntity != null && sourceEntity.StereoType != null)
   				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
  		
 			if (sourceEntity != null)
  			{
   				resultViewData.Name = sourceEntity.Name;
    			resultViewData.Icon = sourceEntity.Icon;
    			if (sourceEntity.StereoType != null)
    			{
     				resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);   
     				resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
 				}
    			
    			if (sourceEntity.Owner != null)
        			resultViewData.OwnerEntityId =  EntityService.GetEntityId(session, sourceEntity.Owner);
   			}
   			else
    			if (parentEntity != null)
     				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
		}
		
		/// <summary>
		/// Implemented as an iterator, so nothing runs until the result is enumerated. Only the
		/// "AdditionalChildren" extension point of SystemPackageViewData, PatternViewData or
		/// OrgPackageViewData yields items. Each matching query instance is paired with the
		/// SystemQueryViewData type.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter) 
 		{
  			if(parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" 
  				&& extensionPointName == "AdditionalChildren" && parentEntity is IPackage) 
  			{
    			// Package query instances are passed through GetItems with the "QueryInstances"
    			// name and the filter before being paired.
    			IEnumerable<KeyValuePair<object, Type>> extendable = (from child in GetItems(session, ((IPackage)parentEntity).QueryInstances, "QueryInstances", filter) select new KeyValuePair<object, Type>(child, typeof(SystemQueryViewData)));
     			foreach(KeyValuePair<object, Type> item in extendable)
      				yield return item;
  			}

 			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" 
				&& extensionPointName == "AdditionalChildren"
				&& parentEntity is Pattern)
  			{
    			// For patterns, the source list is PatternQueryInstances, filtered under that
    			// property name.
    			IEnumerable<KeyValuePair<object, Type>> extendable = (from child in GetItems(session, ((Pattern)parentEntity).PatternQueryInstances, "PatternQueryInstances", filter) select new KeyValuePair<object, Type>(child, typeof(SystemQueryViewData)));
     			foreach(KeyValuePair<object, Type> item in extendable)
      				yield return item;
  			}

 			// Org packages use the same QueryInstances source as system packages. Only one of the
 			// type-name checks can match a given view-data type.
 			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" 
  				&& extensionPointName == "AdditionalChildren" && parentEntity is IPackage) 
  			{
    			IEnumerable<KeyValuePair<object, Type>> extendable = (from child in GetItems(session, ((IPackage)parentEntity).QueryInstances, "QueryInstances", filter) select new KeyValuePair<object, Type>(child, typeof(SystemQueryViewData)));
     			foreach(KeyValuePair<object, Type> item in extendable)
      				yield return item;
  			}
  		}
	}
}
