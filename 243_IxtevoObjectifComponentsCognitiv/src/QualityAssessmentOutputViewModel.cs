/*
 * Keeps a most-recent-first list of quality assessment items, capped at fifteen, and exposes it to
 * the view as a read-only collection over a private ViewModelCollection. AddCheckedElement drops
 * any earlier item with the same entity id, inserts the new item at the front and trims the
 * oldest. CreateItemInCheckedElements and the framework's AddChild and CopyFromViewData paths
 * append instead. GetChildren and CopyToViewData read the same private list, so changes from every
 * path show up in the child tree and in the saved view data.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Handlers;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaViewData;

    [ViewModel(typeof(QualityAssessmentOutputViewData))]
    public class QualityAssessmentOutputViewModel : ValidatingViewModel, IQualityAssessmentOutput
    {
        /// <summary>
        /// Private backing list; outside code reaches it only through the read-only CheckedElements
        /// wrapper.
        /// </summary>
        private readonly ViewModelCollection<QualityAssessmentItemViewModel> _checkedElements = new ViewModelCollection<QualityAssessmentItemViewModel>();

        public ReadOnlyObservableCollection<QualityAssessmentItemViewModel> CheckedElements { get; private set; }

        public QualityAssessmentItemViewModel CreateItemInCheckedElements(bool localInitialization)
        {
            QualityAssessmentItemViewModel newViewModel;

            // A local item is built directly and initialized with this model's entity id and this
            // model as owner; otherwise the view model service creates and initializes it. Either
            // way the item is appended at the end, unlike AddCheckedElement, which inserts at the
            // front.
            if (localInitialization)
            {
                newViewModel = new QualityAssessmentItemViewModel();
                newViewModel.InitNew(EntityId, this);
            }
            else
            {
                newViewModel = ViewModelService.InitViewModel<QualityAssessmentItemViewModel>(this, 0);
            }

            _checkedElements.Add(this, newViewModel);

            return newViewModel;
        }
        
        public void RemoveItemFromCheckedElements(QualityAssessmentItemViewModel item)
        {
            _checkedElements.Remove(item);
        }

        public QualityAssessmentOutputViewModel()
        {
            // The wrapper reflects later changes to the backing list, so it is created once here
            // rather than rebuilt on each change.
            CheckedElements = new ReadOnlyObservableCollection<QualityAssessmentItemViewModel>(_checkedElements);
            ObserveChildren(_checkedElements);
        }
        
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.AddRange(_checkedElements.Cast<ViewModel>());
            
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(CheckedElements):
                    _checkedElements.Add((QualityAssessmentItemViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // The parent link is set for every property name, including names handled by the base
            // class.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            QualityAssessmentOutputViewData data = (QualityAssessmentOutputViewData)viewData;
            
            _checkedElements.CopyFromViewDataCollection(this, data.CheckedElements);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        protected override void Validate()
        {
            ValidateCheckedElements();
        }

        private void ValidateCheckedElements()
        {
            string error = null;

            SetValidationError(nameof(CheckedElements), error);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ((QualityAssessmentOutputViewData)viewData).CheckedElements = _checkedElements.GetViewDataCollection<QualityAssessmentItemViewData>();
        }

        public void AddCheckedElement(QualityAssessmentItemViewModel assessmentItem)
        {
            if (assessmentItem.EntityId != null)
            {
                // Items match on the Id of their entity ids. An incoming item without an entity id
                // never counts as a duplicate, so it is always inserted as a new entry.
                var existingElement = _checkedElements.FirstOrDefault(e => e.EntityId != null && e.EntityId.Id == assessmentItem.EntityId.Id);
                if (existingElement != null)
                {
                    RemoveItemFromCheckedElements(existingElement);
                }
            }

            assessmentItem.OutputViewModel = this;
            _checkedElements.Insert(0, assessmentItem);

            // The count is checked after inserting, so the list tops out at 15: with 15 items a
            // new one makes 16, and the last, oldest entry is removed and also released from the
            // view model factory.
            if (_checkedElements.Count >= 16)
            {
                var elementToRemove = _checkedElements[_checkedElements.Count - 1];
                RemoveItemFromCheckedElements(elementToRemove);
                ViewModelFactory.RemoveViewModelInstanceFromFactory(elementToRemove, true);
            }

            FirePropertyChanged(nameof(CheckedElements));
        }

        public void AddCheckedElements(IEnumerable<QualityAssessmentItemViewModel> assessmentItems)
        {
            // Each item goes to the front in turn, so the last item of the input ends up first.
            foreach (var element in assessmentItems)
            {
                AddCheckedElement(element);
            }
        }

        public void InitHandler()
        {
            QualityAssessmentInfoHandler.Instance.Init();
        }
    }
}
