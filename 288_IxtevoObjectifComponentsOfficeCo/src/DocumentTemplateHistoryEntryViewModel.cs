/*
 * Represents one row of a document template's history: a DataFormat string and an optional
 * ElementHistoryEntryViewModel child filled from DocumentTemplateHistoryEntryViewData. Whether the
 * child comes through CopyFromViewData or the framework's AddChild, it is linked back to this
 * entry as parent, and GetChildren lists it so tree walks find it.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    [ViewModel(typeof(DocumentTemplateHistoryEntryViewData))]
    public class DocumentTemplateHistoryEntryViewModel : ViewModel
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
                // A new, different reference is stored and, if not null, parented to this entry
                // before PropertyChanged fires, so listeners see an attached child.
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
            // The single element child is added as it stands, after the base children.
            children.Add(_elementHistoryEntryView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if (propertyName == "ElementHistoryEntryView")
            {
                // Assigning the field directly skips the setter, so this path raises no
                // PropertyChanged; the parent is still set afterwards.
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
            var me = (DocumentTemplateHistoryEntryViewData)viewData;
            DataFormat = me.DataFormat;
            // Null in the view data clears the child; otherwise ViewModelFactory.GetOrCreate
            // provides the view model, and the private setter parents and announces it.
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
