/*
 * Represents one block history entry carrying a single ElementHistoryEntryViewModel child.
 * CopyFromViewData fetches that child through ViewModelFactory.GetOrCreate when the data has one,
 * and sets null otherwise. The private setter parents the child to this entry and notifies.
 * AddChild and GetChildren restore and list the same child for the base class's tree handling.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(BlockHistoryEntryData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class BlockHistoryEntryModel : ViewModel
    {
        #region Private fields

        private ElementHistoryEntryViewModel _elementHistoryEntryView;
        #endregion

        #region Constructors

        public BlockHistoryEntryModel()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
		/// Gets the ElementHistoryEntryView.
		/// </summary>
        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get { return _elementHistoryEntryView; }
            // Nothing happens when the same instance is assigned again; a new non-null value is
            // parented here before the event, and null simply clears the field.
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

        #region Protected methods

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_elementHistoryEntryView);


            return children;
        }

        /// <summary>
        /// The field is written directly when the child is restored, so no change event fires; the
        /// parent link is set after the switch regardless of the property name.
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
            var data = (BlockHistoryEntryData)viewData;
            // Example: if the data's ElementHistoryEntryView is null, the property becomes null;
            // otherwise it is the factory's model for that data under this entry.
            ElementHistoryEntryView = (data.ElementHistoryEntryView != null) ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, data.ElementHistoryEntryView) : null;

        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion
    }
}
