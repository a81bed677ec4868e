/*
 * Creates a file preview for a Document whenever its Checksum property is updated, working as an
 * event-type entity extension. It ignores documents that are transient or deleted, and calls that
 * arrive without a session.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using log4net;
using NHibernate;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.LifecycleExtensions
{
    public class DocumentLifecycleExtension : EntityExtensionBase<Document>
    {
        #region Fields

        private static readonly ILog _logger = LogManager.GetLogger(typeof(DocumentLifecycleExtension));

        #endregion

        #region API

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Event;
        }

        #endregion

        #region Implementation of IEntityExtension<Document>

        public override void OnUpdate(ISession session, Document document, string propertyName)
        {
            if (document.IsEntityTransient || document.IsEntityDeleted || session == null)
            {
                return;
            }

            if (propertyName == nameof(Document.Checksum))
            {
                // With a RIA session attached, preview creation is deferred to that session's
                // BeforeOperationCompletedEvent and runs while the operation is completing;
                // without one, the preview is created at once.
                if (session.TryGetRiaSession(out RiaSession riaSession))
                {
                    riaSession.BeforeOperationCompletedEvent += (sender, args) =>
                    {
                        FilePreviewService.CreateFilePreview(document);
                    };
                }
                else
                {
                    FilePreviewService.CreateFilePreview(document);
                }
            }
        }

        #endregion
    }
}
