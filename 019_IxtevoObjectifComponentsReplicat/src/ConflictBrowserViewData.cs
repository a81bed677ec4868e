#region [Using directives]

using System;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The import conflictbrowser viewdata.
    /// Conflicts are shown in a TreeView.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ConflictBrowserViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets whether this is a full system import or an import of packages.
        /// </summary>
        [DataMember]
        public bool IsFullSystemImport { get; set; }

        /// <summary>
        /// Gets or sets the entities with conflicts that the should be presented to the user.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ConflictEntityViewData> ConflictEntities { get; set; }

        /// <summary>
        /// Path from where an import will come from. 
        /// </summary>
        [DataMember]
        public string FilePath { get; set; }

        /// <summary>
        /// Type of the import. Exhange, Sxmi, Xmi
        /// </summary>
        [DataMember]
        public ImportType ImportType { get; set; }

        /// <summary>
        /// Gets or sets whether the file is encrypted or not.
        /// </summary>
        [DataMember]
        public bool IsEncrypted { get; set; }

        /// <summary>
        /// Gets or sets if this is a Xmi merge and not ReplicationImport.
        /// </summary>
        [DataMember]
        public bool IsXmiMerge { get; set; }

        /// <summary>
        /// Gets or sets the revision date of the xmi/sxmi base file.
        /// </summary>
        [DataMember]
        public DateTime BaseRevisionDate { get; set; }

        /// <summary>
        /// Gets or sets the revision description of the xmi/sxmi base file.
        /// </summary>
        [DataMember]
        public string BaseRevisionDescription { get; set; }

        /// <summary>
        /// Gets or sets the revision date of the xmi/sxmi context file.
        /// </summary>
        [DataMember]
        public DateTime ContextRevisionDate { get; set; }

        /// <summary>
        /// Gets or sets the revision description of the xmi/sxmi context file.
        /// </summary>
        [DataMember]
        public string ContextRevisionDescription { get; set; }
        #endregion

    }
}
