namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel, repesenting the backstage system settings menu data
    /// </summary>
    [ViewModel( typeof( SystemSettingsMenuViewData ) )]
    public class SystemSettingsMenuViewModel : ViewModel
    {
        #region Constructor
        /// <summary>
        /// Constructor     
        /// </summary>
        public SystemSettingsMenuViewModel()
        {
        }
        #endregion

        /// <summary>
        /// Assigns the base model to ViewData
        /// </summary>
        /// <param name="viewData">ViewData</param>
        protected override void CopyFromViewData( ViewData viewData )
        {
            // The cast is the only effect; it throws InvalidCastException for any other ViewData
            // type, and nothing is copied because this menu holds no properties.
            _ = (SystemSettingsMenuViewData)viewData;
        }

        /// <summary>
        /// Gets the observed IDs   
        /// </summary>
        /// <returns>Observed Ids</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing while EntityId is null, so no entity is observed until one is
            // assigned.
            if ( EntityId != null )
            {
                yield return EntityId;
            }
        }
    }
}
