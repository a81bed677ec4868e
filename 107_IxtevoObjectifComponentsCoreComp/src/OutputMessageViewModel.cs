/*
 * Carries the message text and message type for an output-message job, copying both to and from
 * OutputMessageViewData. Each setter ignores an unchanged value; otherwise it stores the value,
 * reruns Validate and raises PropertyChanged, in that order.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// An object containing parameters of <see cref="ActivityOutputMessageJob" />.
    /// </summary>
    [ViewModel(typeof(OutputMessageViewData))]
    public class OutputMessageViewModel : ValidatingViewModel
    {
        #region Message

        private string _message;

        /// <summary>
        /// Message, to be written as output, if the decision is made.
        /// </summary>
        public string Message
        {
            get { return _message; }
            // Validation runs before PropertyChanged, so listeners reacting to the event already
            // see the updated validation state.
            set
            {
                if (_message == value)
                    return;
                string oldValue = _message;

                _message = value;
                Validate();

                FirePropertyChanged("Message");
            }
        }

        #endregion

        #region MessageType

        private OutputMessageType _messageType;

        /// <summary>
        /// Color and icon, used for writing message with this type.
        /// </summary>
        public OutputMessageType MessageType
        {
            get { return _messageType; }
            set
            {
                if (_messageType == value)
                    return;
                OutputMessageType oldValue = _messageType;

                _messageType = value;
                Validate();

                FirePropertyChanged("MessageType");
            }
        }

        #endregion

        #region Logic

        /// <summary>
        /// Checks the message and then the type, each recording its result under its own property
        /// name.
        /// </summary>
        protected override void Validate()
        {
            ValidateMessage();
            ValidateMessageType();
        }

        private void ValidateMessage()
        {
            string validationError = null;

            SetValidationError("Message", validationError);
        }

        private void ValidateMessageType()
        {
            string validationError = null;

            SetValidationError("MessageType", validationError);
        }

        /// <summary>
        /// Assigns through the setters, so loading data that differs from the current values
        /// validates and notifies once for each changed field.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData )
        {
            OutputMessageViewData typedViewData = (OutputMessageViewData) viewData;

            Message = typedViewData.Message;
            MessageType = typedViewData.MessageType;
        }

        protected override void CopyToViewData( ViewData viewData )
        {
            OutputMessageViewData typedViewData = (OutputMessageViewData) viewData;

            typedViewData.Message = Message;
            typedViewData.MessageType = MessageType;
        }

        /// <summary>
        /// Only this model's own id is observed, and nothing at all when EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if ( EntityId != null )
                yield return EntityId;
        }

        #endregion

        public OutputMessageViewModel()
        {
        }
    }
}
