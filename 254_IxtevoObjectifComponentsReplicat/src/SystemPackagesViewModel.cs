/*
 * Holds a system's root packages as child view models, loaded from a SystemPackagesViewData, and
 * shows them both read-only and through a composite list for a tree view with a chosen sort order.
 * The constructor wraps the private collection before building SubElements, so the composite list
 * is given that same collection. AddChild and CopyFromViewData both fill the collection, and
 * GetChildren reports it to the base class.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(SystemPackagesViewData))]
    public class SystemPackagesViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The only writable store for root packages; RootPackages and SubElements are both built
        /// over it.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _rootPackages = new ViewModelCollection<ViewModel>();
        private ObservableCompositeList _subElements;
        /// <summary>
        /// Stays Stereotype until the setter is given a different value.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Stereotype;

        public SystemPackagesViewModel()
            : base()
        {
            // Must come before InitSubElements, which reads RootPackages; in the other order the
            // composite list would be handed null.
            RootPackages = new ReadOnlyObservableCollection<ViewModel>(_rootPackages);

            InitSubElements();
            ObserveChildren(_rootPackages);
        }

        private void InitSubElements()
        {
            var compositeList = new ObservableCompositeList();
            // RootPackages is the only list added, so SubElements holds exactly the root packages.
            compositeList.AddList(RootPackages);

            _subElements = compositeList;
        }

        public ObservableCompositeList SubElements => _subElements;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                // Assigning the current criteria again raises no notification.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        public ReadOnlyObservableCollection<ViewModel> RootPackages { get; private set; }

        protected override void Validate()
        {
            ValidateRootPackages();
            ValidateSubElementsSortCriteria();
        }

        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            // The base children come first, then every root package.
            var result = base.GetChildren();

            result.AddRange(_rootPackages.Cast<ViewModel>());

            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children tagged RootPackages go into the private collection and all others go to the
            // base class; either way this model becomes their parent afterwards.
            if (propertyName == nameof(RootPackages))
            {
                _rootPackages.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (SystemPackagesViewData)viewData;

            // Only RootPackages are read, with this model as owner; the sort criteria come from no
            // view data.
            _rootPackages.CopyFromViewDataCollection<ViewData>(this, typedViewData.RootPackages);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Nothing is written back; the cast only throws InvalidCastException if the view data
            // has another type.
            var typedViewData = (SystemPackagesViewData)viewData;
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this model's own id, or nothing when it has none.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateRootPackages()
        {
            // Passes null as the error for RootPackages; no rule is checked.
            string validationError = null;
            SetValidationError(nameof(RootPackages), validationError);
        }

        private void ValidateSubElementsSortCriteria()
        {
            // Passes null as the error for SubElementsSortCriteria; no rule is checked.
            string validationError = null;
            SetValidationError(nameof(SubElementsSortCriteria), validationError);
        }
    }
}
