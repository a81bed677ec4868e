using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

// This file can not be customized manually since it will be generated from semantic model.
// If you want to change it please run CreateViewdata.cmd after the customization of the semantic model.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
	/// <summary>
	/// GoalDescriptiveLinkViewData
	/// </summary>
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas" )]
    public class GoalDescriptiveLinkViewData : ViewData
    {
        /// <summary>
        /// Name of the relationship. May be a constant string in case of component relationships.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
}
