/*
 * Reads a ReqIF document, either a plain .reqif file or the single .reqif entry inside a .reqifz
 * zip archive, into a new ReqIfFileViewModel holding the header, enumeration datatypes and the
 * four kinds of spec types with their attribute definitions. LoadReqIfFile resolves the path,
 * opens a forward-only XmlReader and hands it to ImportReqIfObject, which streams the top-level
 * sections and loads each one it handles into an XElement for the Read* helpers. Enumeration
 * references on attribute definitions are stored as plain identifiers while parsing and resolved
 * only after the whole document has been read. Any exception during loading is logged and turned
 * into a failed status on the dialog view model, with a null result. The public methods map
 * between ReqIF property kinds and attribute definition kinds and need no prior loading.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Services
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using Ionic.Zip;
   using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Services;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
   using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
   using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
   using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
   using Ixtevo.RiaFramework.RiaViewModel;
   using System.IO;
   using System.Text;
   using System.Xml;
   using System.Xml.Linq;

   /// <summary>
   /// Class ReqIfViewModelService. This class cannot be inherited. 
   /// </summary>
   public static class ReqIfViewModelService
   {
      #region Methods

      /// <summary>
      /// Inits the reqif desc attribute.
      /// </summary>
      /// <param name="descAttributeDefinition">The desc attribute definition.</param>
      /// <returns>AttributeDefinitionViewModel.</returns>
      public static AttributeDefinitionViewModel InitReqIfDescAttribute(AttributeDefinitionViewModel descAttributeDefinition)
      {
         // $id_E37F1ED2-19BC-4325-970A-7D3682D0672E.DESC  is the identifier as defined in §5.6.2
         descAttributeDefinition.LongName = "Identifiable.DESC";
         // The passed instance is changed in place and returned, so callers can chain on it; a
         // null argument fails on the first assignment.
         descAttributeDefinition.Identifier = "id_E37F1ED2-19BC-4325-970A-7D3682D0672E";
         return descAttributeDefinition;
      }

      /// <summary>
      /// Gets the type of the best attribute.
      /// </summary>
      /// <param name="propertyType">Type of the property.</param>
      /// <returns>System.Int64.</returns>
      /// <exception cref="System.NotImplementedException"></exception>
      public static long GetBestAttributeType(ReqIfPropertyType propertyType)
      {
         // Maps a ReqIF property kind to the attribute definition constant used to store it, so
         // several property kinds share one target: for example StringValue, SpecObjectRef and
         // Unknown all become String.
         switch (propertyType)
         {
            case ReqIfPropertyType.DateValue:
               return Constants.SystemEnums.AttributeDefinitionEnum.Datetype;
            case ReqIfPropertyType.IntegerValue:
            // FloatValue is grouped with IntegerValue and yields the Integer constant, not Real;
            // IsValidPropertyType accepts the same pairing for an Integer source.
            case ReqIfPropertyType.FloatValue:
               return Constants.SystemEnums.AttributeDefinitionEnum.Integer;
            case ReqIfPropertyType.BoolValue:
               return Constants.SystemEnums.AttributeDefinitionEnum.Boolean;
            case ReqIfPropertyType.RealValue:
               return Constants.SystemEnums.AttributeDefinitionEnum.Real;
            case ReqIfPropertyType.EnumValue:
               return Constants.SystemEnums.AttributeDefinitionEnum.Enum;
            case ReqIfPropertyType.StringValue:
            case ReqIfPropertyType.SpecObjectRef:
            case ReqIfPropertyType.Unknown:
               return Constants.SystemEnums.AttributeDefinitionEnum.String;
            case ReqIfPropertyType.XHTMLValue:
               return Constants.SystemEnums.AttributeDefinitionEnum.Xhtml;
            case ReqIfPropertyType.AttachmentValue:
               // Attachments are stored as XHTML attributes, matching IsValidPropertyType, which
               // accepts AttachmentValue for XHTML sources.
               return Constants.SystemEnums.AttributeDefinitionEnum.Xhtml;
            default:
               // Any enum member not listed above reaches this branch, so adding a property kind
               // without a case here makes this method throw.
               throw new NotImplementedException();
         }
      }

      /// <summary>
      /// Gets the type of the best property.
      /// </summary>
      /// <param name="attributeType">Type of the attribute.</param>
      /// <returns>System.Int64.</returns>
      /// <exception cref="System.NotImplementedException"></exception>
      public static long GetBestPropertyType(ReqIfAttributeType attributeType)
      {
         // Returns a ReqIFPropertyEnum constant as a long rather than a ReqIfPropertyType value.
         // No attribute kind maps to FloatValue, Unknown, SpecObjectRef or AttachmentValue, so
         // those property kinds never come out of this method.
         switch (attributeType)
         {
            case ReqIfAttributeType.Boolean:
               return Constants.SystemEnums.ReqIFPropertyEnum.BoolValue;
            case ReqIfAttributeType.Date:
               return Constants.SystemEnums.ReqIFPropertyEnum.DateValue;
            case ReqIfAttributeType.Enumeration:
               return Constants.SystemEnums.ReqIFPropertyEnum.EnumValue;
            case ReqIfAttributeType.Integer:
               return Constants.SystemEnums.ReqIFPropertyEnum.IntegerValue;
            case ReqIfAttributeType.Real:
               return Constants.SystemEnums.ReqIFPropertyEnum.RealValue;
            case ReqIfAttributeType.String:
               return Constants.SystemEnums.ReqIFPropertyEnum.StringValue;
            case ReqIfAttributeType.XHTML:
               return Constants.SystemEnums.ReqIFPropertyEnum.XHTMLValue;
            default:
               throw new NotImplementedException();
         }
      }

      /// <summary>
      /// Determines whether [is valid property type] [the specified source attribute type].
      /// </summary>
      /// <param name="sourceAttributeType">Type of the source attribute.</param>
      /// <param name="targetPropertyType">Type of the target property.</param>
      /// <returns>true if a valid property type, false otherwise.</returns>
      /// <exception cref="System.NotImplementedException"></exception>
      public static bool IsValidPropertyType(ReqIfAttributeType sourceAttributeType, ReqIfPropertyType targetPropertyType)
      {
         // Checks whether a property of the target kind can hold values of the source attribute
         // kind. For example, source String with target SpecObjectRef gives true, while source
         // Real with target IntegerValue gives false.
         switch (sourceAttributeType)
         {
            case ReqIfAttributeType.Boolean:
               return targetPropertyType == ReqIfPropertyType.BoolValue;
            case ReqIfAttributeType.Date:
               return targetPropertyType == ReqIfPropertyType.DateValue;
            case ReqIfAttributeType.Enumeration:
               return targetPropertyType == ReqIfPropertyType.EnumValue;
            case ReqIfAttributeType.Integer:
               // Both integer-like property kinds are accepted, matching GetBestAttributeType,
               // which maps both of them to Integer.
               return targetPropertyType == ReqIfPropertyType.IntegerValue || targetPropertyType == ReqIfPropertyType.FloatValue;
            case ReqIfAttributeType.Real:
               return targetPropertyType == ReqIfPropertyType.RealValue;
            case ReqIfAttributeType.String:
               // A String source is accepted by four property kinds, the widest set of any case
               // here.
               return targetPropertyType == ReqIfPropertyType.StringValue || targetPropertyType == ReqIfPropertyType.Unknown || targetPropertyType == ReqIfPropertyType.SpecObjectRef || targetPropertyType == ReqIfPropertyType.AttachmentValue;
            case ReqIfAttributeType.XHTML:
               // AttachmentValue is also accepted here, so an attachment property can match either
               // a String or an XHTML source attribute.
               return (targetPropertyType == ReqIfPropertyType.XHTMLValue || targetPropertyType == ReqIfPropertyType.AttachmentValue);
            default:
               // An unlisted attribute kind throws instead of returning false, so callers cannot
               // use this method to filter unknown kinds.
               throw new NotImplementedException();
         }
      }

      /// <summary>
      /// Attributes the value.
      /// </summary>
      /// <param name="element">The element.</param>
      /// <param name="name">The name.</param>
      /// <returns>System.String.</returns>
      private static string AttributeValue(this XElement element, string name)
      {
         // The lookup uses the plain name without a namespace, so it matches only unprefixed
         // attributes such as IDENTIFIER or LONG-NAME on ReqIF elements.
         XAttribute attribute = element.Attribute(name);
         if (attribute != null)
         {
            return attribute.Value;
         }

         // A missing attribute and an empty one both come back as an empty string, so callers
         // cannot tell the two apart.
         return string.Empty;
      }

      /// <summary>
      /// Elements the value.
      /// </summary>
      /// <param name="element">The element.</param>
      /// <param name="name">The name.</param>
      /// <returns>System.String.</returns>
      private static string ElementValue(this XElement element, string name)
      {
         // The child is found by local name, ignoring case. Its Value joins the text of all its
         // descendants, not only its own direct text.
         XElement child = ElementIgnoreNamespace(element, name);
         if (child != null)
         {
            return child.Value;
         }

         return string.Empty;
      }

      /// <summary>
      /// Elements the ignore namespace.
      /// </summary>
      /// <param name="element">The element.</param>
      /// <param name="name">The name.</param>
      /// <returns>System.Xml.Linq.XElement.</returns>
      private static XElement ElementIgnoreNamespace(this XElement element, string name)
      {
         if (element == null)
         {
            return null;
         }

         // Only direct children are searched, and the first match in document order wins.
         // Namespace and case are ignored, unlike the case-sensitive == name checks used in the
         // Read* methods.
         return element.Elements().FirstOrDefault(cur => cur.Name.LocalName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
      }

      /// <summary>
      /// Descendants the ignore namespace.
      /// </summary>
      /// <param name="element">The element.</param>
      /// <param name="name">The name.</param>
      /// <returns>System.Xml.Linq.XElement.</returns>
      private static XElement DescendantIgnoreNamespace(this XElement element, string name)
      {
         if (element == null)
         {
            return null;
         }

         // Unlike ElementIgnoreNamespace, this searches the whole subtree depth-first and returns
         // the first match at any level, so a nested element with the same local name can be
         // picked up.
         return element.Descendants().FirstOrDefault(cur => cur.Name.LocalName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
      }

      /// <summary>
      /// Loads a ReqIF file.
      /// </summary>
      /// <param name="contextViewModel">The Import ReqIF dialog view model</param>
      /// <param name="isArchive">See output</param>
      /// <returns>Returns the imported ReqIF file.</returns>
      internal static ReqIfFileViewModel LoadReqIfFile(ReqIfImportDialogImportViewModel contextViewModel, out bool isArchive)
      {
         // The out parameter must be assigned before the try block because the catch branch
         // returns without reaching GetReqIfFilePath's assignment.
         isArchive = false;
         // prepare new reqif 
         var reqIfFileView = new ReqIfFileViewModel();
         // The file model is created and initialised before parsing, because every Read* helper
         // adds its items to it through CreateItemIn* calls.
         reqIfFileView.InitNew();
         // With comments, processing instructions and whitespace dropped, the Read loop in
         // ImportReqIfObject meets only element and text nodes.
         var readerSettings = new XmlReaderSettings
         {
            IgnoreComments = true,
            IgnoreProcessingInstructions = true,
            IgnoreWhitespace = true
         };

         try
         {
            // Path resolution runs inside the try block, so archive errors from GetReqIfFilePath,
            // such as no .reqif entry or more than one, end up in the catch below like parse
            // errors do. Because isArchive is an out parameter, a true value set before such an
            // error is still seen by the caller.
            using (XmlReader xmlReader = XmlReader.Create(GetReqIfFilePath(contextViewModel.FilePath, out isArchive), readerSettings))
            {
               // This skips the XML declaration and any leading non-content nodes, so the reader
               // is on the root element when ImportReqIfObject starts reading.
               xmlReader.MoveToContent();
               ImportReqIfObject(xmlReader, reqIfFileView);
            }

            return reqIfFileView;
         }
         catch (Exception exception)
         {
            // Log exception and description
            ErrorProvider.Instance.LogError("Import reqif file", exception);

            // The dialog is told about the failure through these properties. The status is a
            // general failure message, a line break, and then the invalid-file message.
            contextViewModel.OperationFailed = true;
            contextViewModel.OperationStatus = LocalizationService.Localize("ReqIfImportDialog_OperationFailed");
            contextViewModel.OperationStatus += Environment.NewLine;
            contextViewModel.OperationStatus += LocalizationManager.Instance.Localize(LocalizationService.Localize("ReqIfViewModelService_Exception_ReqIfFileInvalid"))?.ToString();
            // A null return is the only failure signal for the caller; the exception itself is
            // only logged.
            return null;
         }
      }

      /// <summary>
      /// Gets the req if file path.
      /// </summary>
      /// <param name="path">The path.</param>
      /// <param name="isArchive">if set to <c>true</c> [is archive].</param>
      /// <returns>System.String.</returns>
      /// <exception cref="System.ArgumentException"> ReqIF file not found in archive '{path}'
      /// or
      /// More than on reqIF file found in archive '{path}'.</exception>
      /// <exception cref="System.ArgumentException">ReqIF file not found in archive '{path}'</exception>
      private static string GetReqIfFilePath(string path, out bool isArchive)
      {
         // Resets the caller's flag so it is true only when the .reqifz branch is taken.
         isArchive = false;

         if (string.IsNullOrEmpty(path))
         {
            // A null or empty path, like an unsupported extension below, gives an empty string
            // here rather than an exception, so the failure surfaces only when the reader is
            // created.
            return string.Empty;
         }

         // The extension is lower-cased, so "Spec.REQIFZ" takes the archive branch. Only the last
         // extension counts, so "a.reqif.bak" falls through to default.
         var extension = Path.GetExtension(path).ToLower();
         switch (extension)
         {
            case ".reqif":
               {
                  return path;
               }

            case ".reqifz":
               {
                  // Set before extraction, so the caller sees true even if the archive turns out
                  // to be unusable.
                  isArchive = true;

                  // Extract reqif file from reqifz archive 
                  string reqifFilePath = Path.GetTempFileName();
                  // FileMode.Create truncates the temporary file. Closing this stream and the zip
                  // before returning lets XmlReader open the extracted file afterwards.
                  using (var output = new FileStream(reqifFilePath, FileMode.Create))
                  {
                     using (ZipFile zip = ZipFile.Read(path))
                     {
                        // Entry names are always read as UTF-8, and existing files are overwritten
                        // without prompting.
                        zip.AlternateEncoding = Encoding.UTF8;
                        zip.AlternateEncodingUsage = ZipOption.Always;
                        zip.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
                        zip.UseZip64WhenSaving = Zip64Option.AsNecessary;

                        // Entries are selected by extension, ignoring case, so an archive can
                        // contain any number of other files as long as exactly one ends in .reqif.
                        var entriesWithReqiFextension = zip.Entries.Where(cur => Path.GetExtension(cur.FileName).ToLower() == ".reqif");
                        // The Where query is deferred, so Any, Count and First below each
                        // enumerate the entries again.
                        if (!entriesWithReqiFextension.Any())
                        {
                           throw new ArgumentException($"ReqIF file not found in archive '{path}'");
                        }
                        else if (entriesWithReqiFextension.Count() > 1)
                        {
                           throw new ArgumentException($"More than on reqIF file found in archive '{path}'");
                        }

                        // Extract reqif file to temporary file path
                        entriesWithReqiFextension.First().Extract(output);
                     }
                  }

                  // The caller reads from this temporary copy, not from the archive.
                  return reqifFilePath;
               }

            default:
               {
                  // Any other extension, including none, gives an empty path.
                  return string.Empty;
               }
         }
      }

      /// <summary>
      /// Reads a ReqIF object from a xml reader.
      /// </summary>
      /// <param name="xmlReader">The xml reader.</param>
      /// <param name="reqIfFileView">The reqif file view model.</param>
      private static void ImportReqIfObject(XmlReader xmlReader, ReqIfFileViewModel reqIfFileView)
      {
         // Walks the document node by node at every depth. Only the three named sections are acted
         // on; every other node is passed over.
         while (xmlReader.Read())
         {
            if (xmlReader.LocalName == "THE-HEADER")
            {
               // The whole header subtree is loaded into memory as one XElement, and
               // ReadReqIfHeader checks its name again before reading it.
               ReadReqIfHeader(XElement.Load(xmlReader.ReadSubtree()), reqIfFileView);
            }
            else if (xmlReader.LocalName == "CORE-CONTENT")
            {
               // A nested subtree reader walks the CORE-CONTENT section looking for the two
               // sections that are imported.
               var coreContentReader = xmlReader.ReadSubtree();

               while (coreContentReader.Read())
               {
                  if (coreContentReader.LocalName == "DATATYPES")
                  {
                     // DATATYPES is loaded into an XElement; ReadEnumDataTypes keeps only
                     // DATATYPE-DEFINITION-ENUMERATION children from it.
                     ReadEnumDataTypes(XElement.Load(xmlReader.ReadSubtree()), reqIfFileView);
                  }
                  else if (coreContentReader.LocalName == "SPEC-TYPES")
                  {
                     ReadSpecTypes(XElement.Load(xmlReader.ReadSubtree()), reqIfFileView);
                  }
               }
            }
            else if (xmlReader.LocalName == "TOOL-EXTENSIONS")
            {
               // Skip moves past the whole TOOL-EXTENSIONS element without parsing it, so
               // tool-specific content is never imported.
               xmlReader.Skip();
            }
         }

         //Assign enum types the attribute definitions
         foreach (var objectType in reqIfFileView.SpecObjectTypes)
         {
            // This pass has to run after the Read loop ends: by then every enumeration in
            // DATATYPES has been collected, whatever its order in the file relative to SPEC-TYPES.
            AssignEnumTypes(objectType.AttributeDefinitions, reqIfFileView.Enumerations);
         }

         foreach (var specification in reqIfFileView.SpecificationTypes)
         {
            AssignEnumTypes(specification.AttributeDefinitions, reqIfFileView.Enumerations);
         }

         foreach (var specRelation in reqIfFileView.SpecRelationTypes)
         {
            AssignEnumTypes(specRelation.AttributeDefinitions, reqIfFileView.Enumerations);
         }

         foreach (var relationGroup in reqIfFileView.RelationGroupTypes)
         {
            AssignEnumTypes(relationGroup.AttributeDefinitions, reqIfFileView.Enumerations);
         }
      }

      /// <summary>
      /// Assigns the enum types.
      /// </summary>
      /// <param name="attributeDefinitions">The attribute definitions.</param>
      /// <param name="availableEnumTypes">The available enum types.</param>
      private static void AssignEnumTypes(IEnumerable<AttributeDefinitionViewModel> attributeDefinitions, IEnumerable<DatatypeDefinitionEnumerationModel> availableEnumTypes)
      {
         foreach (AttributeDefinitionViewModel attributeDefinition in attributeDefinitions)
         {
            // Only definitions read from ATTRIBUTE-DEFINITION-ENUMERATION elements with a
            // reference carry this identifier; all others are skipped.
            if (!string.IsNullOrEmpty(attributeDefinition.IntermediateEnumTypeIdentifier))
            {
               // Matching is exact and case-sensitive, and the first match wins. A reference to an
               // identifier that was never defined leaves EnumType null rather than failing the
               // import.
               attributeDefinition.EnumType = availableEnumTypes.FirstOrDefault(cur => cur.Identifier == attributeDefinition.IntermediateEnumTypeIdentifier);
            }
         }
      }

      /// <summary>
      /// Reads the identifiable.
      /// </summary>
      /// <param name="element">The element.</param>
      private static Identifiable ReadIdentifiable(XElement element)
      {
         // Every identifiable ReqIF element must have an IDENTIFIER attribute. LONG-NAME and DESC
         // are optional and become empty strings when missing.
         var identifier = element.AttributeValue("IDENTIFIER");
         if (string.IsNullOrWhiteSpace(identifier))
         {
            // The message text is used as a localisation key. The exception aborts the whole
            // import, and LoadReqIfFile reports it as an invalid file.
            throw new Exception("ReqIfSupportComponent_Exceptions_IdentifiableWithoutIdentifier");
         }

         // The temporary Identifiable only carries the three common fields; each Read* caller
         // copies them onto its own view model.
         return new Identifiable
         {
            LongName = element.AttributeValue("LONG-NAME"),
            Identifier = identifier,
            Description = element.AttributeValue("DESC")
         };
      }

      /// <summary>
      /// Reads the datatype enumeration.
      /// </summary>
      /// <param name="enumElement">The enum element.</param>
      /// <param name="datatypeEnumeration">The datatype enumeration.</param>
      private static void ReadDatatypeEnumeration(XElement enumElement, DatatypeDefinitionEnumerationModel datatypeEnumeration)
      {
         // The name check is exact and case-sensitive; a non-matching element is ignored silently.
         if (enumElement.Name.LocalName != "DATATYPE-DEFINITION-ENUMERATION")
         {
            return;
         }

         var identifiable = ReadIdentifiable(enumElement);

         datatypeEnumeration.Description = identifiable.Description;
         datatypeEnumeration.Identifier = identifiable.Identifier;
         datatypeEnumeration.LongName = identifiable.LongName;

         // An enumeration without SPECIFIED-VALUES is kept with no values.
         var enumValues = enumElement.ElementIgnoreNamespace("SPECIFIED-VALUES");
         if (enumValues != null)
         {
            foreach (var enumValueEle in enumValues.Elements())
            {
               ReadEnumValue(enumValueEle, datatypeEnumeration);
            }
         }
      }

      /// <summary>
      /// Reads the enum value.
      /// </summary>
      /// <param name="enumValueElement">The enum value element.</param>
      /// <param name="datatypeEnumeration">The datatype enumeration.</param>
      private static void ReadEnumValue(XElement enumValueElement, DatatypeDefinitionEnumerationModel datatypeEnumeration)
      {
         if (enumValueElement.Name.LocalName != "ENUM-VALUE")
         {
            return;
         }

         var identifiable = ReadIdentifiable(enumValueElement);

         // The value item is created only after ReadIdentifiable has succeeded, so an ENUM-VALUE
         // without an identifier throws before anything is added.
         var value = datatypeEnumeration.CreateItemInValues();
         value.Description = identifiable.Description;
         value.Identifier = identifiable.Identifier;
         value.LongName = identifiable.LongName;

         // EMBEDDED-VALUE is searched anywhere below the ENUM-VALUE, and the first one found is
         // used.
         var embeddedValue = enumValueElement.DescendantIgnoreNamespace("EMBEDDED-VALUE");
         if (embeddedValue != null)
         {
            long key = 0;
            // KEY="3" sets Index to 3. A missing or non-numeric KEY leaves Index at whatever
            // CreateItemInValues gave the new item.
            if (long.TryParse(embeddedValue.AttributeValue("KEY"), out key))
            {
               value.Index = key;
            }
         }
      }

      /// <summary>
      /// Reads the relation group.
      /// </summary>
      /// <param name="relationGroupEle">The relation group ele.</param>
      /// <param name="relationGroupType">Type of the relation group.</param>
      private static void ReadRelationGroup(XElement relationGroupEle, RelationGroupTypeViewModel relationGroupType)
      {
         var identifiable = ReadIdentifiable(relationGroupEle);
         relationGroupType.Description = identifiable.Description;
         relationGroupType.Identifier = identifiable.Identifier;
         relationGroupType.LongName = identifiable.LongName;

         // The method group is passed as a factory, so each attribute definition is created
         // directly inside this relation group type's collection.
         ReadSpecAttributes(relationGroupEle, relationGroupType.CreateItemInAttributeDefinitions);
      }

      /// <summary>
      /// Reads the type of the specification.
      /// </summary>
      /// <param name="specificationTypeElement">The specification type element.</param>
      /// <param name="specificationType">Type of the specification.</param>
      private static void ReadSpecificationType(XElement specificationTypeElement, SpecificationTypeViewModel specificationType)
      {
         var identifiable = ReadIdentifiable(specificationTypeElement);
         specificationType.Description = identifiable.Description;
         specificationType.Identifier = identifiable.Identifier;
         specificationType.LongName = identifiable.LongName;

         ReadSpecAttributes(specificationTypeElement, specificationType.CreateItemInAttributeDefinitions);
      }

      /// <summary>
      /// Reads the type of the spec object.
      /// </summary>
      /// <param name="specObjectTypeElement">The spec object type element.</param>
      /// <param name="specObjectType">Type of the spec object.</param>
      private static void ReadSpecObjectType(XElement specObjectTypeElement, SpecObjectTypeViewModel specObjectType)
      {
         var identifiable = ReadIdentifiable(specObjectTypeElement);
         specObjectType.Description = identifiable.Description;
         specObjectType.Identifier = identifiable.Identifier;
         specObjectType.LongName = identifiable.LongName;

         ReadSpecAttributes(specObjectTypeElement, specObjectType.CreateItemInAttributeDefinitions);
      }

      /// <summary>
      /// Reads the spec attributes.
      /// </summary>
      /// <param name="element">The element.</param>
      /// <param name="createAttributeDefinitionFunc">The create attribute definition function.</param>
      private static void ReadSpecAttributes(XElement element, Func<bool, AttributeDefinitionViewModel> createAttributeDefinitionFunc)
      {
         var specAttributeEle = element.ElementIgnoreNamespace("SPEC-ATTRIBUTES");
         if (specAttributeEle != null)
         {
            foreach (var attributeDefEle in specAttributeEle.Elements())
            {
               // One definition is created for every child of SPEC-ATTRIBUTES, whatever its
               // element name; GetAttributeType turns unrecognised names into String. The item is
               // created before it is read, so it is already in the collection if
               // ReadAttributeDefinition throws.
               AttributeDefinitionViewModel attributeDefinition = createAttributeDefinitionFunc.Invoke(true);
               ReadAttributeDefinition(attributeDefEle, attributeDefinition);
            }
         }
      }

      /// <summary>
      /// Reads the type of the spec relation.
      /// </summary>
      /// <param name="specRelationTypeElement">The spec relation type element.</param>
      /// <param name="specRelationType">Type of the spec relation.</param>
      private static void ReadSpecRelationType(XElement specRelationTypeElement, SpecRelationTypeViewModel specRelationType)
      {
         var identifiable = ReadIdentifiable(specRelationTypeElement);
         specRelationType.Description = identifiable.Description;
         specRelationType.Identifier = identifiable.Identifier;
         specRelationType.LongName = identifiable.LongName;

         ReadSpecAttributes(specRelationTypeElement, specRelationType.CreateItemInAttributeDefinitions);
      }

      /// <summary>
      /// Reads the attribute definition.
      /// </summary>
      /// <param name="attributeDefinitionElement">The attribute definition element.</param>
      /// <param name="attributeDefinition">The attribute definition.</param>
      private static void ReadAttributeDefinition(XElement attributeDefinitionElement, AttributeDefinitionViewModel attributeDefinition)
      {
         var identifiable = ReadIdentifiable(attributeDefinitionElement);
         attributeDefinition.Description = identifiable.Description;
         attributeDefinition.Identifier = identifiable.Identifier;
         attributeDefinition.LongName = identifiable.LongName;

         // The kind comes from the element name itself, for example ATTRIBUTE-DEFINITION-INTEGER
         // gives Integer.
         attributeDefinition.AttributeType = GetAttributeType(attributeDefinitionElement.Name.LocalName);
         if (attributeDefinitionElement.Name.LocalName == "ATTRIBUTE-DEFINITION-ENUMERATION")
         {
            // The first enumeration reference found anywhere in the definition is used; any
            // further references are ignored.
            var enumTypeRef = attributeDefinitionElement.DescendantIgnoreNamespace("DATATYPE-DEFINITION-ENUMERATION-REF");
            if (enumTypeRef != null)
            {
               // Only the referenced identifier text is stored here. AssignEnumTypes turns it into
               // the actual enumeration model once all DATATYPES are read.
               attributeDefinition.IntermediateEnumTypeIdentifier = enumTypeRef.Value;
            }
         }
      }

      /// <summary>
      /// Gets the type of the attribute.
      /// </summary>
      /// <param name="attributeName">Name of the attribute.</param>
      /// <returns>System.Int64.</returns>
      private static long GetAttributeType(string attributeName)
      {
         // Matching is exact and case-sensitive on the element's local name, so namespace prefixes
         // do not matter but letter case does.
         switch (attributeName)
         {
            case "ATTRIBUTE-DEFINITION-STRING":
               return Constants.SystemEnums.AttributeDefinitionEnum.String;
            case "ATTRIBUTE-DEFINITION-BOOLEAN":
               return Constants.SystemEnums.AttributeDefinitionEnum.Boolean;
            case "ATTRIBUTE-DEFINITION-DATE":
               return Constants.SystemEnums.AttributeDefinitionEnum.Datetype;
            case "ATTRIBUTE-DEFINITION-ENUMERATION":
               return Constants.SystemEnums.AttributeDefinitionEnum.Enum;
            case "ATTRIBUTE-DEFINITION-INTEGER":
               return Constants.SystemEnums.AttributeDefinitionEnum.Integer;
            case "ATTRIBUTE-DEFINITION-REAL":
               return Constants.SystemEnums.AttributeDefinitionEnum.Real;
            case "ATTRIBUTE-DEFINITION-XHTML":
               return Constants.SystemEnums.AttributeDefinitionEnum.Xhtml;
            default:
               // this is basically not possible in a valid reqif file
               return Constants.SystemEnums.AttributeDefinitionEnum.String;
         }
      }

      /// <summary>
      /// Reads the spec types.
      /// </summary>
      /// <param name="spectypesElement">The spectypes element.</param>
      /// <param name="reqIfFileView">The reqif file view.</param>
      private static void ReadSpecTypes(XElement spectypesElement, ReqIfFileViewModel reqIfFileView)
      {
         if (spectypesElement.Name.LocalName != "SPEC-TYPES")
         {
            return;
         }

         // Each recognised child adds a new item to the matching collection on the file model;
         // unrecognised children are ignored.
         foreach (var specTypeEle in spectypesElement.Elements())
         {
            if (specTypeEle.Name.LocalName == "RELATION-GROUP-TYPE")
            {
               var relationGroupType = reqIfFileView.CreateItemInRelationGroupTypes();
               ReadRelationGroup(specTypeEle, relationGroupType);
            }
            else if (specTypeEle.Name.LocalName == "SPECIFICATION-TYPE")
            {
               var specificationType = reqIfFileView.CreateItemInSpecificationTypes();
               ReadSpecificationType(specTypeEle, specificationType);
            }
            else if (specTypeEle.Name.LocalName == "SPEC-OBJECT-TYPE")
            {
               var specObjectType = reqIfFileView.CreateItemInSpecObjectTypes();
               ReadSpecObjectType(specTypeEle, specObjectType);
            }
            else if (specTypeEle.Name.LocalName == "SPEC-RELATION-TYPE")
            {
               var specRelationType = reqIfFileView.CreateItemInSpecRelationTypes();
               ReadSpecRelationType(specTypeEle, specRelationType);
            }
         }
      }

      /// <summary>
      /// Reads the enum data types.
      /// </summary>
      /// <param name="datatypesElement">The datatypes element.</param>
      /// <param name="reqIfFileView">The reqif file view.</param>
      private static void ReadEnumDataTypes(XElement datatypesElement, ReqIfFileViewModel reqIfFileView)
      {
         if (datatypesElement.Name.LocalName != "DATATYPES")
         {
            return;
         }

         // Datatype definitions of other kinds are passed over, so only enumerations are imported.
         foreach (var enumEle in datatypesElement.Elements())
         {
            if (enumEle.Name.LocalName == "DATATYPE-DEFINITION-ENUMERATION")
            {
               var datatypeEnumeration = reqIfFileView.CreateItemInEnumerations();
               ReadDatatypeEnumeration(enumEle, datatypeEnumeration);
            }
         }
      }

      /// <summary>
      /// Reads the req if header.
      /// </summary>
      /// <param name="theHeaderElement">The header element.</param>
      /// <param name="reqIfFileView">The reqif file view.</param>
      private static void ReadReqIfHeader(XElement theHeaderElement, ReqIfFileViewModel reqIfFileView)
      {
         if (theHeaderElement.Name.LocalName != "THE-HEADER")
         {
            return;
         }

         // A header without REQ-IF-HEADER leaves Comment, Title, ReqIfToolId and CreationTime as
         // InitNew left them.
         var reqIfHeaderEle = theHeaderElement.ElementIgnoreNamespace("REQ-IF-HEADER");
         if (reqIfHeaderEle == null)
         {
            return;
         }

         // Missing header children give empty strings, not null.
         reqIfFileView.Comment = reqIfHeaderEle.ElementValue("COMMENT");
         reqIfFileView.Title = reqIfHeaderEle.ElementValue("TITLE");
         reqIfFileView.ReqIfToolId = reqIfHeaderEle.ElementValue("REQ-IF-TOOL-ID");

         var creationTime = reqIfHeaderEle.ElementValue("CREATION-TIME");
         DateTime createDateTime;
         // TryParse uses the current culture. An empty or unparseable CREATION-TIME leaves
         // CreationTime unchanged instead of failing the import.
         if (DateTime.TryParse(creationTime, out createDateTime))
         {
            reqIfFileView.CreationTime = createDateTime;
         }
      }
      #endregion

      /// <summary>
      /// Determines whether the specified attribute is current state attribute.
      /// </summary>
      /// <param name="attributeIdentifier">The attribute identifier.</param>
      /// <returns>true if the specified attribute is current state attribute, false otherwise.</returns>
      public static bool IsCurrentStateAttribute(string attributeIdentifier)
      {
         // Null or empty identifiers are never treated as the current-state attribute.
         if (string.IsNullOrEmpty(attributeIdentifier))
         {
            return false;
         }

         // This is a prefix test that ignores case, so any identifier that starts with this value,
         // including one with extra characters after it, counts as a match.
         return attributeIdentifier.StartsWith("id_8EA6D215-E695-41A8-99A6-8BA79B6B1350", StringComparison.InvariantCultureIgnoreCase);
      }
   }
}
