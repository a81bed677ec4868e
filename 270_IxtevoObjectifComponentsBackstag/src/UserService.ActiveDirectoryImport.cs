/*
 * Turns filtered Active Directory domain users into database users, organization users and project
 * users, then builds project group memberships with a computed share of availability.
 * CreateDatabaseOrganizationAndProjectUsers matches each domain user to an existing DatabaseUser,
 * first by SID and then by login. It creates any missing DatabaseUser, User or ProjectUser through
 * the session and adds new Users to the caller's definedOrganisationUsers list.
 * CreateProjectGroupMembersByProjectUsersToAdd pairs those project users with their groups and
 * asks GetRelativeAvailabilityOfMember for each member's share. Failures are logged per domain
 * user or per member rather than stopping the import.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using NHibernate;
using NHibernate.Linq;
using log4net;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ActiveDirectoryImport;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    public partial class UserService : IModelService
    {
        /// <summary>
        /// Shared by every method of this partial class for error and progress logging.
        /// </summary>
        protected static readonly ILog _logger = LogManager.GetLogger(typeof(UserService));

        /// <summary>
        /// Returns one ProjectUser per domain user that is neither disabled nor failing, in the
        /// input order, reusing an existing project user when there is one. A null
        /// currentOrganization falls back to the project's parent organization.
        /// </summary>
        private List<ProjectUser> CreateDatabaseOrganizationAndProjectUsers(RiaSession session, Organization currentOrganization, Project project, List<DomainUserInfo> allFilteredProjectUsers, IList<DatabaseUser> databaseUsers, List<User> definedOrganisationUsers)
        {
            var projectUsers = new List<ProjectUser>();
            if (currentOrganization == null)
            {
                currentOrganization = project.ParentOrganization;
            }

            foreach (var domainUser in allFilteredProjectUsers)
            {
                try
                {
                    // SID matching is case-insensitive and wins over login matching; database
                    // users without a SID can only be found through their login.
                    var currentDatabaseUser = databaseUsers.FirstOrDefault(cur => cur.ActiveDirectorySecurityIdentifier != null &&
                                                                                  cur.ActiveDirectorySecurityIdentifier.Equals(domainUser.SID, StringComparison.InvariantCultureIgnoreCase))
                                              ?? databaseUsers.FirstOrDefault(cur => cur.Login.Equals(domainUser.UserLogin, StringComparison.InvariantCultureIgnoreCase));
                    // Only the first organization user is used; when there is none, a new User is
                    // created further down.
                    var currentUser = currentDatabaseUser?.OrganizationUsers.FirstOrDefault();

                    //Aktuelle ProjektUser holen 
                    ProjectUser currentProjectUser = currentDatabaseUser != null ? 
                        project.ProjectUsers.FirstOrDefault(pu => pu.User.DatabaseUser.Id == currentDatabaseUser.Id) : null;

                    // A disabled domain account with no matching database user is skipped before
                    // any record is created for it.
                    if (currentDatabaseUser == null)
                    {
                        if (domainUser.Disabled)
                        {
                            continue;
                        }
                        currentDatabaseUser = DatabaseUserService.CreateDatabaseUser(session, domainUser, databaseUsers);
                    }

                    // A matching database user that is flagged disabled gets no project user,
                    // whatever the state of the domain account.
                    if (currentDatabaseUser != null && currentDatabaseUser.IsDisabled)
                    {
                        continue;
                    }

                    //Current User erstellen 
                    if (currentUser == null)
                    {
                        currentUser = CreateUser(session, currentDatabaseUser, currentOrganization);
                        // The new user is added to the caller's list so later steps see it without
                        // another query.
                        definedOrganisationUsers.Add(currentUser);
                    }

                    //Projektuser erstellen 
                    if (currentProjectUser == null)
                    {
                        projectUsers.Add(CreateProjectUser(session, project, currentUser, false));
                    }
                    else
                    {
                        projectUsers.Add(currentProjectUser);
                    }
                    
                }
                catch (Exception e)
                {
                    // Logging and moving on means one bad domain user does not stop the rest of
                    // the import.
                    _logger.Error($"{domainUser.SamAccountName} couldn't be created", e);
                }
            }
            // The count covers reused project users as well as newly created ones.
            _logger.InfoFormat("Created {0} Projectuser.", projectUsers.Count);
            return projectUsers;
        }

        /// <summary>
        /// Builds a non-administrator User with an empty name, the global User stereotype, the
        /// default root path and a fixed set of export and import rights. It then sets the default
        /// calendar, saves the user and assigns a cost center. The stereotype and settings lookups
        /// run outside the try, so their exceptions propagate unwrapped.
        /// </summary>
        private User CreateUser(RiaSession session, DatabaseUser databaseUser, Organization organization)
        {
            IStereoType userStereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(User));
            string defaultRootPath;
            DatabaseUserService.LoadDefaultUserSettings(session, out defaultRootPath);

            try
            {
                User user = new User
                {
                    IsAdministrator = false,
                    DefaultRootPath = defaultRootPath
                };

                user.Name = string.Empty;
                user.StereoType = userStereoType;
                user.DatabaseUser = databaseUser;
                user.ParentOrganization = organization;
                user.ExportImportRights = ExportImportRights.None |
                                          ExportImportRights.EpfImport |
                                          ExportImportRights.XmiImport |
                                          ExportImportRights.CostIn |
                                          ExportImportRights.ResourceIn |
                                          ExportImportRights.MappingIn |
                                          ExportImportRights.ExchangeIn |
                                          ExportImportRights.CostOut |
                                          ExportImportRights.ResourceOut |
                                          ExportImportRights.MappingOutIn |
                                          ExportImportRights.ExchangeOutIn |
                                          ExportImportRights.CostRecourse |
                                          ExportImportRights.ResourceRecourse |
                                          ExportImportRights.MappingRecourse |
                                          ExportImportRights.ExchangeRecourse;

                DatabaseUserService.SetDefaultCalendar(user);
                // The user is saved before the automatic cost-center assignment runs.
                session.SaveOrUpdate(user);
                CostCenterService.AssignUserAutomatically(session, user);
                return user;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);
                // The rethrown exception carries only a message key and the user's full name; the
                // original exception survives only in the log.
                throw new Exception($"_MESSAGE_|UserService_Exception_CreateUser|{databaseUser.FullName}");
            }
        }

        /// <summary>
        /// Returns a flat list of new memberships for every group found in both dictionaries. Any
        /// exception discards the partial list and returns null, so callers must handle null.
        /// </summary>
        private List<ProjectGroupMember> CreateProjectGroupMembersByProjectUsersToAdd(Dictionary<ProjectGroup, IEnumerable<ProjectUser>> projectGroupsWithMembersToAdd, Dictionary<ProjectGroup, IEnumerable<DomainUserInfo>> foundGroupsWithMembers)
        {
            var projectGroupMembersToAdd = new List<ProjectGroupMember>();
            try
            {
                foreach (var projectGroupWithMembers in foundGroupsWithMembers)
                {
                    // Groups are matched by Id, so keys from the two dictionaries need not be the
                    // same instances. The matched key is then used both for the lookup and as the
                    // member's group.
                    ProjectGroup actualProjectGroup = projectGroupsWithMembersToAdd.Keys.FirstOrDefault(g => g.Id == projectGroupWithMembers.Key.Id);
                    if (actualProjectGroup != null &&
                        projectGroupsWithMembersToAdd.TryGetValue(actualProjectGroup, out var projectUsersFound))
                    {
                        foreach (var projectUser in projectUsersFound)
                        {
                            // The share is computed against all found groups, not just the current
                            // one, so one user gets the same value in each new group.
                            double relativeAvailability = GetRelativeAvailabilityOfMember(projectUser, foundGroupsWithMembers);
                            ProjectGroupMember projectGroupMember = new ProjectGroupMember
                                                                        {
                                                                            ProjectGroup = actualProjectGroup,
                                                                            MemberProjectUser = projectUser,
                                                                            RelativeAvailability = relativeAvailability
                                                                        };
                            if (projectGroupMember != null)
                            {
                                projectGroupMembersToAdd.Add(projectGroupMember); 
                            }
                        }
                    }
                }
                return projectGroupMembersToAdd;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Splits the availability a user has not yet assigned evenly over the found groups they
        /// appear in but are not yet a member of. Example: the user is listed in 3 groups, is
        /// already a member of 1 of them, and memberships sum to 0.4, giving 2 remaining groups and
        /// 0.6 / 2 = 0.3 each. With 1 remaining group the whole 0.6 is returned; with 0 the result
        /// is 0.
        /// </summary>
        private double GetRelativeAvailabilityOfMember(ProjectUser projectUser, Dictionary<ProjectGroup, IEnumerable<DomainUserInfo>> sourceADGroupsWithMembers)
        {
            try
            {
                double relativeMemberAvailability = 0.0;
                double availablePercent = 0.0;
                double relativeAvailability = 0.0;
                int filteredGroupCount = 0;
                int remainingGroupCount = 0;

                string username = projectUser.User.DatabaseUser.FullName;
                // Domain members are matched to the user by exact, case-sensitive full name, not
                // by SID or login.
                remainingGroupCount = sourceADGroupsWithMembers.Values.Count(x => x.Any(p => p.FullName == username));
                
                // Counts existing memberships whose group is a key of the dictionary, using the
                // dictionary's key comparison on ProjectGroup.
                filteredGroupCount = projectUser.MemberOfGroup.Count(pgm => sourceADGroupsWithMembers.Keys.Contains(pgm.ProjectGroup));

                // The sum spans every membership of the user, including groups outside this
                // import, so a total above 1 makes the method fall back to 0.
                availablePercent = projectUser.MemberOfGroup.Sum(pgm => pgm.RelativeAvailability);
                if (availablePercent < 0 || availablePercent > 1)
                {
                    throw new ArgumentException("Relative Availability must be between 0 and 1.");
                }

                remainingGroupCount -= filteredGroupCount;

                if (remainingGroupCount == 0)
                {
                    return 0;
                }

                relativeAvailability = 1 - availablePercent;

                if (remainingGroupCount == 1)
                {
                    return relativeAvailability;
                }

                if (relativeAvailability == 0.0)
                {
                    return 0.0;
                }

                // Rounding to 10 places trims floating-point noise, e.g. 1 / 3 becomes
                // 0.3333333333.
                relativeMemberAvailability = Math.Round(relativeAvailability / remainingGroupCount, 10);

                if (relativeMemberAvailability < 0 || relativeMemberAvailability > 1)
                {
                    throw new ArgumentException("Relative Availability must be between 0 and 1.");
                }

                return relativeMemberAvailability;
            }
            catch (Exception ex)
            {
                // Errors are logged and 0 is returned, so the member is still added, only with
                // zero availability.
                string name = projectUser.User.DatabaseUser.FullName;
                _logger.InfoFormat("{0} couldn't be added to Group.", name);
                _logger.Error(ex.Message, ex);
                return 0.0;
            }
        }
    }
}
