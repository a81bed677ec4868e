/*
 * Mirrors a RemoteServiceEndpointAuthenticationViewData as five bindable properties. Each setter
 * skips unchanged values and otherwise reruns Validate before raising its change event. Only this
 * model's own EntityId is observed.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels { [ViewModel(typeof (RemoteServiceEndpointAuthenticationViewData))] public class RemoteServiceEndpointAuthenticationViewModel : ValidatingViewModel { private string _serviceEndpointUrl;
public string ServiceEndpointUrl { get { return _serviceEndpointUrl; } set { if(_serviceEndpointUrl==value)return; _serviceEndpointUrl = value; Validate(); FirePropertyChanged(nameof(ServiceEndpointUrl)); } } private string _name;
public string Name { get { return _name; } set { if(_name==value)return; _name = value; Validate(); FirePropertyChanged(nameof(Name)); } } private string _serviceUrl;
/// <summary>
/// Validate calls five helpers, each recording a null error under its property name.
/// </summary>
public string ServiceUrl { get { return _serviceUrl; } set { if(_serviceUrl==value)return; _serviceUrl = value; Validate(); FirePropertyChanged(nameof(ServiceUrl)); } }    protected override void Validate() { ValidateServiceEndpointUrl(); ValidateName(); ValidateServiceUrl();
ValidateStereoTypeHierarchy();
ValidateIsSelected();
 }     private void ValidateServiceEndpointUrl() { string validationError = null;  SetValidationError("ServiceEndpointUrl", validationError); } private void ValidateName() { string validationError = null;  SetValidationError("Name", validationError); } private void ValidateServiceUrl() { string validationError = null;  SetValidationError("ServiceUrl", validationError); }   protected override void CopyFromViewData(ViewData viewData) { var data = (RemoteServiceEndpointAuthenticationViewData)viewData; ServiceEndpointUrl = data.ServiceEndpointUrl; Name = data.Name; ServiceUrl = data.ServiceUrl;
// StereoTypeHierarchy and IsSelected are read after the three strings. Each assignment that
// changes a value triggers its own Validate pass, so a full copy can validate up to five times.
StereoTypeHierarchy = data.StereoTypeHierarchy;
IsSelected = data.IsSelected;
 } protected override void CopyToViewData(ViewData viewData) { var data = (RemoteServiceEndpointAuthenticationViewData)viewData; data.ServiceEndpointUrl = ServiceEndpointUrl; data.Name = Name; data.ServiceUrl = ServiceUrl;
	 // CopyToViewData writes IsSelected together with the three strings; StereoTypeHierarchy is
	 // read from view data but not written to it.
	 data.IsSelected = IsSelected;
 }   protected override IEnumerable<EntityId> GetObservedEntityIds() { if (EntityId != null) yield return EntityId; }
private bool _isSelected;
/// <summary>
/// IsSelected uses the same guard as the other properties, so setting it to its current value
/// raises nothing.
/// </summary>
public bool IsSelected { get { return _isSelected; } set { if(_isSelected==value)return; _isSelected = value; Validate(); FirePropertyChanged(nameof(IsSelected)); } }
private void ValidateIsSelected() { string validationError = null;  SetValidationError("IsSelected", validationError); }
private string _stereoTypeHierarchy;
/// <summary>
/// A string copied from view data; its validator, like the others, records no error.
/// </summary>
public string StereoTypeHierarchy { get { return _stereoTypeHierarchy; } set { if(_stereoTypeHierarchy==value)return; _stereoTypeHierarchy = value; Validate(); FirePropertyChanged(nameof(StereoTypeHierarchy)); } }
private void ValidateStereoTypeHierarchy() { string validationError = null;  SetValidationError("StereoTypeHierarchy", validationError); }   } }
