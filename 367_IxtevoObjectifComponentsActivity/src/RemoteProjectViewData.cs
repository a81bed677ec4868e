/*
 * Describes one remote project offered for picking: its name, Guid and stereotype hierarchy. It
 * also holds the service authentication used to reach it (name, id, service and endpoint URLs) and
 * whether it is selected.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class RemoteProjectViewData
	: ViewData
{
	[DataMember]
	public String Name
	{ get; set; }

	[DataMember]
	public Guid RemoteProjectUuid
	{ get; set; }

	/// <summary>
	/// The URLs are plain strings; nothing here checks that they are well formed.
	/// </summary>
	[DataMember]
	public String ServiceAuthenticationServiceEndpointUrl
	{ get; set; }

	[DataMember]
	public String ServiceAuthenticationName
	{ get; set; }

	[DataMember]
	public String ServiceAuthenticationServiceUrl
	{ get; set; }

	[DataMember]
	public EntityId ServiceAuthenticationId
	{ get; set; }

	[DataMember]
	public Boolean IsSelected
	{ get; set; }

	[DataMember]
	public String StereoTypeHierarchy
	{ get; set; }
}
