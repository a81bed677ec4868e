/*
 * A process state machine action that reads a path from a property of the context element and
 * creates that directory when the action is invoked. GetAction builds the configuration offered
 * for the action: one static parameter, Property, whose choices come from two sources. The first
 * is the suitable string properties of the stereotypes' entity or wrapper types, found by
 * reflection; the second is the string-kind property types of those stereotypes. ExecuteAction
 * reads the chosen name back, and TryGetPath resolves its value on the element. The segments after
 * the first are cleaned of characters invalid in file names, and Directory.CreateDirectory makes
 * the path. Failures are logged or swallowed, never thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
    public class CreateWindowsDirectoryAction : BaseAction
    {
        /// <summary>
        /// GetAction writes the parameter under this id and ExecuteAction looks it up by the same
        /// id, so both must match.
        /// </summary>
        private const string PARAMETER_PROPERTY = "Property";

        private static readonly ILog _logger = LogManager.GetLogger(typeof(CreateWindowsDirectoryAction));
        public override string Name { get { return "CreateWindowsDirectoryAction"; } }
        /// <summary>
        /// Lazily yielded; GetAction takes a snapshot of it with ToList.
        /// </summary>
        public override IEnumerable<InvokeType> SupportedInvokeTypes
        {
            get
            {
                yield return InvokeType.EntryStateAction;
                yield return InvokeType.OnEntryAndExit;
            }
        }

        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            var actionConfiguration = new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = false,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
                SupportedInvokeTypes =
                    SupportedInvokeTypes.ToList()
            };
            // Any exception while collecting choices returns the configuration without the
            // Property parameter, since that parameter is only added after both loops finish.
            try
            {
                var textInputParameter = new StaticParameterListData
                {
                    Id = PARAMETER_PROPERTY,
                    StaticParameterListValues = new ViewDataCollection<ParameterListValueData>(),
                };
                var contextElement = stateMachine.GetElementContext();
                var potentialContextStereoTypes = stateMachine.StereoTypeBehaviours.Select(behaviour => behaviour.StereoType).ToList();
                // Distinct works on type names, so an entity type shared by several stereotypes is
                // scanned once; names the entity service does not know are skipped.
                foreach (var stereo in potentialContextStereoTypes.Select(stereo => stereo.GetObjectifType()).Distinct())
                {
                    if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(stereo, out var stereoEntityOrWrapperType))
                    {
                        continue;
                    }

                    var stereoEntityDesiredProperties = stereoEntityOrWrapperType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                    foreach (var propertyInfo in stereoEntityDesiredProperties)
                    {
                        if (propertyInfo.PropertyType != typeof(string))
                        {
                            continue;
                        }

                        var accessRestrictionAttribute = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
                        var hasNoRestriction = accessRestrictionAttribute == null;
                        // A property counts as readable when it has no access restriction or only
                        // a ReadOnly one; any other restriction kind excludes it.
                        var canBeRead = hasNoRestriction || accessRestrictionAttribute.QueryAccessRestrictionKind == QueryAccessRestrictionKind.ReadOnly;
                        if (!canBeRead)
                        {
                            continue;
                        }

                        // A choice also needs a setter, a name not yet listed and no
                        // LargeTextFormat attribute. For example, two types that both declare a
                        // writable string Name yield a single Name entry.
                        if (!propertyInfo.CanWrite ||
                            textInputParameter.StaticParameterListValues.Items.Any(e => e.DisplayName == propertyInfo.Name) ||
                            LargeTextFormatAttribute.GetFromType(propertyInfo) != null)
                        {
                            continue;
                        }

                        // The key joins the declaring type's full name and the property name with
                        // "|", with the plain property name as its second argument.
                        var propertyKey = new LocalizationKeyInfo(
                            $"{propertyInfo.DeclaringType.FullName}|{propertyInfo.Name}",
                            propertyInfo.Name);
                        textInputParameter.StaticParameterListValues.Add(new ParameterListValueData
                        {
                            SubParameter = new ViewDataCollection<StaticParameterListData>(),
                            Value = propertyInfo.Name,
                            DisplayName = propertyInfo.Name,
                            LocalizationKeyInfos = new List<LocalizationKeyInfo> { propertyKey }
                        });
                    }
                }

                // The second pass adds stereotype property types of string or large-string kind.
                // Large text is allowed here, but a name already taken by a reflected property is
                // skipped, and these entries get no localization key.
                foreach (var stereotype in potentialContextStereoTypes)
                {
                    foreach (var propertyType in stereotype
                                 .GetPropertyTypes(contextElement).Where(p => p.Type == PropertyTypeType.PTT_STRINGPROPERTY || p.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY))
                    {
                        if (textInputParameter.StaticParameterListValues.Items.Any(e => e.DisplayName == propertyType.Name))
                        {
                            continue;
                        }

                        var formInput = new ParameterListValueData
                        {
                            SubParameter = new ViewDataCollection<StaticParameterListData>(),
                            Value = propertyType.Name,
                            DisplayName = propertyType.Name
                        };

                        textInputParameter.StaticParameterListValues.Add(formInput);
                    }
                }

                actionConfiguration.StaticParameterList.Add(textInputParameter);
            }
            catch (Exception)
            {
                return actionConfiguration;
            }

            return actionConfiguration;
        }

        public override void ExecuteAction(
            RiaSession session,
            IElement contextElement,
            ITransitionType transition,
            IStateMachineAction actionEntity,
            ConfigurationType actionConfiguration,
            InvokeType invokeType)
        {
            try
            {
                // These early returns are silent; nothing is logged when the element, parameter or
                // name is missing.
                if (contextElement == null)
                {
                    return;
                }

                var artifactNameParameter = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_PROPERTY);
                if (artifactNameParameter == null)
                {
                    return;
                }

                // A non-string parameter value makes this cast throw, which the outer catch logs.
                var propertyName = (string)artifactNameParameter.Value;
                if (propertyName == null)
                {
                    return;
                }

                if (!TryGetPath(session, contextElement, propertyName, out var relativePath))
                {
                    return;
                }
                
                // TryGetPath already rejects an empty value, but trimming can still empty it; for
                // example, "   " becomes "" and nothing is created.
                relativePath = relativePath?.Trim();
                if (string.IsNullOrEmpty(relativePath))
                {
                    return;
                }
                var invalidChars = Path.GetInvalidFileNameChars();
                // The leading double backslash is remembered here because the split below drops
                // the empty segments it produces.
                var isNetworkPath = relativePath.StartsWith(@"\\"); 
                // Only backslashes separate segments, and empty ones are dropped, so "a\\\\b"
                // yields "a" and "b".
                var subPaths = relativePath.Split( '\\' ).Where(subPath => !string.IsNullOrEmpty(subPath)).ToList();
                if (!subPaths.Any())
                {
                    return;
                }
                // The first segment is kept as is, so a drive such as "C:" or a server name keeps
                // its characters. Every later segment has each invalid file-name character
                // replaced by "_". For example, @"C:\Projects\A:B" becomes @"C:\Projects\A_B", and
                // a lone "Data" becomes @"Data\", which resolves against the process's current
                // directory.
                relativePath = $@"{(isNetworkPath ? @"\\":string.Empty)}{subPaths.First()}\{string.Join(@"\", subPaths.Skip( 1 ).Select(subPath => invalidChars.Aggregate(subPath, ( current, c )=>current.Replace( c.ToString( CultureInfo.InvariantCulture ), "_" ))))}";
                // Creates every missing directory along the path and does nothing for ones that
                // already exist.
                Directory.CreateDirectory( relativePath );
            }
            catch (Exception ex)
            {
                // Every failure, including I/O errors, ends here, so the action never throws to
                // its caller.
                _logger.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Tries a public property of the reloaded entity first and, failing that, a stereotype
        /// property type of the same name. The out value is empty, never null, when nothing is
        /// found before an exception.
        /// </summary>
        private bool TryGetPath(RiaSession session, IElement contextElement, string propertyName, out string relativePath)
        {
            relativePath = string.Empty;
            try
            {
                // Reloads the element by its id so that reflection sees the properties of its
                // concrete entity type.
                var entity = EntityService.QueryEntity(session, EntityService.GetEntityId(session, contextElement));

                foreach (var propertyInfo in entity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (propertyInfo.Name != propertyName)
                    {
                        continue;
                    }

                    // A property that is not a string gives null here, so it counts as not found.
                    relativePath = propertyInfo.GetValue(entity, null) as string;
                    // The first property whose name matches decides the result, even when it is
                    // empty; stereotype properties are then not consulted.
                    return !string.IsNullOrEmpty(relativePath);
                }

                var elementContext = contextElement.GetElementContext();
                if (elementContext == null)
                {
                    return false;
                }

                var propertyType = contextElement.StereoType.GetPropertyTypeByName(propertyName, elementContext);
                if (propertyType == null)
                {
                    return false;
                }

                // The name match is ordinal and case-sensitive. The element's own value is used
                // when it has the property; otherwise the stereotype's default value is used.
                if (contextElement.AllProperties.FirstOrDefault(p => p.PropertyType.Name.Equals(propertyName)) != null)
                {
                    relativePath = contextElement.GetPropertyValueAsString(propertyName, elementContext);
                }
                else
                {
                    relativePath = contextElement.StereoType.GetPropertyTypeDefaultValueAsString(propertyName, elementContext);
                }
            }
            catch (Exception)
            {
                // Keeps whatever was read before the exception; if the failing call came before
                // any value was read, the path is still "" and false is returned.
                return !string.IsNullOrEmpty(relativePath);
            }

            return !string.IsNullOrEmpty(relativePath);
        }

        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            // Accepts every state machine and stereotype set without inspecting them.
            return true;
        }
    }
}
