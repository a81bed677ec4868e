/*
 * Holds the editable state of a connector relationship link for binding: its name, stereotype,
 * query-only flag, client and server element ids, and an invalid flag. CopyFromViewData fills
 * these through their setters, so each changed value reruns Validate and raises a change
 * notification. CopyToViewData writes the user-editable values back. The entity-id properties
 * compare values with EqualsIgnoreVersion, so a change that only affects the version stores the
 * new id without raising an event. GetObservedEntityIds gives the base class the link's own id and
 * every non-null referenced id to watch.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// The attribute pairs this model with ConnectorRelationshipLinkSemanticViewData, which is the
    /// type both copy methods cast to.
    /// </summary>
    [ViewModel(typeof(ConnectorRelationshipLinkSemanticViewData))]
    public class ConnectorRelationshipLinkSemanticViewModel : ValidatingViewModel
    {
        #region Fields
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private bool _isQueryOnly;
        private EntityId _clientElementId;
        private bool _isInvalid;
        private EntityId _serverElementId;
        #endregion Fields

        #region Constructor
        public ConnectorRelationshipLinkSemanticViewModel()
        {
        }
        #endregion Constructor

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    // Validate runs before the change event, so listeners see the refreshed error
                    // state. If the value is equal to the current one, both steps are skipped.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public string StereoTypeName
        {
            get => _stereoTypeName;
            // This setter is internal and does not call Validate. The stereotype name is only
            // filled from view data, and CopyToViewData does not write it back.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                // The new id is always stored and validated, but the event fires only when the
                // identity really changes. Going from null to an id fires the event. Going from
                // null to null does not. Setting the same entity with only a different version
                // updates the field without an event, so bound views are not told about the
                // version change.
                var oldId = _stereoTypeId;
                _stereoTypeId = value;
                Validate();

                if ((oldId == null && _stereoTypeId != null) || 
                    (oldId != null && !oldId.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public bool IsQueryOnly
        {
            get => _isQueryOnly;
            set
            {
                if (_isQueryOnly != value)
                {
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsQueryOnly));
                }
            }
        }
        /// <summary>
        /// Runs every per-property check after any validating setter. Each check passes a null
        /// error, which clears whatever error the base class holds for that property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
            ValidateClientElementId();
            ValidateServerElementId();
            ValidateIsInvalid();
        }

        private void ValidateName()
        {
            const string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateStereoTypeName()
        {
            const string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }

        private void ValidateStereoTypeId()
        {
            const string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }

        private void ValidateIsQueryOnly()
        {
            const string validationError = null;
            SetValidationError(nameof(IsQueryOnly), validationError);
        }
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Passing view data of any other type throws an InvalidCastException here.
            var vd = (ConnectorRelationshipLinkSemanticViewData) viewData;

            // Assigning through the setters instead of the fields makes every changed value raise
            // its notification. Each validating setter also reruns Validate.
            Name = vd.Name;
            StereoTypeName = vd.StereoTypeName;
            StereoTypeId = vd.StereoTypeId;
            IsQueryOnly = vd.IsQueryOnly;
            ClientElementId = vd.ClientElementId;
            ServerElementId = vd.ServerElementId;
            IsInvalid = vd.IsInvalid;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (ConnectorRelationshipLinkSemanticViewData) viewData;

            // Only these five values are written back. StereoTypeName and IsInvalid flow in from
            // view data only.
            vd.Name = Name;
            vd.StereoTypeId = StereoTypeId;
            vd.ClientElementId = ClientElementId;
            vd.ServerElementId = ServerElementId;
            vd.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// This is an iterator, so the ids are read when the sequence is enumerated, not when the
        /// method is called. Null references are skipped, so observers receive only real ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
            if (ClientElementId != null)
                yield return ClientElementId;
            if (ServerElementId != null)
                yield return ServerElementId;
        }

        private void ValidateClientElementId()
        {
            const string validationError = null;
            SetValidationError(nameof(ClientElementId), validationError);
        }

        private void ValidateServerElementId()
        {
            const string validationError = null;
            SetValidationError(nameof(ServerElementId), validationError);
        }

        public EntityId ClientElementId
        {
            get => _clientElementId;
            set
            {
                // Uses the same change rule as StereoTypeId: a difference in version alone updates
                // the field without raising an event.
                var oldId = _clientElementId;
                _clientElementId = value;
                Validate();

                if ((oldId == null && _clientElementId != null) ||
                    (oldId != null && !oldId.EqualsIgnoreVersion(_clientElementId)))
                {
                    FirePropertyChanged(nameof(ClientElementId));
                }
            }
        }

        public EntityId ServerElementId
        {
            get => _serverElementId;
            set
            {
                var oldId = _serverElementId;
                _serverElementId = value;
                Validate();

                if ((oldId == null && _serverElementId != null) ||
                    (oldId != null && !oldId.EqualsIgnoreVersion(_serverElementId)))
                {
                    FirePropertyChanged(nameof(ServerElementId));
                }
            }
        }
        public bool IsInvalid
        {
            get => _isInvalid;
            // Unlike the editable properties, this internal setter does not run Validate. It only
            // mirrors the invalid state supplied by view data.
            internal set
            {
                if (_isInvalid != value)
                {
                    _isInvalid = value;
                    FirePropertyChanged(nameof(IsInvalid));
                }
            }
        }

        private void ValidateIsInvalid()
        {
            const string validationError = null;
            SetValidationError(nameof(IsInvalid), validationError);
        }
    }
}
