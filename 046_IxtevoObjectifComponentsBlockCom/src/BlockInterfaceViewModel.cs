/*
 * Holds a block interface element for display: its name, its stereotype name, id and hierarchy, a
 * current-state child and a list of operation view models. CopyFromViewData fills the plain values
 * through the internal setters. It gets the state child from ViewModelFactory and synchronises the
 * operations with the view data's collection. The operations live in a private list that outside
 * code sees through the read-only Operations wrapper and through SubElements. SubElements is a
 * composite list that the constructor builds once over Operations. Setters raise notifications
 * only on change and run no validation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(BlockInterfaceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic)]
    public class BlockInterfaceViewModel : ViewModel
    {
        #region Properties

        private string _name;

        public string Name
        {
            get { return _name; }
            internal set
            {
                if( _name != value )
                {
                    _name = value;
                    FirePropertyChanged( "Name" );
                }
            }
        }
        
        private string _stereoTypeName;

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if( _stereoTypeName != value )
                {
                    _stereoTypeName = value;
                    FirePropertyChanged( "StereoTypeName" );
                }
            }
        }

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            // Stores every value it is given, but notifies only when the old value was null and
            // the new one is not, or when EqualsIgnoreVersion reports the old value differs from
            // the new one.
            internal set
            {
                var tmpValue = _stereoTypeId;

                _stereoTypeId = value;

                if ((tmpValue == null && _stereoTypeId != null) ||
                    (tmpValue != null && !tmpValue.EqualsIgnoreVersion(_stereoTypeId) ) )
                    FirePropertyChanged( "StereoTypeId" );
            }
        }
        
        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if( _stereoTypeHierarchy != value )
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged( "StereoTypeHierarchy" );
                }
            }
        }

        /// <summary>
        /// The state child comes from ViewModelFactory.GetOrCreate for nested view data and is
        /// cleared when the view data has none.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData )
        {
            var blockInterfaceViewData = ( BlockInterfaceViewData )viewData;
            Name = blockInterfaceViewData.Name;
            StereoTypeName = blockInterfaceViewData.StereoTypeName;
            StereoTypeId = blockInterfaceViewData.StereoTypeId;
            StereoTypeHierarchy = blockInterfaceViewData.StereoTypeHierarchy;
            CurrentElementStateView = blockInterfaceViewData.CurrentElementStateView != null
                                          ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>( this,
                                                                                blockInterfaceViewData.CurrentElementStateView )
                                          : null;

			// Synchronises the private operations list with the view data's operations, passing
			// this view model as owner.
			_operations.CopyFromViewDataCollection( this, blockInterfaceViewData.Operations );
        }
        
        /// <summary>
        /// Only this class writes to the list; Operations and SubElements expose it read-only.
        /// </summary>
        private readonly ViewModelCollection<BlockInterfaceOperationViewModel> _operations = new ViewModelCollection<BlockInterfaceOperationViewModel>();

        /// <summary>
        /// Builds the composite over Operations, so Operations must already be assigned; the
        /// constructor keeps that order.
        /// </summary>
        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            subElements.AddList( Operations );
            _subElements = subElements;
        }

        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }


        private CurrentElementStateViewModel _currentElementStateView;

        public CurrentElementStateViewModel CurrentElementStateView
        {
            get
            {
                return _currentElementStateView;
            }
            // Compares by reference and sets the parent only for a non-null value; AddChild
            // bypasses this setter and writes the field directly.
            private set
            {
                if( !ReferenceEquals( _currentElementStateView, value ) )
                {
                    _currentElementStateView = value;
                    if( _currentElementStateView != null )
                    {
                        _currentElementStateView.SetParentViewModel( this );
                    }
                    FirePropertyChanged( "CurrentElementStateView" );
                }
            }
        }

        /// <summary>
        /// Lists the state child, then every operation in collection order, after the base
        /// children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
			children.Add(_currentElementStateView);
			children.AddRange(_operations);
			return children;
        }

        /// <summary>
        /// Yields up to two ids, own first and stereotype second, skipping either one while it is
        /// null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            
			if (StereoTypeId != null)
				yield return StereoTypeId;
        }
        
        public ReadOnlyObservableCollection<BlockInterfaceOperationViewModel> Operations { get; private set; }

        #endregion

        #region PropertyBrowser

        /// <summary>
        /// Expansion flag for the property browser; CopyFromViewData does not touch it, so it keeps
        /// its value when view data is reloaded.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if( _isExpanded != value )
                {
                    _isExpanded = value;
                    FirePropertyChanged( "IsExpanded" );
                }
            }
        }
        private bool _isExpanded;

        /// <summary>
        /// Routes the child by property name: the state child goes into its field, an operation is
        /// appended to the list, anything else goes to the base; every child gets this view model
        /// as parent.
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            if( propertyName == "CurrentElementStateView" )
            {
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            }
            else if ( propertyName == "Operations" )
            {
                _operations.Add( (BlockInterfaceOperationViewModel)childViewModel );
            }
            else
            {
                base.AddChild( childViewModel, propertyName );
            }
            childViewModel.SetParentViewModel( this );
        }

		/// <summary>
		/// The read-only wrapper must exist before InitSubElements adds it to the composite list.
		/// </summary>
		public BlockInterfaceViewModel()
		{
			Operations = new ReadOnlyObservableCollection<BlockInterfaceOperationViewModel>(_operations);
			InitSubElements();
		}

        #endregion
	}
}
