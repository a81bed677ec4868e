/*
 * Backs a labeled form control that shows an entity's history. It holds one FormHistoryViewModel
 * child plus flags and a status string for loading and for a revision command. Incoming view data
 * creates or reuses the history child through ViewModelFactory and assigns it through the
 * HistoryData setter, which attaches it, revalidates and raises a change. The framework can also
 * hand the child in through AddChild under the name "HistoryData", and GetChildren returns it.
 * Outgoing view data carries only what the base class writes, and each per-property validator here
 * passes a null error.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// The weight is the largest Int64 value, HistoryEntries is the one supported pseudo property,
    /// and no depending type is given.
    /// </summary>
    [ViewModel(typeof(FormControlHistoryViewData))]
    [FormControl(usability: UsabilityKind.Enabled, weight: 9223372036854775807L, supportedPseudoProperties: new[] {"HistoryEntries"}, toolboxGroup: ToolboxGroupKind.Relationship, dependingObjectifType: null, controlContextAvailability: FormControlContextAvailabilityKind.All)]
    public class FormControlHistoryViewModel : FormControlLabeledViewModel
    {
        // Backing field for IsLoaded; none of the flag or status setters in this class call
        // Validate.
        private bool _isLoaded;
        /// <summary>
        /// Gets or sets IsLoaded flag indicating if the history has loaded.
        /// </summary>
        public bool IsLoaded  
        {
            get
            {
                return _isLoaded;
            }
            set
            {
                // The change is raised only when the value really differs, so assigning the same
                // flag twice notifies once.
                if (_isLoaded != value)
                {
                    _isLoaded = value;
                    FirePropertyChanged(nameof(IsLoaded));
                }
            }
        }
        private bool _operationSucceeded;
        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            // Unlike IsLoaded, this setter raises the change on every assignment, even when the
            // value is unchanged; OperationFailed and OperationStatus behave the same way.
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged(nameof(OperationSucceeded));
            }
        }
        private bool _operationFailed;
        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                _operationFailed = value;
                FirePropertyChanged(nameof(OperationFailed));
            }
        }
        private string _operationStatus;
        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                _operationStatus = value;
                FirePropertyChanged(nameof(OperationStatus));
            }
        }
        private bool _isRevisionCommandWorking;
        /// <summary>
        /// Determines whether the command is being executed at the moment
        /// </summary>
        public bool IsRevisionCommandWorking
        {
            get { return _isRevisionCommandWorking; }
            set
            {
                // The equality guard means callers can set the flag repeatedly around a command
                // and listeners only see real transitions.
                if (_isRevisionCommandWorking != value)
                {
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged(nameof(IsRevisionCommandWorking));
                }
            }
        }
        // Set either through the HistoryData setter or directly by AddChild; stays null when the
        // view data carries no history.
        private FormHistoryViewModel _historyData;
        
        // Builds a new array on each read: "IsLoaded" and "HistoryData" first, followed by
        // whatever names the base class supplies.
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag => new[]{"IsLoaded", "HistoryData"}.Concat(base.AdditionalIgnoredPropertiesForSettingDirtyFlag).ToArray();
    
        /// <summary>
        /// Is visible label choosen by default when the control is added to the pane. (null - no label visible by default)
        /// </summary>
        public override global::Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.LabelLocationKind? GetInitialVisibleLabel => global::Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.LabelLocationKind.Top;
        // A new list is created on each read, so callers may change the returned list without
        // affecting later reads.
        public override List<string> FrequentlyUsedCollectionProperties => new List<string>
        {
            "Labels.Left",
            "Labels.Top",
        };
        public override string DefaultPropertyFromCollectionProperties => "Labels.Top";
        public override Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.StretchingKind PreferedStretching => Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.StretchingKind.Both;
    
        // Base validation runs first, then one step per property of this class in a fixed order.
        protected override void Validate()
        {
            base.Validate();
            ValidateHistoryData();
            ValidateIsLoaded();
            ValidateOperationSucceeded();
            ValidateOperationFailed();
            ValidateOperationStatus();
            ValidateIsRevisionCommandWorking();
        }
        
        // The history child is added as is, so the list holds a null entry when no history has
        // been set.
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_historyData);
            return children;
        }
    
        // Stores the child in the field directly, skipping the HistoryData setter, so no Validate
        // or change event runs. The parent link is then set for this child and also for any child
        // passed on to the base.
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "HistoryData")
            {
                _historyData = (FormHistoryViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        private void ValidateHistoryData()
        {
            string validationError = null;
            SetValidationError("HistoryData", validationError);
        }
    
        // Base data is copied first. A null HistoryData in the view data clears the child;
        // otherwise the factory is given this control and the view data, and the result goes
        // through the setter. The cast throws InvalidCastException for a view data of another
        // type.
        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);
            FormControlHistoryViewData typedViewData = (FormControlHistoryViewData)viewData;
            HistoryData = typedViewData.HistoryData != null ? ViewModelFactory.GetOrCreate<FormHistoryViewModel>(this, typedViewData.HistoryData) : null;
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only the base class writes anything here.
            base.CopyToViewData(viewData);
            FormControlHistoryViewData typedViewData = (FormControlHistoryViewData)viewData;
        }
    
        // A lazy iterator: nothing runs until it is enumerated. It then yields this control's
        // EntityId first, when set, followed by every id from the base.
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
            foreach (var item in base.GetObservedEntityIds())
                yield return item;
        }
        /// <summary>
        /// Gets or sets the HistoryData.
        /// </summary>
        public FormHistoryViewModel  HistoryData
        {
            get
            {
                return _historyData;
            }
            set
            {
                // The check compares references. The new child gets its parent before Validate and
                // the change event, so listeners already see it attached; assigning null only
                // clears the field.
                if (_historyData != value)
                {
                    _historyData = value;
                    if(_historyData != null) _historyData.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(HistoryData));
                }
            }
        }
        private void ValidateIsLoaded()
        {
            string validationError = null;
            SetValidationError("IsLoaded", validationError);
        }
        private void ValidateOperationSucceeded()
        {
            string validationError = null;
            SetValidationError("OperationSucceeded", validationError);
        }
        private void ValidateOperationFailed()
        {
            string validationError = null;
            SetValidationError("OperationFailed", validationError);
        }
        private void ValidateOperationStatus()
        {
            string validationError = null;
            SetValidationError("OperationStatus", validationError);
        }
        private void ValidateIsRevisionCommandWorking()
        {
            string validationError = null;
            SetValidationError("IsRevisionCommandWorking", validationError);
        }
    }
}
