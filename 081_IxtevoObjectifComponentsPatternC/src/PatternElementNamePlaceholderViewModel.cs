/*
 * Models one name placeholder of a pattern element: its value, a substitute value, a default, a
 * key, and a list of PlaceholderReplacementViewModel children. The display name, watermark and
 * HasAvailableValues flag are not exchanged with view data. InitCustomProperties derives them from
 * the key, the value and the replacement count. CopyFromViewData and InitNamePlaceholder both fill
 * the stored values and replacements first and call InitCustomProperties last, because that method
 * reads all of them. Replacement children are created, removed and rebuilt through the methods
 * around the private collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(PatternElementNamePlaceholderViewData))]
    public class PatternElementNamePlaceholderViewModel : ValidatingViewModel,
        IPlaceholderViewModel
    {
        private string _defaultValue;
        /// <summary>
        /// Derived by InitCustomProperties as true only when more than one replacement exists.
        /// </summary>
        private bool _hasAvailableValues;
        private bool _isNamePlaceholder;
        private string _name;
        /// <summary>
        /// Filled by InitCustomProperties from the key or the value, or copied from another
        /// placeholder by InitNamePlaceholder; never read from view data.
        /// </summary>
        private string _placeholderDisplayName;
        private string _placeholderKey;
        private string _placeholderValue;
        private string _placeholderWatermark;
        private string _substituteValue;
        /// <summary>
        /// Backing store for AvailableReplacements, exposed read-only through the wrapper built in
        /// the constructor.
        /// </summary>
        private readonly ViewModelCollection<PlaceholderReplacementViewModel> _availableReplacements = new ViewModelCollection<PlaceholderReplacementViewModel>();

        public PatternElementNamePlaceholderViewModel()
        {
            AvailableReplacements = new ReadOnlyObservableCollection<PlaceholderReplacementViewModel>(this._availableReplacements);
        }

        public ReadOnlyObservableCollection<PlaceholderReplacementViewModel> AvailableReplacements { get; private set; }

        /// <summary>
        /// Revalidates before notifying. InitNamePlaceholder also seeds SubstituteValue from this
        /// value.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return this._defaultValue;
            }
            set
            {
                if (this._defaultValue != value)
                {
                    string defaultValue = this._defaultValue;
                    this._defaultValue = value;
                    this.Validate();
                    FirePropertyChanged("DefaultValue");
                }
            }
        }

        public bool HasAvailableValues
        {
            get
            {
                return this._hasAvailableValues;
            }
            set
            {
                if (this._hasAvailableValues != value)
                {
                    this._hasAvailableValues = value;
                    FirePropertyChanged("HasAvailableValues");
                }
            }
        }

        /// <summary>
        /// False only for the "$targetName" key, so a null key or any other key counts as editable.
        /// The property is virtual, so subclasses may change the rule.
        /// </summary>
        public virtual bool IsEditable
        {
            get
            {
                return this.PlaceholderKey != "$targetName";
            }
        }

        public bool IsNamePlaceholder
        {
            get
            {
                return this._isNamePlaceholder;
            }
            set
            {
                if (this._isNamePlaceholder != value)
                {
                    bool isNamePlaceholder = this._isNamePlaceholder;
                    this._isNamePlaceholder = value;
                    this.Validate();
                    FirePropertyChanged("IsNamePlaceholder");
                }
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            // This setter only notifies. CopyFromViewData and InitNamePlaceholder assign Name from
            // a display name rather than reading it from view data.
            set
            {
                if (this._name != value)
                {
                    this._name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Set by InitCustomProperties and InitNamePlaceholder. Unlike the stored values, it does
        /// not trigger Validate.
        /// </summary>
        public string PlaceholderDisplayName
        {
            get
            {
                return this._placeholderDisplayName;
            }
            set
            {
                if (this._placeholderDisplayName != value)
                {
                    this._placeholderDisplayName = value;
                    FirePropertyChanged("PlaceholderDisplayName");
                }
            }
        }

        public string PlaceholderKey
        {
            get
            {
                return this._placeholderKey;
            }
            // IsEditable is computed from the key, so its change notification is raised here,
            // before validation and before the key's own notification.
            set
            {
                if (this._placeholderKey != value)
                {
                    string placeholderKey = this._placeholderKey;
                    this._placeholderKey = value;
                    this.FirePropertyChanged("IsEditable");
                    this.Validate();
                    FirePropertyChanged("PlaceholderKey");
                }
            }
        }

        public string PlaceholderValue
        {
            get
            {
                return this._placeholderValue;
            }
            set
            {
                if (this._placeholderValue != value)
                {
                    string placeholderValue = this._placeholderValue;
                    this._placeholderValue = value;
                    this.Validate();
                    FirePropertyChanged("PlaceholderValue");
                }
            }
        }

        /// <summary>
        /// Not exchanged with view data. InitCustomProperties sets it to the raw value, or to the
        /// localized replacement hint for the dynamic keys.
        /// </summary>
        public string PlaceholderWatermark
        {
            get
            {
                return this._placeholderWatermark;
            }
            set
            {
                if (this._placeholderWatermark != value)
                {
                    this._placeholderWatermark = value;
                    FirePropertyChanged("PlaceholderWatermark");
                }
            }
        }

        /// <summary>
        /// Exchanged with view data in both directions. On a change it revalidates before
        /// notifying.
        /// </summary>
        public string SubstituteValue
        {
            get
            {
                return this._substituteValue;
            }
            set
            {
                if (this._substituteValue != value)
                {
                    string substituteValue = this._substituteValue;
                    this._substituteValue = value;
                    this.Validate();
                    FirePropertyChanged("SubstituteValue");
                }
            }
        }

        /// <summary>
        /// Order matters here. The key and value must be set and the replacements copied before
        /// InitCustomProperties, which reads all three. Name is read from PlaceholderDisplayName
        /// only after that method has localized it. For example, key "$contextName" with two
        /// replacements gives HasAvailableValues true and a Name equal to the localized
        /// context-name text.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            PatternElementNamePlaceholderViewData namePlaceholderViewData = (PatternElementNamePlaceholderViewData)viewData;
            this.PlaceholderValue = namePlaceholderViewData.PlaceholderValue;
            this.SubstituteValue = namePlaceholderViewData.SubstituteValue;
            this.IsNamePlaceholder = namePlaceholderViewData.IsNamePlaceholder;
            this.DefaultValue = namePlaceholderViewData.DefaultValue;
            this.PlaceholderKey = namePlaceholderViewData.PlaceholderKey;
            this._availableReplacements.CopyFromViewDataCollection(this, namePlaceholderViewData.AvailableReplacements);
            this.InitCustomProperties();
            this.Name = this.PlaceholderDisplayName;
        }

        /// <summary>
        /// Writes back only the stored values and the replacements. The display name, watermark,
        /// Name and HasAvailableValues are not written, since they are rebuilt on load.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            PatternElementNamePlaceholderViewData namePlaceholderViewData = (PatternElementNamePlaceholderViewData)viewData;
            namePlaceholderViewData.PlaceholderValue = this.PlaceholderValue;
            namePlaceholderViewData.SubstituteValue = this.SubstituteValue;
            namePlaceholderViewData.IsNamePlaceholder = this.IsNamePlaceholder;
            namePlaceholderViewData.DefaultValue = this.DefaultValue;
            namePlaceholderViewData.PlaceholderKey = this.PlaceholderKey;
            namePlaceholderViewData.AvailableReplacements = this._availableReplacements.GetViewDataCollection<PlaceholderReplacementViewData>();
        }

        /// <summary>
        /// With true, the replacement is built locally with this model's EntityId and this model as
        /// parent; with false, ViewModelService creates it. The item is appended and returned for
        /// the caller to fill.
        /// </summary>
        public PlaceholderReplacementViewModel CreateItemInAvailableReplacements(bool localInitialization)
        {
            PlaceholderReplacementViewModel replacementViewModel;
            if (localInitialization)
            {
                replacementViewModel = new PlaceholderReplacementViewModel();
                replacementViewModel.InitNew(EntityId, this);
            }
            else
            {
                replacementViewModel = ViewModelService.InitViewModel<PlaceholderReplacementViewModel>(this);
            }

            this._availableReplacements.Add(this, replacementViewModel);
            return replacementViewModel;
        }
        
        /// <summary>
        /// Adds the replacement items after the base children, so hierarchy walks include them.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_availableReplacements.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Observes only this model's id when it is set; the replacement items are not listed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Only "AvailableReplacements" is handled here, and other names fall through to the base
        /// class. Both paths end by making this model the parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "AvailableReplacements":
                    this._availableReplacements.Add((PlaceholderReplacementViewModel)childViewModel);
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The display name and watermark start as the raw PlaceholderValue. The three dynamic keys
        /// then replace the display name with localized text and the watermark with a shared hint,
        /// while a null or unknown key keeps the raw value. HasAvailableValues counts the current
        /// replacements, so one replacement gives false and two give true.
        /// </summary>
        private void InitCustomProperties()
        {
            this.PlaceholderDisplayName = this.PlaceholderValue;
            this.HasAvailableValues = this._availableReplacements.Count > 1;
            this.PlaceholderWatermark = this.PlaceholderValue;
            string placeholderKey1 = this.PlaceholderKey;
            if (placeholderKey1 != null)
            {
                switch (placeholderKey1)
                {
                    case "$contextName":
                        this.PlaceholderDisplayName = LocalizationService.Localize("Pattern_DynamicPlaceholder_ContextName");
                        this.PlaceholderWatermark = LocalizationService.Localize("Pattern_DynamicPlaceholder_Hint_WillBeReplaced");
                        break;
                    case "$contextParentName":
                        this.PlaceholderDisplayName = LocalizationService.Localize("Pattern_DynamicPlaceholder_ContextParentName");
                        this.PlaceholderWatermark = LocalizationService.Localize("Pattern_DynamicPlaceholder_Hint_WillBeReplaced");
                        break;
                    case "$targetName":
                        this.PlaceholderDisplayName = LocalizationService.Localize("Pattern_DynamicPlaceholder_TargetParentName");
                        this.PlaceholderWatermark = LocalizationService.Localize("Pattern_DynamicPlaceholder_Hint_WillBeReplaced");
                        break;
                }
            }
        }

        /// <summary>
        /// Copies a source placeholder into this one. SubstituteValue starts from the source's
        /// DefaultValue, not its SubstituteValue, and Name takes the source's display name
        /// directly. Each source replacement becomes a new local child carrying only its Value,
        /// appended to any already present. InitCustomProperties then recomputes the display name,
        /// watermark and HasAvailableValues from the copied key, the copied value and the full
        /// count.
        /// </summary>
        internal void InitNamePlaceholder(PatternElementNamePlaceholderViewModel sourcePlaceholder)
        {
            this.PlaceholderKey = sourcePlaceholder.PlaceholderKey;
            this.PlaceholderValue = sourcePlaceholder.PlaceholderValue;
            this.PlaceholderDisplayName = sourcePlaceholder.PlaceholderDisplayName;
            this.Name = sourcePlaceholder.PlaceholderDisplayName;
            this.IsNamePlaceholder = sourcePlaceholder.IsNamePlaceholder;
            this.DefaultValue = sourcePlaceholder.DefaultValue;
            this.SubstituteValue = sourcePlaceholder.DefaultValue;

            foreach (PlaceholderReplacementViewModel replacementViewModel in sourcePlaceholder.AvailableReplacements)
            {
                // Created with local initialization, so the copy receives this model's EntityId
                // instead of the source item's.
                PlaceholderReplacementViewModel placeholderReplacementViewModel = this.CreateItemInAvailableReplacements(true);
                placeholderReplacementViewModel.SetParentViewModel(this);
                placeholderReplacementViewModel.Value = replacementViewModel.Value;
            }
            this.InitCustomProperties();
        }

        /// <summary>
        /// Removes the item from the backing store, and the read-only AvailableReplacements wrapper
        /// reflects the change.
        /// </summary>
        public void RemoveItemFromAvailableReplacements(PlaceholderReplacementViewModel item)
        {
            this._availableReplacements.Remove(item);
        }

        /// <summary>
        /// Runs all ten property validators, and each passes a null message for its property.
        /// </summary>
        protected override void Validate()
        {
            this.ValidatePlaceholderValue();
            this.ValidateSubstituteValue();
            this.ValidateIsNamePlaceholder();
            this.ValidatePlaceholderDisplayName();
            this.ValidateAvailableReplacements();
            this.ValidateHasAvailableValues();
            this.ValidateDefaultValue();
            this.ValidateName();
            this.ValidatePlaceholderKey();
            this.ValidatePlaceholderWatermark();
        }

        private void ValidateAvailableReplacements()
        {
            string instMessage = null;
            this.SetValidationError("AvailableReplacements", instMessage);
        }

        private void ValidateDefaultValue()
        {
            string instMessage = null;
            this.SetValidationError("DefaultValue", instMessage);
        }

        private void ValidateHasAvailableValues()
        {
            string instMessage = null;
            this.SetValidationError("HasAvailableValues", instMessage);
        }

        private void ValidateName()
        {
            string instMessage = null;
            this.SetValidationError("Name", instMessage);
        }

        private void ValidateIsNamePlaceholder()
        {
            string instMessage = null;
            this.SetValidationError("IsNamePlaceholder", instMessage);
        }

        private void ValidatePlaceholderDisplayName()
        {
            string instMessage = null;
            this.SetValidationError("PlaceholderDisplayName", instMessage);
        }

        private void ValidatePlaceholderKey()
        {
            string instMessage = null;
            this.SetValidationError("PlaceholderKey", instMessage);
        }

        private void ValidatePlaceholderValue()
        {
            string instMessage = null;
            this.SetValidationError("PlaceholderValue", instMessage);
        }

        private void ValidatePlaceholderWatermark()
        {
            string instMessage = null;
            this.SetValidationError("PlaceholderWatermark", instMessage);
        }

        private void ValidateSubstituteValue()
        {
            string instMessage = null;
            this.SetValidationError("SubstituteValue", instMessage);
        }
    }
}
