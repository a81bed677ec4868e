/*
 * Copies a parameter list value into its view data and loads its child collections. CopyFromEntity
 * takes the source as a plain object and copies fields only when it is a ParameterListValueData.
 * It then turns the items of SubParameter and SubInputParameter into child view data collections.
 * Both collections are built from lists that start empty, so the result always gets both, even
 * when the source is of another type or has no children.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// The view data service for the <see cref="ParameterListValueData"/> view data class.
    /// </summary>
    [AssociatedViewData(typeof(ParameterListValueData))]
    public class ParameterListValueDataService : EntityViewDataServiceBase<ParameterListValueData, object>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(
              RiaSession session,
              ParameterListValueData resultViewData,
              object parentEntity,
              object sourceEntity,
              Type entityType,
              int depth,
              IEnumerable<Filter> filter)
        {
            var subParametersChildEntities = new List<object>();
            var subInputParametersChildEntities = new List<object>();

            // Any other source type skips every copy, and the result keeps only the two child
            // collections built from the empty lists.
            if (sourceEntity is ParameterListValueData sourceEntityConcreteResult)
            {
                resultViewData.DisplayName = sourceEntityConcreteResult.DisplayName;
                resultViewData.Value = sourceEntityConcreteResult.Value;
                resultViewData.ValueKind = sourceEntityConcreteResult.ValueKind;

                resultViewData.LocalizationKeyInfos = sourceEntityConcreteResult.LocalizationKeyInfos;

                if (sourceEntityConcreteResult.SubParameter != null)
                {
                    // A null SubParameter leaves its list empty rather than null. Items are cast
                    // to object because QueryViewDataCollection takes untyped child entities.
                    subParametersChildEntities = sourceEntityConcreteResult.SubParameter.Items.Cast<object>().ToList();
                }

                if (sourceEntityConcreteResult.SubInputParameter != null)
                {
                    subInputParametersChildEntities = sourceEntityConcreteResult.SubInputParameter.Items.Cast<object>().ToList();
                }
            }

            // The children are loaded with the same depth and filter that this call received, so
            // the caller controls how deep the nested parameter tree goes.
            resultViewData.SubParameter = ViewDataServiceFactory.QueryViewDataCollection<StaticParameterListData>(session, subParametersChildEntities, depth, filter);
            resultViewData.SubInputParameter = ViewDataServiceFactory.QueryViewDataCollection<InputParameterData>(session, subInputParametersChildEntities, depth, filter);
        }
    }
}
