/*
 * Wraps a single ElementHistoryEntryViewModel as the one child of a pattern history entry.
 * CopyFromViewData obtains that child from ViewModelFactory when the view data carries one and
 * clears it otherwise. GetChildren and AddChild expose and rebuild the child for the framework's
 * hierarchy handling.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(PatternHistoryEntryViewData))]
    public class PatternHistoryEntryViewModel : ViewModel
    {
        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get
            {
                return this._elementHistoryEntryView;
            }
            // The setter is private, so only loading changes it. A non-null entry is made a child
            // of this model before the notification fires.
            private set
            {
                if (this._elementHistoryEntryView != value)
                {
                    this._elementHistoryEntryView = value;
                    if (this._elementHistoryEntryView != null)
                    {
                        this._elementHistoryEntryView.SetParentViewModel(this);
                    }
                    FirePropertyChanged("ElementHistoryEntryView");
                }
            }
        }

        /// <summary>
        /// Adds the field as it stands, so when no entry is set the list contains a null element.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            list.Add(this._elementHistoryEntryView);

            return list;
        }

        /// <summary>
        /// Assigns the field directly, bypassing the setter, so no change notification is raised
        /// here. The parent link is still set for every child passed in.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ElementHistoryEntryView":
                    this._elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            PatternHistoryEntryViewData patternHistoryEntryViewData = (PatternHistoryEntryViewData)viewData;

            // Goes through the setter, so the parent link and the notification happen only when
            // the reference actually changes.
            ElementHistoryEntryView = (patternHistoryEntryViewData.ElementHistoryEntryView != null) ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, patternHistoryEntryViewData.ElementHistoryEntryView) : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public PatternHistoryEntryViewModel()
        {
        }
    }
}
