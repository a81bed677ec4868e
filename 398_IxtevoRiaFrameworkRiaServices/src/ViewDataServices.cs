namespace Ixtevo.RiaFramework.RiaServices
{
    /// <summary>
    /// Which further view-data services a query asks for (see the ViewDataServiceFactory query that
    /// takes it): None reads the view data by its own service alone.
    /// </summary>
    public enum ViewDataServices
    {
        None
    }
}
