using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// Represents a control that can be used by a form designer
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormDesignerToolboxItemViewData : ViewData
	{
		#region public System.String Name

		/// <summary>
		/// Gets or sets a value that represents the name of the control(for example - textbox, link, button, etc..)
		/// </summary>
		[DataMember]
		public String Name { get; set; }

		#endregion

		#region public System.String ControlTypeFullName

		/// <summary>
		/// Gets or sets a value that represents the name of the control type
		/// </summary>
		[DataMember]
		public String ControlTypeFullName { get; set; }

		#endregion

		#region public System.Int64 Position

		/// <summary>
		/// Gets or sets a value that represents the position of the control inside its group inside the toolbox
		/// </summary>
		[DataMember]
		public long Position { get; set; }

		#endregion
	}
}
