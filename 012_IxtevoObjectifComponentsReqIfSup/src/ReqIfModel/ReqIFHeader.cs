using System;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class SpecificationReference : ReqIfReference
    {
        public SpecificationReference(string identifier) : base(identifier)
        {
        }
    }
    /// <summary>
    /// The ReqIf Header
    /// </summary>
    public class ReqIFHeader
    {
        /// <summary>
        /// Not used by CreationTime, which is an auto-property.
        /// </summary>
        DateTime _creationTime;
        /// <summary>
        /// Comment
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// Creation time
        /// </summary>
        public DateTime CreationTime { get; set; }

        /// <summary>
        /// Unique identifier
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Repository identifier
        /// </summary>
        public string RepositoryId { get; set; }
        /// <summary>
        /// Tool Id
        /// </summary>
        public string ReqIFToolId { get; set; }
        /// <summary>
        /// ReqIF version
        /// </summary>
        public string ReqIFVersion { get; set; }
        /// <summary>
        /// Source tool id
        /// </summary>
        public string SourceToolId { get; set; }
        /// <summary>
        /// Title
        /// </summary>
        public string Title { get; set; }
    }
}
