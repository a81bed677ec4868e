/*
 * Finds the model element linked to a given element by a "Transformed" dependency, filtered by the
 * stereotype name of the element at the other end. GetSource follows links where the element is
 * the client and returns the server; GetTarget follows links where it is the server and returns
 * the client. Each returns the first match, or null when none matches.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    public static class PimElementToPsmElementMapper
    {
        public static SourceType GetSource<SourceType>(IElement element, string sourceStereoTypeName) where SourceType : IElement {
            IElement p = null;
            IElement relSource = null;

            foreach (IDependsRelationship rel in element.GetDependencies(DependencyDirection.ELEMENT_AS_CLIENT)) {
                relSource = rel.ServerElement;
                bool isClient = (element == rel.ClientElement);
                bool hasProperStereotype = (rel.StereoType.Name == "Transformed");
                bool isSourceType = (relSource.StereoType.Name == sourceStereoTypeName);
                // All three checks must hold; the first match ends the loop, so with several
                // matches, dependency order decides.
                if (isClient && hasProperStereotype && isSourceType) {
                    p = relSource;
                    break;
                }
            }

            // Casting through object lets IElement convert to the type parameter; a found element
            // of another type makes this cast throw.
            return (SourceType)(object) p;
        }


        public static TargetType GetTarget<TargetType>(IElement element, string targetStereoTypeName)
            where TargetType : IElement
        {
            IElement p = null;
            IElement relTarget = null;

            foreach (IDependsRelationship rel in element.GetDependencies(DependencyDirection.ELEMENT_AS_SERVER)) {
                relTarget = rel.ClientElement;
                bool isSource = (element == rel.ServerElement);
                bool hasProperStereotype = (rel.StereoType.Name == "Transformed");
                bool isTargetType = (relTarget.StereoType.Name == targetStereoTypeName);
                // Same rule as GetSource, with roles swapped: the element must be the server here.
                if (isSource && hasProperStereotype && isTargetType) {
                    p = relTarget;
                    break;
                }
            }

            return (TargetType)(object) p;
        }
    }
}
