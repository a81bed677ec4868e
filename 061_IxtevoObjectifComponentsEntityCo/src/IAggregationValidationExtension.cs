namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    using Entities;

    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;

    using NHibernate;

    /// <summary>
    /// Entity extension for checking an <see cref="IAggregation"/>s validity.
    /// </summary>
    public class IAggregationValidationExtension : EntityExtensionBase<IAggregation>
    {
        /// <summary>
        /// Gets the extension type.
        /// </summary>
        /// <returns>The extension type</returns>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        /// <summary>
        /// Validates a <see cref="IAggregation">Aggregation's</see> integrity.
        /// </summary>
        /// <param name="session">The NHibernate session.</param>
        /// <param name="aggregation">The <see cref="IAggregation"/> to validate.</param>
        /// <returns>An empty string if the Element is valid or errors messages otherwise.</returns>
        public override string OnValidate(ISession session, IAggregation aggregation)
        {
            string result = string.Empty;
            // Deleted aggregations are exempt so that removing one does not fail on its cleared
            // parent.
            if (!aggregation.IsEntityDeleted && aggregation.Parent == null)
            {
                result = result + "Parent must not be null.";
            }

            return result;
        }
    }
}
