/*
 * Holds an element context's text Tag and the EntityId of the stereotype it accepts, and moves
 * both to and from EntityContextWithTagViewData. Each setter reruns Validate before it raises its
 * change notification. GetObservedEntityIds reports the model's own id and the accepted stereotype
 * id, so both entities can be watched.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;

    [ViewModel(typeof(EntityContextWithTagViewData))]
    public class EntityContextWithTagViewModel : ValidatingViewModel
    {
        #region Field definitions
        private string _tag;
        private EntityId _acceptedStereoTypeId;
        #endregion
        #region Public Properties

        /// <summary><para>
        /// Holds the Tag of the Element Context.
        /// </para></summary>
        public string Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                // String != compares by ordinal value, so assigning the same text again neither
                // validates nor notifies.
                if (_tag != value)
                {
                    string oldValue = _tag;
                    _tag = value;
                    Validate();
                    FirePropertyChanged("Tag");
                }
            }
        }

        #endregion

        #region Constructor

        public EntityContextWithTagViewModel()
        {}
        #endregion

        #region ValidatingViewModel members

        protected override void Validate()
        {
            ValidateTag();
            ValidateAcceptedStereoTypeId();
        }


        private void ValidateTag()
        {
            string validationResult = null;
            SetValidationError("Tag", validationResult);
        }

        #endregion

        #region ViewModel members

        protected override void CopyFromViewData(ViewData viewData)
        {
            EntityContextWithTagViewData viewDataTyped = (EntityContextWithTagViewData) viewData;
            // Values are assigned through the setters rather than the fields, so loading runs
            // validation and raises change notifications.
            Tag = viewDataTyped.Tag;
            AcceptedStereoTypeId = viewDataTyped.AcceptedStereoTypeId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            EntityContextWithTagViewData viewDataTyped = (EntityContextWithTagViewData) viewData;
            viewDataTyped.Tag = Tag;
            viewDataTyped.AcceptedStereoTypeId = AcceptedStereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
            // Null ids are skipped, so zero to two ids are yielded.
            if (AcceptedStereoTypeId != null) yield return AcceptedStereoTypeId;
        }

        #endregion

        /// <summary><para>
        /// Type of Element Context that is accepted for this one.
        /// </para></summary>
        public EntityId AcceptedStereoTypeId
        {
            get { return _acceptedStereoTypeId; }
            // Unlike Tag, this setter validates on every assignment, even when the value stays the
            // same.
            set
            {
                EntityId oldValue = _acceptedStereoTypeId;
                _acceptedStereoTypeId = value;
                Validate();
                // Notifies when the id goes from null to a value, or when EqualsIgnoreVersion
                // reports a different entity. An id for the same entity with only a new version
                // counts as unchanged, and null to null raises nothing.
                if (oldValue == null && _acceptedStereoTypeId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_acceptedStereoTypeId))
                {
                    FirePropertyChanged("AcceptedStereoTypeId");
                }
            }
        }

        private void ValidateAcceptedStereoTypeId()
        {
            string validationResult = null;
            SetValidationError("AcceptedStereoTypeId", validationResult);
        }
    }
}
