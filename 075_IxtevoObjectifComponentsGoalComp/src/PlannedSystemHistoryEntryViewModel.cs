/*
 * Wraps one planned-system history entry, whose only content is a nested
 * ElementHistoryEntryViewModel. CopyFromViewData fetches or creates that nested model through
 * ViewModelFactory, and the setter makes this entry its parent. GetChildren and AddChild expose
 * the same single child to the framework.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(PlannedSystemHistoryEntryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class PlannedSystemHistoryEntryViewModel : ViewModel
    {

        #region ElementHistoryEntryView
        private ElementHistoryEntryViewModel _elementHistoryEntryView = null;

        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get
            {
                return _elementHistoryEntryView;
            }
            // Only this class assigns it. On a change, a non-null new child gets this entry as
            // parent before the notification fires; null is stored with no parent call.
            private set
            {
                if (_elementHistoryEntryView != value)
                {
                    _elementHistoryEntryView = value;
                    if (_elementHistoryEntryView != null)
                    {
                        _elementHistoryEntryView.SetParentViewModel(this);
                    }
                    FirePropertyChanged("ElementHistoryEntryView");
                }
            }
        }
        #endregion

        public PlannedSystemHistoryEntryViewModel() { }

        /// <summary>
        /// The nested element entry is appended as is, so the list holds a null item when none is
        /// set.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_elementHistoryEntryView);
            return children;
        }

        /// <summary>
        /// An "ElementHistoryEntryView" child is written straight to the field, bypassing the
        /// setter, so no change notification fires. Other names go to the base class, and the child
        /// gets this entry as parent in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ElementHistoryEntryView":
                    _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            PlannedSystemHistoryEntryViewData data = (PlannedSystemHistoryEntryViewData)viewData;

            // Null view data yields a null child; otherwise the factory returns a model for that
            // data with this entry as parent.
            ElementHistoryEntryView = data.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, data.ElementHistoryEntryView) : null;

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
