using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer
{
    // A property that needs to transfer attachments like files/directories to some service represents this structure
    // Don't directly implement this. Use the more specific type instead.
    public interface IAttachmentTransferRequiringProperty
    {
        /// <summary>
        /// Reads the property value, given the files the remote service already holds for this
        /// upload.
        /// </summary>
        object GetValue(RiaSession session, object propertyOwner, RemoteExtensionServiceUploadedFileBundle availableFilesOnRemoteService);
        /// <summary>
        /// Writes a value back onto the owner, given the files the remote service offers for
        /// download.
        /// </summary>
        void SetValue(RiaSession session, object propertyOwner, object value, RemoteExtensionServiceDownloadableFileBundle availableFilesOnRemoteService);
    }

    // Marks a property that needs to upload a file to an extension service
    public interface IFileTransferRequiringProperty : IAttachmentTransferRequiringProperty
    {
        /// <summary>
        /// Returns the file product to send to the extension service for this owner.
        /// </summary>
        EntityComponent.Entities.FileProduct GetFileToUpload(RiaSession session, object propertyOwner);
    }
    
    // Marks a property that needs to upload a directory to an extension service
    public interface IDirectoryTransferRequiringProperty : IAttachmentTransferRequiringProperty
    {
        /// <summary>
        /// Returns the directory product to send to the extension service for this owner.
        /// </summary>
        EntityComponent.Entities.DirectoryProduct GetDirectoryToUpload(RiaSession session, object propertyOwner);
    }
}
