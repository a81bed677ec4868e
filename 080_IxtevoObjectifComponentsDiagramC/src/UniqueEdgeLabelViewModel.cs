namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel of the view data <see cref="UniqueEdgeLabelViewData"/>.
    /// </summary>
    [ViewModel(typeof(UniqueEdgeLabelViewData))]
    public class UniqueEdgeLabelViewModel : ViewModel
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="UniqueEdgeLabelViewModel" /> class.
        /// </summary>
        public UniqueEdgeLabelViewModel()
        {
        }

        /// <summary>
        /// Copies the specified view-data to this instance.
        /// </summary>
        /// <param name="viewData">The view data which data should be copied to this instance.</param>
        /// <remarks>
        /// This method should only copy the values but not set further information, observers 
        /// or anything else, only when necessary also consider overriding 
        /// <see cref="RiaFramework.RiaViewModel.ViewModel.UpdateFromViewData(ViewData)"/> to handle additional aspects.
        /// </remarks>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast still rejects view data of the wrong type with InvalidCastException, though
            // no values are copied.
            var vd = (UniqueEdgeLabelViewData)viewData;


        }

        /// <summary>
        /// Gets the entity ids of the entities which are observed by this viewmodel.
        /// </summary>
        /// <returns>The entity ids or null if no entity ids are observed.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null is skipped, so the sequence is empty when no entity id is set.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
    }
}
