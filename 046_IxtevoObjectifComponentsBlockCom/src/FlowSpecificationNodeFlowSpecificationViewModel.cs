/*
 * Models a flow specification node: its name, stereotype, query-only flag, current state icon,
 * name and id, stereotype color and a list of flow property child view models. The flow properties
 * live in a private ViewModelCollection exposed only through a read-only wrapper, and are filled
 * from view data by CopyFromViewData or one at a time by AddChild. Loading copies every value in,
 * but CopyToViewData writes back only the name, stereotype id and query-only flag. Current-state
 * values and the stereotype name have internal setters that skip Validate.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(FlowSpecificationNodeFlowSpecificationViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class FlowSpecificationNodeFlowSpecificationViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Only this class changes the list; callers see it through FlowProperties.
        /// </summary>
        private readonly ViewModelCollection<FlowSpecificationNodeFlowPropertyViewModel> _flowProperties = new ViewModelCollection<FlowSpecificationNodeFlowPropertyViewModel>();
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private bool _isQueryOnly;
        private byte[] _currentStateIcon;
        private string _currentStateName;
        private EntityId _currentStateId;
        private long? _stereoTypeCustomColor;

        public FlowSpecificationNodeFlowSpecificationViewModel()
        {
            // The read-only wrapper is created once over the same collection, so it reflects every
            // later change to _flowProperties; ObserveChildren is given the private collection
            // itself.
            FlowProperties = new ReadOnlyObservableCollection<FlowSpecificationNodeFlowPropertyViewModel>(_flowProperties);
            ObserveChildren(_flowProperties);
        }

        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                    return;

                _name = value;
                Validate();
                FirePropertyChanged();
            }
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
            ValidateFlowProperties();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateCurrentStateId();
            ValidateStereoTypeCustomColor();
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var flowNode = (FlowSpecificationNodeFlowSpecificationViewData)viewData;

            Name = flowNode.Name;
            StereoTypeName = flowNode.StereoTypeName;
            StereoTypeId = flowNode.StereoTypeId;
            IsQueryOnly = flowNode.IsQueryOnly;
            CurrentStateIcon = flowNode.CurrentStateIcon;
            CurrentStateName = flowNode.CurrentStateName;
            CurrentStateId = flowNode.CurrentStateId;
            StereoTypeCustomColor = flowNode.StereoTypeCustomColor;
            // Flow properties are copied last, through the collection's CopyFromViewDataCollection
            // with this model passed in.
            _flowProperties.CopyFromViewDataCollection(this, flowNode.FlowProperties);
        }

        /// <summary>
        /// Only name, stereotype id and query-only flag go back; the stereotype name, current
        /// state, custom color and flow properties are read in but never written to the view data
        /// by this method.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var flowNode = (FlowSpecificationNodeFlowSpecificationViewData)viewData;

            flowNode.Name = Name;
            flowNode.StereoTypeId = StereoTypeId;
            flowNode.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Reports the node's own id, its stereotype and its current state, skipping null ones.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
            if (CurrentStateId != null)
                yield return CurrentStateId;
        }

        private void ValidateName()
        {
            string validationError = null;

            SetValidationError(nameof(Name), validationError);
        }

        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName == value)
                    return;

                _stereoTypeName = value;
                FirePropertyChanged();
            }
        }

        /// <summary>
        /// The id is always stored and validated, but the notification fires only for null to an id
        /// or a change that is not equal ignoring version.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                var prevValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (prevValue == null && _stereoTypeId != null || prevValue != null && !prevValue.EqualsIgnoreVersion(_stereoTypeId))
                    FirePropertyChanged();
            }
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;

            SetValidationError(nameof(StereoTypeName), validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;

            SetValidationError(nameof(StereoTypeId), validationError);
        }

        public bool IsQueryOnly
        {
            get => _isQueryOnly;
            set
            {
                if (_isQueryOnly == value)
                    return;

                _isQueryOnly = value;
                Validate();
                FirePropertyChanged();
            }
        }

        private void ValidateIsQueryOnly()
        {
            string validationError = null;

            SetValidationError(nameof(IsQueryOnly), validationError);
        }

        public ReadOnlyObservableCollection<FlowSpecificationNodeFlowPropertyViewModel>
            FlowProperties { get; private set; }

        private void ValidateFlowProperties()
        {
            string validationError = null;

            SetValidationError(nameof(FlowProperties), validationError);
        }

        /// <summary>
        /// Adds every flow property to the base list of children after casting each to ViewModel.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_flowProperties.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Children for FlowProperties are appended to the private list, so each call adds one more
        /// entry; every child, whichever branch handles it, is then parented to this model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(FlowProperties))
            {
                _flowProperties.Add((FlowSpecificationNodeFlowPropertyViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Equality on byte[] compares references, so assigning a new array with the same bytes
        /// still stores it and raises the notification.
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get => _currentStateIcon;
            internal set
            {
                if (_currentStateIcon == value)
                    return;

                _currentStateIcon = value;
                FirePropertyChanged();
            }
        }

        public string CurrentStateName
        {
            get => _currentStateName;
            internal set
            {
                if (_currentStateName == value)
                    return;

                _currentStateName = value;
                FirePropertyChanged();
            }
        }

        /// <summary>
        /// Same version-insensitive notification rule as StereoTypeId, but without Validate, as the
        /// setter is internal.
        /// </summary>
        public EntityId CurrentStateId
        {
            get => _currentStateId;
            internal set
            {
                var prevValue = _currentStateId;
                _currentStateId = value;
                if (prevValue == null && _currentStateId != null || prevValue != null && !prevValue.EqualsIgnoreVersion(_currentStateId))
                    FirePropertyChanged();
            }
        }

        private void ValidateCurrentStateIcon()
        {
            string validationError = null;

            SetValidationError(nameof(CurrentStateIcon), validationError);
        }

        private void ValidateCurrentStateName()
        {
            string validationError = null;

            SetValidationError(nameof(CurrentStateName), validationError);
        }

        private void ValidateCurrentStateId()
        {
            string validationError = null;

            SetValidationError(nameof(CurrentStateId), validationError);
        }

        /// <summary>
        /// Comparing nullable longs treats two nulls as equal and null against any color as
        /// different, so clearing a color to null fires the notification.
        /// </summary>
        public long? StereoTypeCustomColor
        {
            get => _stereoTypeCustomColor;
            set
            {
                if (_stereoTypeCustomColor == value)
                    return;
                
                _stereoTypeCustomColor = value;
                Validate();
                FirePropertyChanged();
            }
        }

        /// <summary>
        /// As with every validator in this class, a null error is recorded, which clears the entry
        /// for the property.
        /// </summary>
        private void ValidateStereoTypeCustomColor()
        {
            string validationError = null;

            SetValidationError(nameof(StereoTypeCustomColor), validationError);
        }
    }
}
