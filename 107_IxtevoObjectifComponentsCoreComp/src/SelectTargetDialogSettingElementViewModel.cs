/*
 * Holds one target entry: an id, a name and a context name, plus a derived display name that
 * appends the context in parentheses when it differs from the active workspace name. The name and
 * context setters announce TargetDisplayName before validating. Every validator here passes a null
 * error, so Validate clears these entries. All three stored values are copied from and back to the
 * view data.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModelAttribute(typeof(SelectTargetDialogSettingElementViewData))]
    public class SelectTargetDialogSettingElementViewModel : ValidatingViewModel
    {

        #region Properties

        EntityId _targetId;
        public EntityId TargetId
        {
            get { return _targetId; }
            // Validate runs even when the same id is assigned. The notification fires on null to
            // value or on a change other than version.
            set
            {
                var oldValue = _targetId;
                _targetId = value;
                Validate();
                if ((oldValue == null && _targetId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetId)))
                {
                    FirePropertyChanged("TargetId");
                }
            }
        }

        string _targetName;
        public string TargetName
        {
            get { return _targetName; }
            set
            {
                if (_targetName != value)
                {
                    string oldValue = _targetName;
                    _targetName = value;
                    // The display name depends on this value, so it is announced along with the
                    // property itself.
                    FirePropertyChanged("TargetDisplayName");
                    Validate();
                    FirePropertyChanged("TargetName");
                }
            }
        }

        string _targetContextName;
        public string TargetContextName
        {
            get { return _targetContextName; }
            set
            {
                if (_targetContextName != value)
                {
                    string oldValue = _targetContextName;
                    _targetContextName = value;
                    FirePropertyChanged("TargetDisplayName");
                    Validate();
                    FirePropertyChanged("TargetContextName");
                }
            }
        }

        /// <summary>
        /// For example, TargetName "Plan", context "Other" and active workspace "Main" give "Plan
        /// (Other)". A blank context, or one equal to the workspace name, gives "Plan". With no
        /// active workspace, any non-blank context is appended.
        /// </summary>
        public string TargetDisplayName
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(TargetContextName) && TargetContextName != ApplicationService.ActiveWorkspace?.Name)
                {
                    return String.Format("{0} ({1})", TargetName, TargetContextName);
                }
                return TargetName;
            }
        }

        #endregion

        #region Validation
        /// <summary>
        /// Each validator sets a null error, so a call clears the errors of all three properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateTargetId();
            ValidateTargetName();
            ValidateTargetContextName();
        }


        void ValidateTargetId()
        {
            String validationError = null;
            SetValidationError("TargetId", validationError);
        }

        void ValidateTargetName()
        {
            String validationError = null;
            SetValidationError("TargetName", validationError);
        }

        void ValidateTargetContextName()
        {
            String validationError = null;
            SetValidationError("TargetContextName", validationError);
        }
        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectTargetDialogSettingElementViewData)viewData;

            TargetId = data.TargetId;
            TargetName = data.TargetName;
            TargetContextName = data.TargetContextName;

            // Announced again because the setters skip unchanged values, while the result also
            // depends on the active workspace.
            FirePropertyChanged("TargetDisplayName");
        }
        /// <summary>
        /// TargetDisplayName is derived and therefore not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SelectTargetDialogSettingElementViewData)viewData;

            data.TargetId = TargetId;
            data.TargetName = TargetName;
            data.TargetContextName = TargetContextName;
        }

        /// <summary>
        /// Yields the own id and the target id, skipping nulls.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (TargetId != null)
            {
                yield return TargetId;
            }
        }
    }
}
