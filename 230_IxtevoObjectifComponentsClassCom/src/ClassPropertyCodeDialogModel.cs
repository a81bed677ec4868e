/*
 * Backs a dialog for editing a class property's code: its name, getter and setter flags and access
 * rights, auto-implementation flags, signature, language and code. CopyFromViewData loads these
 * from a ClassPropertyCodeDialogData and splits the code's named codes into hidden, getter and
 * setter groups. OrderedGetterCode and OrderedSetterCode turn the getter and setter groups into
 * single editor texts through LCClient, and parse edited text back into the groups. CopyToViewData
 * writes the values back and rebuilds the code's named-code collection from the three groups. Each
 * simple property setter revalidates and raises a change notification.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// The attribute names ClassPropertyCodeDialogData, the view data type that CopyFromViewData
    /// and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(ClassPropertyCodeDialogData))]
    public class ClassPropertyCodeDialogModel : ValidatingViewModel
    {
        #region Constructors

        /// <summary>
        /// Nothing to set up here: the three named-code groups start as empty lists through their
        /// field initializers.
        /// </summary>
        public ClassPropertyCodeDialogModel()
        {

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Like the other simple properties, the setter does nothing when the value is equal, so
        /// assigning the same value raises no notification and no validation.
        /// </summary>
        public string TechnicalName
        {
            get => _technicalName;
            set
            {
                if (_technicalName != value)
                {
                    var oldValue = _technicalName;
                    _technicalName = value;

                    // Validation runs before the notification, so listeners reacting to the change
                    // see the updated validation errors.
                    Validate();
                    FirePropertyChanged(nameof(TechnicalName));
                }
            }
        }

        public bool HasGetterCode
        {
            get => _hasGetterCode;
            set
            {
                if (_hasGetterCode != value)
                {
                    var oldValue = _hasGetterCode;
                    _hasGetterCode = value;

                    Validate();
                    FirePropertyChanged(nameof(HasGetterCode));
                }
            }
        }

        public bool HasSetterCode
        {
            get => _hasSetterCode;
            set
            {
                if (_hasSetterCode != value)
                {
                    var oldValue = _hasSetterCode;
                    _hasSetterCode = value;

                    Validate();
                    FirePropertyChanged(nameof(HasSetterCode));
                }
            }
        }

        public AccessRight GetterAccessType
        {
            get => _getterAccessType;
            set
            {
                if (_getterAccessType != value)
                {
                    var oldValue = _getterAccessType;
                    _getterAccessType = value;

                    Validate();
                    FirePropertyChanged(nameof(GetterAccessType));
                }
            }
        }

        public AccessRight SetterAccessType
        {
            get => _setterAccessType;
            set
            {
                if (_setterAccessType != value)
                {
                    var oldValue = _setterAccessType;
                    _setterAccessType = value;

                    Validate();
                    FirePropertyChanged(nameof(SetterAccessType));
                }
            }
        }

        public bool IsAutoImplemented
        {
            get => _isAutoImplemented;
            set
            {
                if (_isAutoImplemented != value)
                {
                    var oldValue = _isAutoImplemented;
                    _isAutoImplemented = value;

                    Validate();
                    FirePropertyChanged(nameof(IsAutoImplemented));
                }
            }
        }

        public bool HasAutoAttribute
        {
            get => _hasAutoAttribute;
            set
            {
                if (_hasAutoAttribute != value)
                {
                    var oldValue = _hasAutoAttribute;
                    _hasAutoAttribute = value;

                    Validate();
                    FirePropertyChanged(nameof(HasAutoAttribute));
                }
            }
        }

        /// <summary>
        /// Unlike the plain properties, a new code view model is attached to this dialog as its
        /// parent before validation and notification.
        /// </summary>
        public CodeViewModel Code
        {
            get => _code;
            set
            {
                if (_code != value)
                {
                    _code = value;
                    // A null value is allowed and simply clears the child without parenting
                    // anything.
                    _code?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(Code));
                }
            }
        }

        /// <summary>
        /// Reruns every per-property check on any property change, each check replacing the stored
        /// error for its own property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateTechnicalName();
            ValidateHasGetterCode();
            ValidateHasSetterCode();
            ValidateGetterAccessType();
            ValidateSetterAccessType();
            ValidateIsAutoImplemented();
            ValidateHasAutoAttribute();
            ValidateCode();
            ValidateOrderedGetterCode();
            ValidateOrderedSetterCode();
            ValidateAssignedLanguage();
            ValidateSignature();
        }

        /// <summary>
        /// Each of these checks passes null to SetValidationError, so no property of this dialog is
        /// currently reported as invalid.
        /// </summary>
        private void ValidateTechnicalName()
        {
            string validationError = null;

            SetValidationError("TechnicalName", validationError);
        }
        private void ValidateHasGetterCode()
        {
            string validationError = null;

            SetValidationError("HasGetterCode", validationError);
        }
        private void ValidateHasSetterCode()
        {
            string validationError = null;

            SetValidationError("HasSetterCode", validationError);
        }
        private void ValidateGetterAccessType()
        {
            string validationError = null;

            SetValidationError("GetterAccessType", validationError);
        }
        private void ValidateSetterAccessType()
        {
            string validationError = null;

            SetValidationError("SetterAccessType", validationError);
        }
        private void ValidateIsAutoImplemented()
        {
            string validationError = null;

            SetValidationError("IsAutoImplemented", validationError);
        }
        private void ValidateHasAutoAttribute()
        {
            string validationError = null;

            SetValidationError("HasAutoAttribute", validationError);
        }
        private void ValidateCode()
        {
            string validationError = null;

            SetValidationError("Code", validationError);
        }

        /// <summary>
        /// Adds the code child to the children the base class returns.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.Add(_code);

            return children;
        }

        /// <summary>
        /// Used when the framework attaches a child by property name; the Code child is stored
        /// directly, bypassing the Code setter, so no validation or change notification happens
        /// here.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Code))
            {
                _code = (CodeViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The child is parented for both branches, including ones handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Property assignments go through the setters, so each changed value triggers validation
        /// and a notification while loading.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var classPropertyCodeDialogData = (ClassPropertyCodeDialogData)viewData;

            // Loaded before the other values because OrderedGetterCode and OrderedSetterCode read
            // AssignedLanguage whenever they are evaluated.
            AssignedLanguage = classPropertyCodeDialogData.AssignedLanguage;

            TechnicalName = classPropertyCodeDialogData.TechnicalName;
            HasGetterCode = classPropertyCodeDialogData.HasGetterCode;
            HasSetterCode = classPropertyCodeDialogData.HasSetterCode;
            GetterAccessType = classPropertyCodeDialogData.GetterAccessType;
            SetterAccessType = classPropertyCodeDialogData.SetterAccessType;
            IsAutoImplemented = classPropertyCodeDialogData.IsAutoImplemented;
            HasAutoAttribute = classPropertyCodeDialogData.HasAutoAttribute;
            Signature = classPropertyCodeDialogData.Signature;
            // The factory receives this dialog as owner and the code view data; a missing code
            // yields a null Code.
            Code = classPropertyCodeDialogData.Code != null ? ViewModelFactory.GetOrCreate<CodeViewModel>(this, classPropertyCodeDialogData.Code) : null;
            // When the data has no code, the three groups keep their previous contents, which are
            // empty lists before the first load.
            if (classPropertyCodeDialogData.Code != null)
            {
                // These Where calls are deferred, so the filters run each time the groups are
                // enumerated, over the Items list present at load time.
                hiddenCodes = classPropertyCodeDialogData.Code.NamedCodes.Items.Where(nc => nc.IsHidden);
                // A named code counts as getter code only when it is not hidden and its name
                // starts with "Getter"; for example "GetterBody" qualifies but a hidden
                // "GetterBody" goes to the hidden group.
                getterCodes = classPropertyCodeDialogData.Code.NamedCodes.Items.Where(nc => !nc.IsHidden && nc.Name.StartsWith("Getter"));
                setterCodes = classPropertyCodeDialogData.Code.NamedCodes.Items.Where(nc => !nc.IsHidden && nc.Name.StartsWith("Setter"));
            }
        }

        /// <summary>
        /// Writes the simple values back, then replaces the code's named codes with the three
        /// groups as currently held by this dialog.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var classPropertyCodeDialogData = (ClassPropertyCodeDialogData)viewData;

            classPropertyCodeDialogData.TechnicalName = TechnicalName;
            classPropertyCodeDialogData.HasGetterCode = HasGetterCode;
            classPropertyCodeDialogData.HasSetterCode = HasSetterCode;
            classPropertyCodeDialogData.GetterAccessType = GetterAccessType;
            classPropertyCodeDialogData.SetterAccessType = SetterAccessType;
            classPropertyCodeDialogData.IsAutoImplemented = IsAutoImplemented;
            classPropertyCodeDialogData.HasAutoAttribute = HasAutoAttribute;
            // The code view data comes from the Code child, or a new empty CodeViewData is created
            // when there is no child, so the named codes always have a target.
            classPropertyCodeDialogData.Code = Code?.GetViewData<CodeViewData>();
            if (classPropertyCodeDialogData.Code == null)
            {
                classPropertyCodeDialogData.Code = new CodeViewData();
            }
            // The collection is rebuilt from scratch in the order hidden, getter, setter, so any
            // edits made through OrderedGetterCode or OrderedSetterCode are reflected here.
            classPropertyCodeDialogData.Code.NamedCodes = new ViewDataCollection<NamedCodeViewData>();
            classPropertyCodeDialogData.Code.NamedCodes.Items.AddRange(hiddenCodes);
            classPropertyCodeDialogData.Code.NamedCodes.Items.AddRange(getterCodes);
            classPropertyCodeDialogData.Code.NamedCodes.Items.AddRange(setterCodes);
        }

        /// <summary>
        /// Yields the base EntityId when it is set and nothing otherwise, so a dialog without an
        /// entity observes no entities.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
        }

        /// <summary>
        /// Falls back to the literal "&lt;N/A&gt;" text when no signature is set.
        /// </summary>
        public string Header => Signature ?? "<N/A>";

        /// <summary>
        /// The getter looks up AssignedLanguage through LC and hands the getter group, wrapped, the
        /// language and the "Getter" prefix to LCClient.BuildCodeForEditor, whose text it returns.
        /// </summary>
        public string OrderedGetterCode
        {
            get
            {
                var assignedLanguage = LC.GetLanguage(AssignedLanguage);
                return LCClient.BuildCodeForEditor(new NamedCodeViewDataListWrapper(getterCodes), assignedLanguage, "Getter");
            }
            set
            {
                var assignedLanguage = LC.GetLanguage(AssignedLanguage);
                var getters = new NamedCodeViewDataListWrapper();
                // The edited text is parsed into a fresh wrapper, and its view datas replace the
                // whole getter group; no validation or change notification is raised for this
                // property.
                LCClient.BuildNamedCodesFromEditorCode(value, assignedLanguage, "Getter", getters);
                getterCodes = getters.GetViewDatas();
            }
        }

        /// <summary>
        /// Same round trip as OrderedGetterCode, using the setter group and the "Setter" prefix.
        /// </summary>
        public string OrderedSetterCode
        {
            get
            {
                var assignedLanguage = LC.GetLanguage(AssignedLanguage);
                return LCClient.BuildCodeForEditor(new NamedCodeViewDataListWrapper(setterCodes), assignedLanguage, "Setter");
            }
            set
            {
                var assignedLanguage = LC.GetLanguage(AssignedLanguage);
                var setters = new NamedCodeViewDataListWrapper();
                LCClient.BuildNamedCodesFromEditorCode(value, assignedLanguage, "Setter", setters);
                setterCodes = setters.GetViewDatas();
            }
        }

        /// <summary>
        /// Changing the language does not itself rebuild the getter or setter groups; only the
        /// editor texts built from them change on their next read.
        /// </summary>
        public string AssignedLanguage
        {
            get => _assignedLanguage;
            set
            {
                if (_assignedLanguage != value)
                {
                    var oldValue = _assignedLanguage;
                    _assignedLanguage = value;

                    Validate();
                    FirePropertyChanged(nameof(AssignedLanguage));
                }
            }
        }

        private void ValidateAssignedLanguage()
        {
            string validationError = null;

            SetValidationError("AssignedLanguage", validationError);
        }

        private void ValidateOrderedGetterCode()
        {
            string validationError = null;

            SetValidationError("OrderedGetterCode", validationError);
        }

        private void ValidateOrderedSetterCode()
        {
            string validationError = null;

            SetValidationError("OrderedSetterCode", validationError);
        }

        #endregion

        /// <summary>
        /// Feeds Header, which shows this value when it is not null.
        /// </summary>
        public string Signature
        {
            get => _signature;
            set
            {
                if (_signature != value)
                {
                    var oldValue = _signature;
                    _signature = value;

                    Validate();
                    FirePropertyChanged(nameof(Signature));
                }
            }
        }

        private void ValidateSignature()
        {
            string validationError = null;

            SetValidationError("Signature", validationError);
        }

        #region Private Fields

        string _technicalName;
        bool _hasGetterCode;
        bool _hasSetterCode;
        AccessRight _getterAccessType;
        AccessRight _setterAccessType;
        bool _isAutoImplemented;
        bool _hasAutoAttribute;
        CodeViewModel _code;
        string _assignedLanguage;
        /// <summary>
        /// The groups start as empty lists so CopyToViewData and the ordered code properties can
        /// run before any code has been loaded.
        /// </summary>
        IEnumerable<NamedCodeViewData> hiddenCodes = new List<NamedCodeViewData>();
        IEnumerable<NamedCodeViewData> getterCodes = new List<NamedCodeViewData>();
        IEnumerable<NamedCodeViewData> setterCodes = new List<NamedCodeViewData>();
        string _signature;

        #endregion
    }
}
