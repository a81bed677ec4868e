/*
 * Holds the editable state of one artefact property for binding and moves it to and from an
 * ArtefactPropertyViewData. Every property setter in both parts of the class follows the same
 * sequence: store the new value, rerun Validate over all properties, then raise a change
 * notification, so the validation state is current by the time listeners react. CopyFromViewData
 * loads all eight values through those setters and CopyToViewData writes them back.
 * GetObservedEntityIds names the entities this view model follows.
 */
#region using

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion using

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(ArtefactPropertyViewData))]
    public partial class ArtefactPropertyViewModel : ValidatingViewModel
    {
        public const string ARTEFACT_UNINITIALIZED_KEY = "Artefact_Uninitialized";

        private string _artefactPropertyName;
        public string ArtefactPropertyName
        {
            get { return _artefactPropertyName; }
            set
            {
                // String comparison is by value, so assigning an equal name neither revalidates
                // nor notifies.
                if (_artefactPropertyName != value)
                {
                    string _oldValue = _artefactPropertyName;
                    _artefactPropertyName = value;
                    Validate();
                    FirePropertyChanged("ArtefactPropertyName");
                }
            }
        }

        private string _artefactDisplayName;
        public string ArtefactDisplayName
        {
            get { return _artefactDisplayName; }
            set
            {
                if (_artefactDisplayName != value)
                {
                    string _oldValue = _artefactDisplayName;
                    _artefactDisplayName = value;
                    Validate();
                    FirePropertyChanged("ArtefactDisplayName");
                }
            }
        }

        private string _defaultValue;
        public string DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                if (_defaultValue != value)
                {
                    string _oldValue = _defaultValue;
                    _defaultValue = value;
                    Validate();
                    FirePropertyChanged("DefaultValue");
                }
            }
        }

        private bool _isMapped;
        public bool IsMapped
        {
            get { return _isMapped; }
            set
            {
                if (_isMapped != value)
                {
                    bool _oldValue = _isMapped;
                    _isMapped = value;
                    Validate();
                    FirePropertyChanged("IsMapped");
                }
            }
        }

        private Dictionary<long, string> _propertyValues;
        public Dictionary<long, string> PropertyValues
        {
            get { return _propertyValues; }
            set
            {
                // Dictionaries are compared by reference, so adding or changing entries in the
                // current dictionary raises no notification; only assigning a different instance
                // does.
                if (_propertyValues != value)
                {
                    Dictionary<long, string> _oldValue = _propertyValues;
                    _propertyValues = value;
                    Validate();
                    FirePropertyChanged("PropertyValues");
                }
            }
        }

        /// <summary>
        /// Runs all eight per-property validators, including the three defined in the other part of
        /// the class; a new property with a validator needs its call added here, or its error will
        /// never be set.
        /// </summary>
        protected override void Validate()
        {
            ValidateArtefactPropertyName();
            ValidateArtefactDisplayName();
            ValidateDefaultValue();
            ValidateIsMapped();
            ValidatePropertyValues();
            ValidateArtefactPropertyUnit();
            ValidateArtefactDisplayKey();
            ValidateParentStereotypeId();
        }

        /// <summary>
        /// Passes a null message for this property each time Validate runs; the validators of this
        /// class attach no conditions.
        /// </summary>
        private void ValidateArtefactPropertyName()
        {
            String errorMessage = null;
            SetValidationError("ArtefactPropertyName", errorMessage);
        }

        private void ValidateArtefactDisplayName()
        {
            String errorMessage = null;
            SetValidationError("ArtefactDisplayName", errorMessage);
        }

        private void ValidateDefaultValue()
        {
            String errorMessage = null;
            SetValidationError("DefaultValue", errorMessage);
        }

        private void ValidateIsMapped()
        {
            String errorMessage = null;
            SetValidationError("IsMapped", errorMessage);
        }

        private void ValidatePropertyValues()
        {
            String errorMessage = null;
            SetValidationError("PropertyValues", errorMessage);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other view data type. Assigning through the
        /// public setters means each value that differs from the current one triggers a full
        /// Validate and its own change notification, so a load can cause up to eight rounds.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ArtefactPropertyViewData castViewData = (ArtefactPropertyViewData)viewData;
            ArtefactPropertyName = castViewData.ArtefactPropertyName;
            ArtefactDisplayName = castViewData.ArtefactDisplayName;
            DefaultValue = castViewData.DefaultValue;
            IsMapped = castViewData.IsMapped;
            // The dictionary reference is taken over as is, so the view model and the view data
            // share one instance.
            PropertyValues = castViewData.PropertyValues;
            ArtefactPropertyUnit = castViewData.ArtefactPropertyUnit;
            ArtefactDisplayKey = castViewData.ArtefactDisplayKey;
            ParentStereotypeId = castViewData.ParentStereotypeId;
        }

        /// <summary>
        /// Writes the same eight values back in the same order; PropertyValues again hands over the
        /// same dictionary reference rather than a new one.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ArtefactPropertyViewData castViewData = (ArtefactPropertyViewData)viewData;
            castViewData.ArtefactPropertyName = ArtefactPropertyName;
            castViewData.ArtefactDisplayName = ArtefactDisplayName;
            castViewData.DefaultValue = DefaultValue;
            castViewData.IsMapped = IsMapped;
            castViewData.PropertyValues = PropertyValues;
            castViewData.ArtefactPropertyUnit = ArtefactPropertyUnit;
            castViewData.ArtefactDisplayKey = ArtefactDisplayKey;
            castViewData.ParentStereotypeId = ParentStereotypeId;
        }

        /// <summary>
        /// Iterator that yields the view model's own EntityId and then the parent stereotype id,
        /// skipping either one when null, so the result holds zero, one or two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ParentStereotypeId != null)
            {
                yield return ParentStereotypeId;
            }
        }
    }
}
