using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices
{
	/// <summary>
	/// Service to fullfill the requests for actors, use cases.Personas, and so on
	/// The task of each operation his to provide all related enties that the request requieres and return a ViewData with the requested context.
	/// </summary>
	public class UseCaseRequestService : IModelService
	{

		/// <summary>
		/// Locate a Actor (and all its related entities) and return an EntityContextViewData.
		/// </summary>
		/// <param name="session">Predefined context for all requests.</param>
		/// <param name="contextEntity">Context entity as specified by the requests binding attribute.</param>
		/// <param name="inputViewDatas">ViewDatas that are provided by the request.</param>
		/// <param name="filter">Filters that are provided by the request (not yest used in current frame version (6.0.1) as the frame does not provide all variants to use it).</param>
		/// <returns>Currently EntityContextViewData only.</returns>
		public ViewData LocateActorAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{

			// Only the first input view data is considered, and only when it is an
			// ElementLocatorViewData; any further entries are ignored.
			ElementLocatorViewData elementLocatorViewData = null;
			// Any() guards ElementAt(0), which would throw on an empty sequence. A null sequence
			// is not guarded and throws here.
			if (inputViewDatas.Any())
				elementLocatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;

			// A locator, when present, takes priority over the binding's context entity and
			// replaces it even if the lookup finds nothing.
			if (elementLocatorViewData != null)
			{
				contextEntity = LocateElementsServices.QueryEntity<IActor>(session, elementLocatorViewData);
			}

			// Covers both a locator that matched no actor and a request without a locator or
			// binding entity; the caller receives null rather than an exception.
			if (contextEntity == null)
			{
				return null;
			}

			return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
		}

		/// <summary>
		/// Locate a Persona (and all its related entities) and return an EntityContextViewData.
		/// </summary>
		/// <param name="session">Predefined context for all requests.</param>
		/// <param name="contextEntity">Context entity as specified by the requests binding attribute.</param>
		/// <param name="inputViewDatas">ViewDatas that are provided by the request.</param>
		/// <param name="filter">Filters that are provided by the request (not yest used in current frame version (6.0.1) as the frame does not provide all variants to use it).</param>
		/// <returns>Currently EntityContextViewData only.</returns>
		public ViewData LocatePersonaAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{

			// Same rule as for actors: only a leading ElementLocatorViewData is used to locate the
			// persona.
			ElementLocatorViewData elementLocatorViewData = null;
			if (inputViewDatas.Any())
				elementLocatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;

			if (elementLocatorViewData != null)
			{
				// The concrete Persona wrapper is queried here, not an interface as for actors and
				// use cases.
				contextEntity = LocateElementsServices.QueryEntity<Persona>(session, elementLocatorViewData);
			}

			// Null when the locator found no persona or no context entity was bound.
			if (contextEntity == null)
			{
				return null;
			}

			return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
		}

		/// <summary>
		/// Locate a Persona Scenario (and all its related entities) and return an EntityContextViewData.
		/// </summary>
		/// <param name="session">Predefined context for all requests.</param>
		/// <param name="contextEntity">Context entity as specified by the requests binding attribute.</param>
		/// <param name="inputViewDatas">ViewDatas that are provided by the request.</param>
		/// <param name="filter">Filters that are provided by the request (not yest used in current frame version (6.0.1) as the frame does not provide all variants to use it).</param>
		/// <returns>Currently EntityContextViewData only.</returns>
		public ViewData LocatePersonaScenarioAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{

			// Only a leading ElementLocatorViewData locates the persona scenario; other inputs are
			// ignored.
			ElementLocatorViewData elementLocatorViewData = null;
			if (inputViewDatas.Any())
				elementLocatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;

			if (elementLocatorViewData != null)
			{
				contextEntity = LocateElementsServices.QueryEntity<PersonaScenario>(session, elementLocatorViewData);
			}

			// Null when the scenario was not found or nothing was bound.
			if (contextEntity == null)
			{
				return null;
			}

			return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
		}


		/// <summary>
		/// Locate a UseCase (and all its related entities) and return an EntityContextViewData.
		/// </summary>
		/// <param name="session">Predefined context for all requests.</param>
		/// <param name="contextEntity">Context entity as specified by the requests binding attribute.</param>
		/// <param name="inputViewDatas">ViewDatas that are provided by the request.</param>
		/// <param name="filter">Filters that are provided by the request (not yet used in current frame version (6.0.1) as the frame does not provide all variants to use it).</param>
		/// <returns>Currently EntityContextViewData only.</returns>
		public ViewData LocateUseCaseAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// Only a leading ElementLocatorViewData locates the use case; other inputs are
			// ignored.
			ElementLocatorViewData elementLocatorViewData = null;
			if (inputViewDatas.Any())
				elementLocatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;

			if (elementLocatorViewData != null)
			{
				// A locator that matches nothing sets the context entity to null, discarding the
				// bound entity.
				contextEntity = LocateElementsServices.QueryEntity<IUseCase>(session, elementLocatorViewData);
			}

			if (contextEntity == null)
			{
				return null;
			}

			return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
		}

		/// <summary>        
		/// Dispatches the given operation id to the matching operation.
		///  </summary>        
		/// <returns>The view data returned by the operation.</returns>
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData ret = null;  // operations without return value 
			// Operation ids are compared by exact, case-sensitive string equality and must match
			// the method names.
			if (operationId == "LocateActorAndQueryContext")
			{
				ret = LocateActorAndQueryContext(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "LocatePersonaAndQueryContext")
			{
				ret = LocatePersonaAndQueryContext(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "LocatePersonaScenarioAndQueryContext")
			{
				ret = LocatePersonaScenarioAndQueryContext(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "LocateUseCaseAndQueryContext")
			{
				ret = LocateUseCaseAndQueryContext(session, contextEntity, inputViewDatas, filter);
			}
			else
			{
				// Any unlisted id fails loudly instead of returning null, so a null result always
				// means "entity not found".
				throw new Exception(string.Format("Unknown operation id: {0}", operationId));
			}
			return ret;
		}
	}
}
