#region Package Ixtevo.Objectif.Components.UseCaseComponent

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
#endregion
#region Views: Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramViewData
#region Views: Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramViewData
#endregion
#endregion

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof(UseCaseDiagramViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic)]
    public class UseCaseDiagramViewModel : ViewModel
    {
        #region region region routing constants: ReadOnly properties



        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get
            {
                return CommandExtensionKind.ExcludeCommand | CommandExtensionKind.Tracing;
            }
        }


        #endregion




        #region routed ViewModel-properties: Accessor

        public string StereoTypeName
        {
            get
            {
#if !PERF_COUNT
                return _stereoTypeName;
#else
                int targetDepth = PerfCountCreateEntry("get_StereoTypeName");
                try
                {
                    return _stereoTypeName;
                }
                finally
                {
                    PerfCountLeaveEntry("get_StereoTypeName", targetDepth);
                }
#endif
            }

            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

/*PROTECTED REGION ID(U_Ixtevo.Objectif.Components.UseCaseComponent1.UseCaseDiagramViewModel:StereoTypeId) ENABLED START*/

        public EntityId StereoTypeId
        {
            get
            {
#if !PERF_COUNT
                return _stereoTypeId;
#else
			int targetDepth = PerfCountCreateEntry( "get_StereoTypeId" );
				try
				{
					return  _stereoTypeId;
				}
				finally
				{
					PerfCountLeaveEntry( "get_StereoTypeId", targetDepth );
				}
#endif
            }

            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) ||
                   (oldValue != null &&
                    !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
/*PROTECTED REGION END*/

        protected override void CopyFromViewData(ViewData viewData)
        {

            UseCaseDiagramViewData persistentViewData = (UseCaseDiagramViewData)viewData;

            Name = persistentViewData.Name;
            StereoTypeName = persistentViewData.StereoTypeName;
            StereoTypeId = persistentViewData.StereoTypeId;
            StereoTypeHierarchy = persistentViewData.StereoTypeHierarchy;
            CurrentElementStateView = persistentViewData.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, persistentViewData.CurrentElementStateView) : null;

            _additionalChildren.CopyFromViewDataCollection(this, persistentViewData.AdditionalChildren);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {

                yield return StereoTypeId;

            }
        }

        public string Name
        {
            get
            {
#if !PERF_COUNT
                return _name;
#else
 int targetDepth = PerfCountCreateEntry( "get_Name" );
 try
 {
	 return _name;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_Name", targetDepth );
 }
#endif
            }

            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        
        public string StereoTypeHierarchy
        {
            get
            {
#if !PERF_COUNT
                return _stereoTypeHierarchy;
#else
 int targetDepth = PerfCountCreateEntry( "get_StereoTypeHierarchy" );
 try
 {
	 return _stereoTypeHierarchy;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_StereoTypeHierarchy", targetDepth );
 }
#endif
            }

            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        
        
        private ObservableCompositeList _subElements = new ObservableCompositeList();

        public ObservableCompositeList SubElements
        {
            get
            {
#if !PERF_COUNT
                return _subElements;
#else
 int targetDepth = PerfCountCreateEntry( "get_SubElements" );
 try
 {
	 return _subElements;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_SubElements", targetDepth );
 }
#endif
            }

        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
#if !PERF_COUNT
                return _subElementsSortCriteria;
#else
 int targetDepth = PerfCountCreateEntry( "get_SubElementsSortCriteria" );
 try
 {
	 return _subElementsSortCriteria;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_SubElementsSortCriteria", targetDepth );
 }
#endif
            }

            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        public bool IsExpanded
        {
            get
            {
#if !PERF_COUNT
                return _isExpanded;
#else
 int targetDepth = PerfCountCreateEntry( "get_IsExpanded" );
 try
 {
	 return _isExpanded;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_IsExpanded", targetDepth );
 }
#endif
            }

            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        public CurrentElementStateViewModel CurrentElementStateView
        {
            get
            {
#if !PERF_COUNT
                return _currentElementStateView;
#else
 int targetDepth = PerfCountCreateEntry( "get_CurrentElementStateView" );
 try
 {
	 return _currentElementStateView;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_CurrentElementStateView", targetDepth );
 }
#endif
            }

            private set
            {
                if (_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    if (_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }
                    FirePropertyChanged("CurrentElementStateView");
                }
            }
        }
        #endregion
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.Add(_currentElementStateView);

            children.AddRange(_additionalChildren.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "CurrentElementStateView")
            {
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            }
            else if (propertyName == "AdditionalChildren")
            {
                _additionalChildren.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        #region AdditionalChildren

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

        #endregion

        public UseCaseDiagramViewModel()
        {
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            InitSubElements();
        }

        private void InitSubElements()
        {
            ObservableCompositeList subElements = new ObservableCompositeList();
            subElements.AddList(AdditionalChildren);

            _subElements = subElements;
        }
        #region Inherited
        #endregion
        #region Members

        
        
        
#pragma warning disable 169
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private TreeViewSortCriteria _subElementsSortCriteria;
        private bool _isExpanded;
        private string _name;
        private string _stereoTypeHierarchy;
        private CurrentElementStateViewModel _currentElementStateView;
#pragma warning restore 169
        #endregion



    }
}
#region Package Ixtevo.Objectif.Components.UseCaseComponent



#endregion
