/*
 * Serves the "LocatePackageAndQueryContext" command. It turns an element locator into a package
 * and returns that package's EntityContextViewData. When there is no locator, it uses the supplied
 * context entity instead.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageServices
{
    public class PackageRequestService : IModelService
    {
        public ViewData LocatePackageAndQueryContext(RiaSession session, object contextEntity, System.Collections.Generic.IEnumerable<ViewData> inputViewDatas, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            ElementLocatorViewData locatorViewData = null;
            // Only the first input is examined, and only when it is an ElementLocatorViewData. Any
            // other type leaves the supplied context entity in use.
            if (inputViewDatas.Any())
            {
                var locator = inputViewDatas.ElementAt(0);
                locatorViewData = locator as ElementLocatorViewData;
            }

            if (locatorViewData != null)
            {
                // A located package replaces the supplied context entity.
                contextEntity = LocateElementsServices.QueryEntity<IPackage>(session, locatorViewData);
            }

            // The method returns null instead of querying view data when the context is null,
            // either because none was supplied or because the lookup gave null.
            if (contextEntity == null)
            {
                return null;
            }

            // The context view data is built for whichever entity was chosen: the located package
            // or the original context.
            return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, System.Collections.Generic.IEnumerable<ViewData> inputViewDatas, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // This is the only supported operation id. Any other id throws with the id in the
            // message.
            if (operationId == "LocatePackageAndQueryContext")
            {
                result = LocatePackageAndQueryContext(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }
    }
}
