/*
 * Holds a single Identifier string as a child view model of WebhookCommitInfoModel, paired with
 * WebhookCommitReqIdentifiersData through the attribute. CopyFromViewData and CopyToViewData map
 * that one field, and the setter reruns Validate before raising PropertyChanged.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    
    [ViewModel(typeof(WebhookCommitReqIdentifiersData))]
    public class WebhookCommitReqIdentifiersModel : ValidatingViewModel
    {

        /// <summary>
        /// Property: Contains the ID of the Webhook
        /// </summary>
        public string Identifier
        {
            get => _identifier;
            set
            {
                // String contents are compared, so an equal value skips validation and
                // notification.
                if (_identifier != value)
                {
                    _identifier = value;
                    Validate();
                    FirePropertyChanged(nameof(Identifier));
                }
            }
        }
        string _identifier;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public WebhookCommitReqIdentifiersModel()
        {
        }

        /// <inheritdoc />
    protected override void Validate()
    {
        ValidateIdentifier();
    }

        private void ValidateIdentifier()
        {
            string validationError = null;
            SetValidationError(nameof(Identifier), validationError);
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException for any other data type. The assignment goes through the
            // setter, so a changed value is validated and announced.
            WebhookCommitReqIdentifiersData data = (WebhookCommitReqIdentifiersData) viewData;
            Identifier = data.Identifier;
        }

        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            WebhookCommitReqIdentifiersData data = (WebhookCommitReqIdentifiersData) viewData;
            data.Identifier = Identifier;
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the model's own EntityId is observed, and nothing is yielded while it is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
