/*
 * An editable view model holding a single entity id, the entity whose diagrams are to be found.
 * The id is read from view data and written back, and it is validated on every assignment. The
 * framework observes the id alongside this object's own id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for <see cref="FindDiagramsInfoViewData"/>.
    /// </summary>
    [ViewModel(typeof(FindDiagramsInfoViewData))]
    public class FindDiagramsInfoViewModel 
        : ValidatingViewModel
    {
        private EntityId _findDiagramsForEntityId;

        /// <summary>
        /// Initializes a new instance of <see cref="FindDiagramsInfoViewModel"/>. 
        /// </summary>
        public FindDiagramsInfoViewModel()
        {

        }

        /// <summary>
        /// Gets or sets the id of the entity for which to find diagrams.
        /// </summary>
        public EntityId FindDiagramsForEntityId
        {
            get => _findDiagramsForEntityId;
            // Stores the new id and validates it before deciding whether anything changed. The
            // event fires only when the id changes identity, not version: null to X fires, while X
            // version 1 to X version 2 updates the field silently.
            set
            {
                var oldFindDiagramsForEntityId = _findDiagramsForEntityId;
                _findDiagramsForEntityId = value;
                Validate();
                if (oldFindDiagramsForEntityId == null && _findDiagramsForEntityId != null ||
                    oldFindDiagramsForEntityId != null && !oldFindDiagramsForEntityId.EqualsIgnoreVersion(_findDiagramsForEntityId))
                {
                    FirePropertyChanged(nameof(FindDiagramsForEntityId));
                }
            }
        }

        protected override void Validate()
        {
            ValidateFindDiagramsForEntityId();
        }

        private void ValidateFindDiagramsForEntityId()
        {
            const string validationError = null;

            SetValidationError(nameof(FindDiagramsForEntityId), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (FindDiagramsInfoViewData)viewData;
            FindDiagramsForEntityId = typedViewData.FindDiagramsForEntityId;
        }

        /// <summary>
        /// Writes the id back, so an edit made through the setter reaches the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (FindDiagramsInfoViewData)viewData;
            typedViewData.FindDiagramsForEntityId = FindDiagramsForEntityId;
        }

        /// <summary>
        /// Yields the object's own id first and then the target entity id, skipping whichever is
        /// null, so changes to the searched entity are observed as well.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (FindDiagramsForEntityId != null)
            {
                yield return FindDiagramsForEntityId;
            }
        }
    }
}
