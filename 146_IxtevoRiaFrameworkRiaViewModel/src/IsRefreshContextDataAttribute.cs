using System;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Defines a marker for an CommandHandler to mark it as <see cref="CommandHandlerType.RefreshContextData"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class IsRefreshContextDataAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IsRefreshContextDataAttribute"/> class.
        /// </summary>
        public IsRefreshContextDataAttribute()
        {
        }
    }
}
