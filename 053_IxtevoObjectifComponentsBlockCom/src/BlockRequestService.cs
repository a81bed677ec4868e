/*
 * Finds the model element a client request refers to and returns its EntityContextViewData, chosen
 * by a string operation id. ExecuteCommand sends each of the two known ids to the method of the
 * same name. Each method takes the element from an ElementLocatorViewData passed as the first
 * input view data, or, when there is none, keeps the context entity the caller passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
  public class BlockRequestService : IModelService
  {
    public ViewData LocateBlockAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ElementLocatorViewData locatorViewData = null;
      if (inputViewDatas.Any())
      {
        // Only the first input view data is checked. The as-cast gives null for any other view
        // data type, which keeps the caller's contextEntity.
        locatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
      }
      if (locatorViewData != null)
      {
        // A locator replaces the incoming contextEntity even when the lookup yields null, so the
        // method then returns null whatever was passed in.
        contextEntity = LocateElementsServices.QueryEntity<Block>(session, locatorViewData);
      }
      if (contextEntity == null)
        return null;

      return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
    }

    public ViewData LocateBlockInterfaceAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ElementLocatorViewData locatorViewData = null;
      if (inputViewDatas.Any())
      {
        locatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
      }
      if (locatorViewData != null)
      {
        // Same flow as the block lookup, but the locator is resolved as a BlockInterface.
        contextEntity = LocateElementsServices.QueryEntity<BlockInterface>(session, locatorViewData);
      }
      if (contextEntity == null)
        return null;

      return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
    }

    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ViewData result;
      // Ids are matched by exact, case-sensitive string equality against the method names.
      if (operationId == "LocateBlockAndQueryContext")
      {
        result = LocateBlockAndQueryContext(session, contextEntity, inputViewDatas, filter);
      }
      else if (operationId == "LocateBlockInterfaceAndQueryContext")
      {
        result = LocateBlockInterfaceAndQueryContext(session, contextEntity, inputViewDatas, filter);
      }
      else
      {
        // Any other id, null included, fails with a plain Exception rather than a null result.
        throw new Exception(string.Format("Unknown operation id: {0}", operationId));
      }
      return result;
    }
  }
}
