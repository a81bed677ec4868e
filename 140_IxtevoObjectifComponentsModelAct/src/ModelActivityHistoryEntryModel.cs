/*
 * Wraps one element history entry as a child view model built from ModelActivityHistoryEntryData.
 * CopyFromViewData creates or reuses the child through ViewModelFactory and assigns it through the
 * private setter, which parents it to this model and raises a notification; AddChild offers a
 * second path that stores the child without a notification. GetChildren exposes the child to the
 * base tree, and only this model's own id is observed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    [ViewModel(typeof(ModelActivityHistoryEntryData))]
    public class ModelActivityHistoryEntryModel : ViewModel
    {
        public ModelActivityHistoryEntryModel() { }

        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get =>
                _elementHistoryEntryView;
            private set
            {
                // Reference comparison: assigning the same instance does nothing, and a null value
                // is stored without any parent call.
                if (_elementHistoryEntryView != value)
                {
                    _elementHistoryEntryView = value;
                    _elementHistoryEntryView?.SetParentViewModel(this);
                    FirePropertyChanged();
                }
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            // Appended whether or not the field is null.
            list.Add(_elementHistoryEntryView);
            return list;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ElementHistoryEntryView):
                    // Writes the field directly, bypassing the setter, so no property-changed
                    // notification fires on this path.
                    _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Runs after either branch, so children handed on to the base are parented to this
            // model as well.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ModelActivityHistoryEntryData data = (ModelActivityHistoryEntryData)viewData;

            ElementHistoryEntryView = data.ElementHistoryEntryView is null ? null : ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, data.ElementHistoryEntryView);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
