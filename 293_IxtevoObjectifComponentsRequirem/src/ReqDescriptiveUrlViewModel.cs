using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// The view model that represents the hyperlink.
    /// </summary>
    [ViewModel(typeof(ReqDescriptiveUrlViewData))]
    public class ReqDescriptiveUrlViewModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Backing field for Name.
        /// </summary>
        private String _name;
        #endregion


        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public ReqDescriptiveUrlViewModel()
        {
        }
        #endregion


        #region Properties

        /// <summary>
        /// The updated link.
        /// </summary>
        /// <remarks>Changes notification supported.</remarks>
        public String Name
        {
            // Bindings read the name through this getter; a null value is passed on unchanged.
            get { return _name; }
            set
            {
                // The equality check means that setting the same text again neither revalidates
                // nor raises a change notice.
                if (_name != value)
                {
                    String oldvalue = _name;
                    // The field is assigned before Validate runs, because validation reads the new
                    // value.
                    _name = value;
                    // Validation runs before the change notice, so listeners see an error state
                    // that matches the new value.
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Triggers the validation for all properties.
        /// </summary>
        protected override void Validate()
        {
            // Name is the only property that this view model validates.
            ValidateName();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Triggers the validation for the Name property.
        /// </summary>
        private void ValidateName()
        {
            String validationResult = null;

            // A null result clears any earlier error for Name, so every value is accepted here.
            SetValidationError("Name", validationResult);
        }
        #endregion

        #region Copy

        /// <summary>
        /// Copy the contents of the ViewData to this instance.
        /// </summary>
        /// <param name="viewData">The ViewData to copy.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ReqDescriptiveUrlViewData theViewData = (ReqDescriptiveUrlViewData)viewData;
            // Assigning through the property, not the field, triggers validation and change
            // notification for the loaded value.
            Name = theViewData.Name;
        }

        /// <summary>
        /// Copies the content of the instance to the given view data.
        /// </summary>
        /// <param name="viewData">The view data to copy the content to</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((ReqDescriptiveUrlViewData)viewData).Name = Name;
        }
        #endregion

        #region IViewModelState

        /// <summary>
        /// Retrieves the object ids that are associated with this view model.
        /// </summary>
        /// <returns>Object identifiers.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A view model that has not been bound to an entity observes nothing, so the sequence
            // is empty.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

    }
}
