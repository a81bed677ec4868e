/*
 * Holds a project node of the organization browser tree: its name, stereotype data, expansion
 * state and sort criteria, and a list of contained value stream view models. The value streams
 * live in a private ViewModelCollection, exposed read-only through ContainedValueStreams and, as
 * the only list, through SubElements. CopyFromViewData fills the name, the stereotype fields and
 * the value streams from an OrganizationBrowserProjectViewData, and AddChild routes incoming
 * children by property name. The class derives from ViewModel rather than ValidatingViewModel, and
 * its setters raise PropertyChanged without any validation step.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    [ViewModel(typeof(OrganizationBrowserProjectViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class OrganizationBrowserProjectViewModel : ViewModel
    {
        #region constructor

        public OrganizationBrowserProjectViewModel()
        {
            ContainedValueStreams = new ReadOnlyObservableCollection<ValueStreamViewModel>(_containedValueStreams);

            // InitSubElements adds the backing collection directly rather than the wrapper, so it
            // does not depend on ContainedValueStreams being assigned first.
            InitSubElements();
        }

        private void InitSubElements()
        {
            ObservableCompositeList subElements = new ObservableCompositeList();

            subElements.AddList(_containedValueStreams);
            _subElements = subElements;
        }

        #endregion

        #region Public Properties

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Projects sort their value streams by name by default, while the root defaults to
        /// ByIxtevoStandard.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                // The value is stored and announced only when it differs from the current one, and
                // no validation runs.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria)); // RIA_GENERATED
                }
            }
        }

        /// <summary>
        /// Expansion state is held only here. CopyFromViewData does not set it, so a refresh from
        /// view data leaves it unchanged.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        // RIA_GENERATED_ID=79728fd134d048c08ad0d8137e1d67d5
        public string Name
        {
            get { return _name; }
            // The internal setters on Name, StereoTypeName, StereoTypeId and StereoTypeHierarchy
            // make these properties read-only to code outside the assembly; within this class,
            // CopyFromViewData is what sets them.
            internal set
            {
                if (_name != value) // RIA_GENERATED_TYPE=ria_basetype_text
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name)); // RIA_GENERATED
                }
            }
        }

        // RIA_GENERATED_ID=0e3c9afeac68477aaa3ad25e8990c4e9
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value) // RIA_GENERATED_TYPE=ria_basetype_text
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName)); // RIA_GENERATED
                }
            }
        }

        // RIA_GENERATED_ID=cf778ce366694915ae9457ff0abba25d
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // Always stores the new id. PropertyChanged fires for null to non-null, or when a
                // non-null old id is not EqualsIgnoreVersion-equal to the new one, so a change of
                // version alone stays silent.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if(oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId)); // RIA_GENERATED
                }
            }
        }



        // RIA_GENERATED_ID=6c933161fdd64fbe85fbb9b2d3e02740
        private readonly ViewModelCollection<ValueStreamViewModel> _containedValueStreams = new ViewModelCollection<ValueStreamViewModel>();

        // RIA_GENERATED_ID=1982a603179d401b97dc73427fe7229c
        public ReadOnlyObservableCollection<ValueStreamViewModel> ContainedValueStreams { get; private set; }

        #endregion

        #region CopyFromViewData

        /// <summary>
        /// Each scalar goes through its setter, so listeners hear only about values that changed.
        /// The value stream collection is refreshed last, with this view model passed in.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (OrganizationBrowserProjectViewData)viewData;
            Name = vd.Name; // RIA_GENERATED 
            StereoTypeName = vd.StereoTypeName; // RIA_GENERATED
            StereoTypeId = vd.StereoTypeId; // RIA_GENERATED
            StereoTypeHierarchy = vd.StereoTypeHierarchy; // RIA_GENERATED
            // RIA_GENERATED_ID=bf40ebc0f3df4fd189f730a0b2164dd0
            _containedValueStreams.CopyFromViewDataCollection(this, vd.ContainedValueStreams);
            // RIA_GENERATED_END_OF_VALIDATION_CODE
        }
        #endregion

        #region GetObservedEntityIds

        /// <summary>
        /// Yields EntityId and then StereoTypeId, each only when it is not null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)        // cache StereoTypeId
                yield return StereoTypeId;
        }

        #endregion

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        // RIA_GENERATED_ID=4bf0471821b74744983b5f22094ff0b2
        #region Validation
        protected override List<ViewModel> GetChildren()
        {
            // Appends the value streams after whatever the base class lists as children.
            var children = base.GetChildren();
            children.AddRange(_containedValueStreams.Cast<ViewModel>()); // RIA_GENERATED_TYPE=validation_list
            return children;
        }

        /// <summary>
        /// Only "ContainedValueStreams" is handled here, and its cast throws for anything that is
        /// not a ValueStreamViewModel. Other names go to the base AddChild, and in both cases the
        /// child's parent is set to this instance.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ContainedValueStreams")
            {
                _containedValueStreams.Add((ValueStreamViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            //---RIA_GENERATED_END_OF_VALIDATION_CODE---//
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        #region Fields
        // RIA_GENERATED_ID=580ce0019ff34914b0a28bf6d8e05160
        private string _name;
        // RIA_GENERATED_ID=d50b3d6922b04d0f98b67ea0830e2471
        private string _stereoTypeName;
        // RIA_GENERATED_ID=67ac4fdb134b421ebd1642dfeb5725c9
        private EntityId _stereoTypeId;

        private ObservableCompositeList _subElements;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        private bool _isExpanded;
        private string _stereoTypeHierarchy;
        #endregion Fields
    }
}
