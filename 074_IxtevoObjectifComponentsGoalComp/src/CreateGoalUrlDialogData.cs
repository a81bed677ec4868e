using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

// Ixtevo.Generator: file header can NOT be customized.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    /// <summary>
    /// CreateGoalUrlDialogData
    /// </summary>
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas" )]
    public class CreateGoalUrlDialogData : ViewData
    {
        /// <summary>
        /// Name
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
}
