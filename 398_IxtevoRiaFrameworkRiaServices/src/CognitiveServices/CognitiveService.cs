namespace Ixtevo.RiaFramework.RiaServices.CognitiveServices
{
    using System;
    using System.Linq;

    /// <summary>
    /// Keeps the similarity search index of the quality assessment in step with the elements that
    /// are saved, changed and deleted.
    /// </summary>
    public interface IQualityAssessmentService
    {
        void SaveSimilaritySearchElementEntry(RiaSession riaSession, ISimilaritySearchElement similaritySearchElement);

        void UpdateSimilaritySearchElementEntry(RiaSession riaSession, ISimilaritySearchElement similaritySearchElement, string propertyName);

        void DeleteSimilaritySearchElementEntry(RiaSession riaSession, ISimilaritySearchElement similaritySearchElement);
    }

    /// <summary>
    /// The cognitive services of the server: the first quality assessment service found among the
    /// application's assemblies, or null when none is installed.
    /// </summary>
    public static class CognitiveService
    {
        private static readonly Lazy<IQualityAssessmentService> _qualityAssessmentService = new Lazy<IQualityAssessmentService>(() =>
        {
            var type = KnownTypes.GetImplementations(typeof(IQualityAssessmentService)).FirstOrDefault(t => t.GetConstructor(Type.EmptyTypes) != null);
            return type == null ? null : (IQualityAssessmentService)Activator.CreateInstance(type);
        });

        public static IQualityAssessmentService QualityAssessmentService
        {
            get { return _qualityAssessmentService.Value; }
        }
    }
}
