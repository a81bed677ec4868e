namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel of the view data <see cref="NodeContextRelationshipInformationViewData"/>.
    /// </summary>
    [ViewModel(typeof(NodeContextRelationshipInformationViewData))]
    public class NodeContextRelationshipInformationViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The value for the property <see cref="ViewDataFullName"/>.
        /// </summary>
        private string _viewDataFullName;


        /// <summary>
        /// Initializes a new instance of the <see cref="NodeContextRelationshipInformationViewModel" /> class.
        /// </summary>
        public NodeContextRelationshipInformationViewModel()
        {
        }

        /// <summary>
        /// Gets or sets the value of the property ViewDataFullName.
        /// </summary>
        public string ViewDataFullName
        {
            get
            {
                return _viewDataFullName;
            }

            set
            {
                // Strings compare by value, so assigning an equal string raises no validation or
                // notification.
                if (_viewDataFullName != value)
                {
                    var oldValue = _viewDataFullName;
                    
                    _viewDataFullName = value;
                    // Validation runs after the field is stored and before notification, so
                    // listeners see current errors.
                    this.Validate();
                    this.FirePropertyChanged("ViewDataFullName");
                }
            }
        }

        /// <summary>
        /// Checks the validity of data of the ViewModel.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateViewDataFullName();
        }

        /// <summary>
        /// Validates the property ViewDataFullName.
        /// </summary>
        private void ValidateViewDataFullName()            
        {
            string error = null;
            this.SetValidationError("ViewDataFullName", error);
        }

        /// <summary>
        /// Copies the specified view-data to this instance.
        /// </summary>
        /// <param name="viewData">The view data which data should be copied to this instance.</param>
        /// <remarks>
        /// This method should only copy the values but not set further information, observers 
        /// or anything else, only when necessary also consider overriding 
        /// <see cref="RiaFramework.RiaViewModel.ViewModel.UpdateFromViewData(ViewData)"/> to handle additional aspects.
        /// </remarks>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException for view data of any other type; the value passes
            // through the setter.
            var vd = (NodeContextRelationshipInformationViewData)viewData;
            this.ViewDataFullName = vd.ViewDataFullName;
        }

        /// <summary>
        /// Copies the data of this instance to the specified view-data.
        /// </summary>
        /// <param name="viewData">The view data as destination for this instance.</param>
        /// <remarks>
        /// This method should only copy the values but not set persistency information or anything else,
        /// only when necessary also consider overriding 
        /// <see cref="RiaFramework.RiaViewModel.ViewModel.UpdateViewData(ViewData)"/> to handle additional aspects.
        /// </remarks>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (NodeContextRelationshipInformationViewData)viewData;
            vd.ViewDataFullName = this.ViewDataFullName;
        }

        /// <summary>
        /// Gets the entity ids of the entities which are observed by this viewmodel.
        /// </summary>
        /// <returns>The entity ids or null if no entity ids are observed.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this view model's own entity is observed; null is skipped, giving an empty
            // sequence.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
    }
}
