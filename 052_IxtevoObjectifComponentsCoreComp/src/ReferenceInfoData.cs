/*
 * Describes one reference of a project: its name, assembly path, include and model paths, and a
 * Guid.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ReferenceInfoData : ViewData
	{
		[DataMember]
		public String Name { get; set; }

		[DataMember]
		public String AssemblyPath { get; set; }

		[DataMember]
		public String IncludePath { get; set; }

		[DataMember]
		public Guid Uuid { get; set; }

		[DataMember]
		public String ModelPath { get; set; }

		/// <summary>
		/// A second include path kept apart from IncludePath; the suffix is part of the serialized
		/// member name.
		/// </summary>
		[DataMember]
		public String IncludePath_3_5 { get; set; }
	}
}
