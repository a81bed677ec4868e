namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel of the view data <see cref="NodeContextInformationViewData"/>.
    /// </summary>
    [ViewModel(typeof(NodeContextInformationViewData))]
    public class NodeContextInformationViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The value for the property <see cref="SemanticElementId"/>.
        /// </summary>
        private EntityId _semanticElementId;


        /// <summary>
        /// Initializes a new instance of the <see cref="NodeContextInformationViewModel" /> class.
        /// </summary>
        public NodeContextInformationViewModel()
        {
        }

        /// <summary>
        /// Checks the validity of data of the ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // Runs on every SemanticElementId assignment.
            this.ValidateSemanticElementId();
        }

        /// <summary>
        /// Validates the property SemanticElementId.
        /// </summary>
        private void ValidateSemanticElementId()            
        {
            string error = null;
            this.SetValidationError("SemanticElementId", error);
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
            // Throws InvalidCastException for view data of any other type.
            var vd = (NodeContextInformationViewData)viewData;
            this.SemanticElementId = vd.SemanticElementId;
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
            var vd = (NodeContextInformationViewData)viewData;
            vd.SemanticElementId = this.SemanticElementId;
        }

        /// <summary>
        /// Gets the entity ids of the entities which are observed by this viewmodel.
        /// </summary>
        /// <returns>The entity ids or null if no entity ids are observed.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, so the result may be empty but holds no nulls.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            // Also observing the semantic element lets this view model react when that element
            // changes.
            if (this.SemanticElementId != null)
            {
                yield return this.SemanticElementId;
            }
        }

        /// <summary>
        /// Gets or sets the value of the property SemanticElementId.
        /// </summary>
        public EntityId SemanticElementId
        {
            get
            {
                return _semanticElementId;
            }

            set
            {
                // The id is stored and validated on every assignment, even when it is unchanged.
                var oldValue = _semanticElementId;
                
                _semanticElementId = value;
                this.Validate();
                // Notifies only on a null-to-value change or a change ignoring version; a
                // version-only change or a reset to null stays silent.
                if (oldValue == null && _semanticElementId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_semanticElementId))
                {
                    this.FirePropertyChanged("SemanticElementId");
                }
            }
        }
    }
}
