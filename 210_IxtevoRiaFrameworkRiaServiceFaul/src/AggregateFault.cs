/*
 * Turns an AggregateException raised by a multi-record operation into a serializable tree of
 * faults. The constructor keeps the outer message, then walks the inner exceptions once, in order,
 * and converts each one by testing its type. It handles the same exception types as
 * FaultExceptionConverter. A nested aggregate recurses into a nested AggregateFault, and an
 * exception that matches none of the listed types becomes a GeneralFault.
 */
namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Authentication;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    /// The aggregate fault, For operations with multiple records
    /// </summary>
    [DataContractAttribute(Namespace = "http://ixtevo.de/RiaServiceFaults")]
    public class AggregateFault : Fault
    {
        /// <summary>
        /// Initializes a new instance of the AggregateFault class
        /// </summary>
        /// <param name="exception">The aggregate exception</param>
        public AggregateFault(AggregateException exception)
        {
            // Only the outer argument is checked, because AggregateException itself does not
            // accept null entries in InnerExceptions.
            if (exception == null)
                throw new ArgumentNullException("exception");

            // Only the aggregate's own message is stored here; each inner exception's message
            // travels in its own fault inside InnerFaults.
            this.Message = exception.Message;
            // The list is typed as Fault so it can hold every subclass, and data contract
            // serialization can send those subclasses because Fault names each of them as a
            // KnownType. An aggregate with no inner exceptions leaves this list empty.
            this.InnerFaults = new List<Fault>();

            // For each inner exception the tests below run top to bottom and the first match wins.
            // If one listed exception type derives from another, the earlier branch decides which
            // fault is built.
            foreach (Exception ex in exception.InnerExceptions)
            {
                if (ex is MultiUserException)
                {
                    MultiUserException muex = (MultiUserException)ex;
                    switch (muex.Kind)
                    {
                        case MultiUserExceptionKind.EntityDeleted:
                            this.InnerFaults.Add(new MultiUserFault(MultiUserFaultType.EntityDeleted, muex));
                            break;
                        // The exception kind ParentEntityDeleted maps to the fault type named
                        // ParentDeleted; the other three kinds keep their names.
                        case MultiUserExceptionKind.ParentEntityDeleted:
                            this.InnerFaults.Add(new MultiUserFault(MultiUserFaultType.ParentDeleted, muex));
                            break;
                        case MultiUserExceptionKind.EntityVersionConflict:
                            this.InnerFaults.Add(new MultiUserFault(MultiUserFaultType.EntityVersionConflict, muex));
                            break;
                        case MultiUserExceptionKind.ElementLockByAnotherUser:
                            this.InnerFaults.Add(new MultiUserFault(MultiUserFaultType.ElementLockByAnotherUser, muex));
                            break;
                    }
                }
                else if (ex is AggregateException)
                {
                    AggregateException aex = (AggregateException)ex;
                    // Nesting is kept rather than flattened. For example, an aggregate of
                    // {ValidationException, aggregate of {LoginException}} yields InnerFaults
                    // [ValidationFault, AggregateFault with InnerFaults [LoginFault]].
                    this.InnerFaults.Add(new AggregateFault(aex));
                }
                else if (ex is AuthenticationException)
                {
                    AuthenticationException aex = (AuthenticationException)ex;
                    this.InnerFaults.Add(new AuthenticationFault(aex));
                }
                else if (ex is ClientVersionConflictException)
                {
                    ClientVersionConflictException cvcex = (ClientVersionConflictException)ex;
                    this.InnerFaults.Add(new ClientVersionConflictFault(cvcex));
                }
                else if (ex is DatabaseVersionConflictException)
                {
                    DatabaseVersionConflictException dvcex = (DatabaseVersionConflictException)ex;
                    this.InnerFaults.Add(new DatabaseVersionConflictFault(dvcex));
                }
                else if (ex is InsufficientAccessRightsException)
                {
                    InsufficientAccessRightsException iarex = (InsufficientAccessRightsException)ex;
                    this.InnerFaults.Add(new InsufficientAccessRightsFault(iarex));
                }
                else if (ex is LicenseException)
                {
                    LicenseException lex = (LicenseException)ex;
                    this.InnerFaults.Add(new LicenseFault(lex));
                }
                else if (ex is LoginException)
                {
                    LoginException lex = (LoginException)ex;
                    this.InnerFaults.Add(new LoginFault(lex));
                }
                else if (ex is SemanticException)
                {
                    SemanticException sex = (SemanticException)ex;
                    this.InnerFaults.Add(new SemanticFault(sex));
                }
                else if (ex is ValidationException)
                {
                    ValidationException vex = (ValidationException)ex;
                    this.InnerFaults.Add(new ValidationFault(vex));
                }
                else
                {
                    // This is the fallback for every other exception type; GeneralFault keeps the
                    // message and turns the InnerException chain into nested GeneralFaults.
                    this.InnerFaults.Add(new GeneralFault(ex));
                }
            }
        }

        /// <summary>
        /// Gets the inner faults
        /// </summary>
        [DataMemberAttribute]
        public IList<Fault> InnerFaults { get; private set; }
    }
}
