/*
 * Describes one form offered in the requirements backlog: its name, whether it is the default, a
 * FormExecutionKind value, and a single string of localizations for its create command.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	
	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class RequirementsBacklogAvailableFormViewData : ViewData
	{
		[DataMember]
		public string CreateCommandLocalizations { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public bool IsDefault { get; set; }
		[DataMember]
		public FormExecutionKind FormExecutionKind { get; set; }
	}
}
