/*
 * Serves dynamic hierarchical query requests, which ExecuteCommand dispatches by operation id:
 * running a configured query against a context element, listing the elements that can host such
 * queries, and turning a query request into a grid. Query and GetDynamicHierarchicalQueryView both
 * end in the IElement overload of InternalQueryHierarchicalGrid. That overload checks that the
 * query's execution kind fits the context element, then returns a
 * DynamicHierarchicalQueryGridViewData filled by a HierarchicalQueryDataService. Context elements
 * are limited to packages, activities and artifacts. Failures are raised as exceptions whose
 * messages are pipe-separated "_MESSAGE_|key|arg" strings built from the constants and static
 * helpers below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices
{
	public class DynamicHierarchicalQueryGridService : IModelService
	{
		/// <summary>
		/// Message keys for thrown exceptions: a main message, optionally followed by the context
		/// element name, is joined by "|" to one of the sub messages and its arguments.
		/// </summary>
		private const string MainMessage_WithoutName = "_MESSAGE_|DynamicHierarchicalQuery_TopicCmd_ExecutionError_WithoutName";
		private const string MainMessage_WithName = "_MESSAGE_|DynamicHierarchicalQuery_TopicCmd_ExecutionError_WithName";
		private const string SubMessage_NotCorrectlyConfigured = "_MESSAGE_|DynamicHierarchicalQuery_TopicCmd_Error_CommandNotCorrectlyConfigured";
		private const string SubMessage_CommandConfigNotValidForStereoType = "_MESSAGE_|DynamicHierarchicalQuery_TopicCmd_Error_CommandConfigNotValidForStereoType";
		private const string SubMessage_StereoTypeDoesNotExist = "_MESSAGE_|DynamicHierarchicalQuery_TopicCmd_Error_StereotypeDoesNotExist";
		private const string SubMessage_NoStereoTypeConfiguration = "_MESSAGE_|DynamicHierarchicalQuery_TopicCmd_Error_NoStereoTypeConfiguration";

		/// <summary>
		/// Operation ids are matched against method names through nameof, so renaming a public
		/// method changes the id that callers must send; any other id throws.
		/// </summary>
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData result = null;
			if (operationId == nameof(Query))
			{
				result = this.Query(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == nameof(GetAvailableDynamicHierarchicalQueries))
			{
				result = this.GetAvailableDynamicHierarchicalQueries(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == nameof(GetDynamicHierarchicalQueryView))
			{
				result = this.GetDynamicHierarchicalQueryView(session, contextEntity, inputViewDatas, filter);
			}
			else
			{
				throw new Exception(string.Format("Unknown operation id: {0}", operationId));
			}
			// return the results
			return result;
		}

		/// <summary>
		/// contextEntity must be an AvailableHierarchicalQueryForStereotype; any other type becomes
		/// null through "as" and is then rejected by the next overload with ArgumentNullException.
		/// Only the first input view data is used to find the context element.
		/// </summary>
		public ViewData Query(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			if (contextEntity == null) { throw new ArgumentNullException(nameof(contextEntity)); }
			return this.InternalQueryHierarchicalGrid(session, contextEntity as AvailableHierarchicalQueryForStereotype, inputViewDatas?.FirstOrDefault());
		}

		/// <summary>
		/// Turns the caller's view data into the context element, then runs the shared overload
		/// that takes the element itself.
		/// </summary>
		private ViewData InternalQueryHierarchicalGrid(RiaSession session, AvailableHierarchicalQueryForStereotype contextDynamicHierarchicalQuery, ViewData contextElementViewData)
		{
			if (contextDynamicHierarchicalQuery == null) { throw new ArgumentNullException(nameof(contextDynamicHierarchicalQuery)); }
			IElement contextElementOfDynamicQuery = this.GetDynamicQueryContextElement(session, contextElementViewData);
			return this.InternalQueryHierarchicalGrid(session, contextDynamicHierarchicalQuery, contextElementOfDynamicQuery);
		}

		/// <summary>
		/// Shared end point for Query and GetDynamicHierarchicalQueryView; validation runs before
		/// any entity ids are read or the data service is created.
		/// </summary>
		private ViewData InternalQueryHierarchicalGrid(RiaSession session, AvailableHierarchicalQueryForStereotype contextDynamicHierarchicalQuery, IElement contextElementOfDynamicQuery)
		{
			this.AssertContextElementIsValidForDynamicHierarchicalQuery(contextDynamicHierarchicalQuery, contextElementOfDynamicQuery);
			EntityId entityId = EntityService.GetEntityId(session, contextDynamicHierarchicalQuery);
			EntityId dynamicQueryContextElementId = EntityService.GetEntityId(session, contextElementOfDynamicQuery);
			// EntityId and QueryId both hold the id of the
			// AvailableHierarchicalQueryForStereotype. DynamicQueryContextEntityId is what
			// GetDynamicQueryContextElement reads when this view data comes back as input, so a
			// returned grid can be re-queried from itself.
			DynamicHierarchicalQueryGridViewData queryGridViewData = new DynamicHierarchicalQueryGridViewData()
			{
				EntityId = entityId,
				QueryId = entityId,
				DataServiceKind = DataServiceKind.ViewDataService,
				DynamicQueryContextEntityId = dynamicQueryContextElementId,
				ContextElementId = dynamicQueryContextElementId,
				ContextElementName = contextElementOfDynamicQuery.Name,
			};
			HierarchicalQueryDataService dataService = new HierarchicalQueryDataService(session, contextDynamicHierarchicalQuery.HierarchicalQuery, contextElementOfDynamicQuery);
			queryGridViewData.HierarchicalQuery = dataService.QueryGrid(null, 0);
			return queryGridViewData;
		}

		/// <summary>
		/// Accepts either an EntityContextViewData, for a first query, or a previously returned
		/// grid view data, for a re-query. Any other type throws ArgumentException.
		/// </summary>
		private IElement GetDynamicQueryContextElement(RiaSession session, ViewData contextElementViewData)
		{
			if (contextElementViewData == null) { throw new ArgumentNullException(nameof(contextElementViewData)); }
			if (contextElementViewData is EntityContextViewData entityContextViewData)
			{
				return this.GetContextElement(session, entityContextViewData.EntityId);
			}
			else if (contextElementViewData is DynamicHierarchicalQueryGridViewData dynamicQueryViewData)
			{
				return this.GetContextElement(session, dynamicQueryViewData.DynamicQueryContextEntityId);
			}
			throw new ArgumentException($"Could not resolve dynamic hierarchical query context element.", nameof(contextElementViewData));
		}

		/// <summary>
		/// A missing entity is raised as a MultiUserException of kind EntityVersionConflict, so
		/// callers never receive null.
		/// </summary>
		private IElement GetContextElement(RiaSession session, EntityId contextEntityId)
		{
			if (contextEntityId == null) { throw new ArgumentNullException(nameof(contextEntityId), "Context of dynamic hierarchical query is required."); }
			IElement result = EntityService.QueryEntity<IElement>(session, contextEntityId);
			if (result == null) { throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict, "Context entity of dynamic hierarchical query does not exist"); }
			return result;
		}

		/// <summary>
		/// Each context element type allows two execution kinds of its own. If neither matches, the
		/// ContextElementConfiguration can still allow a project-wide kind, or an organization-wide
		/// kind, before the method throws.
		/// </summary>
		private void AssertContextElementIsValidForDynamicHierarchicalQuery(AvailableHierarchicalQueryForStereotype contextDynamicHierarchicalQuery, IElement contextElementOfDynamicQuery)
		{
			HierarchicalQuery dynamicQueryDefinition = contextDynamicHierarchicalQuery.HierarchicalQuery;

			string errorPart = string.Empty;
			bool executionKindFits = false;

			if (contextElementOfDynamicQuery is IPackage)
			{
				executionKindFits = dynamicQueryDefinition.ExecutionKind == ExecutionKind.AllArtifactsFromParticularPackage || dynamicQueryDefinition.ExecutionKind == ExecutionKind.AllArtifactsFromParticularPackageWithSubPackages;
				// errorPart is set in every accepted branch but is read only by the final throw.
				errorPart = $"_MESSAGE_|DynamicHierarchicalQuery_WrongContextError_PackageContext|{dynamicQueryDefinition.Name}";
			}
			else if (contextElementOfDynamicQuery is Activity)
			{
				executionKindFits = dynamicQueryDefinition.ExecutionKind == ExecutionKind.AllInterfacesAndArtifactsOfCurrentActivity || dynamicQueryDefinition.ExecutionKind == ExecutionKind.ActivityHierarchy;
				errorPart = $"_MESSAGE_|DynamicHierarchicalQuery_WrongContextError_ActivityContext|{dynamicQueryDefinition.Name}";
			}
			else if (contextElementOfDynamicQuery is Artifact)
			{
				executionKindFits = dynamicQueryDefinition.ExecutionKind == ExecutionKind.AllActivitiesAndSubArtifactsOfCurrentArtifact || dynamicQueryDefinition.ExecutionKind == ExecutionKind.ArtifactHierarchy;
				errorPart = $"_MESSAGE_|DynamicHierarchicalQuery_WrongContextError_ArtifactContext|{dynamicQueryDefinition.Name}";
			}
			else
			{
				throw new ArgumentException("Context of dynamic hierarchical query is not valid.", nameof(contextElementOfDynamicQuery));
			}

			if (executionKindFits) { return; }

			// Project takes precedence over Organization. An artifact query of kind
			// AllArtifactsOfOrganization passes when only Organization is set, but throws when
			// Project is also set.
			ContextElementConfiguration contextElementConfiguration = contextDynamicHierarchicalQuery.ContextElementConfiguration;
			if (contextElementConfiguration?.Project != null)
			{
				if (dynamicQueryDefinition.ExecutionKind == ExecutionKind.AllArtifactsOfProject) { return; }
			}
			else if (contextElementConfiguration?.Organization != null)
			{
				if (dynamicQueryDefinition.ExecutionKind == ExecutionKind.AllArtifactsOfProject || dynamicQueryDefinition.ExecutionKind == ExecutionKind.AllArtifactsOfOrganization) { return; }
			}

			// The message nests errorPart, which starts with its own "_MESSAGE_" key, after the
			// context element name.
			throw new Exception("_MESSAGE_|DynamicHierarchicalQuery_WrongContextError|" + contextElementOfDynamicQuery.Name + "|" + errorPart);
		}

		/// <summary>
		/// Null input or no QueryCurrentElementStateViewData entries returns an empty result whose
		/// ElementsWithQueries is left unset.
		/// </summary>
		public ViewData GetAvailableDynamicHierarchicalQueries(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			List<QueryCurrentElementStateViewData> inputViewDataCollection = inputViewDatas == null ? new List<QueryCurrentElementStateViewData>() : inputViewDatas.OfType<QueryCurrentElementStateViewData>().ToList();
			var result = new ElementsWithDynamicHierarchicalQueriesViewData();
			if (!inputViewDataCollection.Any()) { return result; }

			IList<IElement> elements = new List<IElement>();
			// The following are skipped without error: entries with a null EntityId, ids that
			// resolve to no element, and elements that are not packages, activities or artifacts.
			foreach (var queryCurrentElementStateViewData in inputViewDataCollection.Where(ivd => ivd.EntityId != null))
			{
				IElement newElement = EntityService.QueryEntity<IElement>(session, queryCurrentElementStateViewData.EntityId);
				if (newElement != null && IsValidContextEntityForDynamicHierarchicalQuery(newElement))
				{
					elements.Add(newElement);
				}
			}

			result.ElementsWithQueries = ViewDataServiceFactory.QueryViewDataCollection<ElementWithDynamicHierarchicalQueriesViewData>(session, elements, 0, filter);
			return result;
		}

		/// <summary>
		/// Returns null rather than throwing when either context cannot be resolved or the two
		/// contexts differ. Stereotype problems, by contrast, throw.
		/// </summary>
		public ViewData GetDynamicHierarchicalQueryView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			if (!this.TryGetQueryRequestInfo(session, inputViewDatas, out IElement contextElement, out HierarchicalQuery dynamicHierarchicalQuery, out string stereoTypeNameOfHierarchicalQuery)) { return null; }
			IElement newContext = SessionExtension.GetContext(session, contextElement);
			if (newContext == null) { return null; }
			IElement contextOfHierarchicalQuery = SessionExtension.GetContext(session, dynamicHierarchicalQuery);
			if (contextOfHierarchicalQuery == null) { return null; }
			// != on interface types compares references, so the element and the query must resolve
			// to the same context object.
			if (newContext != contextOfHierarchicalQuery) { return null; }

			// The stereotype is looked up by name, first in the query's context and then globally.
			if (!IStereoTypeExtension.TryGetContextOrGlobalStereoType(session, stereoTypeNameOfHierarchicalQuery, contextOfHierarchicalQuery, out IStereoType hierarchicalQueryStereoType))
			{
				throw new Exception(GetMainMessageWithName(contextElement) + "|" + GetStereoTypeDoesNotExistMessage(dynamicHierarchicalQuery, stereoTypeNameOfHierarchicalQuery));
			}
			// Checked as a string prefix: the element's stereotype must carry the query
			// stereotype's HierarchicalSuperStereotypeId at the start of its own.
			if (!contextElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(hierarchicalQueryStereoType.HierarchicalSuperStereotypeId))
			{
				throw new Exception(GetMainMessageWithName(contextElement) + "|" + GetCommandConfigNotValidForStereoType(contextElement.StereoType.Name));
			}

			var availableDynamicQueries = contextElement.StereoType.GetAllAvailableHierarchicalQueriesForStereotype(session, newContext, dynamicHierarchicalQuery);
			// Among the queries available for the element's stereotype, only the one configured
			// for the requested stereotype id is used. No match leads to the final throw.
			var dynamicQueryToUse = availableDynamicQueries.FirstOrDefault(q => q.StereoType.Id == hierarchicalQueryStereoType.Id);
			if (dynamicQueryToUse != default)
			{
				return this.InternalQueryHierarchicalGrid(session, dynamicQueryToUse, contextElement);
			}

			throw new Exception(GetMainMessageWithName(contextElement) + "|" + GetNoStereoTypeConfigurationMessage(dynamicHierarchicalQuery, stereoTypeNameOfHierarchicalQuery));
		}

		/// <summary>
		/// Fills all three outputs and returns true; each failed check throws instead.
		/// </summary>
		private bool TryGetQueryRequestInfo(RiaSession session, IEnumerable<ViewData> inputViewDataCollection, out IElement contextElement, out HierarchicalQuery dynamicHierarchicalQuery, out string stereoTypeNameOfHierarchicalQuery)
		{
			contextElement = null;
			dynamicHierarchicalQuery = null;
			stereoTypeNameOfHierarchicalQuery = null;

			// Only the first DynamicHierarchicalQueryRequestViewData in the input is read. It
			// needs an entity id, a query id and a non-blank stereotype name.
			DynamicHierarchicalQueryRequestViewData dynamicHierarchicalQueryRequest = inputViewDataCollection.OfType<DynamicHierarchicalQueryRequestViewData>().FirstOrDefault();
			if (dynamicHierarchicalQueryRequest == null
				|| dynamicHierarchicalQueryRequest.EntityId == null
				|| dynamicHierarchicalQueryRequest.ContextHierarchicalQueryId == null
				|| string.IsNullOrWhiteSpace(dynamicHierarchicalQueryRequest.ContextHierarchicalQueryStereoTypeName))
			{
				// The message has no name because no context element has been resolved yet.
				var message = MainMessage_WithoutName + "|" + SubMessage_NotCorrectlyConfigured;
				throw new Exception(message);
			}

			contextElement = EntityService.QueryEntity(session, dynamicHierarchicalQueryRequest.EntityId) as IElement;
			if (contextElement == null || !IsValidContextEntityForDynamicHierarchicalQuery(contextElement))
			{
				var message = MainMessage_WithoutName + "|" + SubMessage_NotCorrectlyConfigured;
				throw new Exception(message);
			}

			dynamicHierarchicalQuery = EntityService.QueryEntity(session, dynamicHierarchicalQueryRequest.ContextHierarchicalQueryId) as HierarchicalQuery;
			if (dynamicHierarchicalQuery == null)
			{
				// From here the resolved element's name is included in the main message.
				var message = GetMainMessageWithName(contextElement) + "|" + SubMessage_NotCorrectlyConfigured;
				throw new Exception(message);
			}

			stereoTypeNameOfHierarchicalQuery = dynamicHierarchicalQueryRequest.ContextHierarchicalQueryStereoTypeName;

			return true;
		}

		/// <summary>
		/// These are the same three types that
		/// AssertContextElementIsValidForDynamicHierarchicalQuery branches on.
		/// </summary>
		private static bool IsValidContextEntityForDynamicHierarchicalQuery(IElement contextEntity)
		{
			return (contextEntity is Activity || contextEntity is Artifact || contextEntity is IPackage);
		}

		private static string GetMainMessageWithName(IElement contextElement)
		{
			var message = $"{MainMessage_WithName}|{contextElement.Name}";
			return message;
		}

		/// <summary>
		/// Arguments follow the sub message in the order stereotype name, then query name.
		/// </summary>
		private static string GetStereoTypeDoesNotExistMessage(HierarchicalQuery contextQuery, string stereoTypeName)
		{
			var message = $"{SubMessage_StereoTypeDoesNotExist}|{stereoTypeName}|{contextQuery.Name}";
			return message;
		}

		/// <summary>
		/// Unlike GetStereoTypeDoesNotExistMessage, this places the query name before the
		/// stereotype name.
		/// </summary>
		private static string GetNoStereoTypeConfigurationMessage(HierarchicalQuery contextQuery, string stereoTypeName)
		{
			var message = $"{SubMessage_NoStereoTypeConfiguration}|{contextQuery.Name}|{stereoTypeName}";
			return message;
		}

		private static string GetCommandConfigNotValidForStereoType(string stereoTypeName)
		{
			var message = $"{SubMessage_CommandConfigNotValidForStereoType}|{stereoTypeName}";
			return message;
		}
	}
}
