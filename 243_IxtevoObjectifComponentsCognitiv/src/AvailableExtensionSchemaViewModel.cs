/*
 * Represents one selectable extension schema entry. Its string Key comes from the entity id, or is
 * NoSchemaKey "0" when there is no id, and its Name moves to and from
 * AvailableExtensionSchemaViewData.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the view model for an available extension schema.
    /// </summary>
    [ViewModelAttribute(typeof(AvailableExtensionSchemaViewData))]
    public class AvailableExtensionSchemaViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Gets the key value if no schema is selected.
        /// </summary>
        public const string NoSchemaKey = "0";

        /// <summary>
        /// Gets the key.
        /// </summary>
        public string Key => EntityId != null ? EntityId.Id : NoSchemaKey;

        private string _name;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // A changed Name runs Validate, which only clears the error for Name, and then
                // raises a notification.
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <inheritdoc/>
        protected override void CopyFromViewData(ViewData viewData)
        {
            AvailableExtensionSchemaViewData data = (AvailableExtensionSchemaViewData)viewData;

            // Only Name is copied; Key needs no copy because it is computed from EntityId on every
            // read, so an id of "17" gives "17" and no entity gives "0".
            Name = data.Name;
        }

        /// <inheritdoc/>
        protected override void CopyToViewData(ViewData viewData)
        {
            AvailableExtensionSchemaViewData data = (AvailableExtensionSchemaViewData)viewData;
            data.Name = Name;
        }

        /// <inheritdoc/>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields one id, or none when the entry has no entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        protected override void Validate()
        {
            ValidateName();
        }

        private void ValidateName()
        {
            // The error is always null, so this entry never reports an error for Name.
            String validationError = null;
            SetValidationError(nameof(Name), validationError);
        }
    }
}
