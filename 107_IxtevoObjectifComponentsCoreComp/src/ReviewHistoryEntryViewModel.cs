/*
 * Wraps a single review history entry around one child, an ElementHistoryEntryViewModel.
 * CopyFromViewData builds that child from ReviewHistoryEntryViewData or clears it when the data
 * holds none. AddChild can also set it directly under the name "ElementHistoryEntryView".
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ReviewHistoryEntryViewData))]
    public class ReviewHistoryEntryViewModel : ViewModel
    {
        #region ElementHistoryEntryView property
        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get { return _elementHistoryEntryView; }
            // The setter is private, so only CopyFromViewData can change the child through it. It
            // re-parents a non-null child before raising the notification.
            private set
            {
                if (_elementHistoryEntryView != value)
                {
                    _elementHistoryEntryView = value;
                    _elementHistoryEntryView?.SetParentViewModel(this);
                    FirePropertyChanged("ElementHistoryEntryView");
                }
            }
        }
        #endregion

        /// <summary>
        /// The child is added even when it is null, so the list can end with a null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();

            result.Add(_elementHistoryEntryView);

            return result;
        }

        /// <summary>
        /// Unlike the property setter, this assigns the field directly and raises no change
        /// notification. The child is still parented to this entry.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ElementHistoryEntryView")
            {
                _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var reviewHistoryEntryViewData = (ReviewHistoryEntryViewData)viewData;

            // A null ElementHistoryEntryView in the data clears the child; otherwise the factory
            // reuses or creates a view model parented to this entry.
            ElementHistoryEntryView = reviewHistoryEntryViewData.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, reviewHistoryEntryViewData.ElementHistoryEntryView) : null;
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
