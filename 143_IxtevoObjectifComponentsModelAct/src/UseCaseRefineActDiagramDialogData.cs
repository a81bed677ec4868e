/*
 * Holds a diagram name, a parent package and an owning pattern, each given by id and by text, plus
 * a separate Name, in one serializable ViewData contract. Every member is a plain value with no
 * validation.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    /// <summary>
    /// Any new property without [DataMember] is never sent to the other side.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class UseCaseRefineActDiagramDialogData : ViewData
    {
        [DataMember]
        public EntityId ParentPackageId
        {
            get;
            set;
        }

        /// <summary>
        /// ActivityDiagramName and Name are distinct members; this class does not copy one into the
        /// other.
        /// </summary>
        [DataMember]
        public string ActivityDiagramName
        {
            get;
            set;
        }

        /// <summary>
        /// ParentPackageName is stored apart from ParentPackageId, and nothing here checks that
        /// they describe the same package.
        /// </summary>
        [DataMember]
        public string ParentPackageName
        {
            get;
            set;
        }

        /// <summary>
        /// The owning pattern appears as both an id and a hierarchical id string, and this class
        /// does not keep them consistent.
        /// </summary>
        [DataMember]
        public EntityId OwningPatternId
        {
            get;
            set;
        }

        [DataMember]
        public string OwningPatternHierarchicalId
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }
    }
}
