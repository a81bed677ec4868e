/*
 * Describes a source file: its name, its stereotype as a name, an id and a hierarchy string, the
 * assigned language, a syntax tree, and a nested current-state view. Its file items and
 * uninterpreted text fields are held as lazy child collections.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  A SourceFileViewData is a ViewData representation for a SourceFile.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class SourceFileViewData : ViewData
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public String AssignedLanguage { get; set; }

        /// <summary>
        /// SyntaxTree is an untyped List&lt;Object&gt;; with DataContractSerializer, each element
        /// whose runtime type is not a primitive must be a known type, or serialization fails.
        /// </summary>
        [DataMember]
        public List<Object> SyntaxTree { get; set; }

        /// <summary>
        /// The items are FileItemViewData entries, each carrying its own Position and ElementId.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<FileItemViewData> SourceFileItems { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<UninterpretedTextFieldViewData> UninterpretedTextFields { get; set; }

        [DataMember]
        public String StereoTypeHierarchy { get; set; }

        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }
    }
}
