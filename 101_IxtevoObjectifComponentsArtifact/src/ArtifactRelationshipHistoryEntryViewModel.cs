/*
 * Wraps one relationship history entry around a single ElementHistoryEntryViewModel child, the
 * same type the artifact history entry uses. CopyFromViewData gets or creates the child from view
 * data, or sets it to null when the data has none. The setter makes this entry the child's parent,
 * and GetChildren and AddChild hand the child to and from the framework by property name.
 */
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels
{
    [ViewModel(typeof (ArtifactRelationshipHistoryEntryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class ArtifactRelationshipHistoryEntryViewModel : ViewModel
    {
        /// <summary>
        /// The setter is private and compares by reference. A non-null value gets this entry as
        /// parent before the change event, while null just fires the event.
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

        /// <summary>
        /// The child is appended even when null, so callers of GetChildren may meet a null element.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var resultChildren = base.GetChildren();
            resultChildren.Add(_elementHistoryEntryView);
            return resultChildren;
        }

        /// <summary>
        /// Under "ElementHistoryEntryView" the field is written directly, bypassing the setter, so
        /// no change event fires, but the parent is still set after the switch.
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
        /// The cast throws for any other data type. Missing element data clears the child instead
        /// of keeping the previous one.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ArtifactRelationshipHistoryEntryViewData realViewData = (ArtifactRelationshipHistoryEntryViewData)viewData;
            ElementHistoryEntryView = realViewData.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, realViewData.ElementHistoryEntryView) : null;
        }

        /// <summary>
        /// Yields the entry's own id when present, and nothing when EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

        }

        public ArtifactRelationshipHistoryEntryViewModel()
        {
        }
    }
}
