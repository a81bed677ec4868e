/*
 * Adds three navigable references to the state machine action entity, each backed by a plain
 * field. The getters unwrap an NHibernate lazy proxy, loading it first if needed, so callers get
 * the concrete object rather than the proxy. The setters keep both ends of each association
 * consistent: they detach the action from the previous target's collection and then attach it to
 * the new one. The entity's delete handling relies on this by setting all three references to
 * null.
 */
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;


using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using NHibernate.Classic;
using NHibernate;


namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	public partial class IStateMachineAction
	{
        /// <summary>
        /// Raw association fields that may hold an NHibernate proxy; read them through the
        /// properties below, which unwrap it.
        /// </summary>
        Extension _extension;
        AvailableDocumentTemplateForStereotype _availableDocumentTemplateForStereotype;
        ConfigurableAiAssistant _configurableAiAssistant;

        public virtual Extension Extension
        {
            get
            {
                // A proxy stands in for an object that may not be loaded yet. Initialize loads it
                // through its session, and GetImplementation returns the real instance behind it.
                if (_extension is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer li = ((NHibernate.Proxy.INHibernateProxy)_extension).HibernateLazyInitializer;
                    if (li.IsUninitialized) li.Initialize();
                    
                    return (Extension)li.GetImplementation();
                    
                }
                else
                {
                    
                    return _extension;
                    
                }
            }
            set
            {
                // Assigning an equal reference does nothing, so the other side's collection is not
                // updated twice.
                if (_extension != value)
                {
                    // The old target is detached before the new one is attached. Assigning null
                    // only detaches: setting Extension to null removes this action from the
                    // previous extension's calling actions and attaches it nowhere.
                    if (_extension != null) _extension.InternalRemoveItemFromCallingStateMachineActions(this);
                    
                    _extension = value;
                    
                    if (_extension != null) _extension.InternalAddItemToCallingStateMachineActions(this);
                    
                }
            }
        }
        public virtual AvailableDocumentTemplateForStereotype AvailableDocumentTemplateForStereotype
        {
            get
            {
                if (_availableDocumentTemplateForStereotype is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer li = ((NHibernate.Proxy.INHibernateProxy)_availableDocumentTemplateForStereotype).HibernateLazyInitializer;
                    if (li.IsUninitialized) li.Initialize();
                    
                    return (AvailableDocumentTemplateForStereotype)li.GetImplementation();
                    
                }
                else
                {
                    
                    return _availableDocumentTemplateForStereotype;
                    
                }
            }
            set
            {
                if (_availableDocumentTemplateForStereotype != value)
                {
                    // Same bookkeeping as Extension, but against the template's generating-actions
                    // collection.
                    if (_availableDocumentTemplateForStereotype != null) _availableDocumentTemplateForStereotype.InternalRemoveItemFromGeneratingStateMachineActions(this);
                    
                    _availableDocumentTemplateForStereotype = value;
                    
                    if (_availableDocumentTemplateForStereotype != null) _availableDocumentTemplateForStereotype.InternalAddItemToGeneratingStateMachineActions(this);
                    
                }
            }
        }
        public virtual ConfigurableAiAssistant ConfigurableAiAssistant
        {
            get
            {
                if (_configurableAiAssistant is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer li = ((NHibernate.Proxy.INHibernateProxy)_configurableAiAssistant).HibernateLazyInitializer;
                    if (li.IsUninitialized) li.Initialize();
                    
                    return (ConfigurableAiAssistant)li.GetImplementation();
                    
                }
                else
                {
                    
                    return _configurableAiAssistant;
                    
                }
            }
            set
            {
                if (_configurableAiAssistant != value)
                {
                    // Same bookkeeping again, against the assistant's calling-actions collection;
                    // a null assignment only detaches.
                    if (_configurableAiAssistant != null) _configurableAiAssistant.InternalRemoveItemFromCallingStateMachineActions(this);
                    
                    _configurableAiAssistant = value;
                    
                    if (_configurableAiAssistant != null) _configurableAiAssistant.InternalAddItemToCallingStateMachineActions(this);
                    
                }
            }
        }
	}
}
