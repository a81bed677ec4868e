/*
 * Fills the earned value detail item of a value stream view. It runs a command on another service,
 * found through a service id string and an operation id string, and passes the value stream as the
 * context.
 */
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ValueStreamsViewDetailItems;

/// <inheritdoc />
public class ValueStreamsViewActivityEarnedValueItem : IValueStreamsViewDetailItem {

  private string ServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";

  private string OperationId => "CalculateValueStreamItemContent";

  /// <inheritdoc />
  public ViewData Query(RiaSession session, ValueStream contextElement) {
    // No input view data and no filters are passed. The command's result is returned unchanged.
    var viewData = ModelServiceFactory.ExecuteCommand(session, ServiceId, OperationId, contextElement, Enumerable.Empty<ViewData>(), Enumerable.Empty<RiaFramework.RiaFilter.Filter>());

    return viewData;
  }

}
