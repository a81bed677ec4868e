namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel, repesenting the personal menu data
    /// </summary>
    [ViewModel(typeof(PersonalMenuViewData))]
    public class PersonalMenuViewModel : ViewModel
    {
        #region Constructor

        /// <summary>
        /// Constructor     
        /// </summary>
        public PersonalMenuViewModel()
        {

        }
        #endregion

        /// <summary>
        /// Assigns the base model to ViewData
        /// </summary>
        /// <param name="viewData">ViewData</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast is the only effect here; it throws InvalidCastException if the framework
            // hands over any other ViewData type, and no property is copied because this menu view
            // model holds no data of its own.
            _ = (PersonalMenuViewData)viewData;
            
        }

        /// <summary>
        /// Gets the observed IDs   
        /// </summary>
        /// <returns>Observed Ids</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing while EntityId is null, so the model observes no entity until one is
            // assigned.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
