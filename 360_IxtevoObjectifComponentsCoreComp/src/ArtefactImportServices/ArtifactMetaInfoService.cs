/*
 * Describes what the artifact import can target: a single built-in column, Identifier, and the
 * stereotypes of artifacts and artifact relationships valid in the current project or
 * organization.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices
{
    public class ArtifactMetaInfoService : ArtefactMetaInfoServiceBase<IElement, IElement>
    {
        protected override IEnumerable<string> GetAvailableBuildInProperties()
        {
            yield return "Identifier";
        }
     
        /// <summary>
        /// Uses the same stereotype selection as the importer: the sub-stereotypes of both global
        /// stereotypes for the current context, concatenated.
        /// </summary>
        protected override IList<IStereoType> GetAvailableStereotypes()
        {
            var artefactStereotype = Session.GetGlobalStereoTypeByType(typeof(Artifact));
            var artifactRelationshipStereotype = Session.GetGlobalStereoTypeByType(typeof(ArtifactRelationship));
            var res = new List<IStereoType>();
            res.AddRange(artefactStereotype.GetAllSubStereoTypesForContext(Session, ContextProjectOrOrganization));
            res.AddRange(artifactRelationshipStereotype.GetAllSubStereoTypesForContext(Session, ContextProjectOrOrganization));
            return res;
        }
    }
}
