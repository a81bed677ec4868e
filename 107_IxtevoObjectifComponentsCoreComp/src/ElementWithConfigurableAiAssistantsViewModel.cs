/*
 * Holds one element together with its list of configurable AI assistant entries, each an
 * ElementConfigurableAiAssistantsViewModel. The list lives in a private ViewModelCollection behind
 * a read-only wrapper, so entries change only through the Create and Remove methods or AddChild.
 * GetChildren reports the entries as children, and the copy methods move the whole list to and
 * from the matching view data.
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
    [ViewModel(typeof(ElementWithConfigurableAiAssistantsViewData))]
    public class ElementWithConfigurableAiAssistantsViewModel : ValidatingViewModel
    {
#region References
#endregion

#region Lists
        /// <summary>
        /// Wraps _elementConfigurableAiAssistantsView and is set once in the constructor; it
        /// reflects changes to that collection but cannot make them.
        /// </summary>
        public ReadOnlyObservableCollection<ElementConfigurableAiAssistantsViewModel> ElementConfigurableAiAssistantsView { get; private set; }

        /// <summary>
        /// With localInitialization true, the entry is constructed here and initialized by InitNew
        /// with this view model's EntityId and this as parent; otherwise ViewModelService builds
        /// it. Both paths add it to the list before returning it.
        /// </summary>
        public ElementConfigurableAiAssistantsViewModel CreateItemInElementConfigurableAiAssistantsView(bool localInitialization)
        {
            ElementConfigurableAiAssistantsViewModel subViewModel;

            if (localInitialization)
            {
                subViewModel = new ElementConfigurableAiAssistantsViewModel();
                subViewModel.InitNew(EntityId, this);
            }
            else
            {
                subViewModel = ViewModelService.InitViewModel<ElementConfigurableAiAssistantsViewModel>(this);
            }
            _elementConfigurableAiAssistantsView.Add(this, subViewModel);
            return subViewModel;
        }

        public void RemoveItemFromElementConfigurableAiAssistantsView(ElementConfigurableAiAssistantsViewModel item)
        {
            _elementConfigurableAiAssistantsView.Remove(item);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the collection exists when the
        /// constructor wraps it.
        /// </summary>
        private readonly ViewModelCollection<ElementConfigurableAiAssistantsViewModel> _elementConfigurableAiAssistantsView = new ViewModelCollection<ElementConfigurableAiAssistantsViewModel>();
#endregion

        public ElementWithConfigurableAiAssistantsViewModel()
        {
            ElementConfigurableAiAssistantsView = new ReadOnlyObservableCollection<ElementConfigurableAiAssistantsViewModel>(_elementConfigurableAiAssistantsView);
        }

        protected override void Validate()
        {
            ValidateElementConfigurableAiAssistantsView();
        }

        private void ValidateElementConfigurableAiAssistantsView()
        {
            string validationError = null;
            SetValidationError("ElementConfigurableAiAssistantsView", validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Appends every list entry after the base class's children.
            children.AddRange(from tmpEntity in _elementConfigurableAiAssistantsView select tmpEntity);
            return children;
        }

        /// <summary>
        /// Only the list's property name puts a child into the private collection; any other name
        /// goes to the base class. The cast throws if a child of another type arrives under the
        /// list's name, and the parent is set on every child whichever branch ran.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ElementConfigurableAiAssistantsView":
                    _elementConfigurableAiAssistantsView.Add((ElementConfigurableAiAssistantsViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var specificViewData = (ElementWithConfigurableAiAssistantsViewData)viewData;
            // Hands the view data's list to the collection's CopyFromViewDataCollection, with this
            // as owner.
            _elementConfigurableAiAssistantsView.CopyFromViewDataCollection(this, specificViewData.ElementConfigurableAiAssistantsView);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var specificViewData = (ElementWithConfigurableAiAssistantsViewData)viewData;
            specificViewData.ElementConfigurableAiAssistantsView = _elementConfigurableAiAssistantsView.GetViewDataCollection<ElementConfigurableAiAssistantsViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this view model's own id is observed; the entries' ids are not yielded here.
            if (EntityId != null)
            {
                yield return EntityId;
            }

        }
    }
}
