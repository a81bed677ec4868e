/*
 * Holds the settings of an earned-value tile dialog: the context activity's id and name, a project
 * id and an earned-value kind. The kind is stored as a long with an enum view on top, and each
 * side's setter fires both change names. ContextActivityId is the only property with a real check;
 * a null id records an error, while every other check clears. CopyFromViewData loads all four
 * values and then validates once more. CopyToViewData writes back all values except ProjectId.
 * SetContextActivity lets code in the same assembly set id and name together.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserBoardEarnedValueTileContentDialogData))]
    public class UserBoardEarnedValueTileContentDialogModel : ValidatingViewModel
    {
        #region Constructor
        /// <summary>
        /// The constructor does not validate. A missing ContextActivityId is only reported after
        /// the first setter call or CopyFromViewData runs Validate.
        /// </summary>
        public UserBoardEarnedValueTileContentDialogModel()
        {
            //ContextActivityId is mandatory
        }
        #endregion

        #region Property Definitions
        private string _contextActivityName;
        public string ContextActivityName 
        {
            get
            {
                return _contextActivityName;
            }
            set
            {
                if (_contextActivityName != value)
                {
                    var oldValue = _contextActivityName;
                    _contextActivityName = value;
                    Validate();
                    FirePropertyChanged ("ContextActivityName");
                    
                }
            }
        }

        private EntityId _contextActivityId;
        public EntityId ContextActivityId 
        {
            get
            {
                return _contextActivityId;
            }
            // Always stores and validates, so even assigning the same id reruns the null check.
            // The change fires only for null to an id, or for an id that differs ignoring version.
            set
            {
                var oldValue = _contextActivityId;
                _contextActivityId = value;
                Validate();
                if ((oldValue == null && _contextActivityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextActivityId)))
                    FirePropertyChanged ("ContextActivityId");
            }
        }
        #endregion

        #region Validation
        protected override void Validate()
        {
            ValidateContextActivityName();
            ValidateContextActivityId();
            ValidateProjectId();
            ValidateEarnedValueKind();
            ValidateEarnedValueKindAsEnum();
        }

        private void ValidateContextActivityName()
        {
            string _error = null;
            SetValidationError("ContextActivityName", _error);
        }

        /// <summary>
        /// The only check in this class that can fail: a null context activity id records the error
        /// text under "ContextActivityId", and any other value clears it.
        /// </summary>
        private void ValidateContextActivityId()
        {
            string _error = null;
            if (_contextActivityId == null) {
                _error = "<ContextActivityId> must not be null.";
            }
            SetValidationError("ContextActivityId", _error);
        }
        #endregion

        #region ViewDataMapping
        /// <summary>
        /// The EarnedValueKind setter skips notification and validation when the loaded value
        /// equals the current one, so the enum name is fired here anyway. Validate runs at the end
        /// so errors reflect the fully loaded state, including the ContextActivityId null check.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserBoardEarnedValueTileContentDialogData _viewData = (Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserBoardEarnedValueTileContentDialogData) viewData;
            this.ContextActivityName = _viewData.ContextActivityName;
            this.ContextActivityId = _viewData.ContextActivityId;
            this.ProjectId = _viewData.ProjectId;
            this.EarnedValueKind = _viewData.EarnedValueKind;
            FirePropertyChanged("EarnedValueKindAsEnum");
            Validate();
        }

        /// <summary>
        /// ProjectId is loaded from view data but is not written back here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserBoardEarnedValueTileContentDialogData _viewData = (Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserBoardEarnedValueTileContentDialogData) viewData;
            _viewData.ContextActivityName = this.ContextActivityName;
            _viewData.ContextActivityId = this.ContextActivityId;
            _viewData.EarnedValueKind = this.EarnedValueKind;
        }

        /// <summary>
        /// Yields EntityId, ContextActivityId and ProjectId in that order, skipping any that are
        /// null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) {
                // return observed Entities here. EntityId or IViewData.EntityIdRef should be returned for all AttachmentViewModels respective ValidAttachmentViewDatas.
                yield return EntityId;
            }

            if (ContextActivityId != null) { yield return ContextActivityId; }
            if (ProjectId != null) { yield return ProjectId; }
        }
        #endregion
        #region Property Definitions
        private EntityId _projectId;
        public EntityId ProjectId 
        {
            get
            {
                return _projectId;
            }
            // Same rule as ContextActivityId: always stored and validated, and fired only on a
            // null to id change or a change that ignores version.
            set
            {
                var oldValue = _projectId;
                _projectId = value;
                Validate();
                if ((oldValue == null && _projectId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId)))
                    FirePropertyChanged ("ProjectId");
            }
        }

        #endregion

        #region Validation
        private void ValidateProjectId()
        {
            string _error = null;
            SetValidationError("ProjectId", _error);
        }
        #endregion

        #region CustomProperties
        /// <summary>
        /// The id is set before the name. Each setter validates, so the ContextActivityId error is
        /// already current when the name changes.
        /// </summary>
        internal void SetContextActivity(EntityId entityId, string activityName)
        {
            ContextActivityId = entityId;
            ContextActivityName = activityName;
        }

        #endregion
        #region Property Definitions
        private long _earnedValueKind;
        public long EarnedValueKind 
        {
            get
            {
                return _earnedValueKind;
            }
            // Fires the enum name before validating, so enum bindings and long bindings both
            // update from a single assignment.
            set
            {
                if (_earnedValueKind != value)
                {
                    var oldValue = _earnedValueKind;
                    _earnedValueKind = value;
                    FirePropertyChanged ("EarnedValueKindAsEnum");
                    Validate();
                    FirePropertyChanged ("EarnedValueKind");
                    
                }
            }
        }

        #endregion

        #region Validation
        private void ValidateEarnedValueKind()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("EarnedValueKind", _error);
        }

        #region Enum Definitions
        /// <summary>
        /// The getter casts the stored long directly. A stored number with no named member comes
        /// back as an unnamed enum value.
        /// </summary>
        public Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums.EarnedValueKind EarnedValueKindAsEnum
        {
            get
            {
                return (Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums.EarnedValueKind)_earnedValueKind;
            }
            set
            {
                // The enum is cast to int and then widened to long for storage. Unlike the long
                // setter, it fires both names before validating.
                long newValue = (int)value;
                if (_earnedValueKind != newValue)
                {
                    _earnedValueKind = newValue;
                    FirePropertyChanged ("EarnedValueKind");
                    FirePropertyChanged ("EarnedValueKindAsEnum");
                    Validate();
                }
            }
        }
        private void ValidateEarnedValueKindAsEnum()
        {
            string _error = null;
            SetValidationError("EarnedValueKindAsEnum", _error);
        }
        #endregion
        #endregion
    }
}
