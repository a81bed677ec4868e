namespace Ixtevo.RiaFramework.RiaViewData
{
    /// <summary>
    /// Writes a type as the name filters, settings and view data ids identify it by: its full name.
    /// </summary>
    public static class Print
    {
        public static string Type(System.Type type)
        {
            return type.FullName;
        }

        public static string Id(System.Type type)
        {
            return Type(type);
        }
    }
}
