/*
 * Represents one prompt entry within a configurable AI assistant dialog. Position and prompt text
 * are copied to and from ConfigurableAiAssistantDialogPromptViewData, while IsPromptExpanded stays
 * in the view model only and is returned from the AdditionalIgnoredPropertiesForSettingDirtyFlag
 * override. Reading IsValid first calls PropagateDialogValidation and then takes the base result,
 * whereas SelfAndChildrenAreValid reads the base result directly without that call. Prompt is the
 * only field with a real rule: a null, empty or whitespace-only prompt produces a validation
 * error.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    [ViewModel(typeof(ConfigurableAiAssistantDialogPromptViewData))]
    public class ConfigurableAiAssistantDialogPromptViewModel : ValidatingViewModel
    {
        #region fields
        /// <summary>
        /// Never copied to or from view data, and its setter does not call Validate.
        /// </summary>
        private bool _isPromptExpanded = false;
        /// <summary>
        /// Static and shared by every instance; it lists only IsPromptExpanded.
        /// </summary>
        private static readonly string[] AdditionalPropertiesForSettingDirtyFlag = { "IsPromptExpanded" };
        #endregion // fields

        #region constructors
        public ConfigurableAiAssistantDialogPromptViewModel() { }
        #endregion // constructors

        #region properties exposed in DataDefs
        private long _position = default;
        private string _prompt = default;
        #endregion // properties

        #region properties not exposed in DataDefs
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag => AdditionalPropertiesForSettingDirtyFlag;
        /// <summary>
        /// The command is looked up by the full type name of the delete command class on each read.
        /// </summary>
        public IViewModelCommand DeleteCommand => Commands[typeof(Commands.ConfigurableAiAssistantDialogPromptViewDeleteCommand).FullName];
        public bool IsPromptExpanded
        {
            get { return _isPromptExpanded; }
            set
            {
                // Equal values return early, so no event is raised.
                if (_isPromptExpanded == value) return;
                _isPromptExpanded = value;
                FirePropertyChanged("IsPromptExpanded");
            }
        }
        public override bool IsValid
        {
          get
          {
              // This runs on every read of IsValid, before the base result is taken.
              PropagateDialogValidation();
              return base.IsValid;
          }
        }
        /// <summary>
        /// Null when there is no parent or the parent is of another type, because of the as cast.
        /// </summary>
        public ConfigurableAiAssistantDialogModel ParentDialog => ParentViewModel as ConfigurableAiAssistantDialogModel;
        public long Position
        {
            get => _position;
            set
            {
                if (_position != value)
                {
                    _position = value;
                    Validate();
                    FirePropertyChanged("Position");
                }
            }
        }
        public string Prompt
        {
            get => _prompt;
            set
            {
                if (_prompt != value)
                {
                    _prompt = value;
                    Validate();
                    FirePropertyChanged("Prompt");
                }
            }
        }
        /// <summary>
        /// Uses the base result without PropagateDialogValidation, so checking this does not
        /// trigger dialog propagation.
        /// </summary>
        public bool SelfAndChildrenAreValid => base.IsValid;
        #endregion // properties

        #region get/set methods
        #endregion // get/set methods

        #region viewdata interface

        /// <summary>
        /// Copy all properties exposed in DataDefs from a given ViewData
        /// (also see CopyToViewData)
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The setters validate and notify for each value that changes, so a blank Prompt from
            // view data immediately records the error.
            var myViewData = (ConfigurableAiAssistantDialogPromptViewData)viewData;
            this.Position = myViewData.Position;
            this.Prompt = myViewData.Prompt;
        }

        /// <summary>
        /// Copy all properties exposed in DataDefs to a given ViewData
        /// (also see CopyFromViewData)
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var myViewData = (ConfigurableAiAssistantDialogPromptViewData)viewData;
            myViewData.Position = this.Position;
            myViewData.Prompt = this.Prompt;
        }

        /// <summary>
        /// Registers entity observation to support auto refresh.
        /// To disable auto refresh return an empty collection.
        /// Usually relations should be observed.
        /// if EntityId is unset, the root object of the transfer graph should be registered for observation.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId is not null)
            {
                yield return this.EntityId;
            }
        }
        #endregion // viewdata interface

        #region methods
        protected override void Validate()
        {
            this.ValidatePosition();
            this.ValidatePrompt();
            this.ValidateIsPromptExpanded();
        }

        private void ValidateIsPromptExpanded()
        {
            string errorString = null;
            SetValidationError("IsPromptExpanded", errorString);
        }

        private void ValidatePosition()
        {
            string errorString = null;
            SetValidationError("Position", errorString);
        }

        private void ValidatePrompt()
        {
            string errorString = null;
            // Examples: null, "" and "   " all fail; " a " passes because it contains a non-space
            // character.
            if (string.IsNullOrWhiteSpace(this._prompt))
            {
                errorString = "<Prompt> must not be null.";
            }
            SetValidationError("Prompt", errorString);
        }
        #endregion // methods

    }
}
