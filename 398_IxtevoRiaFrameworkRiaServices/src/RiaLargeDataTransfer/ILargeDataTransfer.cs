namespace Ixtevo.RiaFramework.RiaServices.RiaLargeDataTransfer
{
    /// <summary>
    /// An entity whose content is sent to or from the client in chunks, outside the view data.
    /// </summary>
    public interface ILargeDataTransfer
    {
    }
}
