/*
 * Answers two dialog queries: the resource pool selection dialog, whose organization is found by
 * walking up the owner chain of the session's current element, and the number of activity costs
 * tied to a cost category. ExecuteCommand maps each operation id to its handler. A ServiceMode app
 * setting of Demo changes how far the owner walk goes.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserServices
{
  public class ProjectDialogService : IModelService
  {
    public ViewData QuerySelectResourcePoolsDialog(RiaSession session, object contextEntity,
      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      IElement context = session.GetContext();
      if (context == null)
        return null;

      // In demo mode the walk starts at the context's owner and stops at the first Organization or
      // at the top of the chain; otherwise it always goes to the topmost owner. For a project
      // owned by B, which is owned by A, demo mode picks B and normal mode picks A.
      if (IsDemoMode())
      {
        context = context.Owner;
        while (context != null && !(context is Organization) && context.Owner != null)
        {
          context = context.Owner;
        }
      }
      else
      {
        while (context.Owner != null)
        {
          context = context.Owner;
        }
      }

      // If the element reached is not an Organization, null is passed on as the context of the
      // query.
      Organization organization = context as Organization;

      return ViewDataServiceFactory.QueryViewData<SelectResourcePoolsDialogData>(session, organization);
    }

    private bool IsDemoMode()
    {
      // The setting is read again on every call; a missing key makes GetValue throw, and the catch
      // turns that, like any other read error, into false. The comparison ignores case, so "demo"
      // also counts.
      try
      {
        AppSettingsReader reader = new AppSettingsReader();
        string mode = (string)reader.GetValue("ServiceMode", typeof(string));
        return !String.IsNullOrEmpty(mode) && mode.Equals("Demo", StringComparison.InvariantCultureIgnoreCase);
      }
      catch
      {
        return false;
      }
    }

    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ViewData result = null;

      if (operationId == "QuerySelectResourcePoolsDialog")
      {
        result = QuerySelectResourcePoolsDialog(session, contextEntity, inputViewDatas, filter);
      }
      else if (operationId == "GetCostCategoryAssignmentInfo")
      {
        result = GetCostCategoryAssignmentInfo(session, contextEntity, inputViewDatas, filter);
      }
      else
        throw new Exception(string.Format("Unknown operation id: {0}", operationId));

      return result;
    }

    public ViewData GetCostCategoryAssignmentInfo(RiaSession session, object contextEntity,
      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // Any context other than a CostCategory yields null; otherwise the count of its activity
      // costs is returned as a long.
      CostCategory category = contextEntity as CostCategory;
      if (category == null)
        return null;
      return new ElementsToDeleteCountInfoData() { Count = category.ActivityCosts.LongCount() };

    }

  }
}
