using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers
{
    public static class QueryPropertyExtensions
    {
        /// <summary>
        /// Returns the fully qualified name, like ArtifactParent.RefId.Name
        /// Can contain additional stereotype context in targettype like ArtifactParent{'ContextStereoType':'c4053f57-8292-4cce-bb8d-c0926c609d5b'}
        /// </summary>
        public static string GetFullNavigationProperty(this QueryProperty queryProperty)
        {
            if (queryProperty == null)
                throw new ArgumentNullException("queryProperty");

            StringBuilder triggerName = new StringBuilder();
            triggerName.Append(queryProperty.Name);

            QueryJoin parent = queryProperty.QueryJoin;
            while (parent != null)
            {
                if (parent.ContextStereoType != null)
                {
                    //contextStereotypes have to be included in navigation path
                    triggerName.Insert(0, $"{parent.NavigationProperty}{{'ContextStereoType':'{parent.ContextStereoType.Id}'}}.");
                }
                else
                {
                    triggerName.Insert(0, parent.NavigationProperty + ".");
                }
                parent = parent.Parent;
            }

            return triggerName.ToString();
        }

        /// <summary>
        /// Returns the fully qualified name, like ArtifactParent.RefId.Name
        /// Can contain additional stereotype context in target type like ArtifactParent{'ContextStereoType':'c4053f57-8292-4cce-bb8d-c0926c609d5b'}
        /// </summary>
        public static string GetFullNavigationProperty(this QueryPropertyRevision queryProperty)
        {
            if (queryProperty == null)
                throw new ArgumentNullException("queryProperty");

            var triggerName = new StringBuilder();
            triggerName.Append(queryProperty.Name);

            var parent = queryProperty.QueryJoin;
            while (parent != null)
            {
                if (parent.ContextStereoType != null)
                {
                    //contextStereotypes have to be included in navigation path
                    triggerName.Insert(0, string.Format("{0}{{'ContextStereoType':'{1}'}}.", parent.NavigationProperty, parent.ContextStereoType.IStereoTypeId));
                }
                else
                {
                    triggerName.Insert(0, parent.NavigationProperty + ".");
                }

                parent = parent.Parent;
            }

            return triggerName.ToString();
        }

        /// <summary>
        /// Convert <see cref="QueryProperty.NavigationPath"/> with artifact parent annotation using context stereotype names to stereotype ids.
        /// "ArtifactParent (ProductionProcess)" will case <see cref="IndexOutOfRangeException"/>.
        /// The only and hacky way to access <see cref="IStereoType"/> is by using the service.
        /// Also returns all annotations of the expression, using <see cref="GetNavigationAnnotation(string, out IDictionary{string, string})"/>.
        /// </summary>
        /// <param name="service">This service is required to fetch relevant information.</param>
        /// <param name="navigationPath">A path which might contain invalid annotations.</param>
        /// <param name="annotations">All found annotations.</param>
        /// <returns></returns>
        public static string GetNavigationAnnotationWithConvertedArtifactParent(
            this QueryPropertiesService service,
            string navigationPath,
            out IDictionary<string, string> annotations)
        {
            return GetNavigationAnnotation(
                ConvertArtifactParentAnnotation(service, navigationPath),
                out annotations);
        }

        /// <summary>
        /// This method allows to extract annotations from a <see cref="QueryProperty.NavigationPath"/>-like string.
        /// It can be used to split artifact parent annotations.
        /// Eample input: "ArtifactParent{'ContextStereoType': 'ba88af08-5a63-4d86-a374-9146c0ceae12'}"
        /// </summary>
        /// <param name="navigationPath">A path which might contain annotations.</param>
        /// <param name="annotations">All found annotations.</param>
        /// <returns>The same <paramref name="navigationPath"/> without annotations.</returns>
        public static string GetNavigationAnnotation(this string navigationPath, out IDictionary<string, string> annotations)
        {
            annotations = null;

            if (navigationPath == null)
            {
                return null;
            }

            annotations = new Dictionary<string, string>();

            var curlyOpenIndex = navigationPath.IndexOf('{');
            var curlyClosedIndex = navigationPath.IndexOf('}');

            // A single unmatched brace throws, while a path with no braces is returned as it is.
            if ((curlyOpenIndex == -1 && curlyClosedIndex != -1)
                || (curlyOpenIndex != -1 && curlyClosedIndex == -1))
            {
                throw new ArgumentException(
                    $"Brackets missmatch for the given property navigation annotation.{Environment.NewLine}Property navigation: {navigationPath}",
                    nameof(navigationPath));
            }

            if (curlyOpenIndex == -1 && curlyClosedIndex == -1)
            {
                return navigationPath;
            }

            // Any text after the closing brace is dropped. It would only make the part count wrong
            // if it held another brace.
            var propertyName = navigationPath.Substring(0, curlyOpenIndex).Trim();
            var completeAnnotation = navigationPath.Substring(curlyOpenIndex).Trim();
            // Splitting "Name{...}" on the braces gives exactly three parts: empty, content, and
            // trailing text. A second block or a nested brace gives more parts and throws.
            var parts = completeAnnotation.Split('{', '}');

            if (parts.Count() != 3)
            {
                throw new ArgumentException(
                    $"Brackets missmatch for the given property navigation annotation.{Environment.NewLine}Property navigation: {navigationPath}",
                    nameof(navigationPath));
            }

            // Values are split on ',' and ':' before unquoting, so a quoted name or value
            // containing either character throws.
            var annotatedProperties = parts[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var annotatedProperty in annotatedProperties)
            {
                var annotatedNameValue = annotatedProperty.Split(':');

                if (annotatedNameValue.Count() != 2)
                {
                    throw new ArgumentException(
                        $"An annotation property is invalid.{Environment.NewLine}Property navigation: {navigationPath}",
                        nameof(navigationPath));
                }

                var name = annotatedNameValue[0].Trim();
                var value = annotatedNameValue[1].Trim();

                if (IsAnnotationInvalid(name) || IsAnnotationInvalid(value))
                {
                    throw new ArgumentException(
                        $"An annotation property is invalid.{Environment.NewLine}Property navigation: {navigationPath}",
                        nameof(navigationPath));
                }

                // Strips the first and last character, which are the quotes.
                name = name.Substring(1, name.Length - 2);
                value = value.Substring(1, value.Length - 2);

                // A duplicate annotation name throws instead of overwriting the earlier one.
                if (annotations.ContainsKey(name))
                {
                    throw new ArgumentException(
                        $"The navigation annotation contains the same property multiple times.{Environment.NewLine}Property navigation: {navigationPath}",
                        nameof(navigationPath));
                }

                annotations.Add(name, value);
            }

            return propertyName;
        }

        /// <summary>
        /// Removes the stereotype context for ArtifactParent Navigation, cause its directly converted to referenceable.
        ///  ArtifactParent (...) --> ArtifactParent without Context Here!
        /// </summary>
        /// <parameter name="navigationPath">Full NavigationPath of PropertyQuery</parameter>
        public static string ConvertArtifactParentWithoutAnnotation(this string navigationPath)
        {
            // Only the exact prefix "ArtifactParent (" is recognised. Anything after it is
            // discarded. A null path throws.
            if (!navigationPath.StartsWith("ArtifactParent ("))
                return navigationPath;

            return "ArtifactParent";
        }

        /// <summary>
        /// Converts the context of ArtifactParent Navigation from stereotype name into stereotype id.
        /// "ArtifactParent (ProductionProcess)" will case <see cref="IndexOutOfRangeException"/>
        /// Only way to access <see cref="IStereoType"/> is by using service <see cref="QueryPropertiesServiceExtension.GetContextStereoTypeId"/>
        /// </summary>
        /// <parameter name="service">This service is necessary to fetch relevant informations</parameter>
        /// <parameter name="navigationPath">Full NavigationPath of PropertyQuery containing the wrong value</parameter>
        public static string ConvertArtifactParentAnnotation(this QueryPropertiesService service, string navigationPath)
        {
            // A null path throws here as well, because StartsWith is called on it directly.
            if (service == null || service.Session == null || !navigationPath.StartsWith("ArtifactParent ("))
                return navigationPath;

            // Uses the last parentheses, so a name containing '(' keeps everything after the last
            // one.
            int indexStart = navigationPath.LastIndexOf('(');
            int indexStop = navigationPath.LastIndexOf(')');

            if (indexStart == -1 || indexStop == -1)
                return navigationPath;

            // The length is the count of characters between the parentheses. If ')' comes before
            // '(' the length is negative, and Substring throws.
            string contextStereotypeName = navigationPath.Substring(indexStart + 1, (indexStop - 1) - indexStart);

            if (string.IsNullOrEmpty(contextStereotypeName))
                return navigationPath;

            return
                $"ArtifactParent{{'ContextStereoType':'{service.GetContextStereoTypeId(contextStereotypeName)}'}}";
        }

        /// <summary>
        /// Returns true only when the string neither starts nor ends with either kind of quote. A
        /// string quoted on one side only passes. An empty string throws in First.
        /// </summary>
        private static bool IsAnnotationInvalid(string annotatedString)
        {
            return annotatedString.First() != '\'' &&
                   annotatedString.Last() != '\'' &&
                   annotatedString.First() != '\"' &&
                   annotatedString.Last() != '\"';
        }

        #region EnumProperties

        // creating data for each intern enum property navigation
        public static void AddRequestedEnumProperties(string propertyName, ref List<RequestedPropertyViewData> requestedProperties)
        {
            // The list is copied with ToList because items are added to requestedProperties inside
            // the loop.
            foreach (var containingProps in requestedProperties
                                                .Where(prop => prop.PropertyName.Contains(propertyName + "."))
                                                .ToList())
            {
                StringBuilder newPropertyName;
                var propNames = containingProps.PropertyName.Split('.');

                // Acts only when propertyName is the segment just before the last one. The last
                // segment is then dropped. Example: "A.Status.Key" with "Status" adds "A.Status".
                if (propNames.Length > 1 && propNames[propNames.Length - 2] == propertyName)
                {
                    newPropertyName = new StringBuilder();
                    foreach (string prop in propNames.Take(propNames.Length - 1))
                    {
                        newPropertyName.Append(prop);
                        newPropertyName.Append('.');
                    }

                    newPropertyName.Remove(newPropertyName.Length - 1, 1);

                    if (!requestedProperties.Any(prop => prop.PropertyName == newPropertyName.ToString()))
                    {
                        requestedProperties.Add(new RequestedPropertyViewData
                                          { PropertyName = newPropertyName.ToString(),
                                              ContextIsSource = null,
                                              RelationshipPropertyType = RelationshipPropertyKind.Source,
                                              RecursiveSearch = true,
                                              GetAllReachableStates = true, 
                                              QueryInstanceId = null

                            });
                    }
                }
            }
        }
        #endregion
    }
}
