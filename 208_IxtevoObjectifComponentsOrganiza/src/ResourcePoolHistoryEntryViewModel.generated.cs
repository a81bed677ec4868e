/*
 * Wraps one history entry whose only content is a single ElementHistoryEntryViewModel child, and
 * exposes that child to the framework's tree walks. The child arrives in one of two ways.
 * CopyFromViewData obtains it from ViewModelFactory and assigns it through the private setter,
 * which raises an event on change. AddChild stores it straight into the field without an event. In
 * both cases this model becomes the child's parent.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>View model for ResourcePoolHistoryEntryViewData</summary>
    [ViewModel( typeof( ResourcePoolHistoryEntryViewData ) )]
    public partial class ResourcePoolHistoryEntryViewModel : ViewModel
    {
        #region Properties

        private Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel _elementHistoryEntryView;

        #region Child properties with backing field

        #region Non-content, non-highest, non-multiple
        /// <inheritdoc cref = "ResourcePoolHistoryEntryViewData"/>
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get
            {
                return _elementHistoryEntryView;
            }
            
            // The private setter raises an event only when the reference changes. It attaches this
            // model as parent only when the new child is non-null.
            private set
            {
                if ( _elementHistoryEntryView != value )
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
        #endregion Non-content, non-highest, non-multiple
        #endregion Child properties with backing field


        #endregion Properties

        #region Child properties with backing field
        /// <inheritdoc />
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childViewModels = base.GetChildren();

            
            #pragma warning disable 108
            // The single child is appended after the base children, as it stands.
            childViewModels.Add(_elementHistoryEntryView);
            #pragma warning restore 108
            

            return childViewModels;
        }

        /// <inheritdoc />
        protected override void AddChild(ViewModel childViewModel, string propertyName )
        {
            if ( propertyName == "ElementHistoryEntryView")
            {
                // Writes the field directly, bypassing the setter, so this path raises no
                // ElementHistoryEntryView change event.
                _elementHistoryEntryView = ( ElementHistoryEntryViewModel ) childViewModel;
            }
            else
            {
                base.AddChild ( childViewModel, propertyName );
            }

            childViewModel.SetParentViewModel ( this );
        }

        #endregion Child properties with backing field

        /// <summary>
        /// Initialize a new ResourcePoolHistoryEntryViewModel instance.</summary>
        public ResourcePoolHistoryEntryViewModel()
        {
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData )
        {
            Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ResourcePoolHistoryEntryViewData data =  ( Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.ResourcePoolHistoryEntryViewData ) viewData;
            // A null entry in the view data clears the child. Otherwise GetOrCreate is called with
            // this model and the data entry, and the setter decides whether anything changed.
            this.ElementHistoryEntryView = data.ElementHistoryEntryView == null ? null : ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, data.ElementHistoryEntryView);
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazy iterator that yields this model's entity id when it has one.
            if ( this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
    }
}
