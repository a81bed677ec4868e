/*
 * Holds an editable name and a context element id for one extension entry, loaded from its view
 * data through CopyFromViewData and saved back through CopyToViewData. Both setters run Validate
 * before raising their change notification, and both validators clear the error for their
 * property. The entry observes its own id and its context element id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(AvailableExtensionViewData))]
    public class AvailableExtensionViewModel : ValidatingViewModel
    {
        #region Properties

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                // Setting the same string again returns early, so neither Validate nor the
                // notification runs.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private EntityId _contextElementId;
        public EntityId ContextElementId
        {
            get => _contextElementId;
            // The new id is always stored and validated, but a change is raised only when going
            // from null to a value, or when the old id differs from the new one ignoring version;
            // an id that differs only in version is kept without a notification.
            set
            {
                var oldValue = _contextElementId;
                _contextElementId = value;
                Validate();
                if (oldValue == null && _contextElementId != null ||
                    oldValue != null && !(oldValue.EqualsIgnoreVersion(_contextElementId)))
                {
                    FirePropertyChanged(nameof(ContextElementId));
                }
            }
        }

        #endregion Properties

        #region Constructor

        public AvailableExtensionViewModel()
        {
        }
        #endregion Constructor

        #region Validate

        protected override void Validate()
        {
            ValidateName();
            ValidateContextElementId();
        }

        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError(nameof(Name), errorMessage);
        }

        private void ValidateContextElementId()
        {
            string errorMessage = null;
            SetValidationError(nameof(ContextElementId), errorMessage);
        }
        #endregion Validate

        #region CopyFromViewData()

        protected override void CopyFromViewData(ViewData viewData)
        {
            AvailableExtensionViewData availableExtensionViewData = (AvailableExtensionViewData)viewData;
            Name = availableExtensionViewData.Name;
            ContextElementId = availableExtensionViewData.ContextElementId;
        }
        #endregion CopyFromViewData()

        #region CopyToViewData()

        /// <summary>
        /// Only Name is written back; ContextElementId flows one way, from view data into this
        /// model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((AvailableExtensionViewData)viewData).Name = Name;
        }
        #endregion CopyToViewData()

        #region GetObservedEntityIds()

        /// <summary>
        /// Yields at most two ids, own EntityId first, and skips whichever is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ContextElementId != null)
            {
                yield return ContextElementId;
            }
        }
        #endregion GetObservedEntityIds()
    }
}
