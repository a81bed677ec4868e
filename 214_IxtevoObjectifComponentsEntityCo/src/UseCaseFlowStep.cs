/*
 * Defines a persisted step of a use case flow that passes its saves, deletions, validations and
 * numeric property changes to static delegate hooks shared by all steps and registered through the
 * Add and Remove methods. Validate joins the messages of every registered validator and throws
 * ValidationFailure when any text results. The owning flow is read from and written to the
 * inherited Owner, and is loaded through the session when it is still a lazy proxy. Setting the
 * rich-text description also stores a plain-text copy.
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
    /// UseCaseFlowStep
    /// </summary>
    [SemanticEntityName("UseCaseFlowStep")]
    public class UseCaseFlowStep : IElement
    {

        private string _stepDescription;

#pragma warning disable S1104
		[LargeTextFormat("RTF")]
		/// <summary>
        /// A description in free text about the step.
        ///              </summary>
        public virtual string StepDescription
        {
            get { return this._stepDescription; }
            set
            {
                // Unlike StepNumber and StepPosition, changing the description fires no update
                // handlers; only the plain-text copy is refreshed.
                this._stepDescription = value;
                this.StepDescriptionAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
#pragma warning restore S1104

        public static Func<UseCaseFlowStep, ISession, string> ValidationMethod
        {
            get => _validationMethod;
            private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }
        /// <summary>
        /// Static hooks shared across all UseCaseFlowStep instances, where null means none are
        /// registered; they are separate from the UseCaseFlow hooks of the same names.
        /// </summary>
        private static Func<UseCaseFlowStep, ISession, string> _validationMethod;
        private static Action<ISession, UseCaseFlowStep> _deletedMethod;
        private static Action<ISession, UseCaseFlowStep, string> _updatedMethod;
        private static Action<ISession, UseCaseFlowStep> _savedMethod;
        protected override void OnLoad()
        {
            base.OnLoad();          
        }
        protected override void OnSave()
        {
            base.OnSave();

            // Save handlers run only after base.OnSave returns normally.
            SavedMethod?.Invoke(this._session, this);
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }
        /// <summary>
        /// Invokes the deleted methods when the entity is deleted.
        ///      </summary>
        protected override void OnDelete()
        {
            // Delete handlers run before the base deletion; unlike UseCaseFlow, this method clears
            // no references.
            DeletedMethod?.Invoke(_session, this);

            base.OnDelete();
        }
        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                string message = string.Empty;

                // Each validator is called on its own so that all messages survive; Invoke on the
                // multicast delegate would return only the last result.
                foreach (var method in from Func<UseCaseFlowStep, ISession, string> method  in ValidationMethod.GetInvocationList() select method)
                {
                    // Messages are joined by newlines, so "X" then "Y" gives X, a newline, Y; an
                    // empty first result adds no leading separator.
                    message += ((string.IsNullOrEmpty(message)) ? "" : System.Environment.NewLine) + method.Invoke(this, _session);
                }

                if (!string.IsNullOrEmpty(message))
                {
                    // The step is rejected whenever the joined text is non-empty, so one failing
                    // validator is enough.
                    throw new NHibernate.Classic.ValidationFailure(message);
                }
            }
        }
        /// <summary>
        /// Gets or sets the UseCaseFlow that the UseCaseFlowSteps belongs to.
        /// This parent is of type UseCaseFlow.
        /// </summary>

		[Subsets(typeof(IElement), "Owner")]
        public virtual UseCaseFlow UseCaseFlow
        {
            get
            {
                var returnValue = this.InternalGetOwner();

                // When the owner is still a lazy proxy and a session is attached, the flow is
                // fetched and unproxied; an owner that is not a UseCaseFlow gives null.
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
                // Owner is assigned only when it changes or when it is currently null.
                if (this.Owner == null || !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }
        /// <summary>
        /// Validators accumulate in registration order, and removing the last one resets the hook
        /// to null.
        /// </summary>
        public static void AddValidationMethod(Func<UseCaseFlowStep, ISession, string> validationMethod) => ValidationMethod = (Func<UseCaseFlowStep, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        public static void RemoveValidationMethod(Func<UseCaseFlowStep, ISession, string> validationMethod) => ValidationMethod = (Func<UseCaseFlowStep, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        public static Action<ISession, UseCaseFlowStep> DeletedMethod
        {
            get => _deletedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }

        public static void AddDeletedMethod(Action<ISession, UseCaseFlowStep> deletedMethod) => DeletedMethod = (Action<ISession, UseCaseFlowStep>)Delegate.Combine(DeletedMethod, deletedMethod);

        public static void RemoveDeletedMethod(Action<ISession, UseCaseFlowStep> deletedMethod) => DeletedMethod = (Action<ISession, UseCaseFlowStep>)Delegate.Remove(DeletedMethod, deletedMethod);
        public static Action<ISession, UseCaseFlowStep, string> UpdatedMethod
        {
            get => _updatedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }

        /// <summary>
        /// Update handlers receive StepNumber or StepPosition as the property name.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, UseCaseFlowStep, string> updatedMethod) => UpdatedMethod = (Action<ISession, UseCaseFlowStep, string>)Delegate.Combine(UpdatedMethod, updatedMethod);

        public static void RemoveUpdatedMethod(Action<ISession, UseCaseFlowStep, string> updatedMethod) => UpdatedMethod = (Action<ISession, UseCaseFlowStep, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        #region Properties

        private long _stepNumber;
        /// <summary>
        /// Defines the number of the step within the UseCaseFlow.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual long StepNumber
        {
            get { return this._stepNumber; }
            set
            {
                this._stepNumber = value;
                // Every assignment is reported, even when the number stays the same.
                this.InvokeUpdatedMethods("StepNumber");
            }
        }
        private long _stepPosition;
        /// <summary>
        /// Defines the order of presentation of the step.
        /// </summary>
        public virtual long StepPosition
        {
            get { return this._stepPosition; }
            set
            {
                this._stepPosition = value;
                this.InvokeUpdatedMethods("StepPosition");
            }
        }

        #endregion
    
        public static Action<ISession, UseCaseFlowStep> SavedMethod
        {
            get => _savedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }

        /// <summary>
        /// Registered save handlers are called from OnSave.
        /// </summary>
        public static void AddSavedMethod(Action<ISession, UseCaseFlowStep> savedMethod) => SavedMethod = (Action<ISession, UseCaseFlowStep>)Delegate.Combine(SavedMethod, savedMethod);

        public static void RemoveSavedMethod(Action<ISession, UseCaseFlowStep> savedMethod) => SavedMethod = (Action<ISession, UseCaseFlowStep>)Delegate.Remove(SavedMethod, savedMethod);

        private string _stepDescriptionAsPlainText;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string StepDescriptionAsPlainText
        {
            get { return this._stepDescriptionAsPlainText; }
            protected set
            {
                // Set only by the StepDescription setter, which keeps it derived from the rich
                // text.
                this._stepDescriptionAsPlainText = value;
            }
        }
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Handlers for this step type run first, then the base class's handlers for the same
            // property name.
            UpdatedMethod?.Invoke(_session, this, propertyName);

            // Invoke UpdatedMethods in base class
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
