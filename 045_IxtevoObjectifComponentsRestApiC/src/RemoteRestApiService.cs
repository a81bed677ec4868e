/*
 * Exposes remote project, activity, KPI, cumulative-flow and login operations through one
 * string-keyed entry point, delegating every HTTP call to HttpAuthorizedCommunicator.
 * ExecuteCommand picks a handler by operation id. Each handler casts the context entity to the
 * type it needs and returns null when the cast fails or no input view data is given. The runtime
 * type of an input view data tells the communicator which result type to produce, so callers
 * control the result shape through what they pass in.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Communication;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices
{
	public class RemoteRestApiService : IModelService
	{
		/// <summary>
		/// Operation ids are matched exactly and are case-sensitive; any id not listed throws
		/// rather than returning null.
		/// </summary>
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData result = null;
			switch (operationId)
			{
				case "GetAllProjects": result = GetAllProjects(session, contextEntity, inputViewDatas, filter); break;
				case "GetRemoteActivities": result = GetRemoteActivities(session, contextEntity, inputViewDatas, filter); break;
				case "GetRemoteActivity": result = GetRemoteActivity(session, contextEntity, inputViewDatas, filter); break;
				case "GetKeyPerformanceIndicators": result = GetKeyPerformanceIndicators(session, contextEntity, inputViewDatas, filter); break;
				case "TryLogin": result = TryLogin(session, contextEntity, inputViewDatas, filter); break;
				case "GetCumulativeFlowDiagramDataPoints": result = GetCumulativeFlowDiagramDataPoints(session, contextEntity, inputViewDatas, filter); break;
				default: throw new System.Exception(string.Format("Unknown operation id: {0}", new object[] { operationId }));
			}

			return result;
		}

        /// <summary>
        /// Needs the endpoint authentication entity itself as context, because no project exists
        /// yet to authenticate through, so it uses the communicator's call that takes no remote
        /// project.
        /// </summary>
        public ViewData GetAllProjects(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var serviceAuthenticationEntity = contextEntity as RemoteServiceEndpointAuthentication;
            if (serviceAuthenticationEntity == null || !inputViewDatas.Any())
            {
                return null;
            }

            // The first input is only a type carrier; its contents are not sent.
            var dataType = inputViewDatas.First().GetType();
            return HttpAuthorizedCommunicator.GetWithoutRemoteProject(session, serviceAuthenticationEntity, "projects", dataType) as ViewData;
        }

		/// <summary>
		/// Needs a RemoteProject context that already has ServiceAuthentication set; a project
		/// without it yields null before any request is made.
		/// </summary>
		public ViewData GetRemoteActivities(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var remoteProject = contextEntity as RemoteProject;
			if (remoteProject == null)
			{
				return null;
			}
			var serviceAuthenticationEntity = remoteProject.ServiceAuthentication;
			if (!inputViewDatas.Any() || serviceAuthenticationEntity == null)
			{
				return null;
			}

			var dataType = inputViewDatas.First().GetType();
			// A project with RemoteProjectUuid "p1" requests
			// "activities/programmables/project/p1".
			return HttpAuthorizedCommunicator.Get(session, remoteProject, string.Format("activities/programmables/project/{0}", remoteProject.RemoteProjectUuid), dataType) as ViewData;
		}

		/// <summary>
		/// Works through the activity's RemoteProject; an activity not linked to a project yields
		/// null.
		/// </summary>
		public ViewData GetRemoteActivity(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var activity = contextEntity as Activity;
			if (activity == null || activity.RemoteProject == null || !inputViewDatas.Any())
			{
				return null;
			}
			// Authentication view data may sit among the inputs, so it is skipped when choosing
			// the result type; at least one input of another kind must be present, because
			// FirstOrDefault gives null otherwise and GetType would then throw.
			var dataType = inputViewDatas.FirstOrDefault(cur => !(cur is RemoteServiceAuthenticationViewData)).GetType();
			return HttpAuthorizedCommunicator.Get(session, activity.RemoteProject, string.Format("activities/programmables/{0}", activity.RemoteActivityUuid), dataType) as ViewData;
		}

		public ViewData GetKeyPerformanceIndicators(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var activity = contextEntity as Activity;
			if (activity == null || activity.RemoteProject == null || !inputViewDatas.Any())
			{
				return null;
			}
			var dataType = inputViewDatas.FirstOrDefault(cur => !(cur is RemoteServiceAuthenticationViewData)).GetType();
			// An activity with RemoteActivityUuid "a7" requests "activities/earnedValue/a7".
			return HttpAuthorizedCommunicator.Get(session, activity.RemoteProject, string.Format("activities/earnedValue/{0}", activity.RemoteActivityUuid), dataType) as ViewData;
		}

		/// <summary>
		/// Ignores the context entity and returns the same dialog data object it handed to the
		/// communicator, not a new result; a first input of another type yields null.
		/// </summary>
		public ViewData TryLogin(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var authenticationDialogData = inputViewDatas.FirstOrDefault() as RemoteServiceEndpointAuthenticationDialogData;
			if (authenticationDialogData == null)
			{
				return null;
			}

			HttpAuthorizedCommunicator.TryLogin(session, authenticationDialogData);
			return authenticationDialogData;
		}

		public ViewData GetCumulativeFlowDiagramDataPoints(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var activity = contextEntity as Activity;
			if (activity == null || activity.RemoteProject == null || !inputViewDatas.Any())
			{
				return null;
			}
			var dataType = inputViewDatas.FirstOrDefault(cur => !(cur is RemoteServiceAuthenticationViewData)).GetType();
			// Uses the same activity checks and type selection as GetRemoteActivity, only under
			// the "cumulativeFlow/" path.
			return HttpAuthorizedCommunicator.Get(session, activity.RemoteProject, string.Format("cumulativeFlow/{0}", activity.RemoteActivityUuid), dataType) as ViewData;
		}
	}

}
