namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    /// <summary>
    /// A REST resource, addressed by its path below the server's "rest/" root.
    /// </summary>
    public interface IJiraResource
    {
        string Path { get; }
    }
}
