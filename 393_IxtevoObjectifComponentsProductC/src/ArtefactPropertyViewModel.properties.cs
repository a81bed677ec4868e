/*
 * Adds the unit, display key and parent stereotype id to the artefact property view model, with
 * setters that revalidate the whole model and then notify, and validators that are called from
 * Validate in the other part.
 */
#region using

using System;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion using

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    public partial class ArtefactPropertyViewModel
    {
        private string _artefactPropertyUnit;
        public string ArtefactPropertyUnit
        {
            get { return _artefactPropertyUnit; }
            set
            {
                if(_artefactPropertyUnit != value)
                {
                    string oldValue = _artefactPropertyUnit;
                    _artefactPropertyUnit = value;
                    Validate();
                    FirePropertyChanged(nameof(ArtefactPropertyUnit));
                }
            }
        }

        /// <summary>
        /// Called from Validate in the other part; passes a null message for the unit.
        /// </summary>
        private void ValidateArtefactPropertyUnit()
        {
            String errorMessage = null;
            SetValidationError(nameof(ArtefactPropertyUnit), errorMessage);
        }

        private string _artefactDisplayKey;
        public string ArtefactDisplayKey
        {
            get { return _artefactDisplayKey; }
            set
            {
                if(_artefactDisplayKey != value)
                {
                    string oldValue = _artefactDisplayKey;
                    _artefactDisplayKey = value;
                    Validate();
                    FirePropertyChanged(nameof(ArtefactDisplayKey));
                }
            }
        }

        private void ValidateArtefactDisplayKey()
        {
            String errorMessage = null;
            SetValidationError(nameof(ArtefactDisplayKey), errorMessage);
        }

        private EntityId _parentStereotypeId;
        public EntityId ParentStereotypeId
        {
            get { return _parentStereotypeId; }
            // Unlike the string setters there is no early exit: the new id is always stored and
            // Validate always runs, and only the notification depends on a comparison.
            set
            {
                EntityId oldValue = _parentStereotypeId;
                _parentStereotypeId = value;
                Validate();
                // Notifies when the id goes from null to set, or when the old id and the new one
                // differ with version ignored; replacing an id with one for the same entity at
                // another version updates the field without any notification.
                if (oldValue == null && _parentStereotypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_parentStereotypeId))
                    FirePropertyChanged(nameof(ParentStereotypeId));
            }
        }

        private void ValidateParentStereotypeId()
        {
            String errorMessage = null;
            SetValidationError(nameof(ParentStereotypeId), errorMessage);
        }
    }
}
