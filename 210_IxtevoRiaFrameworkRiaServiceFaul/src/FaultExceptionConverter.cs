/*
 * Maps a middle-tier exception to the matching serializable fault class from this namespace. The
 * result comes either wrapped in a typed FaultException<T>, whose type argument lets a WCF client
 * catch each fault kind on its own, or as a bare Fault. Both methods run the same chain of type
 * tests in the same order, and the first match picks the fault class, with GeneralFault for
 * anything else. AggregateException is handed whole to AggregateFault, which converts its inner
 * exceptions itself.
 */
namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System;
    using System.ServiceModel;
    using System.Security.Authentication;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    /// Static utility class helping to convert middle tier exceptions to fault exceptions
    /// </summary>
    public static class FaultExceptionConverter
    {
        /// <summary>
        /// Creates fault exception for the given middle tier exception
        /// </summary>
        /// <param name="ex">The exception to be converted</param>
        /// <returns>Converted fault exception</returns>
        public static FaultException CreateFaultException(Exception ex)
        {
            FaultException fe = null;

            // The tests stop at the first match, so if one of these exception types derives from
            // another listed later, moving a branch changes which fault the client receives. The
            // order here differs from the one in AggregateFault, which matters only for such
            // derived types.
            if (ex is SemanticException)
            {
                SemanticFault sf = new SemanticFault((SemanticException)ex);
                // The fault becomes the Detail of FaultException<SemanticFault>, and the client
                // receives it with that type argument.
                fe = new FaultException<SemanticFault>(sf);
                
            }
            else if (ex is ValidationException)
            {
                ValidationFault vf = new ValidationFault((ValidationException)ex);
                fe = new FaultException<ValidationFault>(vf);
            }
            else if (ex is MultiUserException)
            {
                MultiUserException muex = (MultiUserException)ex;
                // Here ex and muex are the same object. The fault reads Message and InnerException
                // from it, while Kind alone selects the MultiUserFaultType.
                switch (muex.Kind)
                {
                    case MultiUserExceptionKind.EntityDeleted:
                        MultiUserFault mufEntityDeleted = new MultiUserFault(MultiUserFaultType.EntityDeleted, ex);
                        fe = new FaultException<MultiUserFault>(mufEntityDeleted);
                        break;
                    // The exception kind ParentEntityDeleted maps to the fault type named
                    // ParentDeleted.
                    case MultiUserExceptionKind.ParentEntityDeleted:
                        MultiUserFault mufParentDeleted = new MultiUserFault(MultiUserFaultType.ParentDeleted, ex);
                        fe = new FaultException<MultiUserFault>(mufParentDeleted);
                        break;
                    case MultiUserExceptionKind.EntityVersionConflict:
                        MultiUserFault mufVersionConflict = new MultiUserFault(MultiUserFaultType.EntityVersionConflict, ex);
                        fe = new FaultException<MultiUserFault>(mufVersionConflict);
                        break;
                    case MultiUserExceptionKind.ElementLockByAnotherUser:
                        MultiUserFault mufElementLocked = new MultiUserFault(MultiUserFaultType.ElementLockByAnotherUser, ex);
                        fe = new FaultException<MultiUserFault>(mufElementLocked);
                        break;
                }                
            }
            else if(ex is LicenseException)
            {
                LicenseFault lf = new LicenseFault((LicenseException)ex);
                fe = new FaultException<LicenseFault>(lf);
            }
            else if(ex is AuthenticationException)
            {
                AuthenticationFault af = new AuthenticationFault((AuthenticationException)ex);
                fe = new FaultException<AuthenticationFault>(af);
        }
            else if (ex is InsufficientAccessRightsException)
            {
                InsufficientAccessRightsFault iarf = new InsufficientAccessRightsFault((InsufficientAccessRightsException)ex);
                fe = new FaultException<InsufficientAccessRightsFault>(iarf);
            }
            else if (ex is DatabaseVersionConflictException)
            {
                DatabaseVersionConflictFault ffdb = new DatabaseVersionConflictFault((DatabaseVersionConflictException)ex);
                fe = new FaultException<DatabaseVersionConflictFault>(ffdb);
            }
            else if (ex is ClientVersionConflictException)
            {
                ClientVersionConflictFault ffdb = new ClientVersionConflictFault((ClientVersionConflictException)ex);
                fe = new FaultException<ClientVersionConflictFault>(ffdb);
            }
            else if (ex is LoginException)
            {
                LoginFault lf = new LoginFault((LoginException)ex);
                fe = new FaultException<LoginFault>(lf);
            }
            else if (ex is AggregateException)
            {
                // One AggregateFault is built for the whole aggregate, with one entry in
                // InnerFaults per inner exception, nested aggregates included.
                AggregateFault af = new AggregateFault((AggregateException)ex);
                fe = new FaultException<AggregateFault>(af);
            }
            else
            {
                // This branch also catches a null argument, because every "is" test is false for
                // null. GeneralFault's constructor then throws ArgumentNullException, so a null
                // input never yields a null result here.
                GeneralFault f = new GeneralFault(ex);
                fe = new FaultException<GeneralFault>(f);
            }

            return fe;
        }

        /// <summary>
        /// Creates fault for the given middle tier exception
        /// </summary>
        /// <param name="ex">The exception to be converted</param>
        /// <returns>converted fault</returns>
	    public static Fault CreateFault(Exception ex)
        {
            // This mirrors CreateFaultException branch for branch but returns the fault without
            // the FaultException wrapper. When an exception type is added, both chains need the
            // same branch, and a new fault class needs a KnownType entry on Fault before it can
            // travel inside AggregateFault.InnerFaults.
            Fault f = null;

            if (ex is SemanticException)
            {
                f = new SemanticFault((SemanticException)ex);

            }
            else if (ex is ValidationException)
            {
                f = new ValidationFault((ValidationException)ex);
            }
            else if (ex is MultiUserException)
            {
                MultiUserException muex = (MultiUserException)ex;
                // This uses the same Kind to MultiUserFaultType mapping as CreateFaultException,
                // with ParentEntityDeleted again becoming ParentDeleted.
                switch (muex.Kind)
                {
                    case MultiUserExceptionKind.EntityDeleted:
                        f = new MultiUserFault(MultiUserFaultType.EntityDeleted, ex);
                        break;
                    case MultiUserExceptionKind.ParentEntityDeleted:
                        f = new MultiUserFault(MultiUserFaultType.ParentDeleted, ex);
                        break;
                    case MultiUserExceptionKind.EntityVersionConflict:
                        f = new MultiUserFault(MultiUserFaultType.EntityVersionConflict, ex);
                        break;
                    case MultiUserExceptionKind.ElementLockByAnotherUser:
                        f = new MultiUserFault(MultiUserFaultType.ElementLockByAnotherUser, ex);
                        break;
                }
            }
            else if (ex is LicenseException)
            {
                f = new LicenseFault((LicenseException)ex);
            }
            else if (ex is AuthenticationException)
            {
                f = new AuthenticationFault((AuthenticationException)ex);
            }
            else if (ex is InsufficientAccessRightsException)
            {
                f = new InsufficientAccessRightsFault((InsufficientAccessRightsException)ex);
            }
            else if (ex is DatabaseVersionConflictException)
            {
                f = new DatabaseVersionConflictFault((DatabaseVersionConflictException)ex);
            }
            else if (ex is ClientVersionConflictException)
            {
                f = new ClientVersionConflictFault((ClientVersionConflictException)ex);
            }
            else if (ex is LoginException)
            {
                f = new LoginFault((LoginException)ex);
            }
            else if (ex is AggregateException)
            {
                // Inner exceptions are converted by AggregateFault's constructor, not by this
                // method, so both chains need matching branches for the result to agree.
                f = new AggregateFault((AggregateException)ex);
            }
            else
            {
                // A null ex also reaches this line, and GeneralFault throws ArgumentNullException
                // for it.
                f = new GeneralFault(ex);
            }

            return f;
        }
    }
}
