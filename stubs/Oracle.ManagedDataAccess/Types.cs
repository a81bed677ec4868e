// Stand-in for Oracle.ManagedDataAccess.Types (ODP.NET managed driver): the CLOB value the Oracle
// import reads as text.
namespace Oracle.ManagedDataAccess.Types
{
    /// <summary>A character large object; Value is its whole text.</summary>
    public sealed class OracleClob
    {
        public OracleClob(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
