/*
 * Mirrors an AiAssistantDataTransferViewData for the view layer. It holds a configurable
 * assistant's entity id, an assistant id, a thread id, a user prompt and a list of child view
 * models. CopyFromViewData loads the values through the property setters, so every differing value
 * is validated and raises PropertyChanged; CopyToViewData writes them back. The child list lives
 * in a private ViewModelCollection that the constructor wraps read-only, and AddAiAssistantItem
 * adds to it. Each validator passes a null error string to SetValidationError.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    [ViewModel(typeof(AiAssistantDataTransferViewData))]
    public class AiAssistantDataTransferViewModel : ValidatingViewModel
    {
        #region fields
        #endregion // fields

        #region constructors
        public AiAssistantDataTransferViewModel()
        {
            // Field initializers run before the constructor body, so _aiAssistantItems already
            // exists here. Because the wrapper is a live view over it, items added later appear
            // without this property being reassigned.
            this.AiAssistantItems = new ReadOnlyObservableCollection<ViewModel>(this._aiAssistantItems);
        }
        #endregion // constructors

        #region properties exposed in DataDefs
        private EntityId _configurableAiAssistantId = default;
        private string _assistantId = default;
        private string _threadId = default;
        private string _userPrompt = default;
        private readonly ViewModelCollection<ViewModel> _aiAssistantItems = new ();
        #endregion // properties

        #region properties not exposed in DataDefs
        /// <summary>
        /// Overrides the base flag to true. GetObservedEntityIds below still yields ids.
        /// </summary>
        public override bool IsAutoRefreshDisabled => true;
        public EntityId ConfigurableAiAssistantId
        {
            get => _configurableAiAssistantId;
            set
            {
                // The previous id is kept only for the change test below.
                var oldValue = this._configurableAiAssistantId;
                this._configurableAiAssistantId = value;
                // Validation runs on every assignment, even when the id is unchanged; only the
                // notification depends on the comparison.
                this.Validate();
                // Notification fires when the id goes from null to set, or when a previously set
                // id is not equal ignoring version. Example: the same entity assigned again with a
                // newer version raises no event.
                if ((oldValue is null && this._configurableAiAssistantId is not null) 
                    || (oldValue is not null && !oldValue.EqualsIgnoreVersion(this._configurableAiAssistantId)))
                {
                    FirePropertyChanged("ConfigurableAiAssistantId");
                }
            }
        }
        public string AssistantId
        {
            get => _assistantId;
            set
            {
                // The != comparison on strings is value equality, so assigning an equal string
                // skips both validation and the event.
                if (_assistantId != value)
                {
                    _assistantId = value;
                    Validate();
                    FirePropertyChanged("AssistantId");
                }
            }
        }
        public string ThreadId
        {
            get => _threadId;
            set
            {
                if (_threadId != value)
                {
                    _threadId = value;
                    Validate();
                    FirePropertyChanged("ThreadId");
                }
            }
        }
        public string UserPrompt
        {
            get => _userPrompt;
            set
            {
                if (_userPrompt != value)
                {
                    _userPrompt = value;
                    Validate();
                    FirePropertyChanged("UserPrompt");
                }
            }
        }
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
            // The cast throws InvalidCastException if the framework passes any other ViewData
            // type.
            var myViewData = (AiAssistantDataTransferViewData)viewData;
            // Going through the setters rather than the fields means each copied value is
            // validated and notifies listeners when it differs.
            this.ConfigurableAiAssistantId = myViewData.ConfigurableAiAssistantId;
            this.AssistantId = myViewData.AssistantId;
            this.ThreadId = myViewData.ThreadId;
            this.UserPrompt = myViewData.UserPrompt;
            // Items are copied into the existing backing collection with this view model passed
            // along, so AiAssistantItems keeps the same wrapper instance.
            this._aiAssistantItems.CopyFromViewDataCollection(this, myViewData.AiAssistantItems);
        }

        /// <summary>
        /// Copy all properties exposed in DataDefs to a given ViewData
        /// (also see CopyFromViewData)
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var myViewData = (AiAssistantDataTransferViewData)viewData;
            myViewData.ConfigurableAiAssistantId = this.ConfigurableAiAssistantId;
            myViewData.AssistantId = this.AssistantId;
            myViewData.ThreadId = this.ThreadId;
            myViewData.UserPrompt = this.UserPrompt;
            // The target's list is replaced by a view-data collection built from the current
            // items.
            myViewData.AiAssistantItems = _aiAssistantItems.GetViewDataCollection<ViewData>();
        }

        public ReadOnlyObservableCollection<ViewModel> AiAssistantItems { get; private set; }
        /// <summary>
        /// Adds straight to the backing list with the single-argument Add; unlike
        /// CreateItemInProperties in the element view model, no owner is passed.
        /// </summary>
        public void AddAiAssistantItem(ViewModel newItem)
        {
            _aiAssistantItems.Add(newItem);
        }

        /// <summary>
        /// Registers entity observation to support auto refresh.
        /// To disable auto refresh return an empty collection.
        /// Usually relations should be observed.
        /// if EntityId is unset, the root object of the transfer graph should be registered for observation.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this view model's own id first, then the configurable assistant id. Either is
            // skipped when null, so the sequence can be empty.
            if (this.EntityId is not null)
            {
                yield return this.EntityId;
            }
            if (this.ConfigurableAiAssistantId != null)
            {
                yield return this.ConfigurableAiAssistantId;
            }
        }
        #endregion // viewdata interface

        #region methods
        /// <summary>
        /// Runs all five field checks. Every setter calls this, so each assignment re-evaluates
        /// every key, not only the one that changed.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateConfigurableAiAssistantId();
            this.ValidateAssistantId();
            this.ValidateThreadId();
            this.ValidateUserPrompt();
            this.ValidateAiAssistantItems();
        }

        /// <summary>
        /// This is the pattern shared by the validators below: errorString is never assigned, so
        /// SetValidationError always receives null for its property name.
        /// </summary>
        private void ValidateConfigurableAiAssistantId()
        {
            string errorString = null;
            SetValidationError("ConfigurableAiAssistantId", errorString);
        }

        private void ValidateAssistantId()
        {
            string errorString = null;
            SetValidationError("AssistantId", errorString);
        }

        private void ValidateThreadId()
        {
            string errorString = null;
            SetValidationError("ThreadId", errorString);
        }

        private void ValidateUserPrompt()
        {
            string errorString = null;
            SetValidationError("UserPrompt", errorString);
        }

        private void ValidateAiAssistantItems()
        {
            string errorString = null;
            SetValidationError("AiAssistantItems", errorString);
        }
        #endregion // methods

    }
}
