#pragma warning disable CS8019 // not all using statements are neccessary depending on implementation
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
#pragma warning restore CS8019 // got this warning due to possible un-used using statements

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    /// <summary>
    /// View model for the SystemProcessStateMachineDiagramViewData.
    /// Also known as a SystemProcessStateMachineDiagramView.
    /// </summary>
    [ViewModel(typeof(SystemProcessStateMachineDiagramViewData))]
    public class SystemProcessStateMachineDiagramViewModel : ValidatingViewModel
    {
        // Basic data
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        // --- Constructors ---
        /// <inheritdoc />
        public SystemProcessStateMachineDiagramViewModel()
        {
        }

        // --- Properties ---
         // Basic Data Properties

        /// <summary>
        /// Name of the component.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // Ordinal comparison; an unchanged name triggers neither validation nor
                // notification.
                if (_name != value)
                {
                    // oldValue is not read after this point.
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Stereotype name of the component.
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// Stereotype reference of the <see cref="Components.ProcessStateMachineComponent.StateComponents.SystemProcessStateMachineDiagram"/> component.
        /// </summary>
        public EntityId StereoTypeId
        {
            // Setter is internal, so only this assembly, for example CopyFromViewData, changes the
            // stereotype id.
            get => _stereoTypeId;
            internal set
            {
                // Unlike in the state machine view model, no validation runs here; the value is
                // stored even when unchanged and only the notification is guarded.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Ids differing only by version raise no notification; clearing a set id depends
                // on EqualsIgnoreVersion with null.
                if ((oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Validates all properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();

            ValidateStereoTypeHierarchy();
        }

        // --- Basic Data Validation ---

        /// <summary>
        /// Validates the <see cref="Name"/> property.
        /// </summary>
        private void ValidateName()
        {
            string errorMsg = null;
            SetValidationError(nameof(Name), errorMsg);
        }

        /// <summary>
        /// Validates the <see cref="StereoTypeName"/> property.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string errorMsg = null;
            SetValidationError(nameof(StereoTypeName), errorMsg);
        }

        /// <summary>
        /// Validates the <see cref="StereoTypeId"/> property.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string errorMsg = null;
            SetValidationError(nameof(StereoTypeId), errorMsg);
        }

        // --- Database integration ---

        /// <summary>
        /// Copies the state data of the specified view data to this view model.
        /// This marks this view model as dirty.
        /// </summary>
        /// <param name="viewData">The view data to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SystemProcessStateMachineDiagramViewData)viewData;
            // Setters run in sequence, so each of Name and StereoTypeHierarchy triggers a full
            // Validate pass during the copy.
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <summary>
        /// Copies the state data to the specified view data of this view model.
        /// </summary>
        /// <param name="viewData">The view data to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only Name is written back; stereotype data stays one-way from view data.
            var data = (SystemProcessStateMachineDiagramViewData)viewData;
            data.Name = Name;
        }

        /// <summary>
        /// Returns entity ids which are observed for changes triggered by any clients.
        /// </summary>
        /// <returns>Entity ids observed for changes triggered by any clients.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Returns zero, one or two ids, skipping any that are null.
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
        /// Gets or sets the stereotype InheritanceHierarchy of the component.
        /// </summary>
        /// <remarks>
        /// This property is introduced only to support the overridden "StereotypeHierarchy" property in the model view.
        /// It is not really settable in the business, it is calculated field.
        /// </remarks>
        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                // The value only changes through this setter or CopyFromViewData in the shown
                // code.
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// Validates the <see cref="StereoTypeHierarchy"/> property.
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            string errorMsg = null;
            SetValidationError(nameof(StereoTypeHierarchy), errorMsg);
        }
    }
}
#pragma warning restore CS8019
