/*
 * Represents one row of a document's history: a DataFormat string plus an optional
 * ElementHistoryEntryViewModel child built from DocumentHistoryEntryViewData. The child is linked
 * back to this entry as its parent whether it arrives through CopyFromViewData or through the
 * framework's AddChild, and GetChildren reports it so tree walks reach it.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;


namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    [ViewModel(typeof(DocumentHistoryEntryViewData))]
    public class DocumentHistoryEntryViewModel : ViewModel
    {
        #region Fields to back GUI properties

        private String _dataFormat;
        private ElementHistoryEntryViewModel _elementHistoryEntryView;
        #endregion

        #region GUI properties
        public String DataFormat
        {
            get { return _dataFormat; }
            internal set
            {
                if (_dataFormat != value)
                {
                    _dataFormat = value;
                    FirePropertyChanged("DataFormat");
                }
            }
        }

        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get { return _elementHistoryEntryView; }
            private set
            {
                // Only a different reference is stored; a non-null child is attached to this entry
                // before PropertyChanged fires, so listeners see it already parented.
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

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // The element child is appended as it stands, after the base children.
            children.Add(_elementHistoryEntryView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if (propertyName == "ElementHistoryEntryView")
            {
                // The field is set directly here, bypassing the setter, so no PropertyChanged is
                // raised; the parent link is still set below.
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
            var me = (DocumentHistoryEntryViewData)viewData;
            DataFormat = me.DataFormat;
            // A null ElementHistoryEntryView in the view data clears the child; otherwise
            // ViewModelFactory.GetOrCreate supplies its view model, and the private setter
            // attaches and announces it.
            ElementHistoryEntryView = me.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, me.ElementHistoryEntryView) : null;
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
