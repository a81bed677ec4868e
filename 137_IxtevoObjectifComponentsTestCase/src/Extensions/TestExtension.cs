/*
 * Names a Test relationship on save. An ArtifactRelationship whose stereotype is Test or derived
 * from it, and which has a server element, takes that element's name when its own name is null or
 * empty.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.Extensions
{
    public class TestExtension: EntityExtensionBase<ArtifactRelationship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            // Registered as ObjectSave, unlike the ObjectExtension type the other extensions here
            // return.
            return EntityExtensionType.ObjectSave;
        }

        public override void OnSave(ISession session, ArtifactRelationship testRShip)
        {
            if ((testRShip == null) || (testRShip.ServerElement == null) || !testRShip.StereoType.IsStereotypeOrSubStereotypeOf("Test"))
            {
                return;
            }
            // An existing name is kept; only a null or empty name is replaced.
            if (string.IsNullOrEmpty(testRShip.Name))
            {
                testRShip.Name = testRShip.ServerElement.Name;
            }
        }
    }
}
