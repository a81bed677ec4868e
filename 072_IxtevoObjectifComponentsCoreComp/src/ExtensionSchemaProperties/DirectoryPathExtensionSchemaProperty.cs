/*
 * Exposes a directory product's remote path as a virtual extension schema property named
 * "DirPath", readable only after the directory has been transferred. The typed getter and setter
 * inherited from the base always throw. Reads must go through the overload that takes the
 * uploaded-file bundle, which looks up the stored directory info for the product and returns its
 * path. GetDirectoryToUpload only checks and casts the owner, and every setter throws, which
 * matches CanSetValue being false.
 */
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties
{
    public class DirectoryPathExtensionSchemaProperty : VirtualExtensionSchemaPropertyBase<DirectoryProduct, string>, IDirectoryTransferRequiringProperty, IAttachmentTransferRequiringProperty
    {
        public override string PropertyName => "DirPath";

        public override string PropertyNameLocalizationKey => "VirtualExtensionSchemaProperty_DirectoryProduct_DirPath";

        /// <summary>
        /// Reported as false so callers can tell the value is read-only; both SetValue overloads
        /// below throw no matter what they are given.
        /// </summary>
        public override bool CanSetValue => false;

        public override string GetValue(RiaSession session, DirectoryProduct propertyOwner)
        {
            throw new NotSupportedException("Getting the value requires information about transferred directories.");
        }

        public override void SetValue(RiaSession session, DirectoryProduct propertyOwner, string value)
        {
            throw new NotSupportedException("Setting the value requires a transport of the directory to the remote extension service.");
        }

        /// <summary>
        /// Null and non-DirectoryProduct owners both throw NotSupportedException; otherwise the
        /// same object is returned, cast, with no lookup.
        /// </summary>
        public DirectoryProduct GetDirectoryToUpload(RiaSession session, object propertyOwner)
        {
            if (propertyOwner == null)
            {
                throw new NotSupportedException("Trying to get DirectoryProduct failed because element is null.");
            }

            if (!(propertyOwner is DirectoryProduct result))
            {
                throw new NotSupportedException("Trying to get DirectoryProduct failed because element is not a DirectoryProduct.");
            }

            return result;
        }

        /// <summary>
        /// A null owner also fails the pattern match and gets the ArgumentException. The bundle
        /// reports a directory that was never uploaded with KeyNotFoundException, which is rethrown
        /// as InvalidOperationException naming the property, with the original kept as the inner
        /// exception.
        /// </summary>
        public object GetValue(RiaSession session, object propertyOwner, RemoteExtensionServiceUploadedFileBundle availableFilesOnRemoteService)
        {
            if (!(propertyOwner is DirectoryProduct directoryProduct))
            {
                throw new ArgumentException("propertyOwner must be of type 'DirectoryProduct'", nameof(propertyOwner));
            }

            try
            {
                return availableFilesOnRemoteService.GetStoredDirectoryInfos(directoryProduct).FilePath;
            }
            catch (KeyNotFoundException innerException)
            {
                throw new InvalidOperationException("Cannot get value of property '" + PropertyName + "' because it requires a directory to be transfered to a remote location first.", innerException);
            }
        }

        public void SetValue(RiaSession session, object propertyOwner, object value, RemoteExtensionServiceDownloadableFileBundle availableFilesOnRemoteService)
        {
            throw new NotSupportedException("Setting the value of property '" + PropertyName + "' is not supported.");
        }
    }
}
