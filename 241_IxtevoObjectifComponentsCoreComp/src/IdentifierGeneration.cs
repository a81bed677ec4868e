/*
 * Builds text identifiers for elements from a stereotype's identifier pattern, in which each
 * braced group such as {YYYY} or {UID} is replaced with a date or time part, user or context data,
 * or a counter value. The counter is a persisted UniqueId record per stereotype and context. It is
 * advanced either in its own snapshot transaction that commits at once, or through the caller's
 * session, which caches the record in extended session data. GenerateIdentifier keeps generating
 * until the result is not already used in the context's hierarchy. It checks each candidate with a
 * SQL count or, once SetIdentifierGenerationExtendedSessionData has been called on the session,
 * against identifier sets cached in that session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierValidation;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration
{
    /// <summary>
    /// Static helpers that expand identifier patterns and allocate counter values, built on the
    /// pattern checks of IdentifierValidation.
    /// </summary>
    public class IdentifierGeneration : IdentifierValidation
    {
        /// <summary>
        /// Key under which the per-session identifier cache is stored. It is created by
        /// SetIdentifierGenerationExtendedSessionData and read by
        /// TryGetIdentifierGenerationExtendedSessionData.
        /// </summary>
        private const string IdentifierGenerationExtendedSessionDataId = "IdentifierGeneration_SessionData";
        /// <summary>
        /// Static field shared by every caller and thread; each GenerateNextIdentifier call
        /// overwrites it with its stereotype.
        /// </summary>
        private static IStereoType _stereoType;

        /// <summary>
        /// Get a value for a sub pattern contaitned in {}
        /// Only one subpattern supportedby time
        /// </summary>
        /// <param name="session"></param>
        /// <param name="element"></param>
        /// <param name="subPattern"></param>
        /// <param name="uid"></param>
        /// <param name="isPatternReplacementFinished">Not needed when using this for sub pattern validation</param>
        /// <returns></returns>
        private static string GetValueBySubPattern(RiaSession session, IElement element, string subPattern, long uid, out bool isPatternReplacementFinished)
        {
            // The flag tells GenerateNextIdentifier whether to stop trying further Patterns
            // entries on the same braced group. Date and time tokens leave it false, so one group
            // can hold several of them.
            isPatternReplacementFinished = false;
            // The clock is read once per call, so the parts produced by one call agree, but each
            // token in a pattern reads it again.
            DateTime currentTime = DateTime.Now;
            string result = "";

            // The Project cast is null when the context is an organization or another element, and
            // the UID and UUP cases then fall back to the context name.
            IElement context = element.GetElementContext(session, session.GetContext(element));
            Project project = context as Project;

            // ID(n) pattern feature
            if (Regex.IsMatch(subPattern, @"(ID\([1-9]+[0-9]*\))"))
            {
                // Takes the first digit run as the width, e.g. "ID(6)" gives format "000000", and
                // uid 42 becomes "000042". Zero placeholders only set a minimum width, so uid
                // 1234567 stays "1234567".
                int digits = int.Parse(Regex.Match(subPattern, @"([1-9]+[0-9]*)").ToString());
                string numberFormat = "";
                for (int i = 0; i < digits; i++)
                {
                    numberFormat += "0";
                }
                result = uid.ToString(numberFormat);
                isPatternReplacementFinished = true;
                return result;
            }

            // UDP(name) reads a property of the context element; the name may contain spaces after
            // its first character, and the parentheses are trimmed off.
            if (Regex.IsMatch(subPattern, @"(UDP\([a-zA-Z0-9_-]+[\sa-zA-Z0-9_-]*\))"))
            {
                var udPropName = Regex.Match(subPattern, @"\([a-zA-Z0-9_-]+[\sa-zA-Z0-9_-]*\)").ToString().Trim(new char[] { '(', ')' });
                result = context.GetPropertyValueAsString(udPropName, context);
                isPatternReplacementFinished = true;
                return result;
            }

            // An unknown token returns an empty string with the flag left false.
            switch (subPattern)
            {
                case "YYYY":
                    result = currentTime.Year.ToString();
                    break;
                case "YY":
                    result = currentTime.Year.ToString();
                    break;
                case "MM": // replaced with JAN-DEC
                    // The month name comes from the current culture and is lower-cased, so output
                    // varies with the thread culture.
                    result = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(currentTime.Month).ToLower();
                    break;
                case "GUID":
                    result = Guid.NewGuid().ToString().ToLower();
                    isPatternReplacementFinished = true;
                    break;
                case "USER":
                    DatabaseUser user = session.GetDatabaseUser();
                    result = user.Login.ToLower();
                    isPatternReplacementFinished = true;
                    break;
                case "M":
                    result = currentTime.Month.ToString().PadLeft(2, '0'); // replaced with 01-12
                    break;
                case "W": // replaced with value of week
                    DateTimeFormatInfo formatInfo = DateTimeFormatInfo.CurrentInfo;
                    // The week number follows the current culture's calendar week rule and first
                    // day of week.
                    result = formatInfo.Calendar.GetWeekOfYear(currentTime, formatInfo.CalendarWeekRule, formatInfo.FirstDayOfWeek).ToString();
                    break;
                case "D":
                    result = currentTime.Day.ToString().PadLeft(2, '0'); // replaced with 01-31
                    break;
                case "DD":
                    result = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(currentTime.DayOfWeek).ToLower(); // Replaced with Mon-Sun
                    break;
                case "HH": // replaced only with value of hours, 00-23
                    result = currentTime.Hour.ToString().PadLeft(2, '0');
                    break;
                case "hh": // replaced only with value of hours 1-12
                    // Maps 0 to 12 and 13 to 1, so 00:30 gives "12" and 13:30 gives "01".
                    int hour12 = currentTime.Hour % 12;
                    result = (hour12 == 0 ? 12 : hour12).ToString().PadLeft(2, '0');
                    break;
                case "mm": // replaced with value of minutes
                    result = currentTime.Minute.ToString().PadLeft(2, '0');
                    break;
                case "ss":
                    result = currentTime.Second.ToString().PadLeft(2, '0'); // replaced with value of seconds
                    break;
                case "tt":
                    result = currentTime.Ticks.ToString();
                    break;
                case "T": // replaced with AM or PM
                    result = currentTime.Hour >= 12 ? "PM" : "AM";
                    break;
                case "ID":
                    // uid is 0 when no counter was taken (the element is in a pattern), in which
                    // case a lower-case GUID is used instead.
                    result = uid == 0 ? Guid.NewGuid().ToString().ToLower() : uid.ToString();
                    isPatternReplacementFinished = true;
                    break;
                case "SYSID":
                    result = context.Id.ToString();
                    isPatternReplacementFinished = true;
                    break;
                case "USRID":
                    result = session.GetDatabaseUser().Id.ToString();
                    isPatternReplacementFinished = true;
                    break;
                case "UID":
                    // Prefix is the project short name, or else the context name cut to its first
                    // five characters.
                    string acronym = project == null ? string.Empty : project.ShortName;
                    if (string.IsNullOrEmpty(acronym))
                    {
                        string contextName = context.Name;
                        // E.g. context "Engineering" with Id 42 and uid 7 gives "Engin:42-000007";
                        // a name shorter than six characters is used whole.
                        result = string.Format("{0}:{1}-{2}", (contextName.Length < 6 ? contextName : contextName.Substring(0, 5)), context.Id, uid == 0 ? Guid.NewGuid().ToString().ToLower() : uid.ToString("000000"));
                    }
                    else
                    {
                        result = string.Format("{0}:{1}-{2}", acronym, context.Id, uid == 0 ? Guid.NewGuid().ToString().ToLower() : uid.ToString("000000"));                        
                    }
                    isPatternReplacementFinished = true;
                    break;
                case "SYSTEM":
                    result = context.Name;
                    isPatternReplacementFinished = true;
                    break;
                case "UUP":
                    string appCode = project == null ? string.Empty : project.ShortName;
                    string contextNme = context.Name;
                    // Same prefix rule as UID, without the id and counter parts.
                    result = string.IsNullOrEmpty(appCode) ? (contextNme.Length < 6 ? contextNme : contextNme.Substring(0, 5)) : appCode;
                    isPatternReplacementFinished = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Reads the counter settings for the stereotype in the element's context, then advances
        /// the counter through the private overload. The pattern is returned as out, and is null
        /// when the stereotype has no settings.
        /// </summary>
        public static long GetUniqueId(RiaSession session, IStereoType stereoType, IElement element, bool tryUseInnerSessionForIdentifierGeneration, out string pattern)
        {
            IElement context = session.GetContext(element);

            UniqueIdSettings uniqueIdSettings = stereoType.GetUniqueIdSettings(session, element.GetElementContext(session, context));
            long identitySeed = 1;
            long identityIncrement = 1;
            long retryCounter = 3;
            EntityId stereoTypeId = EntityService.GetEntityId(session, stereoType);
            pattern = null;
            if (uniqueIdSettings != null)
            {
                identitySeed = uniqueIdSettings.IdentitySeed;
                identityIncrement = uniqueIdSettings.IdentityIncrement;
                pattern = uniqueIdSettings.IdentifierPattern;
                // A zero or negative increment would make the counter stand still or go back, so
                // it is forced to 1.
                if (identityIncrement <= 0)
                {
                    identityIncrement = 1;
                }
            }

            // Retry trace: attempts with retryCounter at 3, 2 and 1 are caught and retried after a
            // 10 ms pause. The fourth attempt runs with the counter at 0, the filter no longer
            // matches, and its exception reaches the caller, giving four attempts in all.
            do
            {
                try
                {
                    return GetUniqueId(session, stereoTypeId, EntityService.GetEntityId(session, context), identitySeed, identityIncrement, tryUseInnerSessionForIdentifierGeneration);
                }
                catch (Exception) when (retryCounter > 0)
                {
                    Thread.Sleep(10);
                }
            }
            while (retryCounter-- > 0);

            return -1; // Should not be required, based on the loop logic.
        }

        /// <summary>
        /// Returns the next counter value for a stereotype and context. With the inner-session
        /// flag, an existing record is loaded, incremented and committed in a separate snapshot
        /// transaction, so the allocated value stays taken even if the outer transaction is rolled
        /// back. Otherwise, or when no record exists yet, the record is loaded or created and
        /// changed through the outer session.
        /// </summary>
        private static long GetUniqueId(RiaSession outerSession, EntityId stereoTypeId, EntityId contextId, long identitySeed, long identityIncrement, bool tryUseInnerSessionForIdentifierGeneration)
        {
            if (tryUseInnerSessionForIdentifierGeneration)
            {
                // The new session uses the outer session's info and identity, and entities are
                // reloaded by id because objects from the outer session cannot be used in it.
                using (var session = new RiaSession(outerSession.SessionInfo, outerSession.Identity))
                {
                    session.BeginTransaction(IsolationLevel.Snapshot);
                    try
                    {
                        var stereoType = (IStereoType)session.QueryEntity(stereoTypeId);
                        var context = (IElement)session.QueryEntity(contextId);
                        // When the context or the record is missing, the inner session is disposed
                        // without a commit and control falls through to the outer-session path
                        // below, which creates the record.
                        if (context != null)
                        {
                            var innerUniqueId = stereoType.GetUniqueId(session, context);
                            if (innerUniqueId != null)
                            {
                                innerUniqueId.IdentityValue += identityIncrement;
                                var identityValue = innerUniqueId.IdentityValue;
                                session.SaveOrUpdate(innerUniqueId);
                                session.Flush();
                                session.Commit();

                                return identityValue;
                            }
                        }
                    }
                    catch
                    {
                        // Rolled back and rethrown so that the retry loop in the public
                        // GetUniqueId can try again.
                        session.Rollback();
                        throw;
                    }
                }
            }

            var stereoTypeEntity = (IStereoType)outerSession.QueryEntity(stereoTypeId);
            var contextEntity = (IElement)outerSession.QueryEntity(contextId);

            // Caching the record per stereotype and context keeps one tracked object per session,
            // so repeated calls keep adding to the same value before anything is flushed.
            var key = $"uniqueIdForStereo_{stereoTypeId.Id}_{contextId.Id}";
            if (!outerSession.TryGetExtendedSessionData(key, out UniqueId uniqueId))
            {
                uniqueId = stereoTypeEntity.GetUniqueId(outerSession, contextEntity);
                // The cached value may be null when no record exists; that case is handled below
                // and the cache entry is replaced with the new record.
                outerSession.SetExtendedSessionData(key, uniqueId);
            }

            if (uniqueId == null)
            {
                // A new record starts at the seed itself. With seed 100 and increment 5, calls
                // return 100, 105, 110.
                uniqueId = new UniqueId
                {
                    IdentityValue = identitySeed,
                    Uuid = new Guid()
                };

                var project = contextEntity as Project;
                if (project != null)
                {
                    uniqueId.ParentAsProject = project;
                }
                else
                {
                    var organization = contextEntity as Organization;
                    if (organization != null)
                    {
                        uniqueId.ParentAsOrganization = organization;
                    }
                    else
                    {
                        // Counter records can only be owned by a project or an organization.
                        throw new InvalidOperationException("Context is invalid.");
                    }
                }

                uniqueId.StereoType = stereoTypeEntity;

                // Only saved through the outer session, so the value becomes durable only with
                // that session's transaction.
                outerSession.SaveOrUpdate(uniqueId);
                outerSession.SetExtendedSessionData(key, uniqueId);
            }
            else
            {
                uniqueId.IdentityValue += identityIncrement;
                outerSession.SaveOrUpdate(uniqueId);
            }

            return uniqueId.IdentityValue;
        }

        /// <summary>
        /// Convenience overload that always checks for existing identifiers.
        /// </summary>
        public static string GenerateIdentifier(RiaSession session, IStereoType stereoType, IElement element, bool tryUseInnerSessionForIdentifierGeneration = true)
        {
            return GenerateIdentifier(session, stereoType, element, true, tryUseInnerSessionForIdentifierGeneration);
        }


        /// <summary>
        /// Returns an empty string when the element has no context, or when generation cannot
        /// produce a new value. Each loop pass takes a fresh counter value, so a collision skips
        /// that number for good.
        /// </summary>
        public static string GenerateIdentifier(RiaSession session, IStereoType stereoType, IElement element, bool checkIfIdentifierAlreadyExists, bool tryUseInnerSessionForIdentifierGeneration = true)
        {
            var context = element.GetElementContext(session, session.GetContextOrDefault(element));
            if (context == null)
            {
                return string.Empty;
            }

            // For an organization context, owner ids of its projects and child organizations are
            // excluded, so identifiers used inside those nested scopes do not count as collisions
            // at the organization level.
            var orgAndProjectHierarchicalIdExcludes = new List<string>();
            var contextOrganization = context as Organization;
            if (contextOrganization != null)
            {
                orgAndProjectHierarchicalIdExcludes.AddRange(contextOrganization.Projects.Select(p => p.HierarchicalOwnerId));
                orgAndProjectHierarchicalIdExcludes.AddRange(contextOrganization.ChildOrganizations.Select(o => o.HierarchicalOwnerId));
            }

            var elementType = element.GetType();
            var identifierProperty = elementType.GetProperty("Identifier");
            var domainElement = element as IDomainElement;

            var nhSession = session.GetNHibernateSession();
            string nextIdentifier = null;
            while (true)
            {
                var previousIdentifier = nextIdentifier;
                nextIdentifier = GenerateNextIdentifier(session, stereoType, element, tryUseInnerSessionForIdentifierGeneration);
                if (!checkIfIdentifierAlreadyExists)
                {
                    break;
                }
                // Two identical candidates in a row mean the pattern has no changing part (e.g.
                // fixed text or only {YYYY}), so looping further would never end.
                if (previousIdentifier == nextIdentifier)
                {
                    return string.Empty;
                }

                // Domain elements are checked by subtype in the property table. Other types are
                // checked only if they have an Identifier property, and anything else accepts the
                // first candidate.
                if (domainElement != null)
                {
                    if (DomainElementIdentifierExists(session, context, domainElement, nextIdentifier, orgAndProjectHierarchicalIdExcludes))
                    {
                        continue;
                    }

                    break;
                }

                if (identifierProperty != null)
                {
                    if (EntityIdentifierExists(session, context, elementType, nextIdentifier, orgAndProjectHierarchicalIdExcludes))
                    {
                        continue;
                    }

                    break;
                }

                break;
            }

            return nextIdentifier;
        }

        /// <summary>
        /// Picks the pattern, takes a counter value when needed, then replaces each braced group.
        /// The leftover braces are removed at the end, so e.g. "REQ-{UID}" becomes
        /// "REQ-Proj:12-000003".
        /// </summary>
        private static string GenerateNextIdentifier(RiaSession session, IStereoType stereoType, IElement element, bool tryUseInnerSessionForIdentifierGeneration)
        {
            _stereoType = stereoType;
            bool usingDefaultPattern = false;

            // If stereotype doesn't have a pattern defined, move up to a super type that has
            IStereoType stereoTypeWithIdentiferDefinitions = FindStereoTypeWithIdentiferDefinitions(session, stereoType, element);

            // Default pattern = Prefix + #{UID}
            string pattern = null;
            // Stays 0 for elements in a pattern, which makes the ID and UID tokens fall back to a
            // GUID.
            long uniqueIdValue = 0;

            // Elements in a pattern use the prefix plus a GUID and take no counter value.
            if (!element.IsInPattern(session))
            {
                // Only get UID when the element is not in a pattern
                uniqueIdValue = GetUniqueId(session, stereoTypeWithIdentiferDefinitions, element, tryUseInnerSessionForIdentifierGeneration, out pattern);
            }
            else
            {
                // This generated pattern is not empty, so it is validated below like a configured
                // one.
                pattern = IdentifierGenerationPrefixServiceFactory.GetIdentifierPrefix(stereoType.GetObjectifType(), stereoType) + "#{GUID}";
            }

            if (string.IsNullOrEmpty(pattern))
            {
                usingDefaultPattern = true;
            }
            else
            {
                // Only non-default patterns are validated; a failure is raised with "_MESSAGE_|"
                // followed by the error code.
                if (!IsIdentifierPatternValid(pattern, out string errorCode))
                {
                    throw new Exception("_MESSAGE_|" + errorCode);
                }
            }

            if (usingDefaultPattern)
            {
                pattern = IdentifierGenerationPrefixServiceFactory.GetIdentifierPrefix(stereoType.GetObjectifType(), stereoType) + "#{UID}";
            }

            // Each braced group is handled separately, including its braces.
            var subpatterns = Regex.Matches(pattern, @"(\{[^\}]*\})");

            foreach (var subpattern in subpatterns)
            {
                var fixedVal = subpattern.ToString();
                foreach (string p in Patterns)
                {
                    // The {0} quantifiers make the brace groups match nothing, so this only tests
                    // whether entry p occurs anywhere in the group.
                    if (Regex.IsMatch(fixedVal, @"(\{){0}" + p + @"(\}){0}"))
                    {
                        string value;
                        bool isPatternReplacementFinished;
                        // The first match of p, such as "ID(6)", is passed on, and every
                        // occurrence of p in the group is then replaced with the one value.
                        value = GetValueBySubPattern(session, element, Regex.Match(fixedVal, p).ToString(), uniqueIdValue, out isPatternReplacementFinished);
                        fixedVal = Regex.Replace(fixedVal, p, value);

                        if (isPatternReplacementFinished)
                        {
                            break;
                        }
                    }
                }
                // Replaces every identical group in the pattern at once, so "{GUID}-{GUID}" gets
                // the same GUID twice and the second match finds nothing left to replace.
                pattern = pattern.Replace(subpattern.ToString(), fixedVal);
            }

            if (pattern != null)
            {
                // Any brace in the result is removed, including braces the pattern had outside
                // groups.
                return pattern.Replace("{", "").Replace("}", "");
            }

            throw new Exception("_MESSAGE_|IdentifierValidationGeneration_ValueNotValid");
        }

        /// <summary>
        /// Walks up the super-stereotype chain until one has a non-blank pattern. The walk stops at
        /// the root or at a stereotype with a non-empty ObjectiFType, which is then returned even
        /// without a pattern.
        /// </summary>
        private static IStereoType FindStereoTypeWithIdentiferDefinitions(RiaSession session, IStereoType stereoType, IElement element)
        {
            while (true)
            {
                var uniqueIdSettings = stereoType.GetUniqueIdSettings(session, session.GetContext(element));
                if (uniqueIdSettings != null && !string.IsNullOrWhiteSpace(uniqueIdSettings.IdentifierPattern))
                {
                    return stereoType;
                }

                if (stereoType.SuperStereotype == null || !string.IsNullOrEmpty(stereoType.ObjectiFType))
                {
                    break;
                }
                stereoType = stereoType.SuperStereotype;
            }
            return stereoType;
        }

        /// <summary>
        /// Without the session cache, each candidate costs one COUNT query. With it, a set loaded
        /// once per context and subtype is used, and free candidates are added to it.
        /// </summary>
        private static bool DomainElementIdentifierExists(RiaSession session, IElement context, IDomainElement domainElement, string nextIdentifier, IList<string> orgAndProjectHierarchicalIdExcludes)
        {
            var nhSession = session.GetNHibernateSession();

            if (!TryGetIdentifierGenerationExtendedSessionData(session, out var identifierExtendedData) || identifierExtendedData == null)
            {
                // The owner pattern ends in "_%", which needs at least one character after the
                // context's owner id, so an element whose owner id equals it exactly is not
                // matched.
                string q = "SELECT COUNT(*) FROM IDomainElementProperty dp INNER JOIN IDomainElement de ON de.IDomainElementID = dp.DomainElementID INNER JOIN IElement e ON e.IElementID = de.IDomainElementID WHERE dp.PropertyName = 'Identifier' AND de.SubtypeName = :subtypeName AND dp.ValueAsString = :identifier AND e.HierarchicalOwnerId like :ownerPattern";

                if (orgAndProjectHierarchicalIdExcludes.Count > 0)
                {
                    q += " AND " + string.Join(" AND ", orgAndProjectHierarchicalIdExcludes.Select((excluded, index) => $"HierarchicalOwnerId not like :excluded{index}"));
                }

                var query = nhSession.CreateSQLQuery(q);
                query.SetString("subtypeName", domainElement.SubtypeName);
                query.SetString("identifier", nextIdentifier);
                query.SetString("ownerPattern", context.HierarchicalOwnerId + "_%");
                for (int i = 0; i < orgAndProjectHierarchicalIdExcludes.Count; i++)
                {
                    // The trailing "%" excludes every owner id that starts with an excluded
                    // prefix.
                    query.SetString("excluded" + i, orgAndProjectHierarchicalIdExcludes[i] + "%");
                }

                return query.UniqueResult<int>() > 0;
            }

            var existingIdentifiersForContext = GetExistingDomainElementIdentifiers(nhSession, context, domainElement.SubtypeName, orgAndProjectHierarchicalIdExcludes, identifierExtendedData);

            // Adding the free candidate to the cached set makes later candidates in the same
            // session skip it even before it is saved.
            if (!existingIdentifiersForContext.Contains(nextIdentifier))
            {
                existingIdentifiersForContext.Add(nextIdentifier);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Two-level cache from context Id to subtype name to identifier set. The set returned is
        /// the cached instance, so callers that add to it update the cache.
        /// </summary>
        private static HashSet<string> GetExistingDomainElementIdentifiers(ISession nhSession, IElement context, string domainElementSubTypeName, IList<string> orgAndProjectHierarchicalIdExcludes, IDictionary<long, IDictionary<string, HashSet<string>>> contextToTypeIdentifiers)
        {
            // Index the sessions existing identifiers nested into two groups: already existing context ids and identifiers in that context.
            if (!contextToTypeIdentifiers.TryGetValue(context.Id, out var contextIdToSubtypeIdentifiers))
            {
                // The first request for a context loads the set and creates the inner dictionary.
                var identifiers = GetDomainElementIdentifiers(nhSession, domainElementSubTypeName, context.HierarchicalOwnerId, orgAndProjectHierarchicalIdExcludes);

                contextIdToSubtypeIdentifiers = new Dictionary<string, HashSet<string>> { { domainElementSubTypeName, identifiers } };
                contextToTypeIdentifiers.Add(context.Id, contextIdToSubtypeIdentifiers);

                return identifiers;
            }
            else if (!contextIdToSubtypeIdentifiers.TryGetValue(domainElementSubTypeName, out var identifiers))
            {
                identifiers = GetDomainElementIdentifiers(nhSession, domainElementSubTypeName, context.HierarchicalOwnerId, orgAndProjectHierarchicalIdExcludes);
                contextIdToSubtypeIdentifiers.Add(domainElementSubTypeName, identifiers);
            }

            return contextIdToSubtypeIdentifiers[domainElementSubTypeName];
        }

        /// <summary>
        /// Loads all distinct identifier values of a subtype under the owner id. It uses the same
        /// "_%" owner pattern and exclusions as the COUNT query, so both paths agree on what counts
        /// as taken.
        /// </summary>
        private static HashSet<string> GetDomainElementIdentifiers(ISession nhSession, string domainElementSubTypeName, string hierarchicalOwnerId, IList<string> orgAndProjectHierarchicalIdExcludes)
        {
            string q = "SELECT DISTINCT ValueAsString FROM IDomainElementProperty dp INNER JOIN IDomainElement de ON de.IDomainElementID = dp.DomainElementID INNER JOIN IElement e ON e.IElementID = de.IDomainElementID WHERE dp.PropertyName = 'Identifier' AND de.SubtypeName = :subtypeName AND e.HierarchicalOwnerId like :ownerPattern";

            if (orgAndProjectHierarchicalIdExcludes.Count > 0)
            {
                q += " AND " + string.Join(" AND ", orgAndProjectHierarchicalIdExcludes.Select((excluded, index) => $"HierarchicalOwnerId not like :excluded{index}"));
            }

            var query = nhSession.CreateSQLQuery(q);
            query.SetString("subtypeName", domainElementSubTypeName);
            query.SetString("ownerPattern", hierarchicalOwnerId + "_%");
            for (int i = 0; i < orgAndProjectHierarchicalIdExcludes.Count; i++)
            {
                query.SetString("excluded" + i, orgAndProjectHierarchicalIdExcludes[i] + "%");
            }

            return query.List<string>().ToHashSet();
        }

        /// <summary>
        /// Loads every matching entity and counts them. Unlike the domain-element query, the owner
        /// pattern has no "_", so an owner id equal to the context's also matches.
        /// </summary>
        private static bool EntityIdentifierExists(RiaSession session, IElement context, Type contextElementType, string nextIdentifier, IList<string> orgAndProjectHierarchicalIdExcludes)
        {
            var nhSession = session.GetNHibernateSession();

            var criteria = nhSession.CreateCriteria(contextElementType)
                .Add(Restrictions.Eq("Identifier", nextIdentifier))
                .Add(Restrictions.Like("HierarchicalOwnerId", context.HierarchicalOwnerId + "%"));
            foreach (var excluded in orgAndProjectHierarchicalIdExcludes)
            {
                criteria.Add(Restrictions.Not(Restrictions.Like("HierarchicalOwnerId", excluded + "%")));
            }

            return criteria.List().Count > 0;
        }

        /// <summary>
        /// Same two-level cache as for domain elements, but keyed by the CLR type name instead of a
        /// subtype name.
        /// </summary>
        private static HashSet<string> GetExistingEntityIdentifiers(ISession nhSession, IElement context, Type contextElementType, IList<string> orgAndProjectHierarchicalIdExcludes, IDictionary<long, IDictionary<string, HashSet<string>>> contextToTypeIdentifiers)
        {
            // Index the sessions existing identifiers nested into two groups: already existing context ids and identifiers in that context.
            if (!contextToTypeIdentifiers.TryGetValue(context.Id, out var contextIdToSubtypeIdentifiers))
            {
                var identifiers = GetEntityIdentifiers(nhSession, contextElementType, context.HierarchicalOwnerId, orgAndProjectHierarchicalIdExcludes);

                contextIdToSubtypeIdentifiers = new Dictionary<string, HashSet<string>> { { contextElementType.Name, identifiers } };
                contextToTypeIdentifiers.Add(context.Id, contextIdToSubtypeIdentifiers);

                return identifiers;
            }
            else if (!contextIdToSubtypeIdentifiers.TryGetValue(contextElementType.Name, out var identifiers))
            {
                identifiers = GetEntityIdentifiers(nhSession, contextElementType, context.HierarchicalOwnerId, orgAndProjectHierarchicalIdExcludes);
                contextIdToSubtypeIdentifiers.Add(contextElementType.Name, identifiers);
            }

            return contextIdToSubtypeIdentifiers[contextElementType.Name];
        }

        /// <summary>
        /// HQL over the entity named after the CLR type, so the type name must be a mapped entity
        /// name. The owner pattern is the owner id plus "%", which also matches the context's own
        /// owner id.
        /// </summary>
        private static HashSet<string> GetEntityIdentifiers(ISession nhSession, Type contextElementType, string hierarchicalOwnerId, IList<string> orgAndProjectHierarchicalIdExcludes)
        {
            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine("SELECT DISTINCT elType.Identifier AS Identifier");
            queryBuilder.AppendLine("FROM " + contextElementType.Name + " elType");
            queryBuilder.AppendLine("WHERE elType.HierarchicalOwnerId LIKE :ownerPattern");

            for (int i = 0; i < orgAndProjectHierarchicalIdExcludes.Count; i++)
            {
                queryBuilder.AppendLine("AND elType.HierarchicalOwnerId NOT LIKE :excluded" + i);
            }

            var q = queryBuilder.ToString();
            var query = nhSession.CreateQuery(q);
            query.SetString("ownerPattern", hierarchicalOwnerId + "%");
            for (int i = 0; i < orgAndProjectHierarchicalIdExcludes.Count; i++)
            {
                query.SetString("excluded" + i, orgAndProjectHierarchicalIdExcludes[i] + "%");
            }

            return query.List<string>().ToHashSet();
        }

        /// <summary>
        /// Installs an empty cache only once, so an existing cache and its loaded identifiers are
        /// kept. Calling this before GenerateIdentifier makes domain-element checks use cached sets
        /// instead of one query per candidate.
        /// </summary>
        public static void SetIdentifierGenerationExtendedSessionData(RiaSession session)
        {
            if (!session.TryGetExtendedSessionData<IDictionary<long, IDictionary<string, HashSet<string>>>>(IdentifierGenerationExtendedSessionDataId, out var identifierGenerationState))
            {
                var newGenerationState = new Dictionary<long, IDictionary<string, HashSet<string>>>();
                session.SetExtendedSessionData(IdentifierGenerationExtendedSessionDataId, newGenerationState);
            }
        }

        /// <summary>
        /// Returns true whenever the key is stored. Its caller treats a stored null like a missing
        /// cache.
        /// </summary>
        private static bool TryGetIdentifierGenerationExtendedSessionData(RiaSession session, out IDictionary<long, IDictionary<string, HashSet<string>>> identifierExtendedData)
        {
            if (session.TryGetExtendedSessionData(IdentifierGenerationExtendedSessionDataId, out identifierExtendedData))
            {
                return true;
            }

            return false;
        }
    }
}
