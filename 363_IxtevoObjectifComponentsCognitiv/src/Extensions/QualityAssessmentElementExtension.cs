/*
 * Keeps the quality assessment service's similarity-search entries in step with elements saved,
 * updated or deleted through an NHibernate session. Each handler takes the RiaSession bound to the
 * NHibernate session and converts the entity to its most inherited entity or wrapper type. It goes
 * on only if that type is an ISimilaritySearchElement and returns silently otherwise. Nothing
 * happens while QualityAssessmentService is null.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.CognitiveServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.Extensions;

public class QualityAssessmentElementExtension : EntityExtensionBase<IElement>
{
    public override EntityExtensionType GetExtensionType()
    {
        return EntityExtensionType.ElementQualityAssessment;
    }

    public override void OnSave(ISession session, IElement entity)
    {
        if (!session.TryGetRiaSession(out var riaSession))
        {
            return;
        }
        
        if (EntityService.ToMostInheritedEntityOrWrapperType(riaSession, entity) is not ISimilaritySearchElement similaritySearchElement)
        {
            return;
        }
        
        CognitiveService.QualityAssessmentService?.SaveSimilaritySearchElementEntry(riaSession, similaritySearchElement);
    }

    /// <summary>
    /// The changed property name is passed through so the service receives which property the
    /// update concerned.
    /// </summary>
    public override void OnUpdate(ISession session, IElement entity, string propertyName)
    {
        if (!session.TryGetRiaSession(out var riaSession))
        {
            return;
        }
        
        if (EntityService.ToMostInheritedEntityOrWrapperType(riaSession, entity) is not ISimilaritySearchElement similaritySearchElement)
        {
            return;
        }
        
        CognitiveService.QualityAssessmentService?.UpdateSimilaritySearchElementEntry(riaSession, similaritySearchElement, propertyName);
    }

    public override void OnDelete(ISession session, IElement entity)
    {
        if (!session.TryGetRiaSession(out var riaSession))
        {
            return;
        }
        
        if (EntityService.ToMostInheritedEntityOrWrapperType(riaSession, entity) is not ISimilaritySearchElement similaritySearchElement)
        {
            return;
        }
        
        CognitiveService.QualityAssessmentService?.DeleteSimilaritySearchElementEntry(riaSession, similaritySearchElement);
    }
}
