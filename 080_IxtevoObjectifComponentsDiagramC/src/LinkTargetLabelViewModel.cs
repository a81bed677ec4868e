namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel of the view data <see cref="LinkTargetLabelViewData"/>.
    /// </summary>
    [ViewModel(typeof(LinkTargetLabelViewData))]
    public class LinkTargetLabelViewModel : ViewModel
    {

        /// <summary>
        /// Gets the parent of this view model as <see cref="GraphEdgeViewModel"/> if possible; otherwise null.
        /// </summary>
        public GraphEdgeViewModel ParentAsGraphEdgeViewModel
        {
            get
            {
                // Yields null when the parent is absent or not an edge, so callers must check the
                // result.
                return this.ParentViewModel as GraphEdgeViewModel;
            }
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
            var vd = (LinkTargetLabelViewData)viewData;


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

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkTargetLabelViewModel" /> class.
        /// </summary>
        public LinkTargetLabelViewModel()
        {
        }
    }
}
