/*
 * Lets a dashboard item return an EntityId for a session and the context element taken from the
 * item.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard
{
    public interface IDevianceContextElementDashboardItem
    {
        EntityId GetDevianceContextElementID(RiaSession session, IElement contextElementFromItem);
    }
}
