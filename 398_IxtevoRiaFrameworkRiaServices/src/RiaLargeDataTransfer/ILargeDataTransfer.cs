namespace Ixtevo.RiaFramework.RiaServices.RiaLargeDataTransfer
{
    using System.IO;

    /// <summary>
    /// An entity whose content is sent to or from the client in chunks, outside the view data:
    /// each content is a file stream named by its identifier (the stream's property).
    /// </summary>
    public interface ILargeDataTransfer
    {
        bool ExistFileStream(string fileStreamIdentifier);

        void DeleteFileStream(string fileStreamIdentifier);

        Stream GetFileStream(string fileStreamIdentifier, FileAccess fileAccess);
    }
}
