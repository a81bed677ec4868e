/*
 * Adds to the row contract a try-get lookup of a column's string value for an entity id, returning
 * success.
 */
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces
{
    public interface IHierarchicalQueryRowViewModel : IRowViewModel
    {
        bool TryGetNameCellValueForEntityId(string columnName, EntityId contextEntityId, out string value);
    }
}
