/*
 * Defines a persisted use case flow entity that passes its lifecycle events and property changes
 * to static delegate hooks shared by the whole type, which other code registers through the Add
 * and Remove methods. Saves, deletions and updates of tracked properties call the matching hook
 * with the entity's session. Validate runs every registered validator and turns their combined
 * messages into a ValidationFailure. Child steps, alternative flows and relationship clients are
 * rebuilt on each read by filtering the inherited OwnedElements and Clients collections by type.
 * The owning use case and the parent flow both read and write the single inherited Owner, and
 * setting the rich-text start condition also refreshes its plain-text copy.
 */
using NHibernate;
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// UseCaseFlow
    /// </summary>
    [SemanticEntityName("UseCaseFlow")]
    public class UseCaseFlow : IElement
    {

        /// <summary>
        /// These hooks are static, so one registration applies to every UseCaseFlow instance in the
        /// process; each field holds a multicast delegate, or null when nothing is registered.
        /// </summary>
        private static Func<UseCaseFlow, ISession, string> _validationMethod;
        private static Action<ISession, UseCaseFlow> _deletedMethod;
        private static Action<ISession, UseCaseFlow, string> _updatedMethod;
        private static Action<ISession, UseCaseFlow> _savedMethod;


        /// <summary>
        /// Exposes the combined validators; only AddValidationMethod and RemoveValidationMethod
        /// replace it, writing through Interlocked.Exchange.
        /// </summary>
        public static Func<UseCaseFlow, ISession, string> ValidationMethod
        { get => _validationMethod; private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        protected override void OnLoad()
        {
            base.OnLoad();          
        }
        protected override void OnSave()
        {
            base.OnSave();

            // Save handlers run after the base save logic, so they are reached only once
            // base.OnSave has returned without throwing.
            SavedMethod?.Invoke(this._session, this);
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }
        public override void Validate()
        {
            // Base validation runs first; if it throws, no registered validator is called.
            base.Validate();

            if (ValidationMethod != null)
            {
                string message = string.Empty;

                // Each validator is invoked on its own so every message is kept; invoking the
                // multicast delegate directly would return only the last validator's result.
                foreach (var method in from Func<UseCaseFlow, ISession, string> method  in ValidationMethod.GetInvocationList() select method)
                {
                    // A newline separator is added only once message is non-empty, so validators
                    // returning "A" and "B" give A, a newline, B; "" then "B" gives just B, while
                    // "A" then "" leaves A followed by a trailing newline.
                    message += ((string.IsNullOrEmpty(message)) ? "" : System.Environment.NewLine) + method.Invoke(this, _session);
                }

                // Any non-empty combined text, even from one validator, aborts with
                // ValidationFailure; the entity passes only when every validator returns null or
                // empty.
                if (!string.IsNullOrEmpty(message))
                {
                    throw new NHibernate.Classic.ValidationFailure(message);
                }
            }
        }
        /// <summary>
        /// Gets the UseCaseFlowSteps that belong to the UseCaseFlow.
        /// If there are no UseCaseFlowSteps an empty collection is returned.
        /// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<UseCaseFlowStep> UseCaseFlowSteps
        {
            get
            {
                // A new list is built on every read, so the returned read-only collection is a
                // snapshot that later changes to OwnedElements do not reach.
                var useCaseFlowSteps = new List<UseCaseFlowStep>();

                if (this.OwnedElements != null)
                {
                    {
						foreach (IElement child in this.OwnedElements)
						{
							// Owned elements of other types, such as alternative flows, are
							// skipped; a null OwnedElements yields an empty collection.
							var useCaseFlowStep = child as UseCaseFlowStep;

					        if (useCaseFlowStep != null)
                        {
							    useCaseFlowSteps.Add(useCaseFlowStep);
					        }
					
						}
                    }
                }

                return new System.Collections.ObjectModel.ReadOnlyCollection<UseCaseFlowStep>(useCaseFlowSteps);
            }
        }
        /// <summary>
        /// Gets or sets the UseCase that the UseCaseFlows belongs to.
        /// This parent is of type UseCase.
        /// </summary>

		[Subsets(typeof(IElement), "Owner")]
        public virtual IUseCase UseCase
        {
            get
            {
                // The owner slot is shared with ParentUseCaseFlow, so this returns null when the
                // owner is a flow rather than a use case.
                var returnValue = this.InternalGetOwner();

                // A lazy proxy is swapped for the session's loaded instance and then unproxied, so
                // the type test below sees the real class; without a session the proxy itself is
                // tested.
                if (returnValue is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    returnValue = _session.Get<IUseCase>(returnValue.Id)  ;
                    if (returnValue != null)
                    {
                        returnValue = (IUseCase)_session.GetSessionImplementation().PersistenceContext.Unproxy(returnValue);
                    }
                }

                return returnValue as IUseCase;
            }
            set
            {
                // Owner is written only when it differs, and when Owner is null it is assigned
                // even if value is null. Assigning here replaces any parent flow.
                if (this.Owner == null || !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }
        /// <summary>
        /// Combine appends, so validators run in registration order; combining with a null delegate
        /// returns the other operand, so the first registration is stored as is.
        /// </summary>
        public static void AddValidationMethod(Func<UseCaseFlow, ISession, string> validationMethod) => ValidationMethod = (Func<UseCaseFlow, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        /// <summary>
        /// Delegate.Remove drops the last matching occurrence; removing the only registration
        /// leaves null, which switches the hook off.
        /// </summary>
        public static void RemoveValidationMethod(Func<UseCaseFlow, ISession, string> validationMethod) => ValidationMethod = (Func<UseCaseFlow, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        public static Action<ISession, UseCaseFlow> DeletedMethod
        {
            get => _deletedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }

        /// <summary>
        /// Delete handlers are called from OnDelete before the step references are cleared.
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, UseCaseFlow> deletedMethod) => DeletedMethod = (Action<ISession, UseCaseFlow>)Delegate.Combine(DeletedMethod, deletedMethod);

        public static void RemoveDeletedMethod(Action<ISession, UseCaseFlow> deletedMethod) => DeletedMethod = (Action<ISession, UseCaseFlow>)Delegate.Remove(DeletedMethod, deletedMethod);
        public static Action<ISession, UseCaseFlow, string> UpdatedMethod
        {
            get => _updatedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }

        /// <summary>
        /// Update handlers receive the property name, StartCondition or FlowPosition, each time one
        /// of those setters runs.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, UseCaseFlow, string> updatedMethod) => UpdatedMethod = (Action<ISession, UseCaseFlow, string>)Delegate.Combine(UpdatedMethod, updatedMethod);

        public static void RemoveUpdatedMethod(Action<ISession, UseCaseFlow, string> updatedMethod) => UpdatedMethod = (Action<ISession, UseCaseFlow, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        #region Properties

        private string _startCondition;
#pragma warning disable S1104
		[LargeTextFormat("RTF")]
		public virtual string StartCondition
        {
            get { return this._startCondition; }
            set
            {
                this._startCondition = value;
                // Handlers run before the plain-text copy is refreshed, so during the callback
                // StartConditionAsPlainText still holds the previous value.
                this.InvokeUpdatedMethods("StartCondition");
                // Every assignment, including null, recomputes the plain-text copy, whose setter
                // is protected and is called here.
                this.StartConditionAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
#pragma warning restore S1104

        #endregion

        public static Action<ISession, UseCaseFlow> SavedMethod
        {
            get => _savedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }

        /// <summary>
        /// Save handlers are called from OnSave after the base save logic.
        /// </summary>
        public static void AddSavedMethod(Action<ISession, UseCaseFlow> savedMethod) => SavedMethod = (Action<ISession, UseCaseFlow>)Delegate.Combine(SavedMethod, savedMethod);

        public static void RemoveSavedMethod(Action<ISession, UseCaseFlow> savedMethod) => SavedMethod = (Action<ISession, UseCaseFlow>)Delegate.Remove(SavedMethod, savedMethod);

        /// <summary>
        /// Invokes the deleted methods when the entity is deleted.
        ///      </summary>
        protected override void OnDelete()
        {
            // Handlers run first, while ResumeStep and StartStep still point at their steps.
            DeletedMethod?.Invoke(_session, this);

            // Avoid NonUniqueObjectException when saving the entity in onSave trigger by setting key properties to Null.
            this.ResumeStep = null;
            this.StartStep = null;

            // Base deletion runs last, after both step references have been cleared.
            base.OnDelete();
        }
        private UseCaseFlowStep _resumeStep;
        /// <summary>
        /// Optionally defines at what step in MainFlow (or an AlternativeFlow) that the Flow is considered to be resumed. If not specified, the Flow is considered to be resumed at its start step.
        /// </summary>
        public virtual UseCaseFlowStep ResumeStep
        {
            get
            {
                // If this is a lazy load, initialize it and return actual value
                if (this._resumeStep is NHibernate.Proxy.INHibernateProxy proxy)
                {
                    // The field keeps the proxy, and each read goes through its initializer, which
                    // loads the step on first access and returns the real UseCaseFlowStep.
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (UseCaseFlowStep)initializer.GetImplementation();
                }
                // Return current value
                return this._resumeStep;
            }
            set
            {
                // Only a different reference is stored, and no update handlers fire for this
                // property.
                if (this._resumeStep != value)
                {
                    this._resumeStep = value;
                }
            }
        }
        private UseCaseFlowStep _startStep;
        /// <summary>
        /// Defines at what step in the Flow where the Flow is started.
        /// </summary>
        public virtual UseCaseFlowStep StartStep
        {
            get
            {
                // If this is a lazy load, initialize it and return actual value
                if (this._startStep is NHibernate.Proxy.INHibernateProxy proxy)
                {
                    // Same lazy-load handling as ResumeStep: the first read loads the step, and
                    // later reads return the loaded implementation.
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (UseCaseFlowStep)initializer.GetImplementation();
                }
                // Return current value
                return this._startStep;
            }
            set
            {
                // Changes to StartStep are not reported to UpdatedMethod handlers.
                if (this._startStep != value)
                {
                    this._startStep = value;
                }
            }
        }
        /// <summary>
        /// Gets the AlternativeUseCaseFlows that belong to the UseCaseFlow.
        /// If there are no AlternativeUseCaseFlows an empty collection is returned.
        /// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<UseCaseFlow> AlternativeUseCaseFlows
        {
            get
            {
                // Only owned children that are themselves UseCaseFlow are kept, so steps are left
                // out; a fresh snapshot is built on each read.
                var alternativeUseCaseFlows = new List<UseCaseFlow>();

                if (this.OwnedElements != null)
                {
                    {
						foreach (IElement child in this.OwnedElements)
						{
							var alternativeUseCaseFlow = child as UseCaseFlow;

					        if (alternativeUseCaseFlow != null)
                        {
							    alternativeUseCaseFlows.Add(alternativeUseCaseFlow);
					        }
					
						}
                    }
                }

                return new System.Collections.ObjectModel.ReadOnlyCollection<UseCaseFlow>(alternativeUseCaseFlows);
            }
        }
        /// <summary>
        /// Gets or sets the parent UseCaseFlow that the AlternativeFlows belongs to.
        /// This parent is of type UseCaseFlow.
        /// If the UseCaseFlow has no parent, returns null;
        /// </summary>

		[Subsets(typeof(IElement), "Owner")]
        public virtual UseCaseFlow ParentUseCaseFlow
        {
            get
            {
                var returnValue = this.InternalGetOwner();

                // Works like UseCase: proxies are loaded and unproxied when a session exists, and
                // an owner that is a use case yields null here.
                if (returnValue is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    returnValue = _session.Get<UseCaseFlow>(returnValue.Id)  ;
                    if (returnValue != null)
                    {
                        returnValue = (UseCaseFlow)_session.GetSessionImplementation().PersistenceContext.Unproxy(returnValue);
                    }
                }

                return returnValue as UseCaseFlow;
            }
            set
            {
                // Writes the same Owner as the UseCase setter, so a flow has either a parent flow
                // or a use case as its owner, never both.
                if (this.Owner == null || !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }
        /// <summary>
        /// To be used when filtering in views only.
        /// There is no corresponding property to set.
        /// </summary>

		[Subsets(typeof(IElement), "Clients")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<UseCaseFlowRshp> UseCaseFlowRshps
        {
            get
            {
                // Keeps only the clients that are UseCaseFlowRshp; the typed foreach casts each
                // client to IDependsRelationship as it reads it.
                var useCaseFlowRshps = new List<UseCaseFlowRshp>();

                if (this.Clients != null)
                {
                    {
						foreach (IDependsRelationship child in this.Clients)
						{
							var useCaseFlowRshp = child as UseCaseFlowRshp;

					        if (useCaseFlowRshp != null)
                        {
							    useCaseFlowRshps.Add(useCaseFlowRshp);
					        }
					
						}
                    }
                }

                return new System.Collections.ObjectModel.ReadOnlyCollection<UseCaseFlowRshp>(useCaseFlowRshps);
            }
        }
        private string _startConditionAsPlainText;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string StartConditionAsPlainText
        {
            get { return this._startConditionAsPlainText; }
            protected set
            {
                // Written by the StartCondition setter, so it follows that field and is not set on
                // its own.
                this._startConditionAsPlainText = value;
            }
        }
        private long _flowPosition;
        /// <summary>
        /// Defines the order of presentation of the UseCaseFlow.
        /// </summary>
        public virtual long FlowPosition
        {
            get { return this._flowPosition; }
            set
            {
                // The value is stored and reported on every assignment, even when it is unchanged.
                this._flowPosition = value;
                this.InvokeUpdatedMethods("FlowPosition");
            }
        }
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This type's handlers run before the base class's handlers, for whatever property
            // name is passed in.
            UpdatedMethod?.Invoke(_session, this, propertyName);

            // Invoke UpdatedMethods in base class
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
