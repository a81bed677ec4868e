namespace Ixtevo.RiaFramework.RiaAccessScopes
{
    /// <summary>
    /// Represents operation which can be execute on riaAccessScope which can be assigned
    /// to user or role.
    /// </summary>
    [System.Flags]
    public enum AccessKind
    {
        /// <summary>
        /// Used when default level in hierarchy
        /// does not exists or is not defined.
        /// </summary>
        NotDefined = 0x0,
        /// <summary>
        /// User does not have access to the specified resource.
        /// </summary>
        None = 0x1,
        /// <summary>
        /// The user has access to see that the resource named resource exists
        /// and allow list the contents. Usually only applies to media nodes.
        /// </summary>
        List = 0x2,
        /// <summary>
        /// User can read the resource from database.
        /// </summary>
        Read = 0x4,
        /// <summary>
        /// User can modify existing resource in database.
        /// </summary>
        Write = 0x8,
        /// <summary>
        /// User can create new resource in database.
        /// </summary>
        Create = 0x10,
        /// <summary>
        /// User can delete existing resource in database.
        /// </summary>
        Delete = 0x20,
        /// <summary>
        /// Users can change the token status.
        /// </summary>
        ChangeState = 0x40,
        /// <summary>
        /// Calculated value for all operations.
        /// </summary>
        All = List | Read | Write | Create | Delete | ChangeState,
        /// <summary>
        /// User can grant read access on the resource to others.
        /// </summary>
        GrantReadAccess = 0x80,
        /// <summary>
        /// User can grant write access on the resource to others.
        /// </summary>
        GrantWriteAccess = 0x100,
        /// <summary>
        /// The resource can only be found in a search: what the functional scope of an element
        /// type falls back to when it grants nothing else. Not part of All.
        /// </summary>
        Search = 0x200,
        /// <summary>
        /// User can export the resource; read access alone does not allow it. Not part of All.
        /// </summary>
        Export = 0x400
    }
}
