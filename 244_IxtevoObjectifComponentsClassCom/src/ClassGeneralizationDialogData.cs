namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

using Ixtevo.RiaFramework.RiaViewData;
/// <summary>
/// Represents a class generalisation link
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
public class ClassGeneralizationDialogData : ViewData
{
	#region Properties

	/// <summary>
	/// Free-text note on the generalisation.
	/// </summary>
	[DataMember]
	public string Note { get; set; }

	/// <summary>
	/// Name of the generalisation shown in the dialog.
	/// </summary>
	[DataMember]
	public string Name { get; set; }

	/// <summary>
	/// Element aspect which the class generalization line primarily refers to. 
	/// </summary>
	[DataMember, ViewDataChildView]
	public ElementViewData Element { get; set; }

	/// <summary>
	/// Save the TabPositionSettings from tabControl, that shows the property controls on dialog window
	/// </summary>
	[DataMember]
	public string TabPositionSettings { get; set; }
	#endregion
}
}
