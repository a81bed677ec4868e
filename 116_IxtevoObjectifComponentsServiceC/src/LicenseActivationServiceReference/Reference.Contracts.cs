// The data and message contracts of the licensing web service that the generated client in Reference.cs
// and Service1.Designer.cs uses and that the first commit lacks, written from their callers.
namespace Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices.LicenseActivationServiceReference {
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// Serializes as a list whose items each appear as an element named string in the contract
    /// namespace. PreviousContainerIds and both ExistingLicenseContainers members use it, so the
    /// item name must match the service's messages.
    /// </summary>
    [CollectionDataContract(Name="ArrayOfString", Namespace="http://ixtevo.de/mtcrm/salesservices", ItemName="string")]
    public class ArrayOfString : List<string> { }

    /// <summary>
    /// Name and Namespace give the XML type the service declares. XML namespaces compare
    /// case-sensitively, so each string must match the service's exactly or the members are not
    /// read.
    /// </summary>
    [DataContract(Name="GetCmContainerIdByActivationKeyRequest", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class GetCmContainerIdByActivationKeyRequest {
        /// <summary>
        /// EmitDefaultValue=false leaves a null LicenseIdentifier out of the request altogether
        /// instead of sending a nil element.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string LicenseIdentifier { get; set; }
    }

    [DataContract(Name="GetCmContainerIdByActivationKeyResponse", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class GetCmContainerIdByActivationKeyResponse {
        /// <summary>
        /// Order fixes the element sequence the serializer writes and expects; an element arriving
        /// out of this sequence is not read into its member.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string CurrentCmContainerId { get; set; }
        [DataMember(EmitDefaultValue=false, Order=1)]
        public ArrayOfString PreviousContainerIds { get; set; }
        [DataMember(EmitDefaultValue=false, Order=2)]
        public string CustomErrorMessage { get; set; }
        /// <summary>
        /// Defaults are not emitted, so a CustomErrorCode of 0 is never sent, and a response
        /// without the element reads back as 0; to callers, 0 and no code look the same.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=3)]
        public long CustomErrorCode { get; set; }
    }

    [DataContract(Name="UpdateLicenseContainerRequest", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class UpdateLicenseContainerRequest {
        /// <summary>
        /// Byte arrays travel as base64 text in the XML; a null RaC is omitted.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public byte[] RaC { get; set; }
    }

    [DataContract(Name="UpdateLicenseContainerResponse", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class UpdateLicenseContainerResponse {
        /// <summary>
        /// RaU, CustomErrorMessage and CustomErrorCode follow the result-plus-error shape of the
        /// other responses, numbered Order 0 to 2.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public byte[] RaU { get; set; }
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string CustomErrorMessage { get; set; }
        [DataMember(EmitDefaultValue=false, Order=2)]
        public long CustomErrorCode { get; set; }
    }

    [DataContract(Name="GetEmptyLicenseContainerRequest", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class GetEmptyLicenseContainerRequest {
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string LicenseIdentifier { get; set; }
        /// <summary>
        /// A null list is omitted, while an empty list is sent as an element with no items.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=1)]
        public ArrayOfString ExistingLicenseContainers { get; set; }
    }

    [DataContract(Name="GetEmptyLicenseContainerResponse", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class GetEmptyLicenseContainerResponse {
        /// <summary>
        /// A missing EmptyLicenseContainer element leaves this null, so a response may carry only
        /// the error members.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public byte[] EmptyLicenseContainer { get; set; }
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string CustomErrorMessage { get; set; }
        [DataMember(EmitDefaultValue=false, Order=2)]
        public long CustomErrorCode { get; set; }
    }

    /// <summary>
    /// Three members in sequence: identifier, RaC, existing container list; any left null is not
    /// written.
    /// </summary>
    [DataContract(Name="ActivateLicenseContainerRequest", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class ActivateLicenseContainerRequest {
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string LicenseIdentifier { get; set; }
        [DataMember(EmitDefaultValue=false, Order=1)]
        public byte[] RaC { get; set; }
        [DataMember(EmitDefaultValue=false, Order=2)]
        public ArrayOfString ExistingLicenseContainers { get; set; }
    }

    [DataContract(Name="ActivateLicenseContainerResponse", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class ActivateLicenseContainerResponse {
        [DataMember(EmitDefaultValue=false, Order=0)]
        public byte[] RaU { get; set; }
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string CustomErrorMessage { get; set; }
        [DataMember(EmitDefaultValue=false, Order=2)]
        public long CustomErrorCode { get; set; }
    }

    [DataContract(Name="PrepareCmContainerForDeactivationRequest", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class PrepareCmContainerForDeactivationRequest {
        /// <summary>
        /// RacToDeactivate is a different element name from RaC, so the two request types are not
        /// interchangeable on the wire even though both carry a byte array.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public byte[] RacToDeactivate { get; set; }
    }

    [DataContract(Name="PrepareCmContainerForDeactivationResponse", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class PrepareCmContainerForDeactivationResponse {
        /// <summary>
        /// The payload here is DeactivatedRaU rather than RaU, with the error members following at
        /// Orders 1 and 2.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public byte[] DeactivatedRaU { get; set; }
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string CustomErrorMessage { get; set; }
        [DataMember(EmitDefaultValue=false, Order=2)]
        public long CustomErrorCode { get; set; }
    }

    /// <summary>
    /// IsWrapped=false means no operation element is generated around the body. The single body
    /// member becomes the SOAP body's child element, named by its MessageBodyMember Name. This
    /// rebuilds by hand the operation-named outer element of a wrapped document/literal message.
    /// </summary>
    [MessageContract(IsWrapped=false)]
    public class SaveQuittanceForUpdateRequest1 {
        /// <summary>
        /// This namespace string is separate from the one on the inner request and response
        /// contracts, and both have to match the service's messages exactly.
        /// </summary>
        [MessageBodyMember(Name="SaveQuittanceForUpdate", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public SaveQuittanceForUpdateRequest1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class SaveQuittanceForUpdateRequest1Body {
        /// <summary>
        /// The DataMember has no Name, so the field name request becomes the child element's name;
        /// renaming the field changes the XML.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public SaveQuittanceForUpdateRequest request;
    }

    [MessageContract(IsWrapped=false)]
    public class SaveQuittanceForUpdateResponse1 {
        /// <summary>
        /// Responses use the same layout: an outer element named after the operation plus Response,
        /// holding one member named after the operation plus Result.
        /// </summary>
        [MessageBodyMember(Name="SaveQuittanceForUpdateResponse", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public SaveQuittanceForUpdateResponse1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class SaveQuittanceForUpdateResponse1Body {
        /// <summary>
        /// A response whose result element is missing leaves this field null rather than failing,
        /// so check it before reading the error members.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public SaveQuittanceForUpdateResponse SaveQuittanceForUpdateResult;
    }

    /// <summary>
    /// Same outer-element and single-member layout as SaveQuittanceForUpdateRequest1, for the
    /// DeactivateLicenseContainer operation.
    /// </summary>
    [MessageContract(IsWrapped=false)]
    public class DeactivateLicenseContainerRequest1 {
        [MessageBodyMember(Name="DeactivateLicenseContainer", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public DeactivateLicenseContainerRequest1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class DeactivateLicenseContainerRequest1Body {
        /// <summary>
        /// With EmitDefaultValue=false, a null request sends an empty DeactivateLicenseContainer
        /// element with no child.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public DeactivateLicenseContainerRequest request;
    }

    [MessageContract(IsWrapped=false)]
    public class DeactivateLicenseContainerResponse1 {
        [MessageBodyMember(Name="DeactivateLicenseContainerResponse", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public DeactivateLicenseContainerResponse1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class DeactivateLicenseContainerResponse1Body {
        [DataMember(EmitDefaultValue=false, Order=0)]
        public DeactivateLicenseContainerResponse DeactivateLicenseContainerResult;
    }

    /// <summary>
    /// The suffix 1 keeps these message types apart from the unsuffixed data contracts of the same
    /// base name that they carry.
    /// </summary>
    [MessageContract(IsWrapped=false)]
    public class PrepareCmContainerForDeactivationRequest1 {
        [MessageBodyMember(Name="PrepareCmContainerForDeactivation", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public PrepareCmContainerForDeactivationRequest1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class PrepareCmContainerForDeactivationRequest1Body {
        [DataMember(EmitDefaultValue=false, Order=0)]
        public PrepareCmContainerForDeactivationRequest request;
    }

    [MessageContract(IsWrapped=false)]
    public class PrepareCmContainerForDeactivationResponse1 {
        [MessageBodyMember(Name="PrepareCmContainerForDeactivationResponse", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public PrepareCmContainerForDeactivationResponse1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class PrepareCmContainerForDeactivationResponse1Body {
        [DataMember(EmitDefaultValue=false, Order=0)]
        public PrepareCmContainerForDeactivationResponse PrepareCmContainerForDeactivationResult;
    }

    /// <summary>
    /// Wraps GetCmContainerIdByActivationKeyRequest, whose only member is the license identifier.
    /// </summary>
    [MessageContract(IsWrapped=false)]
    public class GetCmContainerIdByActivationKeyRequest1 {
        [MessageBodyMember(Name="GetCmContainerIdByActivationKey", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public GetCmContainerIdByActivationKeyRequest1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class GetCmContainerIdByActivationKeyRequest1Body {
        [DataMember(EmitDefaultValue=false, Order=0)]
        public GetCmContainerIdByActivationKeyRequest request;
    }

    [MessageContract(IsWrapped=false)]
    public class GetCmContainerIdByActivationKeyResponse1 {
        [MessageBodyMember(Name="GetCmContainerIdByActivationKeyResponse", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public GetCmContainerIdByActivationKeyResponse1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class GetCmContainerIdByActivationKeyResponse1Body {
        /// <summary>
        /// The result gives the current container id, the earlier ids as an ArrayOfString, and the
        /// error members.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public GetCmContainerIdByActivationKeyResponse GetCmContainerIdByActivationKeyResult;
    }

    [MessageContract(IsWrapped=false)]
    public class UpdateLicenseContainerRequest1 {
        [MessageBodyMember(Name="UpdateLicenseContainer", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public UpdateLicenseContainerRequest1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class UpdateLicenseContainerRequest1Body {
        /// <summary>
        /// Carries the RaC byte array for an update; the wrapper adds no data of its own.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public UpdateLicenseContainerRequest request;
    }

    [MessageContract(IsWrapped=false)]
    public class UpdateLicenseContainerResponse1 {
        [MessageBodyMember(Name="UpdateLicenseContainerResponse", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public UpdateLicenseContainerResponse1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class UpdateLicenseContainerResponse1Body {
        [DataMember(EmitDefaultValue=false, Order=0)]
        public UpdateLicenseContainerResponse UpdateLicenseContainerResult;
    }

    [MessageContract(IsWrapped=false)]
    public class GetEmptyLicenseContainerRequest1 {
        [MessageBodyMember(Name="GetEmptyLicenseContainer", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public GetEmptyLicenseContainerRequest1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class GetEmptyLicenseContainerRequest1Body {
        /// <summary>
        /// Wraps the identifier and existing container list for the empty-container request.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public GetEmptyLicenseContainerRequest request;
    }

    [MessageContract(IsWrapped=false)]
    public class GetEmptyLicenseContainerResponse1 {
        [MessageBodyMember(Name="GetEmptyLicenseContainerResponse", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public GetEmptyLicenseContainerResponse1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class GetEmptyLicenseContainerResponse1Body {
        [DataMember(EmitDefaultValue=false, Order=0)]
        public GetEmptyLicenseContainerResponse GetEmptyLicenseContainerResult;
    }

    [MessageContract(IsWrapped=false)]
    public class ActivateLicenseContainerRequest1 {
        /// <summary>
        /// Outer element for the activation call, whose inner request has three members.
        /// </summary>
        [MessageBodyMember(Name="ActivateLicenseContainer", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public ActivateLicenseContainerRequest1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class ActivateLicenseContainerRequest1Body {
        [DataMember(EmitDefaultValue=false, Order=0)]
        public ActivateLicenseContainerRequest request;
    }

    [MessageContract(IsWrapped=false)]
    public class ActivateLicenseContainerResponse1 {
        [MessageBodyMember(Name="ActivateLicenseContainerResponse", Namespace="http://ixteVo.de/LicensingServices", Order=0)]
        public ActivateLicenseContainerResponse1Body Body;
    }

    [DataContract(Namespace="http://ixteVo.de/LicensingServices")]
    public class ActivateLicenseContainerResponse1Body {
        /// <summary>
        /// The activation result exposes RaU and the error members through this field.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public ActivateLicenseContainerResponse ActivateLicenseContainerResult;
    }

}
