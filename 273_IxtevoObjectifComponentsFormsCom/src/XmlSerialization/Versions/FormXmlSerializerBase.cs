/*
 * Provides the shared base for versioned form-layout XML serializers. Derived classes implement
 * Serialize and Deserialize and reuse the helpers here to write a typed value as an
 * invariant-culture attribute string and to read it back with the matching parse. Custom controls
 * are handled by plug-in serializers. These are found once, when the type is first used, by
 * scanning the loaded assemblies for concrete implementations of IFormCustomControlSerializer.
 * They go into two static maps that every derived serializer shares: one keyed by the control data
 * type's full name for writing, and one keyed by the XML element name for reading. The layout
 * version a serializer handles is read from the SupportedLayoutVersionAttribute on its concrete
 * class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

using log4net;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Versions
{
    public abstract class FormXmlSerializerBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(FormXmlSerializerBase));

        /// <summary>
        /// Per-instance cache for LayoutVersion; it stays null until the property is first read.
        /// </summary>
        private Version _layoutVersion = null;

        /// <summary>
        /// Write-side registry mapping the full name of a control's view-data type to its plug-in,
        /// so SerializeCustomControl can look a control up by its runtime type. It is static, so
        /// every derived serializer shares it; it is filled only from the static constructor and
        /// only read afterwards.
        /// </summary>
        protected static readonly Dictionary<string, IFormCustomControlSerializer> CustomControlTypeToControlSerializer = new Dictionary<string, IFormCustomControlSerializer>();
        /// <summary>
        /// Read-side registry mapping an XML element name (the plug-in's FormControlName) to the
        /// same plug-in instances, so TryDeserializeCustomControl can look a control up by the
        /// element the reader is on.
        /// </summary>
        protected static readonly Dictionary<string, IFormCustomControlSerializer> CustomControlTypeToControlDeserializer = new Dictionary<string, IFormCustomControlSerializer>();

        /// <summary>
        /// Runs once per AppDomain, before the first static member access or instance creation of
        /// any derived serializer, so both registries are filled before any Serialize or
        /// Deserialize call.
        /// </summary>
        static FormXmlSerializerBase()
        {
            InitFormCustomControls();
        }

        /// <summary>
        /// Since this class is only instatiated at runtime but there is a need
        /// to have the custom controls initialized before the actual serializers,
        /// this method can be used to trigger the static constructor and hence
        /// initialize custom controls.
        /// </summary>
        public static void ForceInitialize() { }

        public abstract string Serialize(FormLayoutViewData formLayout, bool serializeDesignerProperties);

        public abstract FormLayoutViewData Deserialize(string serializedData, bool deserializeDesignerProperties, bool strict);

        public Version LayoutVersion
        {
            get
            {
                // Returns the cached value so that the reflection lookup below runs at most once
                // per instance.
                if (_layoutVersion != null)
                {
                    return _layoutVersion;
                }

                // Passing false for inherit means only attributes declared directly on the
                // concrete derived class count, not those on its base classes. The exact-type
                // filter also skips any attribute subclass, so the first plain
                // SupportedLayoutVersionAttribute wins.
                SupportedLayoutVersionAttribute attribute = GetType().GetCustomAttributes(typeof(SupportedLayoutVersionAttribute), false)
                    .Cast<SupportedLayoutVersionAttribute>()
                    .FirstOrDefault(attr => attr.GetType() == typeof(SupportedLayoutVersionAttribute));

                // A serializer class without the attribute cannot report its version, so reading
                // this property fails with an exception rather than returning null.
                if (attribute == null)
                {
                    throw new Exception("FormXmlSerializer has no SupportedLayoutVersionAttribute set.");
                }

                _layoutVersion = attribute.LayoutVersion;

                return _layoutVersion;
            }
        }

        private static void InitFormCustomControls()
        {
            _logger.Info("Initializing custom controls started...");

            // Only assemblies already loaded at this moment are scanned; a plug-in in an assembly
            // loaded after the static constructor has run is never registered.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                IList<Type> assemblyTypes = new List<Type>();
                try
                {
                    // GetTypes throws when some types of an assembly cannot be loaded; such an
                    // assembly is skipped entirely and the scan goes on with the next one.
                    assemblyTypes = assembly.GetTypes();
                }
                catch
                {
                    continue;
                }

                foreach (Type type in assemblyTypes)
                {
                    if (IsFormCustomControlSerializer(type))
                    {
                        // Activator.CreateInstance needs a public parameterless constructor on the
                        // plug-in, and one instance is created per plug-in type and then shared by
                        // all serializers.
                        IFormCustomControlSerializer serializer = Activator.CreateInstance(type) as IFormCustomControlSerializer;
                        if (serializer != null)
                        {
                            // A plug-in that reports no data type, or a type without a full name,
                            // is not registered in either map, even if it has a FormControlName.
                            if (serializer.FormControlViewModelDataType?.FullName != null)
                            {
                                IFormCustomControlSerializer registeredControl;
                                // When two plug-ins report the same data type, the first one found
                                // keeps the entry and later ones are silently ignored; Add after
                                // the TryGetValue check therefore never throws on a duplicate key.
                                if (!CustomControlTypeToControlSerializer.TryGetValue(serializer.FormControlViewModelDataType.FullName, out registeredControl))
                                {
                                    _logger.Info(" -> Adding control serializer: " + serializer.FormControlViewModelDataType.FullName);
                                    CustomControlTypeToControlSerializer.Add(serializer.FormControlViewModelDataType.FullName, serializer);
                                }

                                // The read side is checked on its own, so a plug-in can win the
                                // element-name entry while losing the data-type entry to an
                                // earlier plug-in, or the other way round.
                                if (!CustomControlTypeToControlDeserializer.TryGetValue(serializer.FormControlName, out registeredControl))
                                {
                                    _logger.Info(" -> Adding control deserializer: " + serializer.FormControlName);
                                    CustomControlTypeToControlDeserializer.Add(serializer.FormControlName, serializer);
                                }
                            }
                        }
                    }
                }
            }

            _logger.Info("Initializing custom controls finished.");
        }

        /// <summary>
        /// A type whose base types can't be loaded (e.g. WPF types where the runtime has no WPF)
        /// is no custom control serializer.
        /// </summary>
        private static bool IsFormCustomControlSerializer(Type type)
        {
            try
            {
                // Evaluating IsAssignableFrom can force the runtime to load the type's base types
                // and interfaces, which is where the exceptions caught below are raised.
                return !type.IsInterface && !type.IsAbstract && typeof(IFormCustomControlSerializer).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
            catch (System.IO.FileNotFoundException)
            {
                return false;
            }
        }

        protected bool SerializeCustomControl(FormControlViewData formControl, XmlWriter writer)
        {
            // The lookup key is the runtime type of the control, so a subclass of a registered
            // view-data type has its own full name and does not match its base's plug-in.
            String dataType = formControl.GetType().FullName;

            _logger.Info("Getting serializer for control: " + dataType);

            IFormCustomControlSerializer serializer;
            if (!CustomControlTypeToControlSerializer.TryGetValue(dataType, out serializer))
            {
                _logger.Info("Getting serializer for control '" + dataType + "' FAILED.");
                _logger.Info("  Available serializers:");
                foreach (String name in CustomControlTypeToControlSerializer.Keys)
                {
                    _logger.Info("    " + name);
                }

                // Returning false, instead of throwing, lets the caller fall back to other
                // handling for a control with no plug-in; the registered keys are logged to help
                // diagnose the mismatch.
                return false;
            }

            // Passes this serializer to the plug-in so it can call back into SerializeProperty for
            // its own attributes.
            serializer.SerializeControl(this, formControl, writer);

            return true;
        }

        protected bool TryDeserializeCustomControl(XmlReader reader, bool deserializeDesignerProperties, bool strict,
            out FormControlViewData formControl)
        {
            formControl = null;

            // The reader must be positioned on the control's element, because its Name is the
            // lookup key that matches a plug-in's FormControlName.
            _logger.Info("Getting deserializer for control: " + reader.Name);

            IFormCustomControlSerializer serializer;
            if (!CustomControlTypeToControlDeserializer.TryGetValue(reader.Name, out serializer))
            {
                _logger.Info("Getting deserializer for control '" + reader.Name + "' FAILED.");
                _logger.Info("  Available deserializers:");
                foreach (String name in CustomControlTypeToControlDeserializer.Keys)
                {
                    _logger.Info("    " + name);
                }

                return false;
            }

            formControl = serializer.DeserializeControl(this, reader, deserializeDesignerProperties, strict);

            // A plug-in that returns null also yields false, so the caller sees the same result
            // for an unknown element and for a control the plug-in declined to build.
            return formControl != null;
        }

        public virtual void SerializeProperty(String propertyName, Object value, XmlWriter writer)
        {
            // A null value writes no attribute at all; this check comes before the argument
            // checks, so a null value with a blank name or a null writer returns silently. On
            // reading, the missing attribute then yields the fallback value.
            if (value == null)
            {
                return;
            }

            if (String.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            Type dataType = value.GetType();

            // Each branch matches the exact runtime type, and the first match wins. The branches
            // below write culture-invariant text that ConvertStringToType can parse back; for
            // example, a Double 1.5 is written as "1.5" under any thread culture.
            if (dataType == typeof(String))
            {
                writer.WriteAttributeString(propertyName, (String)value);
                return;
            }

            if (dataType == typeof(Version))
            {
                writer.WriteAttributeString(propertyName, value.ToString());
                return;
            }

            // IsAssignableFrom is used instead of equality because a runtime type object is an
            // instance of a subclass of Type; the type is written by its full name.
            if (typeof(Type).IsAssignableFrom(dataType))
            {
                writer.WriteAttributeString(propertyName, ((Type)value).FullName);
                return;
            }

            if (dataType == typeof(Guid))
            {
                writer.WriteAttributeString(propertyName, value.ToString());
                return;
            }

            if (dataType == typeof(Guid?))
            {
                writer.WriteAttributeString(propertyName, ((Guid?)value).Value.ToString());
                return;
            }

            // An enum is written by its member name, or by a comma-separated list of names for
            // combined flag values, which Enum.Parse accepts on reading.
            if (dataType.IsEnum)
            {
                writer.WriteAttributeString(propertyName, value.ToString());
                return;
            }

            if (dataType == typeof(Boolean))
            {
                writer.WriteAttributeString(propertyName, ((Boolean)value).ToString(CultureInfo.InvariantCulture));
                return;
            }

            if (dataType == typeof(Boolean?))
            {
                writer.WriteAttributeString(propertyName, ((Boolean?)value).Value.ToString(CultureInfo.InvariantCulture));
                return;
            }

            // Byte arrays become Base64 text so that arbitrary binary content fits in an
            // attribute; Convert.FromBase64String reverses it.
            if (dataType == typeof(Byte[]))
            {
                writer.WriteAttributeString(propertyName, Convert.ToBase64String((Byte[])value));
                return;
            }

            if (dataType == typeof(DateTime))
            {
                // The invariant culture's general format keeps whole seconds only, so a value read
                // back loses any fraction of a second and its DateTimeKind.
                writer.WriteAttributeString(propertyName, ((DateTime)value).ToString(CultureInfo.InvariantCulture));
                return;
            }

            if (dataType == typeof(DateTime?))
            {
                writer.WriteAttributeString(propertyName, ((DateTime?)value).Value.ToString(CultureInfo.InvariantCulture));
                return;
            }

            if (dataType == typeof(Int32))
            {
                writer.WriteAttributeString(propertyName, ((Int32)value).ToString(CultureInfo.InvariantCulture));
                return;
            }

            if (dataType == typeof(Int32?))
            {
                writer.WriteAttributeString(propertyName, ((Int32?)value).Value.ToString(CultureInfo.InvariantCulture));
                return;
            }

            if (dataType == typeof(Int64))
            {
                writer.WriteAttributeString(propertyName, ((Int64)value).ToString(CultureInfo.InvariantCulture));
                return;
            }

            if (dataType == typeof(Int64?))
            {
                writer.WriteAttributeString(propertyName, ((Int64?)value).Value.ToString(CultureInfo.InvariantCulture));
                return;
            }

            if (dataType == typeof(Double))
            {
                writer.WriteAttributeString(propertyName, ((Double)value).ToString(CultureInfo.InvariantCulture));
                return;
            }

            if (dataType == typeof(Double?))
            {
                writer.WriteAttributeString(propertyName, ((Double?)value).Value.ToString(CultureInfo.InvariantCulture));
                return;
            }

            // Any other type, including a class a plug-in might pass, is rejected here rather than
            // written with an arbitrary ToString.
            throw new NotSupportedException("The type " + dataType.Name + " is not supported for serialization.");
        }

        public virtual T DeserializeProperty<T>(String propertyName, T fallbackValue, String controlName, XmlReader reader, Boolean strict)
        {
            if (String.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // GetAttribute returns null when the current element has no such attribute, which is
            // what separates a missing value from an empty one.
            String attributeValueAsString = reader.GetAttribute(propertyName);
            try
            {
                if (attributeValueAsString == null)
                {
                    if (strict)
                    {
                        throw new XmlException(!String.IsNullOrWhiteSpace(controlName)
                            ? "Could not read attribute " + propertyName + " of element " + controlName + "."
                            : "Could not read attribute " + propertyName + ".", null, ((IXmlLineInfo)reader).LineNumber,
                            ((IXmlLineInfo)reader).LinePosition);
                    }

                    // A missing attribute in non-strict mode returns the caller's fallback
                    // unchanged, without attempting any parse.
                    return fallbackValue;
                }

                // Parse errors from the non-nullable branches, such as FormatException for "abc"
                // as an int or OverflowException for "300" as a Byte, are raised here and caught
                // below.
                return ConvertStringToType(attributeValueAsString, fallbackValue);
            }
            catch (Exception e)
            {
                // A conversion failure on a present attribute is rethrown as an XmlException
                // carrying the property name, the control name when one is given, and the reader's
                // line and position, with the original error as its inner exception.
                if (attributeValueAsString != null)
                {
                    throw new XmlException(!String.IsNullOrWhiteSpace(controlName)
                        ? "Could not parse attribute " + propertyName + " of element " + controlName + "."
                        : "Could not parse attribute " + propertyName + ".", e, ((IXmlLineInfo)reader).LineNumber,
                        ((IXmlLineInfo)reader).LinePosition);
                }
            }

            return default(T);
        }

        public virtual T ConvertStringToType<T>(String valueAsString, T fallbackValue)
        {
            // Dispatch is on the requested type T, not on the text, and the first matching branch
            // wins; the double cast through Object lets the generic method return a value-type
            // result as T.
            Type dataType = typeof(T);

            if (dataType == typeof(String))
            {
                return (T)(Object)valueAsString;
            }

            if (dataType == typeof(Byte))
            {
                // Non-nullable numeric types use Parse, which throws on bad or out-of-range text.
                // Their nullable counterparts below use TryParse and return fallbackValue instead;
                // for example, "abc" as int? gives the fallback, while "abc" as int throws.
                return (T)(Object)Byte.Parse(valueAsString, NumberStyles.Integer, CultureInfo.InvariantCulture);
            }

            if (dataType == typeof(Byte?))
            {
                Byte parsedValue;
                if (Byte.TryParse(valueAsString, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedValue))
                {
                    return (T)(Object)parsedValue;
                }

                return fallbackValue;
            }

            if (dataType == typeof(Byte[]))
            {
                return (T)(Object)Convert.FromBase64String(valueAsString);
            }

            if (dataType == typeof(int))
            {
                return (T)(Object)int.Parse(valueAsString, NumberStyles.Integer, CultureInfo.InvariantCulture);
            }

            if (dataType == typeof(int?))
            {
                int parsedValue;
                if (int.TryParse(valueAsString, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedValue))
                {
                    return (T)(Object)parsedValue;
                }

                return fallbackValue;
            }

            if (dataType == typeof(Int64))
            {
                return (T)(Object)Int64.Parse(valueAsString, NumberStyles.Integer, CultureInfo.InvariantCulture);
            }

            if (dataType == typeof(Int64?))
            {
                Int64 parsedValue;
                if (Int64.TryParse(valueAsString, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedValue))
                {
                    return (T)(Object)parsedValue;
                }

                return fallbackValue;
            }

            if (dataType == typeof(double))
            {
                // NumberStyles.Float accepts a leading sign, a decimal point and an exponent, so
                // "1.5" and "1E-3" parse, but thousands separators such as "1,000" do not.
                return (T)(Object)double.Parse(valueAsString, NumberStyles.Float, CultureInfo.InvariantCulture);
            }

            if (dataType == typeof(double?))
            {
                double parsedValue;
                if (double.TryParse(valueAsString, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedValue))
                {
                    return (T)(Object)parsedValue;
                }

                return fallbackValue;
            }

            if (dataType == typeof(bool))
            {
                // bool.Parse ignores case and surrounding white space, so the "True" and "False"
                // written by SerializeProperty parse back; any other text throws FormatException.
                return (T)(Object)bool.Parse(valueAsString);
            }

            if (dataType == typeof(bool?))
            {
                bool parsedValue;
                if (bool.TryParse(valueAsString, out parsedValue))
                {
                    return (T)(Object)parsedValue;
                }

                return fallbackValue;
            }

            if (dataType == typeof(DateTime))
            {
                return (T)(Object)DateTime.Parse(valueAsString, CultureInfo.InvariantCulture);
            }

            if (dataType == typeof(DateTime?))
            {
                DateTime parsedValue;
                if (DateTime.TryParse(valueAsString, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedValue))
                {
                    return (T)(Object)parsedValue;
                }

                return fallbackValue;
            }

            if (dataType.IsEnum)
            {
                // Enum.Parse is case-sensitive here and accepts member names, comma-separated flag
                // names or a numeric string; an unknown name throws ArgumentException, which
                // DeserializeProperty wraps.
                return (T)Enum.Parse(typeof(T), valueAsString);
            }

            if (dataType == typeof(Guid))
            {
                return (T)(Object)Guid.Parse(valueAsString);
            }

            if (dataType == typeof(CultureInfo))
            {
                // GetCultureInfo returns a cached, read-only culture and throws
                // CultureNotFoundException for an unknown name.
                return (T)(Object)CultureInfo.GetCultureInfo(valueAsString);
            }

            // Types without a branch throw NotSupportedException; when called through
            // DeserializeProperty with a present attribute, this too surfaces as an XmlException.
            throw new NotSupportedException("The type " + dataType.Name + " is not supported for deserialization.");
        }
    }
}
