/*
 * Top level of a three-level tree: a list of ElementWithConfigurableAiAssistantsViewModel items,
 * each holding its own list of ElementConfigurableAiAssistantsViewModel entries. Items are kept in
 * a private ViewModelCollection behind a read-only wrapper and change only through the CreateItem
 * and RemoveItem methods or AddChild. CopyFromViewData and CopyToViewData map the item list to and
 * from ElementsWithConfigurableAiAssistantsViewData, and GetChildren lists the items as this view
 * model's children.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ElementsWithConfigurableAiAssistantsViewData))]
    public class ElementsWithConfigurableAiAssistantsViewModel : ValidatingViewModel
    {
#region References
#endregion

#region Lists
        /// <summary>
        /// Read-only view over _elementWithConfigurableAiAssistantsView; callers see additions and
        /// removals but must use the methods below to make them.
        /// </summary>
        public ReadOnlyObservableCollection<ElementWithConfigurableAiAssistantsViewModel> ElementWithConfigurableAiAssistantsView { get; private set; }

        /// <summary>
        /// The localInitialization flag picks who builds the item. True constructs it and calls
        /// InitNew with this view model's EntityId and this as parent; false asks ViewModelService.
        /// The item is then appended with this as owner and returned.
        /// </summary>
        public ElementWithConfigurableAiAssistantsViewModel CreateItemInElementWithConfigurableAiAssistantsView(bool localInitialization)
        {
            ElementWithConfigurableAiAssistantsViewModel subViewModel;

            if (localInitialization)
            {
                subViewModel = new ElementWithConfigurableAiAssistantsViewModel();
                subViewModel.InitNew(EntityId, this);
            }
            else
            {
                subViewModel = ViewModelService.InitViewModel<ElementWithConfigurableAiAssistantsViewModel>(this);
            }
            _elementWithConfigurableAiAssistantsView.Add(this, subViewModel);
            return subViewModel;
        }

        public void RemoveItemFromElementWithConfigurableAiAssistantsView(ElementWithConfigurableAiAssistantsViewModel item)
        {
            // Removal goes straight to the private collection, and the wrapper reflects it.
            _elementWithConfigurableAiAssistantsView.Remove(item);
        }

        private readonly ViewModelCollection<ElementWithConfigurableAiAssistantsViewModel> _elementWithConfigurableAiAssistantsView = new ViewModelCollection<ElementWithConfigurableAiAssistantsViewModel>();
#endregion

        public ElementsWithConfigurableAiAssistantsViewModel()
        {
            ElementWithConfigurableAiAssistantsView = new ReadOnlyObservableCollection<ElementWithConfigurableAiAssistantsViewModel>(_elementWithConfigurableAiAssistantsView);
        }

        protected override void Validate()
        {
            ValidateElementWithConfigurableAiAssistantsView();
        }

        private void ValidateElementWithConfigurableAiAssistantsView()
        {
            // The list validator passes a null message, so validation records no error for
            // ElementWithConfigurableAiAssistantsView.
            string validationError = null;
            SetValidationError("ElementWithConfigurableAiAssistantsView", validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(from tmpEntity in _elementWithConfigurableAiAssistantsView select tmpEntity);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // The case string must match the list property name exactly. An item under any
                // other name is passed to the base class, and SetParentViewModel runs in both
                // cases.
                case "ElementWithConfigurableAiAssistantsView":
                    _elementWithConfigurableAiAssistantsView.Add((ElementWithConfigurableAiAssistantsViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var specificViewData = (ElementsWithConfigurableAiAssistantsViewData)viewData;
            _elementWithConfigurableAiAssistantsView.CopyFromViewDataCollection(this, specificViewData.ElementWithConfigurableAiAssistantsView);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var specificViewData = (ElementsWithConfigurableAiAssistantsViewData)viewData;
            // Assigns the view data's list from GetViewDataCollection over the current items.
            specificViewData.ElementWithConfigurableAiAssistantsView = _elementWithConfigurableAiAssistantsView.GetViewDataCollection<ElementWithConfigurableAiAssistantsViewData>();
        }

        /// <summary>
        /// Yields at most one id, this view model's own, and nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

        }
    }
}
