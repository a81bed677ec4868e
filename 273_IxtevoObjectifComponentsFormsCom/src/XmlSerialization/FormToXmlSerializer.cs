namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization
{
   using System;
   using System.IO;
   using System.Xml;
   using System.Collections.Generic;
   using System.Linq;
   using System.Reflection;
   using System.Globalization;
   

   /// <summary>
   /// Serializer/DeSerializer of Layout XML files.
   /// </summary>
   public static class FormToXmlSerializer
   {

      #region Serialization

      /// <summary>
      /// Serializes a Layout to XML.
      /// </summary>
      public static string Serialize(FormLayoutViewData formLayout, bool serializeDesignerProperties, bool ignoreLayoutVersion = false)
      {
         // Every failure, including argument and version errors, is rewrapped under one message
         // key. Callers see the original cause only as the InnerException.
         try
         {
            if (formLayout == null)
            {
               throw new ArgumentNullException("formLayout");
            }

            // A layout without a version is stamped with the highest version. Note that this
            // changes the caller's object.
            if (string.IsNullOrEmpty(formLayout.LayoutVersion))
            {
               formLayout.LayoutVersion = FormUpgrader.HighestSupportedLayoutVersion.ToString();
            }

            // A version such as "2.1.0" parses. Text like "abc" or a bare "2" fails here, because
            // Version needs at least a major and a minor part.
            Version layoutVersion;
            if (!Version.TryParse(formLayout.LayoutVersion, out layoutVersion))
            {
               throw new FormatException("The version of the given layout is formatted incorrectly. " + "Given version: '" + formLayout.LayoutVersion + "'.");
            }

            // Unless this check is skipped, serialization is allowed only for the highest version.
            // An outdated layout must be upgraded first.
            if (!ignoreLayoutVersion)
            {
               FormUpgrader.VerifyLayoutVersion(layoutVersion, true);
            }

            // GetSerializer throws if no serializer exists for this exact version, even when the
            // check above was skipped.
            return FormUpgrader.GetSerializer(layoutVersion).Serialize(formLayout, serializeDesignerProperties);
         }
         catch (Exception e)
         {
            throw new Exception("_MESSAGE_|Forms_XmlSerializer_SerializeFailed", e);
         }
      }

      #endregion Serialization

      #region DeSerialization

      /// <summary>
      /// DeSerializes a Layout from XML.
      /// </summary>
      public static FormLayoutViewData Deserialize(string serializedData, bool deserializeDesignerProperties, bool strict = false)
      {
         // The outer catch wraps the upgrade failure a second time. The upgrade message then sits
         // one InnerException deeper.
         try
         {
            // Whitespace is ignored, so the declaration and the root element are the first nodes
            // read. A leading comment would still fail the check.
            var settings = new XmlReaderSettings
            {
               IgnoreWhitespace = true,
            };

            // This first pass reads only the root Version attribute. The full document is parsed
            // again by the serializer for that version.
            Version layoutVersion;

            // open a reader
            using (var reader = XmlReader.Create(new StringReader(serializedData), settings))
            {
               // The input must start with an XML declaration. Without one, the first node is the
               // root element and this check throws.
               reader.Read();

               if (reader.NodeType != XmlNodeType.XmlDeclaration)
               {
                  throw new XmlException("Expected to read XmlDeclaration but found " + reader.NodeType + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
               }

               // This Read moves to the root element, which must be named Layout.
               reader.Read(); //read the <Layout> element

               if (reader.Name != "Layout")
               {
                  throw new XmlException("Expected to read element " + "Layout" + " but found element " + reader.Name + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
               }

               // The version comes from the Version attribute on Layout. A missing or empty value
               // is rejected before parsing.
               var versionString = reader.GetAttribute("Version");
               if (string.IsNullOrEmpty(versionString))
               {
                  throw new FormatException("The deserialized layout has no version.");
               }

               if (!Version.TryParse(versionString, out layoutVersion))
               {
                  throw new FormatException("The version of the given layout is formatted incorrectly. " + "Given version: '" + versionString + "'.");
               }
            }

            // Check if the layout version is allowed.
            FormUpgrader.VerifyLayoutVersion(layoutVersion, false);

            // Get the appropriate serializer for the given layout version.
            var serializer = FormUpgrader.GetSerializer(layoutVersion);

            // Deserialize the layout, using the appropriate serializer.
            var layout = serializer.Deserialize(serializedData, deserializeDesignerProperties, strict);

            // Check if the deserialized layout is already at the highest supported version to save addtional effort.
            if (serializer.LayoutVersion == FormUpgrader.HighestSupportedLayoutVersion)
            {
               // No upgrade necessary, return the deserialized layout.
               return layout;
            }

            // Check if the deserialized layout has to be upgraded.
            try
            {
               // The loop relies on each upgrade raising layout.LayoutVersion. An upgrade that
               // leaves it unchanged repeats forever.
               var currentVersion = Version.Parse(layout.LayoutVersion);
               // Each pass applies the upgrade whose source is the current version, for example
               // 2.0.0 to 2.1.0 to 2.2.0, until the highest version is reached. A gap in the chain
               // throws in GetUpgrade.
               while (currentVersion != FormUpgrader.HighestSupportedLayoutVersion)
               {
                  FormUpgrader.GetUpgrade(currentVersion).Upgrade(layout);
                  currentVersion = Version.Parse(layout.LayoutVersion);
               }

               // Return the deserialized upgraded layout.
               return layout;
            }
            catch (Exception e)
            {
               throw new Exception("_MESSAGE_|Forms_XmlSerializer_UpgradeFailed", e);
            }
         }
         catch (Exception e)
         {
            throw new Exception("_MESSAGE_|Forms_XmlSerializer_DeserializeFailed", e);
         }
      }

      /// <summary>
      /// Convert a given string value to the given target type.
      /// </summary>
      /// <param name="valueAsString">The value as string.</param>
      /// <param name="propertyType">Target type to convert to.</param>
      /// <param name="strict">If TRUE, a not supported properyType will throw an exception, else not.</param>
      /// <param name="dontConvertEnum">If TRUE, a given enum value will stay a string.</param>
      /// <param name="returnNullOnEmpty">If TRUE, return null if valueAsString is empty</param>
      /// <param name="defaultValueType">If given, first convert valueAsString to this type.</param>
      public static object ConvertStringToTargetType(string valueAsString, Type propertyType, bool strict = false, bool dontConvertEnum = false, bool returnNullOnEmpty = false, string defaultValueType = null)
      {
         // A null value or type gives null. An empty value gives null only when returnNullOnEmpty
         // is set; otherwise non-nullable types throw when parsing "".
         if (valueAsString == null || propertyType == null || (returnNullOnEmpty && string.IsNullOrEmpty(valueAsString)))
         {
            return null;
         }

         // Binding placeholders are returned unchanged whatever the target type, so they are never
         // parsed.
         if (valueAsString != null && valueAsString.StartsWith("{BindingSpecialDefaultValue"))
         {
            return valueAsString;
         }

         // For string targets, defaultValueType can redirect the conversion to another type. An
         // unknown type name is ignored, and the value then falls through to the non-strict null
         // at the end.
         if (propertyType == typeof(string))
         {
            if (!string.IsNullOrEmpty(defaultValueType))
            {
               // The type lookup is case-insensitive and does not throw.
               var resultType = Type.GetType(defaultValueType, false, true);
               if (resultType != null)
               {
                  if (resultType == typeof(string))
                  {
                     return valueAsString;
                  }

                  propertyType = resultType;
               }
            }
            else
            {
               return valueAsString;
            }
         }

         if (propertyType == typeof(bool))
         {
            // bool.Parse accepts only "True" or "False", in any letter case, with surrounding
            // whitespace.
            return bool.Parse(valueAsString);
         }

         if (propertyType == typeof(bool?))
         {
            if (string.IsNullOrEmpty(valueAsString))
            {
               return null;
            }

            return bool.Parse(valueAsString);
         }

         if (propertyType == typeof(int))
         {
            // The invariant culture keeps the number format independent of machine settings.
            // Overflow or bad text throws and is not caught here.
            return int.Parse(valueAsString, CultureInfo.InvariantCulture);
         }

         if (propertyType == typeof(int?))
         {
            if (string.IsNullOrEmpty(valueAsString))
            {
               return null;
            }

            return int.Parse(valueAsString, CultureInfo.InvariantCulture);
         }

         if (propertyType == typeof(long))
         {
            return long.Parse(valueAsString, CultureInfo.InvariantCulture);
         }

         if (propertyType == typeof(long?))
         {
            if (string.IsNullOrEmpty(valueAsString))
            {
               return null;
            }

            return long.Parse(valueAsString, CultureInfo.InvariantCulture);
         }

         if (propertyType == typeof(double))
         {
            // With the invariant culture, "1.5" parses as 1.5; "1,5" is read with the comma as a
            // group separator.
            return double.Parse(valueAsString, CultureInfo.InvariantCulture);
         }

         if (propertyType == typeof(double?))
         {
            if (string.IsNullOrEmpty(valueAsString))
            {
               return null;
            }

            return double.Parse(valueAsString, CultureInfo.InvariantCulture);
         }

         if (propertyType == typeof(DateTime))
         {
            return DateTime.Parse(valueAsString, CultureInfo.InvariantCulture);
         }

         if (propertyType == typeof(DateTime?))
         {
            if (string.IsNullOrEmpty(valueAsString))
            {
               return null;
            }

            return DateTime.Parse(valueAsString, CultureInfo.InvariantCulture);
         }

         // Byte arrays are stored as Base64. Invalid input throws FormatException.
         if (propertyType == typeof(byte[]))
         {
            return Convert.FromBase64String(valueAsString);
         }

         if (propertyType.IsEnum)
         {
            if (dontConvertEnum)
            {
               return valueAsString;
            }
            // An unknown enum name gives null instead of throwing, even in strict mode. Enum.Parse
            // here is case-sensitive.
            try
            {
               return Enum.Parse(propertyType, valueAsString);
            }
            catch (Exception)
            {
               return null;
            }
         }

         // Only unsupported types are affected by strict. Parse errors for supported types always
         // throw.
         if (strict)
         {
            throw new XmlException("The given property type " + propertyType.FullName + " is not supported.");
         }

         return null;
      }

      #endregion DeSerialization
   }

   /// <summary>
   /// A specific attribute to supply the layout version of a serializer.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
   public class SupportedLayoutVersionAttribute : Attribute
   {
      /// <summary>
      /// The version is parsed once when the attribute is constructed. A malformed string makes the
      /// attribute itself throw.
      /// </summary>
      private readonly Version _layoutVersion;

      public SupportedLayoutVersionAttribute(string layoutVersion)
      {
         this._layoutVersion = Version.Parse(layoutVersion);
      }

      public Version LayoutVersion
      {
         get { return this._layoutVersion; }
      }
   }

   /// <summary>
   /// A specific attribute to supply the layout version of an upgrade target.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
   public class SupportedLayoutVersionTargetAttribute : SupportedLayoutVersionAttribute
   {
      public SupportedLayoutVersionTargetAttribute(string layoutVersion)
         : base(layoutVersion)
      {
      }
   }


   /// <summary>
   /// Wrapper and helper class for all necessary functionalities regarding the serialization and upgrade of objectif-forms.
   /// </summary>
   /// <remarks>
   /// Upgrades layout to the newest availible version and remains highest known version for serialization.
   /// 
   /// -> Support Loading of older Layout Versions
   ///    This Class aggregates all supported serializers/versions found in the executing assembly.
   /// 
   /// -> Support new Layout Versions
   ///    The highest version of all available serializers is the highest supported layout version.
   /// </remarks>
   public static class FormUpgrader
   {
      /// <summary>
      /// The upgrades and serializers are found by reflection over this assembly. Each non-abstract
      /// subclass needs a public parameterless constructor, or type initialization fails.
      /// </summary>
      static FormUpgrader()
      {
         _formUpgrades
            = (from type in Assembly.GetExecutingAssembly().GetTypes()
               where type != typeof(Upgrades.FormUpgradeBase) && typeof(Upgrades.FormUpgradeBase).IsAssignableFrom(type)
               select (Upgrades.FormUpgradeBase)Activator.CreateInstance(type))
                 .ToList();

         // Two serializers with the same version are not rejected. GetSerializer then uses
         // whichever was found first.
         _formXmlSerializers
            = (from type in Assembly.GetExecutingAssembly().GetTypes()
               where type != typeof(Versions.FormXmlSerializerBase) && typeof(Versions.FormXmlSerializerBase).IsAssignableFrom(type)
               select (Versions.FormXmlSerializerBase)Activator.CreateInstance(type))
                 .ToList();

         // Max throws if no serializer exists. That would make every member of FormUpgrader
         // unusable.
         _highestSupportedLayoutVersion = _formXmlSerializers.Max(serializer => serializer.LayoutVersion);
      }

      #region Members

      private static readonly List<Upgrades.FormUpgradeBase> _formUpgrades;
      private static readonly List<Versions.FormXmlSerializerBase> _formXmlSerializers;
      private static readonly Version _highestSupportedLayoutVersion;

      #endregion Members

      #region Properties

      /// <summary>
      /// A new instance is returned on each call. Note that it is not checked in
      /// VerifyLayoutVersion.
      /// </summary>
      public static Version LowestSupportedLayoutVersion { get { return new Version(2, 0, 0); } }
      public static Version HighestSupportedLayoutVersion { get { return _highestSupportedLayoutVersion; } }

      #endregion Properties

      #region Verification

      /// <summary>
      /// Verifies AND PREVENTS forbidden modi of the given layoutVersion.
      /// </summary>
      /// <remarks>
      /// isSerializeContext: NOT allowed for outdated versions. Serialization is exclusively allowed on NEWEST VERSION.
      /// NOT isSerializeContext: NOT allowed for unknown versions.
      /// </remarks>
      public static void VerifyLayoutVersion(Version layoutVersion, bool isSerializeContext)
      {
         // When serializing, anything below the highest version is refused. For example, 2.0.0 is
         // refused while 2.1.0 is the highest.
         if (isSerializeContext && (layoutVersion < _highestSupportedLayoutVersion))
         {
            throw new InvalidOperationException("Layout serialization is not allowed for outdated versions. " + "Expected version '" + _highestSupportedLayoutVersion + "' but given '" + layoutVersion + "'.");
         }

         // Versions above the highest are refused in both directions. Versions below are left for
         // GetSerializer to accept or reject.
         if (layoutVersion > _highestSupportedLayoutVersion)
         {
            throw new InvalidOperationException("The given layout version '" + layoutVersion + "' is unknown. Highest supported version is '" + _highestSupportedLayoutVersion + "'.");
         }
      }

      #endregion Verification

      #region Methods

      /// <summary>
      /// Retrieve serialzer for given Layout Version.
      /// </summary>
      public static Versions.FormXmlSerializerBase GetSerializer(Version layoutVersion)
      {
         // Version equality compares every component, so 2.0 and 2.0.0 do not match.
         Versions.FormXmlSerializerBase serializer = _formXmlSerializers.FirstOrDefault(ser => ser.LayoutVersion == layoutVersion);

         if (serializer == null)
         {
            throw new InvalidOperationException("The given layout version '" + layoutVersion + "' is not supported.");
         }

         return serializer;
      }

      /// <summary>
      /// Retrieve from layout version to next version.
      /// </summary>
      public static Upgrades.FormUpgradeBase GetUpgrade(Version layoutVersion)
      {
         // Only the source version is matched. The target version is read back from the layout
         // after the upgrade runs.
         Upgrades.FormUpgradeBase upgrade = _formUpgrades.FirstOrDefault(ser => ser.VersionOfSource == layoutVersion);

         if (upgrade == null)
         {
            throw new InvalidOperationException("There is no upgrade available for the given layout version '" + layoutVersion + "'.");
         }

         return upgrade;
      }

      /// <summary>
      /// Enumerate all supported serializers.
      /// </summary>
      public static IEnumerable<Versions.FormXmlSerializerBase> GetSerializers()
      {
         // This is the live cached list, so callers must not cast and modify it.
         return _formXmlSerializers;
      }

      /// <summary>
      /// Enumerate upgrades aggregated.
      /// </summary>
      public static IEnumerable<Upgrades.FormUpgradeBase> GetUpgrades()
      {
         return _formUpgrades;
      }

      #endregion Methods
   }
}
