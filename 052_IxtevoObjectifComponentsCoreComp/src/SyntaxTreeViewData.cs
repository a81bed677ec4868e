/*
 * Bundles a syntax tree, held as an untyped object list, with its language, an entity type string
 * and a SourceFileInfoViewData child view.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SyntaxTreeViewData : ViewData
    {
        [DataMember]
        public String AssignedLanguage { get; set; }

        /// <summary>
        /// The list is typed as Object, so each element's runtime type must be known to the data
        /// contract serializer.
        /// </summary>
        [DataMember]
        public List<Object> SyntaxTree { get; set; }

        [DataMember]
        public String EntityType { get; set; }

        [DataMember]
        [ViewDataChildView]
        public SourceFileInfoViewData SourceFileInfoView { get; set; }
    }
}
