/*
 * Handles one request operation: given an element locator or a context entity, it finds an
 * artifact and returns that entity's context view data. ExecuteCommand passes the operation id to
 * LocateArtifactAndQueryContext. That method uses the locator, when one is supplied, to replace
 * the incoming context entity before building the result.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactServices
{
    public class ArtifactRequestService : IModelService
    {
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData returnDataObject = null;
            // Only "LocateArtifactAndQueryContext" is accepted; any other id, including null, goes
            // to the default branch and throws.
            switch (operationId)
            {
                case "LocateArtifactAndQueryContext":
                    returnDataObject = LocateArtifactAndQueryContext(session, contextEntity, inputViewDatas, filter);
                    break;
                default:
                    throw new System.Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return returnDataObject;
        }

        public ViewData LocateArtifactAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ElementLocatorViewData elementLocatorViewData = null;
            // Calling Any() requires inputViewDatas to be non-null. Only the first entry is
            // examined, and only when it is an ElementLocatorViewData; otherwise the caller's
            // contextEntity is kept.
            if (inputViewDatas.Any())
            {
                elementLocatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
            }

            if (elementLocatorViewData != null)
            {
                // The locator result overrides the caller's contextEntity, so a lookup that yields
                // null makes the method return null even if a context entity was passed in.
                contextEntity = LocateElementsServices.QueryEntity<Artifact>(session, elementLocatorViewData);
            }

            if (contextEntity == null)
            {
                return null;
            }

            return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity, 0);
        }
    }
}
