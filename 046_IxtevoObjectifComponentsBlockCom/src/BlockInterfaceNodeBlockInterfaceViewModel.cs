/*
 * Holds the diagram-side state of a Block Interface: its name, stereotype, query-only flag,
 * current-state display data, an optional stereotype colour and a child list of operation view
 * models. The operations live in a private ViewModelCollection, which the constructor wraps in a
 * read-only observable view and passes to ObserveChildren. Changes to the list come through
 * CreateItemInOperations, RemoveItemFromOperations and AddChild. CopyFromViewData fills everything
 * from BlockInterfaceNodeBlockInterfaceViewData, but CopyToViewData returns only the name,
 * stereotype id, query-only flag and operations. GetObservedEntityIds reports up to three ids: the
 * model's own, its stereotype's and its current state's.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Representation of Block Interface displayed on a diagram.
    /// </summary>
    /// <remarks />
    [ViewModel(typeof(BlockInterfaceNodeBlockInterfaceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class BlockInterfaceNodeBlockInterfaceViewModel : ValidatingViewModel
    {
        #region Member Variables

        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private bool _isQueryOnly;
        private byte[] _currentStateIcon;
        private string _currentStateName;
        private EntityId _currentStateId;
        /// <summary>
        /// Private mutable store behind Operations; being readonly, it stays the same instance the
        /// constructor's wrapper was built on.
        /// </summary>
        private readonly ViewModelCollection<BlockInterfaceNodeBlockInterfaceOperationViewModel> _operations =
            new ViewModelCollection<BlockInterfaceNodeBlockInterfaceOperationViewModel>();

        private long? _stereoTypeCustomColor;

        #endregion

        #region Construction

        public BlockInterfaceNodeBlockInterfaceViewModel()
        {
            // The wrapper reflects later adds and removes on _operations, so Operations never
            // needs replacing even though it has a private setter.
            Operations = new ReadOnlyObservableCollection<BlockInterfaceNodeBlockInterfaceOperationViewModel>(_operations);
            ObserveChildren(_operations);
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public string StereoTypeName
        {
            get => _stereoTypeName;
            // This setter and the internal current-state setters skip Validate, so a change here
            // only raises a notification.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                // Stores and validates on every assignment but notifies only when the id changed.
                // That means going from null to an id, or from an id to a value for which
                // EqualsIgnoreVersion returns false. For example, a replacement that
                // EqualsIgnoreVersion matches updates the field silently, and null to null fires
                // nothing.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        
        /// <summary>
        /// Gets or sets access right if the Block Interface.
        /// </summary>
        public bool IsQueryOnly
        {
            get => _isQueryOnly;
            set
            {
                if (_isQueryOnly != value)
                {
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsQueryOnly));
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Runs all nine validators, and each passes a null error, so validation here only clears
        /// errors previously recorded for these properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateCurrentStateId();
            ValidateOperations();
            ValidateStereoTypeCustomColor();
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError(nameof(Name), error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeName), error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeId), error);
        }

        private void ValidateIsQueryOnly()
        {
            string error = null;
            SetValidationError(nameof(IsQueryOnly), error);
        }

        #endregion

        #region Mapping

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Direct cast: any other view data type throws InvalidCastException. Scalars go
            // through the setters, so each may validate and notify. The operations are loaded last
            // through CopyFromViewDataCollection, with this model passed in.
            var typedMyViewData = (BlockInterfaceNodeBlockInterfaceViewData)viewData;
            Name = typedMyViewData.Name;
            StereoTypeName = typedMyViewData.StereoTypeName;
            StereoTypeId = typedMyViewData.StereoTypeId;
            IsQueryOnly = typedMyViewData.IsQueryOnly;
            CurrentStateIcon = typedMyViewData.CurrentStateIcon;
            CurrentStateName = typedMyViewData.CurrentStateName;
            CurrentStateId = typedMyViewData.CurrentStateId;
            StereoTypeCustomColor = typedMyViewData.StereoTypeCustomColor;
            _operations.CopyFromViewDataCollection(this, typedMyViewData.Operations);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back only the name, stereotype id, operations and query-only flag; the
            // stereotype name, current-state data and custom colour in the target are left as they
            // were.
            var typedMyViewData = (BlockInterfaceNodeBlockInterfaceViewData)viewData;
            typedMyViewData.Name = Name;
            typedMyViewData.StereoTypeId = StereoTypeId;
            typedMyViewData.Operations = _operations.GetViewDataCollection<BlockInterfaceNodeBlockInterfaceOperationViewData>();
            typedMyViewData.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Yields each non-null id among the own, stereotype and current-state ids, so zero to
        /// three values in that order.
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

            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }

        #endregion

        #region CurrentState

        public byte[] CurrentStateIcon
        {
            get => _currentStateIcon;
            internal set
            {
                // Arrays compare by reference, so a new array with identical bytes still notifies,
                // while changing the current array in place raises nothing.
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    FirePropertyChanged(nameof(CurrentStateIcon));
                }
            }
        }

        public string CurrentStateName
        {
            get => _currentStateName;
            internal set
            {
                if (_currentStateName != value)
                {
                    _currentStateName = value;
                    FirePropertyChanged(nameof(CurrentStateName));
                }
            }
        }

        public EntityId CurrentStateId
        {
            get => _currentStateId;
            internal set
            {
                var oldValue = _currentStateId;
                _currentStateId = value;
                // Same notification rule as StereoTypeId, but without validation, like the other
                // internal current-state setters.
                if (oldValue == null && _currentStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId))
                {
                    FirePropertyChanged(nameof(CurrentStateId));
                }
            }
        }

        private void ValidateCurrentStateIcon()
        {
            string error = null;
            SetValidationError(nameof(CurrentStateIcon), error);
        }

        private void ValidateCurrentStateName()
        {
            string error = null;
            SetValidationError(nameof(CurrentStateName), error);
        }

        private void ValidateCurrentStateId()
        {
            string error = null;
            SetValidationError(nameof(CurrentStateId), error);
        }

        #endregion

        #region Operations

        public ReadOnlyObservableCollection<BlockInterfaceNodeBlockInterfaceOperationViewModel> Operations { get; private set; }

        /// <summary>
        /// Builds one operation and appends it. With localInitialization the item is constructed
        /// here and set up through InitNew, passing this model's EntityId and the model itself.
        /// Otherwise ViewModelService.InitViewModel creates it from this model, 0 and null. Either
        /// way it is added with the two-argument Add that also takes this model, and the same
        /// instance is returned for further setup.
        /// </summary>
        public BlockInterfaceNodeBlockInterfaceOperationViewModel CreateItemInOperations(bool localInitialization)
        {
            BlockInterfaceNodeBlockInterfaceOperationViewModel result;
            if (localInitialization)
            {
                result = new BlockInterfaceNodeBlockInterfaceOperationViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<BlockInterfaceNodeBlockInterfaceOperationViewModel>(this, 0, null);
            }

            _operations.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removes the item from the private store; the read-only Operations view reflects the
        /// removal.
        /// </summary>
        public void RemoveItemFromOperations(BlockInterfaceNodeBlockInterfaceOperationViewModel item)
        {
            _operations.Remove(item);
        }

        private void ValidateOperations()
        {
            string error = null;
            SetValidationError(nameof(Operations), error);
        }

        #endregion

        #region ChildViewModel support

        /// <summary>
        /// Appends every current operation after the base children, in collection order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_operations.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// An Operations child is added with the single-argument Add, unlike in
        /// CreateItemInOperations. SetParentViewModel then runs for every child, whichever branch
        /// took it.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Operations))
            {
                _operations.Add((BlockInterfaceNodeBlockInterfaceOperationViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region StereoTypeCustomColor
        
        /// <summary>
        /// Gets or sets the stereotype custom color.
        /// </summary>
        /// <remarks>
        ///     The color is made available to the diagram in this view model, so that creation of new nodes from palette or from stereotypes
        ///     list can set node's stereotype color to match the Block Interface decision.
        /// </remarks>
        public long? StereoTypeCustomColor
        {
            get => _stereoTypeCustomColor;
            set
            {
                // Lifted comparison on long?: null to null counts as unchanged, while null to a
                // value, or a value to null, counts as a change.
                if (_stereoTypeCustomColor != value)
                {
                    _stereoTypeCustomColor = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeCustomColor));
                }
            }
        }

        private void ValidateStereoTypeCustomColor()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeCustomColor), error);
        }

        #endregion
    }
}
