using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using FileProduct = Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices.LifecycleExtensions
{
    public class FileProductLifecycleExtension : EntityExtensionBase<FileProduct>
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(FileProductLifecycleExtension));

        #region Override methods

        public override EntityExtensionType GetExtensionType()
        {
            // Only NHibernate events reach this extension, so OnUpdate fires per changed property.
            return EntityExtensionType.OnHandlingOnlyNHEvents;
        }

        public override void OnUpdate(ISession session, FileProduct fileProduct, string propertyName)
        {
            // Transient or deleted files have no persisted content to preview, and without a
            // session there is nothing to hook into.
            if (fileProduct.IsEntityTransient || fileProduct.IsEntityDeleted || session == null)
                return;

            if (propertyName == "Checksum")
            {
                RiaSession riaSession;
                if (session.TryGetRiaSession(out riaSession))
                {
                    // We want to execute the preview creation not now but before the session gets saved (preview for content grid)
                    // that also prevents updating wrong version if user creates a new version without saving the content file product.
                    riaSession.BeforeOperationCompletedEvent += (sender, args) => FilePreviewService.CreateFilePreview(fileProduct);
                }
                else
                {
                    // Without a RIA session the preview is created immediately, inside the
                    // NHibernate update event.
                    FilePreviewService.CreateFilePreview(fileProduct);
                }
            }

        }

        #endregion
    }
}
