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
    /// View model for a CreateProjectDialog
    /// </summary>
    [ViewModel(typeof(CreateProjectDialogData))]
    public class CreateProjectDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Not part of the copied view data: CopyFromViewData and CopyToViewData never touch it, so
        /// it is only set through the property.
        /// </summary>
        OrganizationViewModel _ownerOrganization;
        CreateProjectViewModel _createProjectView;

        /// <summary>
        /// Default constructor for data binding
        /// </summary>
        public CreateProjectDialogModel() { }

        /// <summary>
        /// Always clears the error for CreateProjectView, since the result stays null; the key is
        /// the property name so the error binds to that property.
        /// </summary>
        private void ValidateCreateProjectView()
        {
            string validationResult = null;

            SetValidationError("CreateProjectView", validationResult);
        }

        /// <summary>
        /// Validate this view model
        /// </summary>
        protected override void Validate()
        {
            // Both checks run on every change to either property, so each error is refreshed even
            // when only the other property changed.
            this.ValidateCreateProjectView();
            
            this.ValidateOwnerOrganization();
        }

        /// <summary>
        /// OwnerOrganization
        /// </summary>
        public OrganizationViewModel OwnerOrganization {
            get
            {
                return _ownerOrganization; 
            }
            set
            {
                // Reference comparison: setting the same instance again neither revalidates nor
                // raises PropertyChanged.
                if (_ownerOrganization != value)
                {
                    _ownerOrganization = value;
                    this.Validate();
                    this.FirePropertyChanged("OwnerOrganization");
                }
            }
        }

        /// <summary>
        /// CreateProjectView
        /// </summary>
        public CreateProjectViewModel CreateProjectView {
            get
            {
                return _createProjectView; 
            }
            set
            {
                if (_createProjectView != value)
                {
                    _createProjectView = value;
                    // The new child gets this dialog as its parent; a null assignment skips that
                    // and just clears the field.
                    if (_createProjectView != null)
                    {
                        _createProjectView.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("CreateProjectView");
                }
            }
        }

        /// <summary>
        /// Creates a list of contained child view models
        /// </summary>
        /// <returns>List of 0 or more ViewModel objects</returns>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // Adds the field even when it is null, so callers of GetChildren may see a null entry.
            children.Add(_createProjectView);

            return children;
        }

        /// <summary>
        /// Adds a child view model to this view model.
        /// </summary>
        /// <param name="childViewModel">Child viewmodel</param>
        /// <param name="propertyName">Property name</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "CreateProjectView")
            {
                // Sets the field directly, so unlike the property setter this path neither
                // validates nor raises PropertyChanged.
                _createProjectView = (CreateProjectViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs for every property name, including ones handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the data from a ViewData
        /// </summary>
        /// <param name="viewData">ViewData object</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (CreateProjectDialogData)viewData;

            // GetOrCreate may hand back an existing child for this data; going through the
            // property keeps parenting, validation and notification in one place.
            this.CreateProjectView = data.CreateProjectView != null ? ViewModelFactory.GetOrCreate<CreateProjectViewModel>(this, data.CreateProjectView) : null;

        }

        /// <summary>
        /// Copy attributes from view model to a ViewData
        /// </summary>
        /// <param name="viewData">The view data instance to update</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CreateProjectDialogData)viewData;

            // A null child maps to null view data, mirroring CopyFromViewData.
            data.CreateProjectView = this.CreateProjectView != null ? this.CreateProjectView.GetViewData<CreateProjectViewData>() : null;
        }

        /// <summary>
        /// Returns a list of entity id's observed by this view model
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The list is filled before the first yield, so the sequence reflects EntityId as it
            // was when enumeration began.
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


        private void ValidateOwnerOrganization()
        {
            string validationResult = null;

            SetValidationError("OwnerOrganization", validationResult);
        }

        /// <summary>
        ///  IsCreationInProgress
        /// </summary>
        public bool IsCreationInProgress
        {
            get
            {
                // False when no child view is set, so a dialog without content is never reported
                // as busy.
                return CreateProjectView != null && CreateProjectView.IsCreationInProgress;
            }
        }
    }
}
