using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.EntityIdentification
{
    /// <summary>
    /// Finds a state by its name in the state machine of the referring element's stereotype.
    /// </summary>
    public class StateByNameIdentificator : IEntityIdentificator
    {
        public string PropertyName
        {
            get { return "Name"; }
        }

        public string PropertyOwnerTypeFullName
        {
            get { return typeof(IState).FullName; }
        }

        /// <summary>
        /// Below the lookups by id and by identifier.
        /// </summary>
        public int IdentificationPriority
        {
            get { return int.MaxValue / 4; }
        }

        /// <summary>
        /// The element must have a stereotype with a state machine holding a state of that name;
        /// otherwise an exception with a resource key is thrown.
        /// </summary>
        public object QueryEntity(RiaSession session, ExtensionEntityHandler extensionEntityHandler, object contextEntity, object identificationValue, Type entityType)
        {
            var stateName = identificationValue?.ToString();
            IState state = null;
            if (contextEntity.TryCastToIElement(out IElement contextElement) && contextElement.StereoType != null)
            {
                var stateMachine = contextElement.StereoType.GetContextStateMachine(session, session.GetContextOrDefault(contextElement));
                state = stateMachine?.States.OfType<IState>().FirstOrDefault(s => s.Name == stateName);
            }

            if (state == null)
            {
                throw new Exception($@"_MESSAGE_|ExtensionService_Exceptions_IdentifyingByNameFailed|{identificationValue}|{entityType.FullName}");
            }

            return state;
        }

        public void OnQueriedEntityReferencing(RiaSession session, ExtensionEntityHandler extensionEntityHandler, object contextEntity, string propertyName, object newValue, object oldValue)
        {
            // A state is referenced as it is; nothing to prepare.
        }

        public void OnQueriedEntityReferenced(RiaSession session, ExtensionEntityHandler extensionEntityHandler, object contextEntity, string propertyName, object newValue, object oldValue)
        {
            // A state is referenced as it is; nothing to follow up.
        }
    }
}
