/*
 * Describes one reference target in a target selection dialog: its id, name and context, plus a
 * derived TargetDisplayName for showing it. Setters store the value, run Validate over all three
 * properties, then notify; TargetName also announces TargetDisplayName because the display text
 * depends on it. The id setter compares ignoring version. CopyFromViewData raises
 * TargetDisplayName once more after all fields are loaded, since the context is set after the
 * name.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SelectTargetDialogReferenceTargetViewData))]
    public class SelectTargetDialogReferenceTargetViewModel
        : ValidatingViewModel
    {
        private EntityId _targetId;
        private string _targetName;
        private string _targetContextName;

        public SelectTargetDialogReferenceTargetViewModel()
        { }

        public EntityId TargetId
        {
            get { return _targetId; }

            set
            {
                EntityId oldValue = _targetId;

                _targetId = value;
                Validate();

                // Notifies for null to non-null, or when the old id differs from the new one
                // ignoring version; a version-only change stays silent.
                if (    (oldValue  == null && _targetId != null)
                     || (oldValue  != null && ! oldValue.EqualsIgnoreVersion( _targetId))
                   )
                {
                    FirePropertyChanged( "TargetId");
                }
            }
        }

        public string TargetName
        {
            get { return _targetName; }

            set
            {
                if ( _targetName != value)
                {
                    string oldValue = _targetName;

                    _targetName = value;
                    // Announced before Validate and before TargetName itself; the getter reads the
                    // name already stored above.
                    FirePropertyChanged( "TargetDisplayName");

                    Validate();

                    FirePropertyChanged( "TargetName");
                }
            }
        }

        public string TargetDisplayName
        {
            get
            {
                // The context is appended only when it is non-blank and differs from the active
                // workspace's name; with no active workspace the comparison is against null.
                // Example: name "Plan", context "Alpha", active workspace "Beta" gives "Plan
                // (Alpha)"; with active workspace "Alpha" it gives "Plan".
                if (    ! String.IsNullOrWhiteSpace( TargetContextName)
                     && TargetContextName != Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.ActiveWorkspace?.Name)
                {
                    return $"{TargetName} ({TargetContextName})";
                }
                else
                {
                    return TargetName;
                }
            }
        }

        //--------------------------------------------------------------------
        protected override void Validate()
        {
            ValidateTargetId();
            ValidateTargetName();
            ValidateTargetContextName();
        }

        //--------------------------------------------------------------------

        
        private void ValidateTargetId()
        {
            string validationError = null;


            SetValidationError( "TargetId", validationError);
        }



        //--------------------------------------------------------------------

        private void ValidateTargetName()
        {
            string validationError = null;


            SetValidationError( "TargetName", validationError);
        }


        //--------------------------------------------------------------------
        // Copy data
        //--------------------------------------------------------------------
        protected override void CopyFromViewData( ViewData viewData)
        {
            SelectTargetDialogReferenceTargetViewData data
                = ( SelectTargetDialogReferenceTargetViewData) viewData;

            
            TargetId = data.TargetId;
            TargetName = data.TargetName;
            TargetContextName = data.TargetContextName;
            // TargetContextName's setter does not announce TargetDisplayName, so this call covers
            // a context that changed during the load.
            FirePropertyChanged( "TargetDisplayName");
        }

        //--------------------------------------------------------------------
        protected override void CopyToViewData( ViewData viewData)
        {
            SelectTargetDialogReferenceTargetViewData data
                = ( SelectTargetDialogReferenceTargetViewData) viewData;

            
            data.TargetId = TargetId;
            data.TargetName = TargetName;
            data.TargetContextName = TargetContextName;
        }
        //--------------------------------------------------------------------
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if( EntityId != null)
            {
                yield return EntityId;
            }
            // The target's id is observed as well as this view model's own id; nulls are skipped.
            if( TargetId != null)
            {
                yield return TargetId;
            }

        }

        /// <summary>
        /// ContextName of the target node. I.e. a context-name of an assigned workspace.
        /// </summary>
        public string TargetContextName
        {
            get { return _targetContextName; }

            set
            {
                if ( _targetContextName != value)
                {
                    string oldValue = _targetContextName;

                    // Only TargetContextName is announced here; TargetDisplayName, which reads
                    // this value, is announced by CopyFromViewData.
                    _targetContextName = value;

                    Validate();

                    FirePropertyChanged( "TargetContextName");
                }
            }
        }
        private void ValidateTargetContextName()
        {
            string validationError = null;


            SetValidationError( "TargetContextName", validationError);
        }
    }
}
