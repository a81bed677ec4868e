/*
 * Fills the project detail item of a value stream view by querying
 * ValueStreamsViewProjectDetailViewData through the view data service factory.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ValueStreamsViewDetailItems;

/// <inheritdoc />
public class ValueStreamsViewProjectDetailViewItem : IValueStreamsViewDetailItem {

  /// <inheritdoc />
  public ViewData Query(RiaSession session, ValueStream contextElement) {
    // The value stream is the query context, and the result is returned unchanged.
    var viewData = ViewDataServiceFactory.QueryViewData<ValueStreamsViewProjectDetailViewData>(session, contextElement, 0);

    return viewData;
  }

}
