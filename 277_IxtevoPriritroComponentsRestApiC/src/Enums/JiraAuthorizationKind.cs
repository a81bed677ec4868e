namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Enums
{
    /// <summary>
    /// How a connection signs in: Basic sends user and password (or API token), Bearer a personal access token.
    /// </summary>
    public enum JiraAuthorizationKind
    {
        Basic,
        Bearer
    }
}
