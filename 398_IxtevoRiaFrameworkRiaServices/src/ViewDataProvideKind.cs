namespace Ixtevo.RiaFramework.RiaServices
{
    /// <summary>
    /// Which entities a view data is read from (see the ViewDataServiceFactory query that takes
    /// it): CreatedAndCommited reads the entities created in the running operation together with
    /// the committed ones.
    /// </summary>
    public enum ViewDataProvideKind
    {
        CreatedAndCommited
    }
}
