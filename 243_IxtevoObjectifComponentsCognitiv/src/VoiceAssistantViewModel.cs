/*
 * Backs a voice assistant. It keeps an utterance string, the latest intent-recognition result as a
 * child view model, loading and speech-recognition flags, and a list of create-with-dialog
 * commands offered for packages. CopyFromViewData fills in the utterance and the result and then
 * builds the command list. Until that copy has run, AvailableGenericCommands and
 * GetCreateCommandForStereotype see an empty list. GetCreateCommandForStereotype matches a
 * stereotype name against the CommandCreatingTypes attributes of those commands. Clear resets the
 * utterance and the child result without touching the flags or the command list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    /// <summary>
    /// Implements the .VoiceAssistantViewModel, can be used by the ViewModelFactory to Create a VoiceAssistantViewModel by the class name 'VoiceAssistantViewModel'.
    /// </summary>
    [ViewModel(typeof(VoiceAssistantViewData))]
    public class VoiceAssistantViewModel : ValidatingViewModel, global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition.IVoiceAssistant
    {
        #region Properties

        #region Utterance
        private string _utterance;

        public string Utterance
        {
            get { return _utterance; }
            set
            {
                // Same-value guard: re-assigning the current utterance neither validates nor
                // notifies.
                if (_utterance != value)
                {
        #region Custom code for setter of Utterance

        #endregion

                    _utterance = value;
                    Validate();
                    FirePropertyChanged("Utterance");
                }
            }
        }

        #region Validation
        #region Custom code for validation of Utterance

        #endregion

        private void ValidateUtterance()
        {
            string error = null;
        #region Custom validation of Utterance

        #endregion

            SetValidationError("Utterance", error);
        }

        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Starts as an empty list, not null, so AvailableGenericCommands and the lookup loop work
        /// before CopyFromViewData replaces the list.
        /// </summary>
        private IList<ConfigurableCommandInfo> _availableGenericCommands = new List<ConfigurableCommandInfo>();

        #region Public Methods and Operators

        /// <summary>
        ///  Initializes a new instance of the <see cref="VoiceAssistantViewModel"/> class.
        /// </summary>
        public VoiceAssistantViewModel()
        {
        #region Constructor of VoiceAssistantViewModel

        #endregion
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates the VoiceAssistantViewModel and its children.
        /// </summary>
        protected override void Validate()
        {
            #region Sub validations of properties 
            // Called from every setter in this class, including IsLoading and
            // IsSpeechRecognitionActive, so a change to any one property refreshes the errors of
            // all four.
            ValidateUtterance();
            ValidateIntentRecognitionPrediction();
            ValidateIsLoading();
            ValidateIsSpeechRecognitionActive();
        #endregion

        #region Custom validation

        #endregion

        #region Additional validation

        #endregion
        }
        #endregion

        #region Initialization and Cleanup

        /// <summary>
        /// Copies the properties of the VoiceAssistantViewData to this VoiceAssistantViewModel.
        /// </summary>
        /// <param name="viewData">The VoiceAssistantViewData.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataLocal = (VoiceAssistantViewData)viewData;
        #region CopyFromViewData before the ViewData is copied to the VoiceAssistantViewModel

        #endregion
            Utterance = viewDataLocal.Utterance;
            // A non-null result view data is resolved through ViewModelFactory.GetOrCreate with
            // this view model as parent, and then assigned through the setter, which links the
            // parent, validates and notifies. A null result view data sets the property to null.
            IntentRecognitionPrediction = (viewDataLocal.IntentRecognitionPrediction != null) ? ViewModelFactory.GetOrCreate<IntentRecognitionPredictionResultViewModel>(this, viewDataLocal.IntentRecognitionPrediction) : null;

            // The command list is rebuilt from ConfigurableCommandFactory on every copy from view
            // data, replacing the previous list instance.
            _availableGenericCommands = GetAvailableGenericCommands(string.Empty);
        #region CopyFromViewData after the ViewData is copied to the VoiceAssistantViewModel

        #endregion
        }

        /// <summary>
        /// Copies the properties of this VoiceAssistantViewModel to the VoiceAssistantViewData.
        /// </summary>
        /// <param name="viewData">The VoiceAssistantViewData.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataLocal = (VoiceAssistantViewData)viewData;
        #region CopyToViewData before the VoiceAssistantViewModel is copied to the ViewData

        #endregion
            viewDataLocal.Utterance = Utterance;
            // Writes back the utterance and the result's view data, or null when there is no
            // result; the flags and the command list are not copied.
            viewDataLocal.IntentRecognitionPrediction = (IntentRecognitionPrediction != null) ? IntentRecognitionPrediction.GetViewData<IntentRecognitionPredictionResultViewData>() : null;
        #region CopyToViewData after the VoiceAssistantViewModel is copied to the ViewData

        #endregion
        }
        #endregion

        #region Change Detection

        /// <summary>
        /// The GetObservedEntityIds is used to prepare the change detection
        /// </summary>
        /// <returns>list of EntityId's</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            #region GetObservedEntityIds before the EntityId's are retrieved

        #endregion
            if (EntityId != null)
            {
                yield return EntityId;
            }
            #region GetObservedEntityIds after the EntityId's are retrieved

        #endregion
        }

        #endregion

        #region Parent and Children infrastructure

        #region IntentRecognitionPrediction
        private IntentRecognitionPredictionResultViewModel _intentRecognitionPrediction;

        public IntentRecognitionPredictionResultViewModel IntentRecognitionPrediction
        {
            #region Custom code for getter of IntentRecognitionPrediction

        #endregion

            get { return _intentRecognitionPrediction; }
            set
            {
                // Reference comparison: assigning the instance already held does nothing.
                if (_intentRecognitionPrediction != value)
                {
        #region Custom code for setter of IntentRecognitionPrediction

        #endregion

                    _intentRecognitionPrediction = value;
                    if (_intentRecognitionPrediction != null)
                    {
                        // Only the incoming value gets this parent link; nothing is done to the
                        // instance being replaced.
                        _intentRecognitionPrediction.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("IntentRecognitionPrediction");
        #region After setter of IntentRecognitionPrediction

        #endregion
                }
            }
        }

        #region Validation
        #region Custom code for validation of IntentRecognitionPrediction

        #endregion

        private void ValidateIntentRecognitionPrediction()
        {
            string error = null;
        #region Validation of IntentRecognitionPrediction

        #endregion

            SetValidationError("IntentRecognitionPrediction", error);
        }

        #endregion
        #endregion

        /// <summary>
        /// Defines the children of this ViewModel that should participate in the change detection.
        /// </summary>
        /// <returns>A list of direct children ViewModels</returns>
        protected override List<ViewModel> GetChildren()
        {
            #region GetChildren

            #endregion
            var children = base.GetChildren();
            // Adds the single result child after the base children, so change detection includes
            // it.
            children.Add(_intentRecognitionPrediction);
            return children;
        }

        /// <summary>
        /// Adds a child ViewModel to this ViewModel.
        /// </summary>
        /// <param name="childViewModel">The child ViewModel to add.</param>
        /// <param name="propertyName">The parent property name of the child ViewModel.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
        #region AddChild before the child is added
        #endregion
            // The property name must match exactly. The child goes straight into the field and
            // skips the setter, so this path runs no Validate and raises no
            // IntentRecognitionPrediction notification; only the parent link below is set.
            if (propertyName == "IntentRecognitionPrediction")
            {
                _intentRecognitionPrediction = (IntentRecognitionPredictionResultViewModel)childViewModel;

        #region AddChild after the child is added

        #endregion
            }
            else
            {
        #region AddChild before or after the default behavior, depending on code location
                base.AddChild(childViewModel, propertyName);

        #endregion
            }

            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region IsLoading
        private bool _isLoading;

        public bool IsLoading
        {
            #region Custom code for getter of IsLoading

        #endregion

            get { return _isLoading; }
            set
            {
                if (_isLoading != value)
                {
        #region Custom code for setter of IsLoading

        #endregion

                    _isLoading = value;
                    Validate();
                    FirePropertyChanged("IsLoading");
        #region After setter of IsLoading

        #endregion
                }
            }
        }

        #region IsSpeechRecognitionActive
        private bool _isSpeechRecognitionActive;

        public bool IsSpeechRecognitionActive
        {
            #region Custom code for getter of IsSpeechRecognitionActive

        #endregion

            get { return _isSpeechRecognitionActive; }
            set
            {
                // The else branch below raises PropertyChanged again when the same value is
                // assigned, without validating, so bindings re-read IsSpeechRecognitionActive on
                // every assignment.
                if (_isSpeechRecognitionActive != value)
                {
        #region Custom code for setter of IsSpeechRecognitionActive

        #endregion

                    _isSpeechRecognitionActive = value;
                    Validate();
                    FirePropertyChanged("IsSpeechRecognitionActive");
        #region After setter of IsSpeechRecognitionActive

        #endregion
                }
                else
                {
        #region After setter of IsSpeechRecognitionActive

        #endregion
                    FirePropertyChanged("IsSpeechRecognitionActive");
                }
            }
        }

        #region Validation
        #region Custom code for validation of IsLoading

        #endregion

        private void ValidateIsLoading()
        {
            string error = null;
        #region Validation of IsLoading

        #endregion

            SetValidationError("IsLoading", error);
        }

        #endregion

        #region Validation
        #region Custom code for validation of IsSpeechRecognitionActive

        #endregion

        private void ValidateIsSpeechRecognitionActive()
        {
            string error = null;
        #region Validation of IsSpeechRecognitionActive

        #endregion

            SetValidationError("IsSpeechRecognitionActive", error);
        }

        #endregion
        #endregion

        #endregion

        #region Generic Commands

        /// <summary>
        /// Resets to the initial state.
        /// </summary>
        public void Clear()
        {
            // Utterance goes through its setter, so it validates and notifies only if it was not
            // already empty. The result's own Clear empties its items and its message.
            Utterance = string.Empty;
            if (IntentRecognitionPrediction != null)
            {
                IntentRecognitionPrediction.Clear();
            }
        }

        /// <summary>
        /// Gets a list of generic commands that can be created
        /// </summary>
        public IList<ConfigurableCommandInfo> AvailableGenericCommands
        {
            get
            {
                return _availableGenericCommands;
            }
        }

        /// <summary>
        /// Gets the IGenericCreateCommandWithDialog for the specific EntityType from the AvailableConfigurableCommands
        /// </summary>
        /// <param name="acceptedStereoTypeName">Is the acceptedStereoTypeName.</param>
        /// <returns>The first matching command. Can return null if no command matches the search condition.</returns>
        public IGenericCreateViewWithDialogCommand GetCreateCommandForStereotype(string acceptedStereoTypeName)
        {
            // Walks the command list built by CopyFromViewData, and each command's attributes in
            // turn; the first command with any matching attribute wins.
            foreach (var availableCommand in _availableGenericCommands)
            {
                foreach (var commandCreatingType in CommandCreatingTypesAttribute.GetFromType(availableCommand.ConfigurableCommand.GetType()))
                {
                    if (IsValidCommandCreatingType(commandCreatingType, string.Empty, acceptedStereoTypeName))
                    {
                        // The list holds only commands that passed the
                        // IGenericCreateViewWithDialogCommand check in
                        // GetAvailableGenericCommands, so this as-cast returns that command.
                        return availableCommand.ConfigurableCommand as IGenericCreateViewWithDialogCommand;
                    }
                }
            }

            // Null when no attribute matches, or when the list is still the empty one from
            // construction.
            return null;
        }

        /// <summary>
        /// Gets the available generic create commands with dialog for packages.
        /// </summary>
        /// <param name="acceptedStereoTypeName">Is the acceptedStereoTypeName.</param>
        /// <returns>The available commands. Can return empty list.</returns>
        private IList<ConfigurableCommandInfo> GetAvailableGenericCommands(string acceptedStereoTypeName)
        {
            // Keyed by the factory's command key; the ContainsKey check below means the first
            // value for a key is kept and later ones with the same key are skipped.
            var availableCommands = new Dictionary<string, ConfigurableCommandInfo>();
            const string AcceptedEntityTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";

            // Only commands the factory offers for the package entity interface named above are
            // considered.
            foreach (var availableCommand in ConfigurableCommandFactory.GetAvailableConfigurableCommands(AcceptedEntityTypeName))
            {
                if (!availableCommands.ContainsKey(availableCommand.Key))
                {
                    var configurableCommand = availableCommand.Value.ConfigurableCommand as IGenericCreateViewWithDialogCommand;
                    // Commands of any other kind are skipped, so the result holds
                    // create-with-dialog commands only.
                    if (configurableCommand == null)
                    {
                        continue;
                    }

                    // The store happens only inside this loop, so a command whose type has no
                    // CommandCreatingTypes attribute never enters the dictionary.
                    foreach (var commandCreatingType in CommandCreatingTypesAttribute.GetFromType(configurableCommand.GetType()))
                    {
                        // The indexer stores the same entry again on a further pass, so a
                        // command carrying a second CommandCreatingTypes attribute is kept once.
                        availableCommands[availableCommand.Key] = availableCommand.Value;
                    }
                }
            }

            // Returns a new list that is empty when no command qualified.
            return availableCommands.Values.ToList();
        }

        /// <summary>
        /// Checks if the commandCreatingType is a valid creation type of accepted EntityType and/or StereoType
        /// </summary>
        /// <param name="commandCreatingType">Defines the generic command creation type,is defined by each generic command.</param>
        /// <param name="acceptedEntityTypeName">Name of the accepted EntityType.</param>
        /// <param name="acceptedStereoTypeName">Name of the accepted StereoType.</param>
        /// <returns>True if valid.</returns>
        private bool IsValidCommandCreatingType(CommandCreatingTypesAttribute commandCreatingType, string acceptedEntityTypeName, string acceptedStereoTypeName)
        {
            // The entity type's full name must contain a dot followed by the stereotype name. For
            // "Requirement", "X.Entities.Requirement" passes, while "X.Entities.Package" returns
            // false. This is a substring test, so the match may also sit in the middle of the full
            // name, and an empty stereotype name only needs a dot to be present.
            if (!commandCreatingType.EntityTypeFullName.Contains("." + acceptedStereoTypeName))
            {
                return false;
            }

            // An attribute with a blank StereoTypeName accepts any stereotype that passed the
            // first test; a non-blank one must equal the requested name exactly, including case.
            if (!string.IsNullOrWhiteSpace(commandCreatingType.StereoTypeName))
            {
                if (commandCreatingType.StereoTypeName != acceptedStereoTypeName)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
