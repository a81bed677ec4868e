using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    /// <summary>
    /// Interface for service classes of ValueStreams View Detail Part Items
    /// </summary>
    public interface IValueStreamsViewDetailItem
    {
        /// <summary>
        /// Queries the required data of the specific detail group
        /// </summary>
        /// <param name="session">Session to query the data</param>
        /// <param name="contextElement">ValueStream for which some data shall be queried</param>
        /// <returns>The requested ViewData</returns>
        ViewData Query(RiaSession session, ValueStream contextElement);
    }
}
