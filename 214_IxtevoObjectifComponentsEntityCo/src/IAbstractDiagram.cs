/*
 * Extends the diagram element entity with a routing strategy, a template name and an RTF
 * description, and keeps a plain-text copy of that description in step with it. Four static
 * delegate chains let other code hook validation, save, delete and property updates for every
 * instance of this type. Handlers join or leave a chain through the paired Add and Remove methods.
 * The lifecycle overrides, Validate and InvokeUpdatedMethods run those handlers with the entity's
 * current session. The chains are static, so a handler registered once applies to all diagrams in
 * the process until it is removed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
#pragma warning disable CS0162
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("AbstractDiagram")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public class IAbstractDiagram : IDiagramElement
    {
        private RoutingStrategy _routingStrategy;
        private string _templateName;
        /// <summary>
        /// Static multicast chain shared by all instances; it is null while no handler is
        /// registered, and each caller tests for null before invoking it.
        /// </summary>
        private static Func<IAbstractDiagram, ISession, string> _validationMethod;
        private string _diagramDescription;
        private static Action<ISession, IAbstractDiagram> _deletedMethod;
        /// <summary>
        /// Unlike the other chains, update handlers also receive the name of the property that
        /// changed, as passed to InvokeUpdatedMethods.
        /// </summary>
        private static Action<ISession, IAbstractDiagram, string> _updatedMethod;
        private static Action<ISession, IAbstractDiagram> _savedMethod;
        /// <summary>
        /// Within this class it is written only by the DiagramDescription setter, so it reflects
        /// the last description assigned.
        /// </summary>
        private string _diagramDescriptionAsPlainText;

        public virtual RoutingStrategy RoutingStrategy
        {
            get
            {
                return _routingStrategy;
            }

            set
            {
                _routingStrategy = value;
            }
        }

        public virtual string TemplateName
        {
            get
            {
                return _templateName;
            }

            set
            {
                _templateName = value;
            }
        }

        protected override void OnLoad()
        {
            base.OnLoad();
        }

        protected override void OnSave()
        {
            // Base save processing runs before the saved handlers, so the handlers see the entity
            // after that processing.
            base.OnSave();
            if (SavedMethod is not null)
                SavedMethod(_session, this);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnDelete()
        {
            // The order is the reverse of OnSave: delete handlers run before base delete
            // processing, while the diagram is still in its pre-delete state.
            if (DeletedMethod is not null)
                DeletedMethod(_session, this);
            base.OnDelete();
        }

        public override void Validate()
        {
            base.Validate();
            if (ValidationMethod is not null)
            {
                string validationMessage = string.Empty;
                // Each handler is invoked separately through GetInvocationList, because invoking
                // the multicast delegate directly would return only the last handler's string.
                foreach (Func<IAbstractDiagram, ISession, string> invocationMethod in ValidationMethod.GetInvocationList().Cast<Func<IAbstractDiagram, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    validationMessage += (string.IsNullOrEmpty(validationMessage) ? "" : Environment.NewLine) + invocationMethod(this, _session);
                }
                // The failure is raised only if some handler returned text. For example, handlers
                // returning "" and "x" produce "x", because the separator is added only once the
                // message is non-empty.
                if (!string.IsNullOrEmpty(validationMessage))
                    throw new ValidationFailure(validationMessage);
            }
        }

        public static Func<IAbstractDiagram, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }

            private set
            {
                // The new chain reference is stored with Interlocked.Exchange, and the returned
                // old value is discarded.
                _ = Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        [LargeTextFormat("RTF")]
        public virtual string DiagramDescription
        {
            get
            {
                return _diagramDescription;
            }

            set
            {
                _diagramDescription = value;
                // Every assignment recomputes the plain-text copy from the new RTF value, so the
                // two properties are never set apart through this setter.
                DiagramDescriptionAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
        public static void AddValidationMethod(Func<IAbstractDiagram, ISession, string> validationMethod)
        {
            // Delegate.Combine with a null chain returns the new handler alone. Adding the same
            // handler twice makes it run twice.
            ValidationMethod = (Func<IAbstractDiagram, ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<IAbstractDiagram, ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence, and removing the only handler
            // leaves the chain null.
            ValidationMethod = (Func<IAbstractDiagram, ISession, string>) Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static Action<ISession, IAbstractDiagram> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }

            private set
            {
                _ = Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<ISession, IAbstractDiagram> deletedMethod)
        {
            // The deleted, updated and saved chains follow the same Combine and Remove rules as
            // the validation chain.
            DeletedMethod = (Action<ISession, IAbstractDiagram>) Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, IAbstractDiagram> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IAbstractDiagram>) Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<ISession, IAbstractDiagram, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }

            private set
            {
                _ = Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(Action<ISession, IAbstractDiagram, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IAbstractDiagram, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, IAbstractDiagram, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IAbstractDiagram, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public static Action<ISession, IAbstractDiagram> SavedMethod
        {
            get
            {
                return _savedMethod;
            }

            private set
            {
                _ = Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<ISession, IAbstractDiagram> savedMethod)
        {
            SavedMethod = (Action<ISession, IAbstractDiagram>) Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, IAbstractDiagram> savedMethod)
        {
            SavedMethod = (Action<ISession, IAbstractDiagram>) Delegate.Remove(SavedMethod, savedMethod);
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string DiagramDescriptionAsPlainText
        {
            get
            {
                return _diagramDescriptionAsPlainText;
            }

            protected set
            {
                _diagramDescriptionAsPlainText = value;
            }
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This type's update handlers run before the base class's, with the same property name
            // passed through.
            if (UpdatedMethod is not null)
                UpdatedMethod(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }

        public IAbstractDiagram()
        {
        }
    }
}
