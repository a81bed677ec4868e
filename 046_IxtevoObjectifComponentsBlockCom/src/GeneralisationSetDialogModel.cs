/*
 * Backs the dialog for editing a generalisation set. It holds a name, a description, coverage and
 * overlap flags, tab position text, an owned element child and dialog size settings, and raises
 * change notifications for binding. CopyFromViewData fills the model from a
 * GeneralisationSetDialogData through the public setters, and CopyToViewData writes the editable
 * values back, turning both child models into their own view data. Each setter that changes a
 * value reruns the whole Validate pass before announcing the change, so the errors for all
 * properties are refreshed together. The overlap flag as it was loaded is kept separately so it
 * can be compared against later edits.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(GeneralisationSetDialogData))]
    public class GeneralisationSetDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        private bool _isCoverageComplete;
        private bool _isOverlapping;
        private string _name;
        private ElementViewModel _element;
        private bool _oldGeneralisationSetIsOverlapping;
        private string _description;
        private string _tabPositionSettings;
        private bool _isReadOnly;

        private DialogSettingsViewModel _dialogSettings;

        public GeneralisationSetDialogModel()
        {
        }

        /// <summary>
        /// Enum view of IsOverlapping. Reading maps true to Overlapping and false to Disjoint.
        /// Writing stores only whether the value equals Overlapping, so any other value becomes
        /// false. Notifications for both names come from the IsOverlapping setter.
        /// </summary>
        public OverlapKind Overlap
        {
            get
            {
                return IsOverlapping ? OverlapKind.Overlapping : OverlapKind.Disjoint;
            }

            set
            {
                IsOverlapping = value == OverlapKind.Overlapping;
            }
        }

        /// <summary>
        /// Enum view of IsCoverageComplete with the same mapping: Complete is stored as true and
        /// any other value as false. Notifications for both Coverage and IsCoverageComplete are
        /// raised by the flag's setter.
        /// </summary>
        public CoverageKind Coverage
        {
            get
            {
                return IsCoverageComplete ? CoverageKind.Complete : CoverageKind.Incomplete;
            }

            set
            {
                IsCoverageComplete = value == CoverageKind.Complete;
            }
        }

        public bool IsCoverageComplete
        {
            get
            {
                return this._isCoverageComplete;
            }

            set
            {
                if (this._isCoverageComplete != value)
                {
                    var oldValue = this._isCoverageComplete;
                    this._isCoverageComplete = value;
                    // Validate runs after the field is stored so it sees the new value. Coverage
                    // is announced as well because its getter is derived from this flag.
                    this.Validate();
                    FirePropertyChanged("IsCoverageComplete");
                    FirePropertyChanged("Coverage");
                }
            }
        }

        public bool IsOverlapping
        {
            get
            {
                return this._isOverlapping;
            }

            set
            {
                if (this._isOverlapping != value)
                {
                    var oldValue = this._isOverlapping;
                    this._isOverlapping = value;
                    // The enum twin Overlap is announced too, since it is computed from this field
                    // rather than stored.
                    this.Validate();
                    FirePropertyChanged("IsOverlapping");
                    FirePropertyChanged("Overlap");
                }
            }
        }

        /// <summary>
        /// Snapshot of IsOverlapping taken at the end of CopyFromViewData. Later edits to
        /// IsOverlapping leave it unchanged, so callers can compare the loaded value with the
        /// current one. It has no setter.
        /// </summary>
        public bool OldGeneralisationSetIsOverlapping
        {
            get
            {
                return this._oldGeneralisationSetIsOverlapping;
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                if (this._name != value)
                {
                    var oldValue = this._name;
                    this._name = value;
                    this.Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public ElementViewModel Element
        {
            get
            {
                return this._element;
            }

            set
            {
                if (this._element != value)
                {
                    this._element = value;
                    // A new non-null element gets this model as its parent before Validate runs
                    // and the change is announced.
                    if (this._element != null)
                    {
                        _element.SetParentViewModel(this);
                    }

                    this.Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        /// <summary>
        /// Runs each per-property check, and each check records its result under that property's
        /// name through SetValidationError. Only ValidateName can produce an error; every other
        /// check records null for its property.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateIsCoverageComplete();
            this.ValidateIsOverlapping();
            this.ValidateName();
            this.ValidateElement();
            this.ValidateDescription();
            this.ValidateOverlap();
            this.ValidateCoverage();
            this.ValidateTabPositionSettings();
            this.ValidateIsReadOnly();
            this.ValidateProcessResultAction();

            this.ValidateDialogSettings();
        }

        private void ValidateIsCoverageComplete()
        {
            string error = null;
            SetValidationError("IsCoverageComplete", error);
        }

        private void ValidateIsOverlapping()
        {
            string error = null;
            SetValidationError("IsOverlapping", error);
        }

        private void ValidateGeneralisationSetName()
        {
            string error = null;
            SetValidationError("GeneralisationSetName", error);
        }

        private void ValidateElement()
        {
            string error = null;
            SetValidationError("Element", error);
        }

        /// <summary>
        /// Appends the element and dialog settings children after the children reported by the base
        /// class.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.Add(this._element);
            result.Add(this._dialogSettings);
            return result;
        }

        /// <summary>
        /// Attaches a child by property name straight into the field, bypassing the public setters,
        /// so no Validate pass or change notification happens here. Names other than Element and
        /// DialogSettings are handed to the base class. Every child gets this model as its parent,
        /// whichever branch took it.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                this._element = (ElementViewModel)childViewModel;
            }
            else if (propertyName == "DialogSettings")
            {
                this._dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loads by assigning through the setters, so each value that differs revalidates and
        /// raises its notifications. Child view data becomes a child view model through
        /// ViewModelFactory with this model as owner, and null child data leaves the child null.
        /// IsReadOnly and ProcessResultAction are not read from the view data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            GeneralisationSetDialogData typedViewData = (GeneralisationSetDialogData)viewData;

            this.IsCoverageComplete = typedViewData.IsCoverageComplete;
            this.IsOverlapping = typedViewData.IsOverlapping;
            this.Name = typedViewData.Name;
            this.Description = typedViewData.Description;
            this.TabPositionSettings = typedViewData.TabPositionSettings;
            this.Element = typedViewData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, typedViewData.Element) : null;

            this.DialogSettings = typedViewData.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, typedViewData.DialogSettings) : null;

            // The snapshot is taken last, after IsOverlapping holds the loaded value. For example,
            // loading true records true here, and it stays true even if the user later switches
            // the set to disjoint.
            this._oldGeneralisationSetIsOverlapping = this.IsOverlapping;
        }

        /// <summary>
        /// Writes the edited values back into the same view data type. Child models are converted
        /// with GetViewData, and an absent child writes null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            GeneralisationSetDialogData typedViewData = (GeneralisationSetDialogData)viewData;

            typedViewData.IsCoverageComplete = this.IsCoverageComplete;
            typedViewData.IsOverlapping = this.IsOverlapping;
            typedViewData.Name = this.Name;
            typedViewData.Description = this.Description;
            typedViewData.Element = Element?.GetViewData<ElementViewData>();

            typedViewData.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();

            typedViewData.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Observes only this model's own entity; nothing is yielded while EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        private void ValidateName()
        {
            string error = null;
            // A null or empty name yields the localized empty-name message. Any other string
            // passes, including one made only of spaces.
            if (string.IsNullOrEmpty(this._name))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", error);
        }

        public string Description
        {
            get
            {
                return this._description;
            }

            set
            {
                if (this._description != value)
                {
                    var oldValue = this._description;
                    this._description = value;
                    // Like the other editable strings, a changed description reruns the full
                    // Validate pass before it is announced.
                    this.Validate();
                    FirePropertyChanged("Description");
                }
            }
        }

        private void ValidateDescription()
        {
            string error = null;
            SetValidationError("Description", error);
        }

        private void ValidateOverlap()
        {
            string error = null;
            SetValidationError("Overlap", error);
        }

        private void ValidateCoverage()
        {
            string error = null;
            SetValidationError("Coverage", error);
        }

        public string TabPositionSettings
        {
            get
            {
                return this._tabPositionSettings;
            }

            set
            {
                // The comparison is ordinal string equality, so assigning an equal string raises
                // nothing.
                if (this._tabPositionSettings != value)
                {
                    var oldValue = this._tabPositionSettings;
                    this._tabPositionSettings = value;
                    this.Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string error = null;
            SetValidationError("TabPositionSettings", error);
        }

        /// <summary>
        /// Unlike the other editable properties, a change here raises only its own notification and
        /// does not run Validate.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return this._isReadOnly;
            }

            set
            {
                if (this._isReadOnly != value)
                {
                    this._isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError("IsReadOnly", error);
        }

        /// <summary>
        /// Plain auto-property. Assigning it raises no notification and starts no validation, and
        /// it is not copied to or from view data.
        /// </summary>
        public System.Action<ViewModel> ProcessResultAction { get; set; }

        private void ValidateProcessResultAction()
        {
            string error = null;
            SetValidationError("ProcessResultAction", error);
        }

        public DialogSettingsViewModel DialogSettings
        {
            get
            {
                return this._dialogSettings;
            }

            set
            {
                if (this._dialogSettings != value)
                {
                    // Same rule as Element: a non-null settings model is parented to this dialog
                    // before the change is validated and announced.
                    this._dialogSettings = value;
                    if (this._dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }

                    this.Validate();
                    FirePropertyChanged("DialogSettings");
                }
            }
        }

        private void ValidateDialogSettings()
        {
            string error = null;
            SetValidationError("DialogSettings", error);
        }

        /// <summary>
        /// Returns the width held by DialogSettings, or 0 when no settings are attached.
        /// GetCustomHeight follows the same rule for height.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }

        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }
    }
}
