namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement.DatabaseStatisticsQueryObjects
{
    /// <summary>
    /// One row of a database statistics query, as the query processor reads it.
    /// </summary>
    public interface IQueryResult
    {
    }
}
