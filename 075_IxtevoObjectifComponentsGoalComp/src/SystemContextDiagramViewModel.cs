/*
 * Represents a system context diagram as a tree node bound to SystemContextDiagramViewData. It
 * carries a name, stereotype name, id and hierarchy, an expansion flag, a sort setting, a current
 * element state child and a list of additional children. The constructor wraps the private child
 * collection in a read-only view and builds SubElements over that view. CopyFromViewData fills the
 * properties and the child list from view data, while CopyToViewData writes back only Name and
 * StereoTypeId. None of the validators ever reports an error.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(SystemContextDiagramViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
    public class SystemContextDiagramViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Command extensions are limited to the diagram and project kinds, combined as flags.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds => CommandExtensionKind.Diagram | CommandExtensionKind.Project;
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;

        /// <summary>
        /// The constructor replaces this initial list with the one built by InitSubElements.
        /// </summary>
        private ObservableCompositeList _subElements = new ObservableCompositeList();
        private TreeViewSortCriteria _subElementsSortCriteria;
        private bool _isExpanded;
        private string _stereoTypeHierarchy;
        /// <summary>
        /// Mutable backing store for the children; outside code sees it only through the read-only
        /// AdditionalChildren wrapper.
        /// </summary>
        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

        /// <summary>
        /// Order matters here: AdditionalChildren must be created before InitSubElements reads it,
        /// otherwise AddList would receive null.
        /// </summary>
        public SystemContextDiagramViewModel()
        {
            this.AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(this._additionalChildren);
            InitSubElements();
            // The mutable collection itself, not the read-only wrapper, is handed to
            // ObserveChildren.
            ObserveChildren(this._additionalChildren);
        }

        /// <summary>
        /// Builds a fresh composite list whose only source is the read-only AdditionalChildren
        /// view, so children added to the backing collection appear through that view.
        /// </summary>
        private void InitSubElements()
        {
            ObservableCompositeList subElements = new ObservableCompositeList();
            subElements.AddList(this.AdditionalChildren);
            this._subElements = subElements;
        }

        public ObservableCompositeList SubElements
        {
            get { return this._subElements; }
        }

        /// <summary>
        /// Sort criteria and IsExpanded hold tree display state only: they skip Validate and are
        /// not copied to or from view data.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return this._subElementsSortCriteria; }
            set
            {
                if (this._subElementsSortCriteria != value)
                {
                    this._subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }
        public bool IsExpanded
        {
            get { return this._isExpanded; }
            set
            {
                if (this._isExpanded != value)
                {
                    this._isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }
            }
        }
        public string Name
        {
            get { return this._name; }
            set
            {
                if (this._name != value)
                {
                    this._name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The setter is internal, so only code in the same assembly, such as CopyFromViewData, can
        /// change the stereotype name.
        /// </summary>
        public string StereoTypeName
        {
            get { return this._stereoTypeName; }
            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// The value is always stored and validated, but the notification fires only when the
        /// referenced entity changes under EqualsIgnoreVersion. For example, the same stereotype at
        /// a newer version updates silently.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return this._stereoTypeId; }
            set
            {
                EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                Validate();
                if ((oldValue == null && this._stereoTypeId != null) 
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                  FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// All eight validators pass null, so this model never reports a validation error, although
        /// Validate still runs after each changed data property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateAdditionalChildren();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
            ValidateCurrentElementStateView();
        }

        private void ValidateName()
        {
            string errorMessage = null;

            SetValidationError("Name", errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;

            SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;

            SetValidationError("StereoTypeId", errorMessage);
        }

        /// <summary>
        /// The current element state view is created via ViewModelFactory, or cleared when absent.
        /// The additional children are refreshed by CopyFromViewDataCollection, which receives this
        /// model as owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataCast = (SystemContextDiagramViewData)viewData;
            this.Name = viewDataCast.Name;
            this.StereoTypeName = viewDataCast.StereoTypeName;
            this.StereoTypeId = viewDataCast.StereoTypeId;
            this.StereoTypeHierarchy = viewDataCast.StereoTypeHierarchy;
            this.CurrentElementStateView = viewDataCast.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, viewDataCast.CurrentElementStateView) : null;
            this._additionalChildren.CopyFromViewDataCollection(this, viewDataCast.AdditionalChildren);
        }

        /// <summary>
        /// Only Name and StereoTypeId go back into the view data; the stereotype name, hierarchy
        /// and children flow only inward.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataCast = (SystemContextDiagramViewData)viewData;
            viewDataCast.Name = this.Name;
            viewDataCast.StereoTypeId = this.StereoTypeId;
        }

        /// <summary>
        /// Yields up to two ids, the own EntityId first and then StereoTypeId, skipping whichever
        /// is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if ( this.StereoTypeId != null )
            {
                yield return this.StereoTypeId;
            }
        }
        public string StereoTypeHierarchy
        {
            get { return this._stereoTypeHierarchy; }
            set
            {
                if (this._stereoTypeHierarchy != value)
                {
                    this._stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;

            SetValidationError("StereoTypeHierarchy", errorMessage);
        }

        /// <summary>
        /// Live read-only view over the private child collection, assigned once in the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        private void ValidateAdditionalChildren()
        {
            string errorMessage = null;

            SetValidationError("AdditionalChildren", errorMessage);
        }
        /// <summary>
        /// After the base children it lists the current element state view, then every additional
        /// child in collection order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(this._currentElementStateView);
            children.AddRange(this._additionalChildren.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// CurrentElementStateView is written straight to its field without validation or
        /// notification. AdditionalChildren appends, so each call grows the list by one, and the
        /// change is visible through the read-only view.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "CurrentElementStateView":
                    this._currentElementStateView = (CurrentElementStateViewModel)childViewModel;
                    break;
                case "AdditionalChildren":
                    this._additionalChildren.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }
        private CurrentElementStateViewModel _currentElementStateView;
        /// <summary>
        /// Only CopyFromViewData goes through this private setter; a non-null value is parented to
        /// this model before validation and the change notification.
        /// </summary>
        public CurrentElementStateViewModel CurrentElementStateView
        {
            get
            {
                return this._currentElementStateView;
            }

            private set
            {
                if (this._currentElementStateView != value)
                {
                    this._currentElementStateView = value;
                    if (this._currentElementStateView != null)
                    {
                        this._currentElementStateView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("CurrentElementStateView");
                }
            }
        }

        private void ValidateSubElementsSortCriteria()
        {
            string errorMessage = null;

            SetValidationError("SubElementsSortCriteria", errorMessage);
        }

        private void ValidateIsExpanded()
        {
            string errorMessage = null;

            SetValidationError("IsExpanded", errorMessage);
        }
        private void ValidateCurrentElementStateView()
        {
            string errorMessage = null;

            SetValidationError("CurrentElementStateView", errorMessage);
        }
    }
}
