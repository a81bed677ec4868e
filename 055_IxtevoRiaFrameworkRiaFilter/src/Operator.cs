namespace Ixtevo.RiaFramework.RiaFilter
{
    public enum Operator
    {
        /// <summary>
        /// UNDEFINED is the default value, and it results when a stored operator fails to parse.
        /// </summary>
        UNDEFINED,
        AND,
        OR,
        /// <summary>
        /// Exclusive or: true when exactly one of the previous result and this condition holds.
        /// </summary>
        XOR
    }
}
