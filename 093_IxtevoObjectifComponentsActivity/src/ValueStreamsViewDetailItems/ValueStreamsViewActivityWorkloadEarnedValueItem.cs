/*
 * Fills the workload earned value detail item of a value stream view. It runs the workload
 * operation of the service named below, passing the value stream as the context.
 */
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ValueStreamsViewDetailItems;

/// <inheritdoc />
public class ValueStreamsViewActivityWorkloadEarnedValueItem : IValueStreamsViewDetailItem {

  private string ServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";

  private string OperationId => "CalculateWorkloadValueStreamItemContent";

  /// <inheritdoc />
  public ViewData Query(RiaSession session, ValueStream contextElement) {
    // The view data and filter sequences are empty, so the operation works from the value stream
    // alone. Its result is returned as it comes.
    var viewData = ModelServiceFactory.ExecuteCommand(session, ServiceId, OperationId, contextElement, Enumerable.Empty<ViewData>(), Enumerable.Empty<RiaFramework.RiaFilter.Filter>());

    return viewData;
  }

}
