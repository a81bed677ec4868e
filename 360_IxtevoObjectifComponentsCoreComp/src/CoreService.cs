/*
 * Serves a set of core client operations through one string-keyed entry point: ExecuteCommand
 * matches the operation id and forwards the session, context entity, input view datas and filters
 * to the matching public handler, whose ViewData becomes the reply. The handlers are independent
 * and keep no state on the instance; their data comes from the session, the entity and view-data
 * services, or the file system. A handler with nothing to return gives null, while malformed input
 * to QueryContextViewModel and an unknown operation id throw.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class CoreService : IModelService
    {
        public ViewData GetTempFilePath(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Path.GetTempFileName creates a new empty file with a unique name on disk and returns
            // its full path, so every call leaves a file behind and only its path goes back in the
            // reply.
            var result = new TempFileViewData() { FilePath = Path.GetTempFileName() };
            return result;
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session,object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // Ids are compared exactly and case-sensitively; a new operation needs both a branch
            // here and a public handler, otherwise the request ends in the exception below.
            if (operationId == "GetTempFilePath")
            {
                result = GetTempFilePath(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetDefaultValueForProperty")
            {
                // Only the first input is used and it must be a UserPropertyViewData, because the
                // cast throws for any other view data type.
                result = GetDefaultValueForProperty(session, contextEntity, (UserPropertyViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "GetApplicationSettings")
            {
                result = GetApplicationSettings(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "IsElementIdValidForContext")
            {
                result = IsElementIdValidForContext(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryDefaultFontForContext")
            {
                result = QueryDefaultFontForContext(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryContextViewModel")
            {
                result = QueryContextViewModel(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ReAuthenticate")
            {
                result = ReAuthenticate(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        public ViewData GetDefaultValueForProperty(RiaSession session, object contextEntity, UserPropertyViewData inputViewData, IEnumerable<Filter> filter)
        {
            // A missing property type and a property type without a default value both yield null,
            // so the caller cannot tell the two cases apart.
            var propertyType =  EntityService.QueryEntity<IPropertyType>(session, inputViewData.PropertyTypeId);
            if(propertyType == null)
            {
                return null;
            }
            else if(propertyType.DefaultValue != null)
            {
                return ViewDataServiceFactory.QueryViewData<UserPropertyViewData>(session, propertyType.DefaultValue);
            }
            return null;
        }

        public ViewData GetApplicationSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var databaseUser = SessionExtension.GetDatabaseUser(session);
            // Only the first settings entry of the session's database user is used; any further
            // entries are ignored.
            var applicationSettings = databaseUser.GetApplicationSettings(session).FirstOrDefault();
            if (applicationSettings != null)
            {
                return ViewDataServiceFactory.QueryViewData<ApplicationSettingsViewData>(session, applicationSettings);
            }
            else
            {
                // When the user has no settings yet, a view data initialised for that user is
                // returned instead, so this handler does not answer null for such a user.
                return ViewDataServiceFactory.InitViewData<ApplicationSettingsViewData>(session, databaseUser, 0, null);
            }
        }

        public ViewData IsElementIdValidForContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context may be an element itself or a domain wrapper around one; anything else
            // gives null rather than a false result.
            var context = contextEntity as IElement;
            if (context == null)
            {
                if (contextEntity is IDomainEntityWrapper domainContext)
                {
                    context = domainContext.GetInstance() as IElement;
                }

                if(context == null)
                {
                    return null;
                }
            }

            var sessionInfo = session.SessionInfo as ObjectifSessionInfo;
            // Without Objectif session info there is no context id to compare against, so the
            // result is null, not false.
            if (sessionInfo == null)
            {
                return null;
            }

            // HierarchicalOwnerId holds comma-separated ids; with "a,b,c" and a session context id
            // "b" the split gives three entries, one matches exactly and the result is true, while
            // "bc" would not match "b".
            var isElementIdValidForContext = context.HierarchicalOwnerId.Split(',').Contains(sessionInfo.ContextEntityId.Id);

            return new ResultViewData { BooleanResult = isElementIdValidForContext };
        }

        public ViewData QueryDefaultFontForContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return DefaultFontService.GetDefaultFontForContext(session, contextEntity);
        }

        public ViewData QueryContextViewModel(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // A request with no input view data, or whose first input has no EntityId, is rejected
            // with an exception instead of a null reply.
            if(inputViewDatas == null || inputViewDatas.Any() == false)
            {
                throw new Exception("InputViewData must be set.");
            }
            var inputViewData = inputViewDatas.First();
            if(inputViewData.EntityId == null)
            {
                throw new Exception("InputViewData EntityId must be set.");
            }
            
            // Only the ContextKind and ContextId of the input's EntityId are used; a project or
            // organization with that id becomes a SimpleElementViewData, and any other kind leaves
            // the result null.
            if (inputViewData.EntityId.ContextKind == ContextKind.Project)
            {
                var project = EntityService.QueryEntity<Project>(session, inputViewData.EntityId.ContextId);
                result = ViewDataServiceFactory.QueryViewData<SimpleElementViewData>(session, project);
            }
            else if (inputViewData.EntityId.ContextKind == ContextKind.Organization)
            {
                var project = EntityService.QueryEntity<Organization>(session, inputViewData.EntityId.ContextId);
                result = ViewDataServiceFactory.QueryViewData<SimpleElementViewData>(session, project);
            }

            return result;
        }

        public ViewData ReAuthenticate(RiaSession session, 
            object contextEntity, 
            IEnumerable<ViewData> inputViewDatas, 
            IEnumerable<Filter> filter)
        {
            ResultViewData result = new ResultViewData();
            var authenticationData = inputViewDatas.FirstOrDefault() as ReAuthenticationDialogData;

            // A missing input, login or password gives false without calling the validator.
            if (authenticationData?.Login == null || authenticationData.Password == null)
            {
                result.BooleanResult = false;
                return result;
            }

            UserNamePasswordValidator validator = new UserNamePasswordValidator();
            try
            {
                DatabaseUser databaseUser = SessionExtension.GetDatabaseUser(session);
                // The password is checked for the database user of the current session; failure is
                // signalled by an exception, and the catch turns any exception, including one from
                // fetching the user, into false.
                validator.ValidateForReauthentication(session, databaseUser, authenticationData.Password);
                result.BooleanResult = true;
            }
            catch
            {
                result.BooleanResult = false;
            }

            return result;
        }        
    }
}
