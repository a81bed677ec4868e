/*
 * Represents one pattern offered for use. It carries the pattern's name, stereotype name and id, a
 * configuration-valid flag, the access kind required to apply it, and whether its apply command
 * sits at the top level of a context menu. Values arrive from AvailablePatternViewData through
 * CopyFromViewData, which routes them through the setters, while CopyToViewData writes back only
 * the name and the context-menu flag. Most setters revalidate before notifying, but the two
 * internal stereotype setters only notify. The observed ids include the stereotype id as well as
 * the model's own id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(AvailablePatternViewData))]
    public class AvailablePatternViewModel : ValidatingViewModel
    {
        private string _name;

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                if (this._name != value)
                {
                    this._name = value;
                    this.Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private string _stereoTypeName;

        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }
            // This internal setter makes no Validate call, unlike Name. It only raises a
            // notification when the string differs.
            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }
            // The field is always overwritten, but the notification depends on identity ignoring
            // version. For example, null to an id fires, null to null fires nothing, and an id
            // replaced by the same id with another version is stored silently. Going from an id to
            // null fires only if EqualsIgnoreVersion reports them unequal.
            internal set
            {
                EntityId stereoTypeId = this._stereoTypeId;
                this._stereoTypeId = value;
                if (((stereoTypeId == null) && (this._stereoTypeId != null)) || ((stereoTypeId != null) && !stereoTypeId.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private bool _isConfigurationValid;

        public bool IsConfigurationValid
        {
            get
            {
                return this._isConfigurationValid;
            }
            set
            {
                if (this._isConfigurationValid != value)
                {
                    this._isConfigurationValid = value;
                    this.Validate();
                    FirePropertyChanged("IsConfigurationValid");
                }
            }
        }

        /// <summary>
        /// Runs all six per-property validators in turn, and each passes a null message for its
        /// property.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateName();
            this.ValidateStereoTypeName();
            this.ValidateStereoTypeId();
            this.ValidateIsConfigurationValid();
            this.ValidateApplyRequiredAccessKind();
            this.ValidateApplyCommandIsTopLevelCommandInContextMenu();
        }

        private void ValidateName()
        {
            string instMessage = null;
            this.SetValidationError("Name", instMessage);
        }

        private void ValidateStereoTypeName()
        {
            string instMessage = null;
            this.SetValidationError("StereoTypeName", instMessage);
        }

        private void ValidateStereoTypeId()
        {
            string instMessage = null;
            this.SetValidationError("StereoTypeId", instMessage);
        }

        /// <summary>
        /// Assignment goes through the setters, so a load fires notifications and up to four
        /// Validate passes, one each for Name, IsConfigurationValid, ApplyRequiredAccessKind and
        /// the context-menu flag when they change.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            AvailablePatternViewData availablePatternViewData = ((AvailablePatternViewData)viewData);
            this.Name = availablePatternViewData.Name;
            this.StereoTypeName = availablePatternViewData.StereoTypeName;
            this.StereoTypeId = availablePatternViewData.StereoTypeId;
            this.IsConfigurationValid = availablePatternViewData.IsConfigurationValid;
            this.ApplyRequiredAccessKind = availablePatternViewData.ApplyRequiredAccessKind;
            this.ApplyCommandIsTopLevelCommandInContextMenu = availablePatternViewData.ApplyCommandIsTopLevelCommandInContextMenu;
        }

        /// <summary>
        /// Only Name and ApplyCommandIsTopLevelCommandInContextMenu are copied back. The
        /// stereotype, configuration and access-kind values flow one way, from view data into the
        /// model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            AvailablePatternViewData availablePatternViewData = ((AvailablePatternViewData)viewData);
            availablePatternViewData.Name = this.Name;
            availablePatternViewData.ApplyCommandIsTopLevelCommandInContextMenu = this.ApplyCommandIsTopLevelCommandInContextMenu;
        }

        /// <summary>
        /// Yields the model's own id and then the stereotype id, skipping either when null, so the
        /// sequence holds zero, one or two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        private void ValidateIsConfigurationValid()
        {
            string instMessage = null;
            this.SetValidationError("IsConfigurationValid", instMessage);
        }

        /// <summary>
        /// The setter compares with !=, so reassigning the same access kind neither revalidates nor
        /// notifies.
        /// </summary>
        private AccessKind _applyRequiredAccessKind;

        public AccessKind ApplyRequiredAccessKind
        {
            get
            {
                return this._applyRequiredAccessKind;
            }
            set
            {
                if (this._applyRequiredAccessKind != value)
                {
                    AccessKind applyRequiredAccessKind = this._applyRequiredAccessKind;
                    this._applyRequiredAccessKind = value;
                    this.Validate();
                    FirePropertyChanged("ApplyRequiredAccessKind");
                }
            }
        }

        private void ValidateApplyRequiredAccessKind()
        {
            string instMessage = null;
            this.SetValidationError("ApplyRequiredAccessKind", instMessage);
        }

        /// <summary>
        /// This flag is both loaded from and written back to the view data. Its setter revalidates
        /// before notifying, like Name.
        /// </summary>
        private bool _applyCommandIsTopLevelCommandInContextMenu;

        public bool ApplyCommandIsTopLevelCommandInContextMenu
        {
            get
            {
                return this._applyCommandIsTopLevelCommandInContextMenu;
            }
            set
            {
                if (this._applyCommandIsTopLevelCommandInContextMenu != value)
                {
                    bool applyCommandIsTopLevelCommandInContextMenu = this._applyCommandIsTopLevelCommandInContextMenu;
                    this._applyCommandIsTopLevelCommandInContextMenu = value;
                    this.Validate();
                    FirePropertyChanged("ApplyCommandIsTopLevelCommandInContextMenu");
                }
            }
        }

        private void ValidateApplyCommandIsTopLevelCommandInContextMenu()
        {
            string instMessage = null;
            this.SetValidationError("ApplyCommandIsTopLevelCommandInContextMenu", instMessage);
        }
    }
}
