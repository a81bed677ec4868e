/*
 * Mirrors a RemoteProjectViewData as bindable properties. Each setter ignores an unchanged value;
 * otherwise it stores the value, reruns Validate and raises a change notification.
 * CopyFromViewData fills four properties from the view data and derives Location from them.
 * CopyToViewData writes those four back. GetObservedEntityIds reports the entity ids whose changes
 * this model follows.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels { [ViewModel(typeof (RemoteProjectViewData))] public class RemoteProjectViewModel : ValidatingViewModel { private string _name;
public string Name { get { return _name; } set { if(_name==value)return; _name = value; Validate(); FirePropertyChanged(nameof(Name)); } } private Guid _remoteProjectUuid;
public Guid RemoteProjectUuid { get { return _remoteProjectUuid; } set { if(_remoteProjectUuid==value)return; _remoteProjectUuid = value; Validate(); FirePropertyChanged(nameof(RemoteProjectUuid)); } } private string _serviceAuthenticationServiceEndpointUrl;
/// <summary>
/// The two URL properties have internal setters and, unlike the others, do not rerun Validate.
/// CopyFromViewData never sets them, so they change only when code in the same assembly assigns
/// them.
/// </summary>
public string ServiceAuthenticationServiceEndpointUrl { get { return _serviceAuthenticationServiceEndpointUrl; } internal set { if(_serviceAuthenticationServiceEndpointUrl==value)return; _serviceAuthenticationServiceEndpointUrl = value; FirePropertyChanged(nameof(ServiceAuthenticationServiceEndpointUrl)); } } private string _serviceAuthenticationName;
public string ServiceAuthenticationName { get { return _serviceAuthenticationName; } set { if(_serviceAuthenticationName==value)return; _serviceAuthenticationName = value; Validate(); FirePropertyChanged(nameof(ServiceAuthenticationName)); } } private string _serviceAuthenticationServiceUrl;
public string ServiceAuthenticationServiceUrl { get { return _serviceAuthenticationServiceUrl; } internal set { if(_serviceAuthenticationServiceUrl==value)return; _serviceAuthenticationServiceUrl = value; FirePropertyChanged(nameof(ServiceAuthenticationServiceUrl)); } } private EntityId _serviceAuthenticationId;
/// <summary>
/// The id is stored and validated on every assignment, but the change event fires only when the id
/// differs while ignoring its version. Null to non-null fires, null to null stays silent, and two
/// ids that differ only in version also stay silent.
/// </summary>
public EntityId ServiceAuthenticationId { get { return _serviceAuthenticationId; } set { var oldValue = _serviceAuthenticationId; _serviceAuthenticationId = value; Validate(); if ((oldValue == null && _serviceAuthenticationId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_serviceAuthenticationId))) { FirePropertyChanged(nameof(ServiceAuthenticationId)); } } }
private string _location;
/// <summary>
/// Validate runs one helper per property. Each helper passes a null error, so a pass clears any
/// error recorded under that property name.
/// </summary>
public string Location { get { return _location; } set { if(_location==value)return; _location = value; Validate(); FirePropertyChanged(nameof(Location)); } }    protected override void Validate() { ValidateName(); ValidateRemoteProjectUuid(); ValidateServiceAuthenticationName();
ValidateServiceAuthenticationId();
ValidateServiceAuthenticationServiceEndpointUrl();
ValidateServiceAuthenticationServiceUrl();
ValidateLocation();
 }     private void ValidateName() { string validationError = null;  SetValidationError("Name", validationError); } private void ValidateRemoteProjectUuid() { string validationError = null;  SetValidationError("RemoteProjectUuid", validationError); } private void ValidateServiceAuthenticationServiceEndpointUrl() { string validationError = null;  SetValidationError("ServiceAuthenticationServiceEndpointUrl", validationError); } private void ValidateServiceAuthenticationName() { string validationError = null;  SetValidationError("ServiceAuthenticationName", validationError); } private void ValidateServiceAuthenticationServiceUrl() { string validationError = null;  SetValidationError("ServiceAuthenticationServiceUrl", validationError); } private void ValidateServiceAuthenticationId() { string validationError = null;  SetValidationError("ServiceAuthenticationId", validationError); }   protected override void CopyFromViewData(ViewData viewData) { var data = (RemoteProjectViewData)viewData; Name = data.Name; RemoteProjectUuid = data.RemoteProjectUuid; ServiceAuthenticationName = data.ServiceAuthenticationName; ServiceAuthenticationId = data.ServiceAuthenticationId;
// Location is not carried in the view data; it is copied from ServiceAuthenticationName, which was
// assigned on the line before. For example, a view data with ServiceAuthenticationName "Alpha"
// leaves both properties as "Alpha". CopyToViewData then writes back only Name, RemoteProjectUuid,
// ServiceAuthenticationName and ServiceAuthenticationId. GetObservedEntityIds yields this model's
// EntityId and the authentication id, skipping either one when it is null.
Location = ServiceAuthenticationName;
 } protected override void CopyToViewData(ViewData viewData) { var data = (RemoteProjectViewData)viewData; data.Name = Name; data.RemoteProjectUuid = RemoteProjectUuid; data.ServiceAuthenticationName = ServiceAuthenticationName; data.ServiceAuthenticationId = ServiceAuthenticationId; } protected override IEnumerable<EntityId> GetObservedEntityIds() { if (EntityId != null) yield return EntityId; if (ServiceAuthenticationId != null) yield return ServiceAuthenticationId; }
/// <summary>
/// Like the other helpers, this records no error for Location.
/// </summary>
private void ValidateLocation() { string validationError = null;  SetValidationError("Location", validationError); } } }
