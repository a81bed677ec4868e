/*
 * A small view model for the persona scenario shown inside a diagram node. It mirrors Description,
 * Name, stereotype data and a query-only flag from PersonaScenarioNodePersonaScenarioViewData.
 * CopyFromViewData assigns through the setters, so each actual change validates and raises a
 * change event. CopyToViewData writes back every field except StereoTypeName. Every validation
 * check here clears its error, including the one for Name, so this model never reports an error.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof (PersonaScenarioNodePersonaScenarioViewData))]
    public class PersonaScenarioNodePersonaScenarioViewModel : ValidatingViewModel
    {
        private string _description;
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private bool _isQueryOnly;

        public PersonaScenarioNodePersonaScenarioViewModel()
        {
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Unlike the dialog model, an empty or null name is accepted here. ValidateName always
        /// clears the error.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Can only be set inside this assembly, and raises no validation because it is treated
            // as read-only display data.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        
        /// <summary>
        /// Always stores and validates the new id. The change event fires only on a null to
        /// non-null change, or on an id difference that ignores version.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                EntityId previousValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (((previousValue == null) && (_stereoTypeId != null)) || ((previousValue != null) && (previousValue.EqualsIgnoreVersion(_stereoTypeId) == false)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        /// <summary>
        /// Re-runs all five checks on any change. Each one passes null, so errors can only be
        /// cleared.
        /// </summary>
        protected override void Validate()
        {
            ValidateDescription();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
        }

        private void ValidateDescription()
        {
            string validationError = null;
            SetValidationError("Description", validationError);
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }

        /// <summary>
        /// Values go through the setters, so loading data raises change events only for fields that
        /// actually differ.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            PersonaScenarioNodePersonaScenarioViewData personaScenarioNodePersonaScenarioViewData = (PersonaScenarioNodePersonaScenarioViewData)viewData;
            Description = personaScenarioNodePersonaScenarioViewData.Description;
            Name = personaScenarioNodePersonaScenarioViewData.Name;
            StereoTypeName = personaScenarioNodePersonaScenarioViewData.StereoTypeName;
            StereoTypeId = personaScenarioNodePersonaScenarioViewData.StereoTypeId;
            IsQueryOnly = personaScenarioNodePersonaScenarioViewData.IsQueryOnly;
        }

        /// <summary>
        /// StereoTypeName is left out of the write-back, so any change to it stays local to this
        /// model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            PersonaScenarioNodePersonaScenarioViewData personaScenarioNodePersonaScenarioViewData = (PersonaScenarioNodePersonaScenarioViewData)viewData;
            personaScenarioNodePersonaScenarioViewData.Description = Description;
            personaScenarioNodePersonaScenarioViewData.Name = Name;
            personaScenarioNodePersonaScenarioViewData.StereoTypeId = StereoTypeId;
            personaScenarioNodePersonaScenarioViewData.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Gives the model's own EntityId and then the stereotype id, skipping either when null.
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

        /// <summary>
        /// Unlike StereoTypeName, this flag is both loaded from and written back to the view data.
        /// </summary>
        public bool IsQueryOnly
        {
            get { return _isQueryOnly; }
            set
            {
                if (_isQueryOnly != value)
                {
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        private void ValidateIsQueryOnly()
        {
            string validationError = null;
            SetValidationError("IsQueryOnly", validationError);
        }
    }
}
