namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Enums
{
    /// <summary>
    /// Supported types of filter conditions.
    /// </summary>
    public enum HierarchicalQueryFilterConditionType
    {
        /// <summary>
        /// Operator '='
        /// </summary>
        Equals = 0,

        /// <summary>
        /// Operator '~='
        /// </summary>
        NotEquals = 1,

        /// <summary>
        /// Operator 'Contains'
        /// </summary>
        Contains = 2,

        /// <summary>
        /// Operator 'Not Contains'
        /// </summary>
        NotContains = 3,

        /// <summary>
        /// Operator '>'
        /// </summary>
        Greater = 4,

        /// <summary>
        /// Operator '>='
        /// </summary>
        GreaterOrEqual = 5,

        /// <summary>
        /// Operator '&lt;'
        /// </summary>
        Less = 6,

        /// <summary>
        /// Operator '&lt;='
        /// </summary>
        LessOrEqual = 7,

        /// <summary>
        /// Check of stereotype to a stereotype
        /// </summary>
        IsStereoType = 8,

        /// <summary>
        /// Check of stereotype to a stereotype hierarchy
        /// </summary>
        IsInStereoTypeHierarchy = 9,

        /// <summary>
        /// Check that the object is not stereotype by a stereotype
        /// </summary>
        IsNotStereoType = 10,

        /// <summary>
        /// Check that the object is not stereotype by a stereotype hierarchy
        /// </summary>
        IsNotInStereoTypeHierarchy = 11
    }
}
