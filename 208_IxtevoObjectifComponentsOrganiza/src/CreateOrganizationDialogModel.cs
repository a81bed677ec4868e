using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>
    /// View model for a CreateOrganizationDialog
    /// </summary>
    [ViewModel(typeof(CreateOrganizationDialogData))]
    public class CreateOrganizationDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// This child is the dialog's only content; GetChildren, both copy methods and
        /// IsCreationInProgress all rely on it.
        /// </summary>
        CreateOrganizationViewModel _createOrganizationView;

        /// <summary>
        /// Default constructor for data binding
        /// </summary>
        public CreateOrganizationDialogModel() { }

        /// <summary>
        /// CreateOrganizationView
        /// </summary>
        public CreateOrganizationViewModel CreateOrganizationView
        {
            get
            {
                return _createOrganizationView;
            }
            set
            {
                // Reference comparison: setting the same instance again neither revalidates nor
                // raises PropertyChanged.
                if (_createOrganizationView != value)
                {
                    _createOrganizationView = value;
                    if (_createOrganizationView != null)
                    {
                        _createOrganizationView.SetParentViewModel(this);
                    }
                    // Validation runs before PropertyChanged fires, so listeners already see the
                    // updated error state.
                    this.Validate();
                    this.FirePropertyChanged("CreateOrganizationView");
                }
            }
        }

        /// <summary>
        /// Validate this view model
        /// </summary>
        protected override void Validate()
        {
            this.ValidateCreateOrganizationView();
        }

        private void ValidateCreateOrganizationView()
        {
            // Always clears the error for CreateOrganizationView, since the result stays null.
            string validationResult = null;

            SetValidationError("CreateOrganizationView", validationResult);
        }
        
        /// <summary>
        /// Creates a list of contained child view models
        /// </summary>
        /// <returns>List of 0 or more ViewModel objects</returns>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // Adds the field even when it is null, so callers of GetChildren may see a null entry.
            children.Add(_createOrganizationView);

            return children;
        }

        /// <summary>
        /// Adds a child view model to this view model.
        /// </summary>
        /// <param name="childViewModel">Child viewmodel</param>
        /// <param name="propertyName">Property name</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "CreateOrganizationView")
            {
                // Sets the field directly, skipping the setter's validation and notification.
                _createOrganizationView = (CreateOrganizationViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the data from a ViewData
        /// </summary>
        /// <param name="viewData">ViewData object</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (CreateOrganizationDialogData)viewData;

            // A null child in the view data clears the property; otherwise GetOrCreate may return
            // an existing instance.
            this.CreateOrganizationView = data.CreateOrganizationView != null ? ViewModelFactory.GetOrCreate<CreateOrganizationViewModel>(this, data.CreateOrganizationView) : null;

        }

        /// <summary>
        /// Copy attributes from view model to a ViewData
        /// </summary>
        /// <param name="viewData">The view data instance to update</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CreateOrganizationDialogData)viewData;

            data.CreateOrganizationView = this.CreateOrganizationView != null ? this.CreateOrganizationView.GetViewData<CreateOrganizationViewData>() : null;
        }

        /// <summary>
        /// Returns a list of entity id's observed by this view model
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            var observedEntityIds = new List<EntityId>();

            if (EntityId != null)
            {
                observedEntityIds.Add(EntityId);
            }

            foreach(EntityId observedEntityId in observedEntityIds)
            {
                yield return observedEntityId;
            }
        }


        /// <summary>
        ///  IsCreationInProgress
        /// </summary>
        public bool IsCreationInProgress
        {
            get
            {
                // False when no child view is set.
                return CreateOrganizationView != null && CreateOrganizationView.IsCreationInProgress;
            }
        }
    }
}
