using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    /// <summary>
    /// Pairs a diagram reference with its simple view. The two properties are set independently, so
    /// either one may be null.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityDiagramNodeViewData : ViewData
    {
        [DataMember]
        public ActivityDiagramNodeActivityDiagramViewData ActivityDiagram
        {
            get;
            set;
        }
    
        /// <summary>
        /// Has no initializer, so it stays null unless the sender fills it.
        /// </summary>
        [DataMember]
        public ActivityDiagramSimpleViewData ActivityDiagramSimpleView
        {
            get;
            set;
        }
    
    }
}
