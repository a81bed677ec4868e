/*
 * Fills the AvailableExtensions collection of the view data by handing a list of Extension
 * entities to the view data factory. The factory returns one AvailableExtensionViewData per item,
 * built with the same session, depth and filter this method received.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {
    public class AvailableExtensionsViewDataService :
        Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.AvailableExtensionsViewData, object> {
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session,
            Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.AvailableExtensionsViewData resultViewData,
            object parentEntity, object sourceEntity, System.Type entityType, int depth,
            System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            int childDepth = System.Math.Max(0, depth - 1);

            System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.Extension>
                extensionsInPackage = new System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.Entities.Extension>();
            
            // The source and parent entities are not read here; the collection depends only on the
            // list above plus the depth and filter.
            resultViewData.AvailableExtensions = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory
                .QueryViewDataCollection<Objectif.Components.CoreComponent.CoreViewDatas.AvailableExtensionViewData>(
                    session, extensionsInPackage, depth, filter);
        }
    }
}
