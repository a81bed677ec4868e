/*
 * Resolves virtual extension-schema properties by name for an owner object and exposes them
 * through the IPropertyResolver get, set and type calls. Each call looks up the owner's runtime
 * type in VirtualExtensionSchemaPropertyService and takes the first property whose
 * IsMatchingPropertyName accepts the name. Properties that need attachment transfer are read with
 * the uploaded-file bundle and written with the downloadable-file bundle; both bundles and the
 * session are captured at construction. If the needed bundle is null, the call throws
 * InvalidOperationException. All other properties are read and written with the session alone.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PropertyResolvers
{
    public class VirtualPropertyResolver : IPropertyResolver
    {
        private readonly RiaSession _session;
        /// <summary>
        /// Only used when reading attachment-transfer properties; it may be null if the resolver
        /// only ever writes such properties or reads other ones.
        /// </summary>
        private readonly RemoteExtensionServiceUploadedFileBundle _uploadedFilesOnRemoteService;
        /// <summary>
        /// Only used when writing attachment-transfer properties, so it may be null for a resolver
        /// that never writes them.
        /// </summary>
        private readonly RemoteExtensionServiceDownloadableFileBundle _downloadableFilesOnRemoteService;

        public VirtualPropertyResolver(
            RiaSession session,
            RemoteExtensionServiceUploadedFileBundle uploadedFilesOnRemoteService,
            RemoteExtensionServiceDownloadableFileBundle downloadableFilesOnRemoteService)
        {
            _session = session;
            _uploadedFilesOnRemoteService = uploadedFilesOnRemoteService;
            _downloadableFilesOnRemoteService = downloadableFilesOnRemoteService;
        }

        /// <summary>
        /// Returns true only when the owner's runtime type has a virtual property that accepts the
        /// name; for example, TempId properties accept both "TempId" and "TempRefId".
        /// </summary>
        public bool CanResolveProperty(object propertyOwner, string propertyName)
        {
            return GetVirtualProperty(propertyOwner, propertyName) != null;
        }

        public object GetPropertyValue(object propertyOwner, string propertyName)
        {
            // The lookup is expected to succeed; callers check CanResolveProperty first, because
            // an unmatched name leaves property null.
            var property = GetVirtualProperty(propertyOwner, propertyName);
            var attachmentTransferRequiringProperty = property as IAttachmentTransferRequiringProperty;

            if (attachmentTransferRequiringProperty != null)
            {
                if (_uploadedFilesOnRemoteService == null)
                {
                    throw new InvalidOperationException($"Value for property '{propertyName}' of type '{propertyOwner.GetType().FullName}'" +
                                                        " requires file transfer information that must not be null.");
                }

                return attachmentTransferRequiringProperty.GetValue(_session, propertyOwner, _uploadedFilesOnRemoteService);
            }

            return property.GetValue(_session, propertyOwner);
        }

        /// <summary>
        /// The plain-text RTF flag has no effect on virtual properties; this overload behaves like
        /// the two-argument overload.
        /// </summary>
        public object GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText)
        {
            return GetPropertyValue(propertyOwner, propertyName);
        }

        public object GetPropertyValue(object propertyOwner, string propertyName, out Type relatedUnitType)
        {
            // Virtual properties carry no unit type, so the out value is null on every call.
            relatedUnitType = null;

            return GetPropertyValue(propertyOwner, propertyName);
        }

        public object GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText, out Type relatedUnitType)
        {
            relatedUnitType = null;

            return GetPropertyValue(propertyOwner, propertyName);
        }

        public Type GetPropertyType(object propertyOwner, string propertyName)
        {
            // Returns the declared value type of the matched property, such as string for the
            // TempId property.
            return GetVirtualProperty(propertyOwner, propertyName).PropertyType;
        }

        public void SetPropertyValue(object propertyOwner, string propertyName, object propertyValue)
        {
            var property = GetVirtualProperty(propertyOwner, propertyName);
            var attachmentTransferRequiringProperty = property as IAttachmentTransferRequiringProperty;

            if (attachmentTransferRequiringProperty != null)
            {
                if (_downloadableFilesOnRemoteService == null)
                {
                    throw new InvalidOperationException($"Value for property '{propertyName}' of type '{propertyOwner.GetType().FullName}'" +
                                                        " requires file transfer information that must not be null.");
                }

                // The value is passed through unconverted; the property's own SetValue must accept
                // the object it receives.
                attachmentTransferRequiringProperty.SetValue(_session, propertyOwner, propertyValue, _downloadableFilesOnRemoteService);
            }
            else
            {
                property.SetValue(_session, propertyOwner, propertyValue);
            }
        }

        private Abstractions.IVirtualExtensionSchemaProperty GetVirtualProperty(object propertyOwner, string propertyName)
        {
            // propertyOwner must not be null, since its runtime type drives the lookup; when
            // several properties match a name, only the first one listed is ever used.
            return VirtualExtensionSchemaPropertyService.GetVirtualProperties(propertyOwner.GetType())
                                                        .FirstOrDefault(vp => vp.IsMatchingPropertyName(propertyName));
        }
    }
}
