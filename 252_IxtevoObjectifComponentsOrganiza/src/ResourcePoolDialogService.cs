/*
 * Builds the user selection dialog for a resource pool: it loads the selectable users of the
 * session's current organization and drops those already given as pool members in the input.
 * ExecuteCommand accepts only the QuerySelectUsersDialog id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserServices
{
  public class ResourcePoolDialogService : IModelService
  {
    public ViewData QuerySelectUsersDialog(RiaSession session, object contextEntity,
      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // The organization comes from the session context, not from contextEntity; a context that is
      // not an Organization returns null.
      Organization context = session.GetContext() as Organization;
      if (context == null)
        return null;
      SelectUsersDialogData result = ViewDataServiceFactory.QueryViewData<SelectUsersDialogData>(session, context);
      // Inputs of other view data types are ignored. Users are matched on DatabaseUserId with the
      // version disregarded, and at most one matching user is removed for each input.
      foreach (ResourcePoolDialogResourcePoolUserViewData curView in inputViewDatas.OfType<ResourcePoolDialogResourcePoolUserViewData>())
      {
        UserViewData toRemove = result.Users.Items.FirstOrDefault(cur => cur.DatabaseUserId.EqualsIgnoreVersion(curView.DatabaseUserId));
        if (toRemove != null)
          result.Users.Items.Remove(toRemove);
      }
      return result;
    }

    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ViewData result = null;

      if (operationId == "QuerySelectUsersDialog")
      {
        result = QuerySelectUsersDialog(session, contextEntity, inputViewDatas, filter);
      }
      else
        throw new Exception(string.Format("Unknown operation id: {0}", operationId));

      return result;
    }
  }
}
