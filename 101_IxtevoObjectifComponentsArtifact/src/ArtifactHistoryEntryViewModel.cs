/*
 * Wraps one artifact history entry around a single ElementHistoryEntryViewModel child.
 * CopyFromViewData either gets or creates that child from the entry's view data or clears it when
 * the data has none, and the property setter makes this entry the child's parent. GetChildren and
 * AddChild expose the child to the framework and restore it by property name.
 */
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels
{
    [ViewModel(typeof (ArtifactHistoryEntryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class ArtifactHistoryEntryViewModel : ViewModel
    {
        /// <summary>
        /// The setter is private and compares by reference. A non-null child is given this entry as
        /// parent before the change event fires, while setting null fires the event with no parent
        /// call.
        /// </summary>
        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get { return _elementHistoryEntryView; }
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

        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        public ArtifactHistoryEntryViewModel()
        {
        }

        /// <summary>
        /// The child is added even when it is null, so the returned list can hold a null element.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var resultChildren = base.GetChildren();
            resultChildren.Add(_elementHistoryEntryView);
            return resultChildren;
        }

        /// <summary>
        /// The "ElementHistoryEntryView" case writes the field directly and bypasses the setter, so
        /// no change event fires; the parent is still set after the switch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ElementHistoryEntryView":
                    {
                        _elementHistoryEntryView = (ElementHistoryEntryViewModel) childViewModel;
                        break;
                    }
                default:
                    {
                        base.AddChild(childViewModel, propertyName);
                        break;
                    }
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The cast throws for any other data type. When the data carries no element entry, the
        /// property becomes null and an existing child is dropped.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ArtifactHistoryEntryViewData realViewData = (ArtifactHistoryEntryViewData)viewData;
            ElementHistoryEntryView = realViewData.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, realViewData.ElementHistoryEntryView) : null;
        }

        /// <summary>
        /// Yields this entry's own id when it has one, and nothing otherwise.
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
