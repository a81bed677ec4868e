/*
 * Read-only view of a document's lock holder and whether the current user administers it.
 */
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Interfaces
{
  public interface IDocumentLockedByUserView
  {
    bool CurrentUserIsAdminForDocument { get; }
    EntityId LockedByUser { get; }
  }
}
