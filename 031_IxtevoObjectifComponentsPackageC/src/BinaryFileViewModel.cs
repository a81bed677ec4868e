/*
 * Represents a binary file node for display, with a name, stereotype data, an expanded flag, a
 * sort criterion for its sub-elements, a sub-element list and a nested
 * CurrentElementStateViewModel. CopyFromViewData fills it from BinaryFileViewData through the
 * property setters. Name, StereoTypeName and StereoTypeId have internal setters and
 * CurrentElementStateView a private one, so code outside the assembly cannot assign those
 * directly. GetObservedEntityIds reports both the node's own id and its stereotype id. The nested
 * state view gets this model as parent whether it is assigned through its setter or attached by
 * AddChild.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// CopyFromViewData and CopyToViewData cast to BinaryFileViewData, the type named here, so
    /// passing any other view data throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(BinaryFileViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class BinaryFileViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Runs all seven per-property checks. Each passes null to SetValidationError for its key,
        /// so a call leaves none of these keys with an error.
        /// </summary>
        protected override void Validate()
        {
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateCurrentElementStateView();
        }

        private void ValidateName()
        {
            string validationError = null;

            SetValidationError("Name", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;

            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;

            SetValidationError("StereoTypeId", validationError);
        }

        /// <summary>
        /// Assigns through the setters, so each changed value fires its notification. Only
        /// StereoTypeHierarchy and CurrentElementStateView also rerun Validate, because the Name
        /// and stereotype setters do not validate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            BinaryFileViewData sourceViewData = (BinaryFileViewData)viewData;

            Name = sourceViewData.Name;
            StereoTypeName = sourceViewData.StereoTypeName;
            StereoTypeId = sourceViewData.StereoTypeId;
            StereoTypeHierarchy = sourceViewData.StereoTypeHierarchy;
            // A null CurrentElementStateView in the view data leaves the property null. Otherwise
            // the factory supplies a CurrentElementStateViewModel under this parent.
            CurrentElementStateView = sourceViewData.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, sourceViewData.CurrentElementStateView) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // This view model does currently not support saving. => This method isn't implemented.
            BinaryFileViewData targetViewData = (BinaryFileViewData)viewData;
        }

        /// <summary>
        /// Yields up to two ids: first the node's EntityId, then StereoTypeId, each only when
        /// non-null. The returned set therefore covers the stereotype entity as well as the node.
        /// </summary>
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
        #region Collections

        /// <summary>
        /// Created once and never replaced, so SubElements returns the same list object for the
        /// life of the model. This class itself adds nothing to it.
        /// </summary>
        private readonly ObservableCompositeList _subElements = new ObservableCompositeList();

        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        #endregion

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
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
                return _isExpanded;
            }

            set
            {
                // The expanded state, like the sort criterion above, changes without running
                // Validate; only the notification is raised.
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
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

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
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

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            // The new id is stored on every assignment. A notification goes out only when the id
            // goes from null to non-null, or when the old id's EqualsIgnoreVersion does not match
            // the new one. For example, replacing an id with one that EqualsIgnoreVersion reports
            // as equal updates the field silently, and null to null also stays silent.
            internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;

                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;

            SetValidationError("SubElementsSortCriteria", validationError);
        }

        private void ValidateIsExpanded()
        {
            string validationError = null;

            SetValidationError("IsExpanded", validationError);
        }
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private TreeViewSortCriteria _subElementsSortCriteria;
        private bool _isExpanded;
        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            // This setter is public, unlike those of Name and the stereotype id, and it reruns
            // Validate before notifying.
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;

            SetValidationError("StereoTypeHierarchy", validationError);
        }

        #region CurrentElementStateView

        public CurrentElementStateViewModel CurrentElementStateView
        {
            get
            {
                return _currentElementStateView;
            }

            private set
            {
                // Only a new instance counts as a change. A non-null value gets this model as
                // parent before Validate and the notification run.
                if (!ReferenceEquals(_currentElementStateView, value))
                {
                    _currentElementStateView = value;

                    if (_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("CurrentElementStateView");
                }
            }
        }

        private void ValidateCurrentElementStateView()
        {
            string validationError = null;

            SetValidationError("CurrentElementStateView", validationError);
        }

        #endregion

        /// <summary>
        /// Appends the nested state view to the base list of children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_currentElementStateView);
            return children;
        }

        /// <summary>
        /// "CurrentElementStateView" is written straight to the field, so attaching by that name
        /// skips Validate and FirePropertyChanged. Every child, whichever branch it takes, is then
        /// given this model as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "CurrentElementStateView":
                    _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        #region Fields

        private CurrentElementStateViewModel _currentElementStateView;
        #endregion


    }
}
