namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    /// <summary>
    /// HTTP method of a query; the name is sent as it is.
    /// </summary>
    public enum JiraRequestMethod
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}
