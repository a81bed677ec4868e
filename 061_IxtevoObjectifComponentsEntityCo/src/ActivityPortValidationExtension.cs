using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Validation functions specific of <see cref="ActivityPort"/>s
    /// </summary>
    public class ActivityPortValidationExtension : RiaFramework.RiaServicesNHibernate.EntityExtensionBase<ActivityPort>
    {
        /// <summary>
        /// See <see cref="IEntityExtension.GetExtensionType"/>.
        /// </summary>
        public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
        {
            // Registers this extension to run at validation time, so OnValidate is called for each
            // ActivityPort being committed.
            return RiaFramework.RiaServices.EntityExtensionType.OnValidate;
        }

        /// <summary>
        /// Checks if an <see cref="ActivityPort"/> must have an <see cref="ActivityPort.Element"/>.
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="activityPort">Activity port entity.</param>
        /// <returns>Errors if the activity port has no element.</returns>
        public override string OnValidate(ISession session, ActivityPort activityPort)
        {
            // Empty string means valid; a non-empty value is a message key in the "_MESSAGE_|key"
            // form.
            var error = string.Empty;

            // An activity port that is not deleted must have an element
            if (activityPort.IsEntityDeleted == false && (activityPort.Element == null))
            {
                // Input and output ports get different message keys, so the user is told which
                // side of the activity lacks its element.
                error = activityPort.IsInput
                            ? "_MESSAGE_|ActivityPortExtension_Exceptions_ActivityPortInputElementNull"
                            : "_MESSAGE_|ActivityPortExtension_Exceptions_ActivityPortOutputElementNull";
            }
            return error;
        }
    }
}
