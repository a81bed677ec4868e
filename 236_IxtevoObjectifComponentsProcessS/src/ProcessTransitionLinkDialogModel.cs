#pragma warning disable CS8019 // not all using statements are neccessary depending on implementation
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
#pragma warning restore CS8019 // got this warning due to possible un-used using statements

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    /// <summary>
    /// View model for the ProcessTransitionLinkDialogData.
    /// Also known as a ProcessTransitionLinkDialog.
    /// </summary>
    [ViewModel(typeof(ProcessTransitionLinkDialogData))]
    public class ProcessTransitionLinkDialogModel : ValidatingViewModel, IResizableDialogModel
    {
        // Basic data
        private ProcessTransitionDialogModel _semanticElement;

        // --- Constructors ---
        /// <inheritdoc />
        public ProcessTransitionLinkDialogModel()
        {
        }

        // --- Properties ---
         // Basic Data Properties

        /// <summary>
        /// SemanticElement of the ProcessTransitionLinkDialog.
        /// </summary>
        public ProcessTransitionDialogModel SemanticElement
        {
            get => _semanticElement;
            set
            {
                // Reference comparison: assigning a different instance always re-parents,
                // validates and notifies.
                if (!ReferenceEquals(_semanticElement, value))
                {
                    _semanticElement = value;
                    // A null value clears the element without parenting; IsReadOnly then reports
                    // false.
                    _semanticElement?.SetParentViewModel (this);
                    Validate();
                    FirePropertyChanged(nameof(SemanticElement));
                }
            }
        }

        /// <summary>
        /// IsReadOnly is true when SemanticElement is readonly.
        /// </summary>
        public bool IsReadOnly => SemanticElement != null && SemanticElement.IsReadOnly;

        /// <summary>
        /// Validates all properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateSemanticElement();
        }

        // --- Basic Data Validation ---

        /// <summary>
        /// Validates the <see cref="SemanticElement"/> property.
        /// </summary>
        private void ValidateSemanticElement()
        {
            string errorMsg = null;
            SetValidationError(nameof(SemanticElement), errorMsg);
        }

        // --- ViewModel relations and children integration ---

        /// <summary>
        /// Gets the child view models.
        /// </summary>
        /// <returns>Child view models.</returns>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            // Adds the field even when it is null, so the child list may contain a null entry.
            result.Add(_semanticElement);
            return result;
        }

        /// <summary>
        /// Adds the specified child to specified collection.
        /// </summary>
        /// <param name="childViewModel">The child view model.</param>
        /// <param name="propertyName">The child view model property name, which the specified view model should be added to.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(SemanticElement))
            {
                // Set directly on the field, bypassing the setter's validation and change
                // notification; the parent is set below.
                _semanticElement = (ProcessTransitionDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        // --- Database integration ---

        /// <summary>
        /// Copies the state data of the specified view data to this view model.
        /// This marks this view model as dirty.
        /// </summary>
        /// <param name="viewData">The view data to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProcessTransitionLinkDialogData)viewData;
            // The factory may return an existing view model for this data; null clears the element
            // through the setter.
            SemanticElement = data.SemanticElement != null
            ? ViewModelFactory.GetOrCreate<ProcessTransitionDialogModel>(this, data.SemanticElement)
            : null;
        }

        /// <summary>
        /// Copies the state data to the specified view data of this view model.
        /// </summary>
        /// <param name="viewData">The view data to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProcessTransitionLinkDialogData)viewData;
            // The semantic element's view data is written back in full, so edits made in the
            // nested model are carried along.
            data.SemanticElement = SemanticElement != null
            ? SemanticElement.GetViewData<ProcessTransitionDialogData>()
            : null;
        }

        /// <summary>
        /// Returns entity ids which are observed for changes triggered by any clients.
        /// </summary>
        /// <returns>Entity ids observed for changes triggered by any clients.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }


/// <summary>
/// Method for getting the custom width for the link connector.
/// </summary>
/// <returns>The custom width for the connection.</returns>
        public long GetCustomWidth()
        {
            // With no semantic element the width is 0.
            return SemanticElement?.GetCustomWidth() ?? 0L;
        }

        /// <summary>
        /// Method for getting the existing custom height for the link connector.
        /// </summary>
        /// <returns>The custom height of the connection.</returns>
        public long GetCustomHeight()
        {
            // With no semantic element the height is 0, the same default as the width.
            return SemanticElement?.GetCustomHeight() ?? 0L;
        }

    }
}
#pragma warning restore CS8019
