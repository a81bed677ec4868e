using System.Collections.Generic;
using log4net;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewModels
{
    /// <summary>
    /// Generated view model class for view data <see cref="ImportStatusViewData"/>.
    /// </summary>
    [ViewModel(typeof (ImportStatusViewData))]
    public class ImportStatusViewModel : ValidatingViewModel
    {
        #region Properties

        /// <summary>
        /// This is the only state of this view model. Changing it re-validates and raises the
        /// HasWarnings change event.
        /// </summary>
        private bool _hasWarnings;

        /// <summary>
        /// Gets or sets the property &quot;HasWarnings&quot; of this view model.
        /// </summary>
        public bool HasWarnings
        {
            get { return _hasWarnings; }
            set
            {
                if (_hasWarnings != value)
                {
                    bool oldValue = _hasWarnings;
                    _hasWarnings = value;
                    Validate();
                    FirePropertyChanged("HasWarnings");
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates the values of all properties in this viewmodel.
        /// </summary>
        protected override void Validate()
        {
            ValidateHasWarnings();
        }


        /// <summary>
        /// Validates the property &quot;HasWarnings&quot; of this view model.
        /// </summary>
        private void ValidateHasWarnings()
        {
            string errorMessage = null;
            // The property name is written as a string literal here, so it must match the
            // HasWarnings property name exactly.
            SetValidationError("HasWarnings", errorMessage);
        }

        #endregion

        #region Methods

        /// <summary>
        /// To be implemented in the derived class. Copies all properties values
        /// from the view data to this view.
        /// </summary>
        /// <param name="viewData">
        /// The view data from which to copy all properties values.
        /// </param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the view data is not an ImportStatusViewData.
            var vd = (ImportStatusViewData)viewData;
            HasWarnings = vd.HasWarnings;
        }

        /// <summary>
        /// To be implemented in the derived class. Copies all properties values from
        /// this view to the view data.
        /// </summary>
        /// <param name="viewData">
        /// The view data to which to copy all properties values.
        /// </param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (ImportStatusViewData)viewData;
            vd.HasWarnings = HasWarnings;
        }

        /// <summary>
        /// Overridden. See base class <see cref="ViewModel"/>.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Nothing is observed while EntityId is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion

    }
}
