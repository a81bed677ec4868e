namespace Ixtevo.RiaFramework.RiaWebServiceClient
{
    /// <summary>
    /// Typ av autentisering som används vid anrop mot servicen.
    /// </summary>
    public enum AuthenticationType
    {
        /// <summary>
        /// Windows autentisering.
        /// </summary>
        Windows = 0,

        /// <summary>
        /// Anropet har gjorts via Ria-användarnamn och lösenord.
        /// </summary>
        UserNamePassword = 1
    }
}
