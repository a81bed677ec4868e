/*
 * Registers a delete extension for FileProduct. When a file product is deleted, it gets the RIA
 * session from the NHibernate session and walks every PowerPoint file reference returned for that
 * product. It removes the instance of each reference that is already persistent and skips
 * references that are not yet persisted.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.Extensions
{
    /// <summary>
    /// Event extension to remove any PowerPointFileReference if the FileProduct is deleted
    /// </summary>
    public class FileProductDeleteExtension : EntityExtensionBase<FileProduct>
    {
        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Delete;
        }

        /// <inheritdoc />
        public override void OnDelete(ISession session, FileProduct fileProduct)
        {
            RiaSession riaSession = session.GetRiaSession();
            foreach (PowerPointFileReference pptfRef in fileProduct.GetPowerPointFileReference(riaSession))
            {
                if (pptfRef.IsEntityPersistent)
                {
                    pptfRef.Instance.Remove();
                }
            }
        }
    }
}
