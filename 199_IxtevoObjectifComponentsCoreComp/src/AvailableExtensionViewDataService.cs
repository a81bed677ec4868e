/*
 * Maps an Extension entity to a small view data record holding only its name and owner id, and
 * maps it back. The base class drives the three overrides. CopyFromEntity fills the view data for
 * an existing extension; when no extension is given, it only records the parent as the owner.
 * CreateEntity attaches a new Extension under a package or an element, and CopyToEntity writes the
 * name back and saves.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {
    public class AvailableExtensionViewDataService :
        Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.AvailableExtensionViewData,
            Ixtevo.Objectif.Components.EntityComponent.Entities.Extension> {
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session,
            Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.AvailableExtensionViewData resultViewData, object parentEntity,
            Ixtevo.Objectif.Components.EntityComponent.Entities.Extension sourceEntity, System.Type entityType, int depth,
            System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            // A null source means the view data is being prepared for an extension that does not
            // exist yet, so only the parent's id is recorded as the owner.
            if (sourceEntity != null) {
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.Owner != null) {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null) {
                resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session,
            Ixtevo.Objectif.Components.EntityComponent.Entities.Extension targetEntity,
            Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.AvailableExtensionViewData sourceViewData) {
            // Only the name is written back; owner and package links are not touched here.
            targetEntity.Name = sourceViewData.Name;
            
            session.SaveOrUpdate(targetEntity);
        }

        protected override Objectif.Components.EntityComponent.Entities.Extension CreateEntity(
            Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity) {
            Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity = null;

            // A package parent gets the extension through its Package property, and an element
            // parent takes it into its owned-elements list. A wrapper is unwrapped and the checks
            // repeat on the inner instance, so a wrapped package behaves like a package. Any other
            // parent yields null.
            if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage) {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage parentPackage
                    = (Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)parentEntity;
                entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.Extension();
                entity.Package = parentPackage;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement) {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement element =
                    (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.Extension();
                element.AddItemToOwnedElements(entity);
            }
            else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(
                         parentEntity.GetType())) {
                entity = CreateEntity(session,
                    ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
