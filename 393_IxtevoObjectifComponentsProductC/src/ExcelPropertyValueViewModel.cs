/*
 * Wraps a single spreadsheet value as a view model that is loaded from and written back to
 * ExcelPropertyValueViewData; ExcelPropertyViewModel holds these items in its ExistingValues
 * collection.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    using log4net;

    using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    [ViewModel(typeof(ExcelPropertyValueViewData))]
    public class ExcelPropertyValueViewModel
        : ValidatingViewModel
    {
        #region Member Fields

        private string _excelValue;
        #endregion // Member Fields

        #region ExcelValue Property

        public string ExcelValue
        {
            get
            {
                return _excelValue;
            }
            set
            {
                // An equal value is ignored; otherwise the value is stored, validated and a change
                // is raised, in that order.
                if (_excelValue != value)
                {
                    string previousValue = _excelValue;
                    _excelValue = value;
                    Validate();
                    FirePropertyChanged(nameof(ExcelValue));
                }
            }
        }

        #endregion // ExcelValue Property

        #region Constructor

        public ExcelPropertyValueViewModel()
        {
        }
        #endregion // Constructor

        #region Validation

        /// <summary>
        /// The only check passes a null message for the ExcelValue key, so this view model reports
        /// no error of its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateExcelValue();
        }

        private void ValidateExcelValue()
        {
            string message = null;

            SetValidationError("ExcelValue", message);
        }
        #endregion // Validation

        #region Copying to/from ViewData

        /// <summary>
        /// Assigning through the property runs Validate and raises a change only when the loaded
        /// value differs from the current one.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ExcelPropertyValueViewData typedViewData = (ExcelPropertyValueViewData)viewData;
            this.ExcelValue = typedViewData.ExcelValue;
            // default view model code
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ExcelPropertyValueViewData typedViewData = (ExcelPropertyValueViewData)viewData;
            typedViewData.ExcelValue = this.ExcelValue;

            // default view model code
        }

        /// <summary>
        /// Yields the own EntityId when it is set and nothing otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
        #endregion // Copying to/from ViewData

    }
}
