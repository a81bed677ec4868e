/*
 * Builds and reads the string keys that identify a view model so it can be recreated later. The
 * writers produce an XML SerializationId element with the type full name, instance id, data
 * service kind and any entity, query, context and extra info, and log it at Info level. The
 * readers try that XML form first. When it fails, they fall back to older key="value" text forms
 * matched by regular expressions, and log warnings only when both attempts fail. Parsed values
 * come back through ref or out parameters, and in the XML form a value whose element is absent
 * keeps what the caller passed in.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Settings
{
    public class SerializationId
    {
        /// <summary>
        /// Shared by every method here: Info entries record each built id and Warn entries come
        /// from LogExceptions.
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Only OutOfSync and Synchronized view models get an id. Added and Deleted return null,
        /// which the workspace layout code treats as content not to save, and any other state
        /// throws.
        /// </summary>
        public static string GetSerializationIdForViewModel(ViewModel viewModel)
        {
            var serializationId = new XElement("SerializationId");
            switch (viewModel.ViewModelState)
            {
                case ViewModelState.OutOfSync:
                case ViewModelState.Synchronized:
                    // The element order matches GetSerializationId, so both writers give the same
                    // layout. The reader looks elements up by name, so parsing does not depend on
                    // this order.
                    serializationId.Add(new XElement("ViewModelTypeFullName", viewModel.GetType().FullName));
                    // A null id is left out entirely rather than written empty, and the parser
                    // then leaves the matching ref argument unchanged.
                    if (viewModel.EntityId != null)
                    {
                        serializationId.Add(viewModel.EntityId.ToXmlElement("ViewModelEntityId"));
                    }
                    serializationId.Add(new XElement("InstanceId", viewModel.InstanceId));
                    serializationId.Add(new XElement("DataServiceKind", viewModel.DataServiceKind));
                    if (viewModel.QueryId != null)
                    {
                        serializationId.Add(viewModel.QueryId.ToXmlElement("QueryId"));
                    }
                    if (viewModel.DynamicQueryContextEntityId != null)
                    {
                        serializationId.Add(viewModel.DynamicQueryContextEntityId.ToXmlElement("DynamicQueryContextEntityId"));
                    }
                    // Only view models implementing IExtendedInitializingView can add extra data.
                    // It is wrapped in an AdditionalSerializationInfo element, and the parser
                    // returns only the first child element of that wrapper.
                    var extendedInitializingViewModel = viewModel as IExtendedInitializingView;
                    if (extendedInitializingViewModel != null)
                    {
                        var additionalSerializationInfo = extendedInitializingViewModel.GetAdditionalSerializationInfo();
                        if (additionalSerializationInfo != null)
                        {
                            serializationId.Add(new XElement("AdditionalSerializationInfo", additionalSerializationInfo));
                        }
                    }
                    _logger.Info(serializationId);
                    // Returns the XML text of the element. With no ids set, for example, it holds
                    // only ViewModelTypeFullName, InstanceId and DataServiceKind children.
                    return serializationId.ToString();

                case ViewModelState.Added:
                    return null;

                case ViewModelState.Deleted:
                    return null;

                default:
                    // Any state outside the four handled here throws, so a new ViewModelState
                    // value must be added to this switch before it can be saved.
                    throw new Exception("Trying to get a serialization id for an unknown viewmodel state.");
            }
        }

        /// <summary>
        /// Writes the same XML shape as GetSerializationIdForViewModel from explicit values, with
        /// no state check. Null entity, query and context ids and null extra info are left out.
        /// </summary>
        public static string GetSerializationId(string viewModelTypeFullName, EntityId viewModelEntityId, long instanceId, DataServiceKind dataServiceKind,
                                                EntityId queryId, EntityId dynamicQueryContextEntityId, XElement additionalSerializationInfo)
        {
            var serializationId = new XElement("SerializationId");
            serializationId.Add(new XElement("ViewModelTypeFullName", viewModelTypeFullName));
            if (viewModelEntityId != null)
            {
                serializationId.Add(viewModelEntityId.ToXmlElement("ViewModelEntityId"));
            }
            serializationId.Add(new XElement("InstanceId", instanceId));
            serializationId.Add(new XElement("DataServiceKind", dataServiceKind));
            if (queryId != null)
            {
                serializationId.Add(queryId.ToXmlElement("QueryId"));
            }
            if (dynamicQueryContextEntityId != null)
            {
                serializationId.Add(dynamicQueryContextEntityId.ToXmlElement("DynamicQueryContextEntityId"));
            }
            if (additionalSerializationInfo != null)
            {
                serializationId.Add(new XElement("AdditionalSerializationInfo", additionalSerializationInfo));
            }
            _logger.Info(serializationId);
            return serializationId.ToString();
        }

        /// <summary>
        /// Tries to deserialize a given <paramref name="serializationId"/> and populates the given ref parameters with the deserialized
        ///   values.
        /// </summary>
        /// <param name="serializationId">The serialized serialization id to deserialize</param>       
        /// <returns>Returns <code>True</code> when the given <paramref name="serializationId"/> is deserialized successfully; otherwise
        ///   <code>false</code><br /></returns>
        public static bool TryParseEntityBackedViewModelSerializationId(string serializationId, ref string viewModelTypeFullName, ref EntityId viewModelEntityId, ref long instanceId,
                                                 ref DataServiceKind dataServiceKind, ref EntityId queryId, ref EntityId dynamicQueryContextEntityId, ref XElement additionalSerializationInfo)
        {
            // Despite its name, this public overload runs the full XML-then-legacy parse, so it
            // can return false after having changed some ref arguments.
            return TryParseEntityBackedViewModelSerializationIdWithFallback(serializationId,
                                                         ref viewModelTypeFullName,
                                                         ref viewModelEntityId,
                                                         ref instanceId,
                                                         ref dataServiceKind,
                                                         ref queryId,
                                                         ref dynamicQueryContextEntityId,
                                                         ref additionalSerializationInfo);
        }

        /// <summary>
        /// Parses the XML form. It returns false only when an exception is thrown, such as for
        /// invalid XML, a null string or a failing EntityId.FromXElement. The exception is passed
        /// out for logging rather than rethrown.
        /// </summary>
        private static bool TryParseEntityBackedViewModelSerializationId(string serializationId, ref string viewModelTypeFullName, ref EntityId viewModelEntityId, ref long instanceId,
                                                                         ref DataServiceKind dataServiceKind, ref EntityId queryId, ref EntityId dynamicQueryContextEntityId, ref XElement additionalSerializationInfo, out Exception thrownException)
        {
            thrownException = null;
            try
            {
                // Values assigned before a later failure stay in the ref arguments; for example,
                // the type name is already set if the QueryId element cannot be read.
                var serializedSerializedId = XElement.Parse(serializationId);
                var deserializedViewModelTypeFullName = serializedSerializedId.Element("ViewModelTypeFullName");
                if (deserializedViewModelTypeFullName != null)
                {
                    viewModelTypeFullName = deserializedViewModelTypeFullName.Value;
                }

                var deserializedViewModelEntityId = serializedSerializedId.Element("ViewModelEntityId");
                if (deserializedViewModelEntityId != null)
                {
                    viewModelEntityId = EntityId.FromXElement(deserializedViewModelEntityId);
                }

                var deserializedInstanceId = serializedSerializedId.Element("InstanceId");
                if (deserializedInstanceId != null)
                {
                    // TryParse always writes its out value, so a present but non-numeric
                    // InstanceId becomes 0 instead of keeping the caller's value. An absent
                    // element keeps it.
                    long.TryParse(deserializedInstanceId.Value, out instanceId);
                }

                var deserializedDataServiceKind = serializedSerializedId.Element("DataServiceKind");
                if (deserializedDataServiceKind != null)
                {
                    // Likewise, an unrecognised DataServiceKind text resets the value to the enum
                    // default instead of failing the parse.
                    Enum.TryParse(deserializedDataServiceKind.Value, out dataServiceKind);
                }

                var deserializedQueryId = serializedSerializedId.Element("QueryId");
                if (deserializedQueryId != null)
                {
                    queryId = EntityId.FromXElement(deserializedQueryId);
                }

                var dynamicQueryContextId = serializedSerializedId.Element("DynamicQueryContextEntityId");
                if (dynamicQueryContextId != null)
                {
                    dynamicQueryContextEntityId = EntityId.FromXElement(dynamicQueryContextId);
                }

                var deserializedAdditionalSerializationInfo = serializedSerializedId.Element("AdditionalSerializationInfo");
                if (deserializedAdditionalSerializationInfo != null)
                {
                    // Only the first child element is returned. An empty wrapper yields null, and
                    // further children or bare text are dropped.
                    additionalSerializationInfo = deserializedAdditionalSerializationInfo.Elements().FirstOrDefault();
                }

                // Any well-formed XML counts as success, even one with none of the expected
                // elements, because each element is optional.
                return true;
            }
            catch (Exception ex)
            {
                thrownException = ex;
                return false;
            }
        }

        /// <summary>
        /// Tries to deserialize a given <paramref name="serializationId"/> and populates the given ref parameters with the deserialized
        ///   values.
        /// </summary>
        /// <param name="serializationId">The serialized serialization id to deserialize</param>       
        /// <returns>Returns <code>True</code> when the given <paramref name="serializationId"/> is deserialized successfully; otherwise
        ///   <code>false</code><br /></returns>
        public static bool TryParseEntityBackedViewModelFallbackSerializationId(string serializationId, ref string viewModelTypeFullName, ref EntityId viewModelEntityId, ref long instanceId,
                                                                                ref DataServiceKind dataServiceKind, ref EntityId queryId, ref bool isOldSerialization, out Exception thrownException)
        {
            thrownException = null;
            try
            {
                // isOldSerialization is true whenever the text starts with the legacy
                // ViewModelTypeFullName="..." prefix, even if the fuller patterns below fail.
                // Because the probe writes through an out parameter, it overwrites the caller's
                // type name and sets it to null when that prefix is absent.
                isOldSerialization = TryParseViewModelTypeFullNameFallbackSerialization(serializationId, out viewModelTypeFullName, out thrownException);
                // Patterns are tried from most to least complete: first with QueryId, then with
                // DataServiceKind, then with only type, entity id and instance id. Each is
                // anchored at the start, so text after the last matched field is ignored.
                var match = Regex.Match(serializationId, @"^ViewModelTypeFullName=""([^""]+)"", ViewModelEntityId=""<(.*)/>"", InstanceId=""([0-9]*)"", DataServiceKind=""(.*)"", QueryId=""<(.*)/>""");
                if (!match.Success)
                {
                    match = Regex.Match(serializationId, @"^ViewModelTypeFullName=""([^""]+)"", ViewModelEntityId=""<(.*)/>"", InstanceId=""([0-9]*)"", DataServiceKind=""(.*)""");
                    if (!match.Success)
                    {
                        match = Regex.Match(serializationId, @"^ViewModelTypeFullName=""([^""]+)"", ViewModelEntityId=""<(.*)/>"", InstanceId=""([0-9]*)""");
                    }

                }
                if (!match.Success)
                {
                    return false;
                }

                viewModelTypeFullName = match.Groups[1].ToString();
                // The group holds the text between < and />, so it is rewrapped; for example,
                // ViewModelEntityId="<E/>" captures E and rebuilds the XML string <E/>.
                viewModelEntityId = EntityId.FromXmlString("<" + match.Groups[2] + "/>");
                // [0-9]* also matches nothing, so InstanceId="" reaches this line and
                // Convert.ToInt64 throws, as it does for digits beyond the range of long. The
                // catch turns both cases into false.
                instanceId = Convert.ToInt64(match.Groups[3].ToString());
                // Groups.Count is the pattern's group count plus one, whatever the text: 6 for the
                // QueryId pattern, 5 for the DataServiceKind pattern and 4 for the shortest. So
                // more than 4 means a DataServiceKind was captured and more than 5 means a QueryId
                // was; otherwise those ref values stay as passed in.
                if (match.Groups.Count > 4)
                {
                    Enum.TryParse(match.Groups[4].ToString(), out dataServiceKind);
                }
                if (match.Groups.Count > 5)
                {
                    queryId = EntityId.FromXmlString("<" + match.Groups[5] + "/>");
                }

                return true;
            }
            catch (Exception ex)
            {
                thrownException = ex;
                return false;
            }
        }
        /// <summary>
        /// Runs the XML parser and, only if it fails, the legacy text parser, passing the same ref
        /// arguments to both.
        /// </summary>
        public static bool TryParseEntityBackedViewModelSerializationIdWithFallback(string serializationId, ref string viewModelTypeFullName,
                                                                ref EntityId viewModelEntityId, ref long instanceId, ref DataServiceKind dataServiceKind,
                                                                ref EntityId queryId, ref EntityId dynamicQueryContextEntityId, ref XElement additionalSerializationInfo)
        {
            Exception exception;
            var success = TryParseEntityBackedViewModelSerializationId(serializationId,
                                                      ref viewModelTypeFullName,
                                                      ref viewModelEntityId,
                                                      ref instanceId,
                                                      ref dataServiceKind,
                                                      ref queryId,
                                                      ref dynamicQueryContextEntityId,
                                                      ref additionalSerializationInfo,
                                                      out exception);
            if (success)
            {
                return success;
            }

            Exception fallbackDeserializationException;
            bool isOldSerialization = false;
            success = TryParseEntityBackedViewModelFallbackSerializationId(serializationId,
                                                              ref viewModelTypeFullName,
                                                              ref viewModelEntityId,
                                                              ref instanceId,
                                                              ref dataServiceKind,
                                                              ref queryId,
                                                              ref isOldSerialization,
                                                              out fallbackDeserializationException);
            // When the text has the legacy type-name prefix but matches no full pattern, false is
            // returned without logging, with the type name already filled in. The exceptions are
            // logged only when neither form is recognised.
            if (success | isOldSerialization)
            {
                return success;
            }

            // Either exception can be null, for example when the legacy patterns simply did not
            // match, and LogExceptions skips nulls.
            LogExceptions(exception, fallbackDeserializationException);
            return false;
        }

        /// <summary>
        /// Reads only the type name and instance id; the other locals just receive the XML parser's
        /// outputs and are discarded. The legacy fallback here expects InstanceId directly after
        /// the type name.
        /// </summary>
        public static bool TryParseViewModelSerializationId(string serializationId, ref string viewModelTypeFullName, ref long instanceId)
        {
            EntityId entityId = null;
            var state = DataServiceKind.ViewDataService;
            EntityId queryId = null;
            EntityId dynamicQueryContextEntityId = null;
            XElement additionalSerializationInfo = null;

            Exception deserializationException;
            var success = TryParseEntityBackedViewModelSerializationId(serializationId,
                                                                  ref viewModelTypeFullName,
                                                                  ref entityId,
                                                                  ref instanceId,
                                                                  ref state,
                                                                  ref queryId,
                                                                  ref dynamicQueryContextEntityId,
                                                                  ref additionalSerializationInfo,
                                                                  out deserializationException);
            if (success)
            {
                return success;
            }

            Exception fallbackDeserializationException;
            success = TryParseViewModelSerializationIdFallbackSerialization(serializationId,
                                                                              ref viewModelTypeFullName,
                                                                              ref instanceId,
                                                                              out fallbackDeserializationException);
            if (success)
            {
                return success;
            }

            LogExceptions(deserializationException, fallbackDeserializationException);
            return false;
        }

        /// <summary>
        /// Try deserializing and retrieving only the ViewModel type name from serialization id
        /// This method is able to parse both new and legacy serialization format
        /// </summary>
        public static bool TryParseViewModelTypeFullName(string serializationId, out string viewModelTypeFullName)
        {
            // The out value must be assigned before it can be passed by ref to the XML parser.
            // Starting at null means a parse without that element reports success with a null
            // name.
            viewModelTypeFullName = null;
            EntityId entityId = null;
            long instanceId = 0;
            var state = DataServiceKind.ViewDataService;
            EntityId queryId = null;
            EntityId dynamicQueryContextEntityId = null;
            XElement additionalSerializationInfo = null;

            Exception deserializationException;
            var success = TryParseEntityBackedViewModelSerializationId(serializationId,
                                                                  ref viewModelTypeFullName,
                                                                  ref entityId,
                                                                  ref instanceId,
                                                                  ref state,
                                                                  ref queryId,
                                                                  ref dynamicQueryContextEntityId,
                                                                  ref additionalSerializationInfo,
                                                                  out deserializationException);
            // Well-formed XML without a ViewModelTypeFullName element still returns true here,
            // with the name left null.
            if (success)
            {
                return success;
            }

            Exception fallbackDeserializationException;
            success = TryParseViewModelTypeFullNameFallbackSerialization(serializationId,
                                                                            out viewModelTypeFullName,
                                                                            out fallbackDeserializationException);
            if (success)
            {
                return success;
            }

            LogExceptions(deserializationException, fallbackDeserializationException);
            return false;
        }

        /// <summary>
        /// Matches only the short legacy form. For example, ViewModelTypeFullName="A.B",
        /// InstanceId="7" yields A.B and 7, while an empty InstanceId makes Convert.ToInt64 throw
        /// and returns false.
        /// </summary>
        private static bool TryParseViewModelSerializationIdFallbackSerialization(string serializationId, ref string viewModelTypeFullName,
                                                                               ref long instanceId, out Exception thrownException)
        {
            thrownException = null;
            try
            {
                var match = Regex.Match(serializationId, @"^ViewModelTypeFullName=""([^""]+)"", InstanceId=""([0-9]*)""");
                if (!match.Success)
                {
                    return false;
                }

                viewModelTypeFullName = match.Groups[1].ToString();
                instanceId = Convert.ToInt64(match.Groups[2].ToString());
                return true;
            }
            catch (Exception ex)
            {
                thrownException = ex;
                return false;
            }
        }

        /// <summary>
        /// Reads just the type name from the start of a legacy string. [^"]+ needs at least one
        /// character, so ViewModelTypeFullName="" fails. A null string makes Regex.Match throw, and
        /// the exception is returned as thrownException.
        /// </summary>
        private static bool TryParseViewModelTypeFullNameFallbackSerialization(string serializationId, out string viewModelTypeFullName,
                                                                               out Exception thrownException)
        {
            thrownException = null;
            viewModelTypeFullName = null;
            try
            {
                viewModelTypeFullName = null;

                var match = Regex.Match(serializationId, @"^ViewModelTypeFullName=""([^""]+)""");
                if (!match.Success)
                {
                    return false;
                }

                viewModelTypeFullName = match.Groups[1].ToString();
                return true;
            }
            catch (Exception ex)
            {
                thrownException = ex;
                return false;
            }
        }

        /// <summary>
        /// Writes a warning with message and exception for each non-null argument, the XML failure
        /// first.
        /// </summary>
        private static void LogExceptions(Exception deserializationException, Exception fallbackDeserializationException)
        {
            if (deserializationException != null)
            {
                _logger.Warn(deserializationException.Message, deserializationException);
            }

            if (fallbackDeserializationException != null)
            {
                _logger.Warn(fallbackDeserializationException.Message, fallbackDeserializationException);
            }
        }
    }
}
