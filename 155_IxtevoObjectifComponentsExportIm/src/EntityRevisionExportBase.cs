/*
 * Adapts the untyped GetIdentifier of the export base to a strongly typed hook. The override
 * checks that entity and context have the generic types, then casts them and calls the virtual
 * GetEntityIdentifier, whose default asks EntityManager for the identifier.
 */
using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public abstract class EntityRevisionExportBase<RevisionEntityType, ExporterType> :
        EntityExportBase<RevisionEntityType, ExporterType> where RevisionEntityType : class, new()
        where ExporterType : RevisionExportContextBase
    {
        #region Methods

        public virtual object GetEntityIdentifier(RevisionEntityType entity, ExporterType context)
        {
            return EntityManager.GetIdentifier(entity, context);
        }

        public override object GetIdentifier(object entity, ExportContextBase context)
        {
            // A null entity also fails this test, so null raises ArgumentException instead of
            // reaching EntityManager.
            if (!(entity is RevisionEntityType))
            {
                throw new ArgumentException(string.Format("Entity is expected to be of type '{0}'", typeof(RevisionEntityType)));
            }

            if (!(context is ExporterType))
            {
                throw new ArgumentException(string.Format("Context is expected to be of type '{0}'", typeof(ExporterType)));
            }

            return GetEntityIdentifier(entity as RevisionEntityType, context as ExporterType);
        }

        #endregion Methods
    }
}
