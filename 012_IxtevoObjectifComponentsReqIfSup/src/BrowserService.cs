/*
 * Builds the data for a relationship-selection dialog. It queries a SelectRelationshipsDialogData
 * for the session's project and copies the filters onto it as XML. When the core browser service
 * finds an entity to preload from the input view datas, the dialog stores that id and the core
 * browser fills the tree around it. ExecuteCommand routes operation ids to this query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices
{
  public class BrowserService : IModelService
  {
    #region Public Methods

    public ViewData QuerySelectRelationshipsBrowser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      var project = session.GetProject();
      var selectRelationshipsDialogData = ViewDataServiceFactory.QueryViewData<SelectRelationshipsDialogData>(session, project, 1, filter);
      // One XML string per filter, kept in the filters' order.
      selectRelationshipsDialogData.Filter = filter.Select(f => f.ToXml()).ToList();

      // When no entity is found, the dialog data is returned with no preloaded id and no browser
      // query.
      if (CoreComponent.CoreServices.BrowserService.TryGetEntityIdToPreload(session, inputViewDatas, out EntityId entityId, out bool preloadRoots))
      {
        selectRelationshipsDialogData.PreloadedEntityId = entityId;
        CoreComponent.CoreServices.BrowserService.QueryBrowser(session, selectRelationshipsDialogData, entityId, filter, preloadRoots);
      }

      return selectRelationshipsDialogData;
    }

    #endregion Public Methods

    #region Commands

    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ViewData result = null;
      // This is an exact, case-sensitive match, and any other id throws.
      if (operationId == "QuerySelectRelationshipsBrowser")
      {
        result = this.QuerySelectRelationshipsBrowser(session, contextEntity, inputViewDatas, filter);
      }
      else throw new System.Exception(String.Format("Unknown operation id: {0}", operationId));

      return result;
    }

    #endregion Commands
  }
}
