/*
 * Defines a serializable record that names an entity to assess, why, which checks apply and
 * whether to show the output, together with two enums for those choices. The short constructor
 * leaves the context empty, while the long one also sets a context id and type name. The
 * parameterless constructor leaves every property at its default, so reason and kind start as
 * NotDefined.
 */
namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    using System;

    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Values combine bitwise: Similarity is 1, Understanding is 2, All is 3, and NotDefined (0)
    /// means no check.
    /// </summary>
    [Flags]
    public enum QualityAssessmentInfoKind
    {
        NotDefined        = 0,
        Similarity        = 1 << 0,
        Understanding     = 1 << 1,
        All               = Similarity | Understanding,
    }

    public enum QualityAssessmentInfoReason
    {
        NotDefined        = 0,
        /// <summary>
        /// Requested takes 1 after NotDefined's 0, and the later members count up from there.
        /// </summary>
        Requested,
        InsertOrUpdate,
        Delete,
    }

    [Serializable]
    public class QualityAssessmentInfo
    {
        public EntityId EntityId { get; set; }

        /// <summary>
        /// Nullable, so an info built without a context keeps null rather than 0.
        /// </summary>
        public long? ContextId { get; set; }

        public string ContextTypeName { get; set; }

        public QualityAssessmentInfoReason QualityAssessmentInfoReason { get; set; }

        public QualityAssessmentInfoKind QualityAssessmentInfoKind { get; set; }
        
        public bool ShowQualityAssessmentOutput { get; set; }

        public QualityAssessmentInfo()
        {
        }

        public QualityAssessmentInfo(EntityId entityId, QualityAssessmentInfoReason qualityAssessmentInfoReason, QualityAssessmentInfoKind qualityAssessmentInfoKind, bool showQualityAssessmentOutput)
        {
            this.EntityId = entityId;
            this.QualityAssessmentInfoReason = qualityAssessmentInfoReason;
            this.QualityAssessmentInfoKind = qualityAssessmentInfoKind;
            this.ShowQualityAssessmentOutput = showQualityAssessmentOutput;
        }

        /// <summary>
        /// contextId is a plain long here and is stored in the nullable property, so infos built
        /// this way always carry a context.
        /// </summary>
        public QualityAssessmentInfo(EntityId entityId, long contextId, string contextTypeName, QualityAssessmentInfoReason qualityAssessmentInfoReason, QualityAssessmentInfoKind qualityAssessmentInfoKind, bool showQualityAssessmentOutput)
        {
            this.EntityId = entityId;
            this.ContextId = contextId;
            this.ContextTypeName = contextTypeName;
            this.QualityAssessmentInfoReason = qualityAssessmentInfoReason;
            this.QualityAssessmentInfoKind = qualityAssessmentInfoKind;
            this.ShowQualityAssessmentOutput = showQualityAssessmentOutput;
        }
    }
}
