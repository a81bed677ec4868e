namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.LifecycleExtensions
{
    using System.Reflection;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Lifecycle extension of a requirement
    /// </summary>
    public class RequirementLifecycleExtension : LifecycleExtensionBase<Requirement>
    {
        #region Methods

        /// <summary>
        /// Method to be executed after requirement creation
        /// Here we make sure a requirement reference to the new requirement is created in the current package
        /// </summary>
        /// <param name="session">Current session</param>
        /// <param name="contextEntity">Newly created requrement</param>
        /// <param name="inputViewData">The view data that generated the create request</param>
        public override void ExecutePostCreateOperation(RiaSession session, Requirement contextEntity,
            ViewData inputViewData)
        {
            // no indication where to store new entity, so do nothing
            if (inputViewData is null)
            {
                return;
            }

            // Looked up by reflection because any view data type may carry the target package id;
            // types without this property create no reference.
            PropertyInfo parentIdForCreateReferencePropertyInfo =
                inputViewData.GetType().GetProperty("ParentIdForCreateReference");
            if (parentIdForCreateReferencePropertyInfo == null)
            {
                return;
            }

            // A null value or one that is not an EntityId means no target package, so the
            // requirement is left without a reference.
            if (!(parentIdForCreateReferencePropertyInfo.GetValue(inputViewData, null) is EntityId parentId))
            {
                return;
            }

            IPackage package = EntityService.QueryEntity<IPackage>(session, parentId);
            // An id that resolves to no package also leaves the requirement without a reference
            // rather than failing the create.
            if (package is null)
            {
                return;
            }

            package.AssertCreateAccessKind(session);

            // The same package is set as both parent and client, and the name stays empty.
            RequirementReference newReference = new(session)
            {
                Name = string.Empty,
                StereoType = session.GetGlobalStereoTypeByType(typeof(RequirementReference)),
                Requirement = contextEntity,
                ParentPackage = package,
                ClientPackage = package
            };
            // Saved in the same session as the requirement, so the reference is persisted together
            // with it.
            session.SaveOrUpdate(newReference);
        }

        #endregion
    }
}
