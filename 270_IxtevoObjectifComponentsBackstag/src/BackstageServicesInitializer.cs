/*
 * Runs the value stream detail item factory's static setup when the component initializes, instead
 * of on its first use.
 */
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    public class BackstageServicesInitializer : IComponentInitializer
    {
        #region IInitializer Members

        public void Initialize()
        {
            ValueStreamsViewDetailItemFactory.ForceInitialize();
            
        }

        #endregion
    }
}
