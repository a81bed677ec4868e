using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Provides access to the view model 'SelectFlowPropertiesDialog' data.
    /// </summary>
    [ViewModel(typeof(SelectFlowPropertiesDialogData))]
    public partial class SelectFlowPropertiesDialogModel : ValidatingViewModel
    {
        #region Constructors

        /// <summary>
        /// Initialize a new instance of <see cref="SelectFlowPropertiesDialogModel"/> class.
        /// </summary>
        public SelectFlowPropertiesDialogModel()
        {
            // The wrapper must be built over the same list the generated part fills, so that rows
            // added there show up in the UI.
            FlowProperties = new ReadOnlyObservableCollection<SelectFlowPropertyViewModel>(m_FlowProperties);
            // Change notifications from the rows are only seen once they are observed here.
            ObserveChildren(m_FlowProperties);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets an observable collection of 'SelectFlowPropertyViewModels'.
        /// </summary>
        public ReadOnlyObservableCollection<SelectFlowPropertyViewModel> FlowProperties { get; private set; }

        #endregion


    }
}
