namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Modelservice, um alle Vorgnge zu Kollaborationen im Kontext eines Vorgangs bereitzustellen
    /// </summary>
    public class ActivityCollaborationService : IModelService
    {
        /// <summary>
        /// Fhrt die Aktionen einzelnen Aktionen (Standards) aus.
        /// </summary>
        /// <param name="operationId">operation id of the service call.</param>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter</param>
        /// <returns>
        /// ViewData to be used to call postconditions
        /// </returns>
        public ViewData ExecuteCommand(
            string operationId,
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            ViewData viewData = null;

            if (operationId == "CreateChatForActivity")
            {
                viewData = this.CreateChatForActivity(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return viewData;
        }

        /// <summary>Creates a new Chat for a given activity and adds the
        /// supplied users as participants.<br /><br /><br /></summary>
        /// <param name="session">RiaSession in which the model service is called.</param>
        /// <param name="contextEntity">Context activity.</param>
        /// <param name="inputViewDatas">The connection id as first element.</param>
        /// <param name="filter">useless</param>
        /// <returns>
        /// Result of the messenger service.
        /// </returns>
        public ViewData CreateChatForActivity(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Activity activity = contextEntity as Activity;
            // A context that is not an Activity is rejected with a message key the client can
            // localize.
            if (contextEntity as Activity == null)
            {
                throw new ArgumentException("_MESSAGE_|Create_Chat_Contextentity_Is_No_Activity");
            }

            // The connection id must be the first input view data; other inputs are ignored.
            ResultViewData connectionIdViewData = inputViewDatas.FirstOrDefault() as ResultViewData;
            if (connectionIdViewData == null)
            {
                throw new ArgumentException("_MESSAGE_|Create_Chat_ConnectionId_Not_Set");
            }

            // Groups and database users are collected from the same activity resources; resources
            // without a project group or without a database user are skipped for that list.
            IEnumerable<ProjectGroup> groups = activity.ActivityResources
                .Select(pg => pg.ProjectGroup)
                .Where(ProjectGroup => ProjectGroup != null);
            List<SimpleElementViewData> groupViewDatas = ViewDataServiceFactory.QueryViewDataCollectionAsList<SimpleElementViewData>(session, groups, 0, new List<Filter>());
            IEnumerable<DatabaseUser> dbItems = activity.ActivityResources
                .Select(pu => pu.ProjectUser?.User?.DatabaseUser)
                .Where(db => db != null);
            List<SimpleElementViewData> dbUsers = ViewDataServiceFactory.QueryViewDataCollectionAsList<SimpleElementViewData>(session, dbItems, 0, new List<Filter>());
            // Groups come first, then users, and the connection id is appended last, so the
            // messenger service receives participants followed by the connection id.
            groupViewDatas.AddRange(dbUsers);
            List<ViewData> inputParameters = groupViewDatas.Cast<ViewData>().ToList();
            // Add connection id as input
            inputParameters.Add(connectionIdViewData);
            // The chat itself is created by the messenger service, addressed by type name and
            // operation id, with the activity as its context element.
            return ModelServiceFactory.ExecuteCommand(
                session,
                "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService",
                "CreateChatForElement",
                contextEntity,
                inputParameters,
                new List<Filter>());
        }
    }
}
