/*
 * Dialog view model for editing a method's code: it holds technical name, script, signature,
 * assigned language and a child CodeViewModel, and splits the named code fragments it receives
 * into hidden and shown sets. The editor sees only the shown fragments, joined into one text by
 * OrderedCode through the language client, and setting that text parses it back into new shown
 * fragments. CopyToViewData rebuilds the outgoing fragment list as hidden fragments followed by
 * shown ones, so hidden fragments pass through an edit unchanged. Each setter validates before
 * notifying, though every validation step passes a null message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    #region MethodCodeDialogModel

    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(MethodCodeDialogData))]
    public class MethodCodeDialogModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
        #region Constructors

        public MethodCodeDialogModel()
        {
        }

        #endregion // Constructors

        #region Validation

        #region Properties

        private string _technicalName;
        public string TechnicalName
        {
            get
            {
                return _technicalName;
            }
            set
            {
                if (this._technicalName != value)
                {
                    this._technicalName = value;
                    this.Validate();
                    this.FirePropertyChanged("TechnicalName");
                }
            }
        }

        private string _script;
        public string Script
        {
            get
            {
                return _script;
            }
            set
            {
                if (this._script != value)
                {
                    this._script = value;
                    this.Validate();
                    this.FirePropertyChanged("Script");
                }
            }
        }

        private CodeViewModel _code;
        public CodeViewModel Code
        {
            get
            {
                return _code;
            }
            set
            {
                if (this._code != value)
                {
                    this._code = value;
                    // A non-null CodeViewModel is attached to this dialog as its parent before
                    // validation and notification run.
                    if (this._code != null)
                        this._code.SetParentViewModel(this);
                    this.Validate();
                    this.FirePropertyChanged("Code");
                }
            }
        }

        /// <summary>
        /// Falls back to the placeholder "&lt;N/A&gt;" when Signature is null.
        /// </summary>
        public string Header
        {
            get
            {
                if (this.Signature == null)
                    return "<N/A>";
                else
                    return this.Signature;
            }
        }

        /// <summary>
        /// Both start as empty lists so OrderedCode and CopyToViewData work before any view data
        /// arrives. After CopyFromViewData they hold lazy Where queries over the view data's items,
        /// evaluated again on each enumeration.
        /// </summary>
        private IEnumerable<NamedCodeViewData> hiddenCodes = new List<NamedCodeViewData>();
        private IEnumerable<NamedCodeViewData> shownCodes = new List<NamedCodeViewData>();

        /// <summary>
        /// The getter resolves the language for AssignedLanguage and lets the language client join
        /// the shown fragments into editor text; the setter parses edited text into a fresh wrapper
        /// and replaces shownCodes with its result, leaving hiddenCodes untouched.
        /// </summary>
        public string OrderedCode
        {
            get
            {
                ILanguage language = LC.GetLanguage(this.AssignedLanguage);

                return LCClient.BuildCodeForEditor(new NamedCodeViewDataListWrapper(this.shownCodes), language);
            }
            set
            {
                ILanguage language = LC.GetLanguage(this.AssignedLanguage);
                NamedCodeViewDataListWrapper wrapper = new NamedCodeViewDataListWrapper();
                LCClient.BuildNamedCodesFromEditorCode(value, language, null, wrapper);
                shownCodes = wrapper.GetViewDatas();
            }
        }

        private string _assignedLanguage;
        public string AssignedLanguage
        {
            get
            {
                return _assignedLanguage;
            }
            set
            {
                if (this._assignedLanguage != value)
                {
                    this._assignedLanguage = value;
                    this.Validate();
                    this.FirePropertyChanged("AssignedLanguage");
                }
            }
        }
        private string _signature;
        public string Signature
        {
            get
            {
                return _signature;
            }
            set
            {
                if (this._signature != value)
                {
                    this._signature = value;
                    this.Validate();
                    this.FirePropertyChanged("Signature");
                }
            }
        }

        #endregion // Properties

        /// <summary>
        /// Runs the six property checks in a fixed order; each passes a null message for its
        /// property.
        /// </summary>
        protected override void Validate()
        {
            ValidateTechnicalName();
            ValidateScript();
            ValidateCode();
            ValidateOrderedCode();
            ValidateAssignedLanguage();
            ValidateSignature();
        }

        private void ValidateTechnicalName()
        {
            string errorMessage = null;

            this.SetValidationError("TechnicalName", errorMessage);
        }
        private void ValidateScript()
        {
            string errorMessage = null;

            this.SetValidationError("Script", errorMessage);
        }
        private void ValidateCode()
        {
            string errorMessage = null;
            this.SetValidationError("Code", errorMessage);
        }
        private void ValidateOrderedCode()
        {
            string errorMessage = null;

            this.SetValidationError("OrderedCode", errorMessage);
        }
        private void ValidateAssignedLanguage()
        {
            string errorMessage = null;
            this.SetValidationError("AssignedLanguage", errorMessage);
        }
        private void ValidateSignature()
        {
            string errorMessage = null;
            this.SetValidationError("Signature", errorMessage);
        }

        /// <summary>
        /// The Code child is appended after the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_code);
            return children;
        }

        /// <summary>
        /// For "Code" the field is assigned directly, bypassing the Code setter, so neither
        /// Validate nor a property notification runs; the parent link is set afterwards in both
        /// branches.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Code")
                this._code = (CodeViewModel)childViewModel;
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region RiaViewModelSupport

        /// <summary>
        /// Scalar properties are copied first, then the child CodeViewModel is fetched or created
        /// by the factory, then fragments are split by IsHidden. For example items A (hidden), B
        /// and C (hidden) give hidden {A, C} and shown {B}. When the view data has no Code, both
        /// sets keep their previous contents.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            MethodCodeDialogData viewDataT = (MethodCodeDialogData)viewData;
            this.AssignedLanguage = viewDataT.AssignedLanguage;
            this.TechnicalName = viewDataT.TechnicalName;
            this.Script = viewDataT.Script;
            this.Signature = viewDataT.Signature;

            this.Code = viewDataT.Code != null ? ViewModelFactory.GetOrCreate<CodeViewModel>(this, viewDataT.Code) : null;
			
			if (viewDataT.Code != null)
            {
                this.hiddenCodes = viewDataT.Code.NamedCodes.Items.Where(nc => nc.IsHidden);
                this.shownCodes = viewDataT.Code.NamedCodes.Items.Where(nc => !nc.IsHidden);
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Only TechnicalName, Script and Code are written back; Signature and AssignedLanguage
            // are not.
            MethodCodeDialogData viewDataT = (MethodCodeDialogData)viewData;
            viewDataT.TechnicalName = this.TechnicalName;
            viewDataT.Script = this.Script;
            viewDataT.Code = this.Code != null ? this.Code.GetViewData<CodeViewData>() : null;

            // A new CodeViewData stands in when there is no child model, so the fragment list
            // below always has a container.
            if (viewDataT.Code == null)
            {
                viewDataT.Code = new CodeViewData();
            }
            // Whatever the child put into NamedCodes is replaced: hidden fragments come first,
            // then shown ones. With hidden {A, C} and edited shown {B'} the result is A, C, B'.
            viewDataT.Code.NamedCodes = new ViewDataCollection<NamedCodeViewData>();
            viewDataT.Code.NamedCodes.Items.AddRange(hiddenCodes);
            viewDataT.Code.NamedCodes.Items.AddRange(shownCodes);
        }

        /// <summary>
        /// Only the model's own id is observed, and none when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }
        #endregion
    }
    #endregion
}
