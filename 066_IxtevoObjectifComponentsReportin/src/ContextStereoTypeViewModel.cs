/*
 * Holds one Name value for a context stereotype, filled from ContextStereoTypeViewData by
 * CopyFromViewData and announced through a property-change notification. Validation records a null
 * error for Name, and the model observes only its own entity id.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(ContextStereoTypeViewData))]
    public class ContextStereoTypeViewModel : ValidatingViewModel
    {
        #region Explicit

        #region PROPERTIES

        private string _name;
        /// <summary>
        /// The setter is internal, so only code in this assembly can assign Name, and it raises the
        /// change only when the value actually differs. Unlike the setters in the other dashboard
        /// view models, it does not rerun Validate.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        #endregion PROPERTIES

        #endregion Explicit

        public ContextStereoTypeViewModel()
        {

        }

        #region VALIDATION

        /// <summary>
        /// ValidateName passes a null message to SetValidationError, which leaves Name with no
        /// recorded error each time validation runs.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
        }
        private void ValidateName()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.Name), errorMessage);
        }

        #endregion VALIDATION

        #region VIEWDATAS

        /// <summary>
        /// The cast throws InvalidCastException if the framework passes view data of another type.
        /// Assigning through the Name setter means bound views get a notification only when the
        /// incoming name differs.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ContextStereoTypeViewData)viewData;
            this.Name = data.Name;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ContextStereoTypeViewData data = (ContextStereoTypeViewData)viewData;
        }

        /// <summary>
        /// Yields the entity id only once it has been set; a model without an id observes nothing
        /// and the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
        }

        #endregion VIEWDATAS
    }
}
