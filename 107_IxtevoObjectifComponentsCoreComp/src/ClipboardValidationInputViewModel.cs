/*
 * Carries the input of a clipboard validation: the clipboard item's EntityId and a list of
 * deviance ids, copied both ways between the model and a ClipboardValidationInputViewData. Each
 * public setter stores the new value, reruns Validate over both properties and then raises a
 * change event, so validation state is refreshed before listeners hear of the change.
 * GetObservedEntityIds reports the model's own id and the clipboard item id, tying the model to
 * both entities.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model class for ClipboardValidationInputViewData
    /// </summary>
    [ViewModel(typeof(ClipboardValidationInputViewData))]
    public class ClipboardValidationInputViewModel : ValidatingViewModel
    {
        #region Properties

        private EntityId _clipboardItemId;
        public EntityId ClipboardItemId
        {
            get
            {
                return _clipboardItemId;
            }
            // Validate runs on every assignment, even a repeat of the same id, but the change
            // event fires only when the id names a different entity, ignoring version. For
            // example, null replaced by null gives no event, null replaced by an id gives an
            // event, and the same entity with a new version gives none.
            set
            {
                var oldClipboardItemId = _clipboardItemId;
                _clipboardItemId = value;
                Validate();
                if (!(oldClipboardItemId == null && _clipboardItemId == null || oldClipboardItemId != null && oldClipboardItemId.EqualsIgnoreVersion(_clipboardItemId)))
                {
                    FirePropertyChanged(nameof(ClipboardItemId));
                }
            }
        }

        private List<EntityId> _devianceIds;
        public List<EntityId> DevianceIds
        {
            get
            {
                return _devianceIds;
            }
            // The list is compared by reference, so adding to or removing from the same list
            // instance neither revalidates nor raises a change; a different list must be assigned.
            set
            {
                if (_devianceIds != value)
                {
                    var oldDevianceIds = _devianceIds;
                    _devianceIds = value;
                    Validate();
                    FirePropertyChanged(nameof(DevianceIds));
                }
            }
        }

        #endregion Properties

        #region Constructors/Destructors

        public ClipboardValidationInputViewModel() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of ClipboardValidationInputViewModel.
        /// </summary>
        public ClipboardValidationInputViewModel(EntityId clipboardItemId, List<EntityId> devianceIds)
        {
            _clipboardItemId = clipboardItemId;
            _devianceIds = devianceIds;
        }


        #endregion Constructors/Destructors

        #region ViewModelBase logic

        /// <summary>
        /// Runs one check for ClipboardItemId and one for DevianceIds. Each check passes a null
        /// message for its property to SetValidationError.
        /// </summary>
        protected override void Validate()
        {
            ValidateClipboardItemId();
            ValidateDevianceIds();
        }

        private void ValidateClipboardItemId()
        {
            string result = null;
            SetValidationError(nameof(ClipboardItemId), result);
        }

        private void ValidateDevianceIds()
        {
            string result = null;
            SetValidationError(nameof(DevianceIds), result);
        }

        /// <summary>
        /// Assigns through the public setters, so loading view data runs Validate once per property
        /// and may raise change events.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedViewData = (ClipboardValidationInputViewData)viewData;
            ClipboardItemId = castedViewData.ClipboardItemId;
            DevianceIds = castedViewData.DevianceIds;
        }

        /// <summary>
        /// Writes both values back to the view data, the inverse of CopyFromViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var castedViewData = (ClipboardValidationInputViewData)viewData;
            castedViewData.ClipboardItemId = ClipboardItemId;
            castedViewData.DevianceIds = DevianceIds;
        }

        /// <summary>
        /// Yields the model's own EntityId and then ClipboardItemId, skipping whichever is null, so
        /// at most two ids are observed.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ClipboardItemId != null)
            {
                yield return ClipboardItemId;
            }
        }

        #endregion ViewModelBase logic
    }
}
