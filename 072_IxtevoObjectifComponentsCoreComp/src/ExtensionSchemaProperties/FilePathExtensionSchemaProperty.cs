/*
 * Exposes a file product's remote path as a virtual extension schema property named "FilePath",
 * working in both directions through file-transfer bundles. The inherited typed getter and setter
 * always throw. Reading uses the overload that takes the uploaded bundle and returns the stored
 * path for the product. Writing uses the overload that takes the downloadable bundle and records
 * the given path against the product there. GetFileToUpload only validates and casts the owner.
 */
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties
{
    public class FilePathExtensionSchemaProperty : VirtualExtensionSchemaPropertyBase<FileProduct, string>, IFileTransferRequiringProperty, IAttachmentTransferRequiringProperty
    {
        public override string PropertyName => "FilePath";

        public override string PropertyNameLocalizationKey => "VirtualExtensionSchemaProperty_FileProduct_FilePath";

        /// <summary>
        /// True even though the typed setter throws, since writes are served by the bundle-based
        /// SetValue further down.
        /// </summary>
        public override bool CanSetValue => true;

        public FileProduct GetFileToUpload(RiaSession session, object propertyOwner)
        {
            if (propertyOwner == null)
            {
                throw new NotSupportedException("Trying to get FileProduct failed because element is null.");
            }

            if (!(propertyOwner is FileProduct result))
            {
                throw new NotSupportedException("Trying to get FileProduct failed because element is not a FileProduct.");
            }

            return result;
        }

        public override string GetValue(RiaSession session, FileProduct propertyOwner)
        {
            throw new NotSupportedException("Getting the value requires information about transferred files.");
        }

        public override void SetValue(RiaSession session, FileProduct propertyOwner, string value)
        {
            throw new NotSupportedException("Setting the value requires a transport of the file to the remote extension service.");
        }

        /// <summary>
        /// A null owner fails the type test too. A product with no stored entry makes the bundle
        /// throw KeyNotFoundException, which is rethrown as InvalidOperationException with the
        /// original kept as the inner exception.
        /// </summary>
        public object GetValue(RiaSession session, object propertyOwner, RemoteExtensionServiceUploadedFileBundle availableFilesOnRemoteService)
        {
            if (!(propertyOwner is FileProduct fileProduct))
            {
                throw new ArgumentException("propertyOwner must be of type 'FileProduct'.", nameof (propertyOwner));
            }

            try
            {
                return availableFilesOnRemoteService.GetStoredFileInfos(fileProduct).FilePath;
            }
            catch (KeyNotFoundException innerException)
            {
                throw new InvalidOperationException("Cannot get value of property '" + PropertyName + "' because it requires a file to be transfered to a remote location first.", innerException);
            }
        }

        /// <summary>
        /// The value is passed on through ToString, so a non-string value is recorded by its text
        /// form, and a null value throws before the bundle is reached.
        /// </summary>
        public void SetValue(RiaSession session, object propertyOwner, object value, RemoteExtensionServiceDownloadableFileBundle availableFilesOnRemoteService)
        {
            if (!(propertyOwner is FileProduct fileProduct))
            {
                throw new ArgumentException("propertyOwner must be of type 'FileProduct'.", nameof (propertyOwner));
            }

            availableFilesOnRemoteService.AddFilePath(value.ToString(), fileProduct);
        }
    }
}
