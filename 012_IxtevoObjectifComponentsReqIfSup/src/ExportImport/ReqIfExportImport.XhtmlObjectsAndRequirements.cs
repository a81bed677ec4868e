/*
 * Moves embedded files and requirement data between ReqIF XHTML and the model. On import, each
 * ReqIF `object` element, optionally with a nested png preview, becomes an `a` link to a
 * `FileProduct` UUID. The file is copied from the extracted archive into a directory hierarchy
 * under the requirements directory and attached to the requirement. On export, anchors whose
 * `href` is the UUID of one of the requirement's attachments become `object` elements again. The
 * preview bytes go to the export context. Property conflicts, requirement creation and the
 * description mapping go through the shared `ImportContext` session.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using System.IO;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Helper;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using System.Security.Cryptography;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Ionic.Zip;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaAccessScopes;
using ConflictKind = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict.ConflictKind;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport
{
    /// <summary>
    /// Provides import and export methods for reqif archives.
    /// </summary>
    internal partial class ReqIfExportImport
    {
        /// <summary>
        /// The conflict kind decides the action. An existing property is deleted when it was
        /// removed in the source. Under an attribute conflict it has `Remove` called on it when the
        /// incoming value equals its value, or it is overwritten. Without an existing property, one
        /// is created for attribute and deleted-in-target conflicts, but only when the incoming
        /// value differs from the property type's default.
        /// </summary>
        private void ResolvePropertyConflict(RiaSession session, AttributeValue attributeValue, ConflictInformation conflict, IElement element, AttributeDefinitionMappingViewData attributeMapping)
        {
            // The property type is looked up through the element's stereotype hierarchy by the
            // mapped UUID. A mapping that names an absent type is logged and thrown as a message
            // key.
            IPropertyType matchingPropertyType = PropertyHelper.FindStereotypePropertyTypeRecursive(ContextProjectOrOrganization, element.StereoType, attributeMapping.PropertyTypeUuid);
            if (matchingPropertyType == null)
            {
                LogError(string.Format("Invalid mapping. PropertyType '{0}' not found on stereotype '{1}'.", attributeMapping.PropertyTypeUuid, element.StereoType.Name));

                throw new System.Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_InvalidMappings");
            }

            var existingProperty = EntityService.QueryEntity(session, conflict.EntityId) as IProperty;

            if (existingProperty != null)
            {
                if (conflict.ConflictKind == ConflictKind.DeletedInSource)
                {
                    session.Delete(existingProperty);
                }
                else if (conflict.ConflictKind == ConflictKind.Attribute)
                {
                    if (ReqIfAttributeHelper.ArePropertyValuesEqual(attributeValue, attributeMapping, existingProperty, this))
                    {
                        existingProperty.Remove();
                    }
                    else if (ReqIfAttributeHelper.SetStereotypePropertyValue(session, existingProperty, attributeValue, attributeMapping))
                    {
                        if (attributeValue is AttributeValueXHTML)
                        {
                            // The value is read back after `SetStereotypePropertyValue` has stored
                            // it. Its embedded objects are replaced while it is still XHTML,
                            // before any RTF conversion, so the converter sees the final links.
                            string xhtmlValue = existingProperty.ValueAsString;
                            xhtmlValue = ImportAndReplaceXHTMLObjects(xhtmlValue, element);
                            if (existingProperty.PropertyType.LargeTextFormat == LargeTextFormat.RTF)
                            {
                                xhtmlValue = RtfConverter.ConvertFromHtml(xhtmlValue, DefaultFont.FontFamily, DefaultFont.FontSize);
                            }
                            existingProperty.ValueAsString = xhtmlValue;
                        }
                        session.SaveOrUpdate(existingProperty);
                    }
                }
            }
            else
            {
                if (conflict.ConflictKind == ConflictKind.DeletedInTarget || conflict.ConflictKind == ConflictKind.Attribute)
                {
                    // A value equal to the type's default is never stored as its own property.
                    if (!ReqIfAttributeHelper.ArePropertyValuesEqual(attributeValue, attributeMapping, matchingPropertyType.DefaultValue, this))
                    {
                        var newProperty = new IProperty();
                        // Parent and type are set before the value is written, so
                        // `SetStereotypePropertyValue` works on a fully typed property.
                        newProperty.Parent = element;
                        newProperty.PropertyType = matchingPropertyType;
                        if (ReqIfAttributeHelper.SetStereotypePropertyValue(session, newProperty, attributeValue, attributeMapping))
                        {
                            if (attributeValue is AttributeValueXHTML)
                            {
                                string xhtmlValue = newProperty.ValueAsString;
                                xhtmlValue = ImportAndReplaceXHTMLObjects(xhtmlValue, element);
                                if (newProperty.PropertyType.LargeTextFormat == LargeTextFormat.RTF)
                                {
                                    xhtmlValue = RtfConverter.ConvertFromHtml(xhtmlValue, DefaultFont.FontFamily, DefaultFont.FontSize);
                                }
                                newProperty.ValueAsString = xhtmlValue;
                            }
                            session.Save(newProperty);
                        }
                    }
                }
            }
        }

        private string ImportAndReplaceXHTMLObjects(string xhtml, object owner)
        {
            IElement ownerElement = owner as IElement;
            // The owner may be the raw element or a wrapper around it; either way `ownerElement`
            // ends up as the `IElement`.
            if (ownerElement == null && owner is IDomainEntityWrapper)
            {
                ownerElement = (IElement)((IDomainEntityWrapper)owner).GetInstance();
            }

            var requirementStereotype = ImportContext.Session.GetGlobalStereoTypeByType(typeof(Requirement));
            // Only requirements and their sub-stereotypes get objects imported; any other owner
            // receives the XHTML unchanged.
            if (!ownerElement.StereoType.IsStereotypeOrSubStereotypeOf(requirementStereotype))
            {
                return xhtml;
            }

            // For each object path, this callback creates or reuses the file product and attaches
            // it to the owner with a new attachment relationship. When no file product results, no
            // relationship is made and the object keeps its original path as link target.
            Func<string, FileProduct> initFileProductFunc = delegate (string data)
            {
                var fileProduct = CreateFileProduct(data);
                if (fileProduct != null)
                {
                    var attach = new RequirementAttachRship(ImportContext.Session);
                    attach.Name = string.Empty;
                    attach.FileProduct = fileProduct;
                    attach.StereoType = ImportContext.Session.GetGlobalStereoTypeByType(typeof(RequirementAttachRship));
                    attach.Instance.Owner = ownerElement;
                    attach.Instance.ClientElement = ownerElement;
                    ImportContext.Session.Save(attach);
                }

                return fileProduct;
            };

            return ImportAndReplaceXHTMLObjects(xhtml, owner, initFileProductFunc);
        }

        private string ImportAndReplaceXHTMLObjects(string xhtml, object owner, Func<string, FileProduct> initFileProductFunc)
        {
            // Null or empty input always yields an empty string.
            if (string.IsNullOrEmpty(xhtml))
            {
                return string.Empty;
            }

            XElement root = null;

            try
            {
                root = XElement.Parse(xhtml);
            }
            catch
            {
                //the xhtml could contain object-elements but are missing the xhtml-namespace
                //ignore this elements
                return xhtml;
            }

            // Each `object` is examined separately. A nested child must itself be an `object` with
            // `data` and `type` "image/png" (the preview). Any other child is logged and that
            // object is left as it was.
            var objectElements = XmlHelper.FindElementsIgnoreNamespace(root, "object");
            foreach (var objectElement in objectElements)
            {
                var child = objectElement.Elements().FirstOrDefault();

                if (child != null)
                {
                    if (child.Name.LocalName != "object"
                        || child.Attribute("data") == null
                        || child.Attribute("type") == null
                        || child.Attribute("type").Value != "image/png")
                    {
                        LogError("xhtml object with child other than png image is not supported.");
                        continue;
                    }
                }

                var attrData = objectElement.Attribute("data");
                if (attrData != null)
                {
                    string objectData = attrData.Value;
                    if (!string.IsNullOrEmpty(objectData))
                    {
                        FileProduct matchingFileProduct = initFileProductFunc(objectData);

                        object imageValue = null;
                        if (child != null)
                        {
                            // The preview must exist and resolve inside the extracted archive. It
                            // is embedded as a base64 data URI in an `img`, with the child's text
                            // as content.
                            string pngPath = Path.Combine(ImportContext.ExtractedArchiveDirectory, child.Attribute("data").Value);
                            if (File.Exists(pngPath) && IsInsideExtractedArchive(pngPath))
                            {
                                string imgDataEncoded = Convert.ToBase64String(File.ReadAllBytes(pngPath));
                                imageValue = new XElement("img",
                                    new XAttribute("src", "data:image/png;base64," + imgDataEncoded),
                                    child.Value
                                    );
                            }
                        }

                        // The link target is the file product UUID when one was found, otherwise
                        // the original path. The link content is the preview image, else the
                        // object's text, else the file product name (or empty).
                        string targetHref = string.Empty;
                        if (matchingFileProduct != null)
                        {
                            if (imageValue == null)
                            {
                                imageValue = !string.IsNullOrEmpty(objectElement.Value) ? objectElement.Value : matchingFileProduct.Name;
                            }
                            targetHref = matchingFileProduct.Uuid.ToString();
                        }
                        else
                        {
                            if (imageValue == null)
                            {
                                imageValue = !string.IsNullOrEmpty(objectElement.Value) ? objectElement.Value : string.Empty;
                            }
                            targetHref = objectData;
                        }

                        // For example, an `object` with `data` "files/spec.pdf" holding a png
                        // child with text "Preview" becomes an `a` with `href` set to the file
                        // product UUID, wrapping an `img` with the png as data URI and "Preview"
                        // as text.
                        var replacedElement = new XElement("a",
                            new XAttribute("href", targetHref),
                            imageValue
                            );

                        objectElement.ReplaceWith(replacedElement);
                    }
                }
                
            }

            // Unlike export, no XHTML namespace is added to the serialized result.
            return root.ToString();
        }

        internal string ReplaceXHTMLObjects(string xhtml)
        {
            // Uses lookup instead of creation and attaches nothing. The null owner is fine because
            // the three-argument overload never reads `owner`.
            return ImportAndReplaceXHTMLObjects(xhtml, null, GetExistingFileProduct);
        }

        private FileProduct GetExistingFileProduct(string objectData)
        {
            // Separators are normalized to '/' before the path is resolved against the
            // requirements directory.
            objectData = objectData.Replace(Path.DirectorySeparatorChar, '/');

            // Even this lookup can create missing directory products, since it walks the hierarchy
            // through `GetOrCreateDirectoryHierarchy`.
            var directoryProduct = GetOrCreateDirectoryHierarchy(ImportContext.GetOrCreateRequirementsDirectoryProduct(), objectData);
            var fileName = Path.GetFileName(objectData);
            return directoryProduct.FileProducts.FirstOrDefault(cur => cur.Name == fileName);
        }

        public static string ExportAndReplaceXHTMLObjects(RiaSession session, string html, object entity, ReqIfExportContext context)
        {
            // Only requirements are rewritten; other entities return the input unchanged.
            if (!(entity is Requirement))
            {
                return html;
            }

            var requirement = (Requirement)entity;

            XElement root = null;

            try
            {
                root = XElement.Parse(html);
            }
            catch
            {
                // Unparsable XHTML is logged and exported as the original text.
                LogError(string.Format("Requirement '{0}' contains invalid xhtml. The value will be exported as text.", requirement.Name));
                return html;
            }

            //replace all "a" elements
            var anchorElements = XmlHelper.FindElementsIgnoreNamespace(root, "a");
            foreach (var anchorElement in anchorElements)
            {
                // Only anchors whose `href` parses as a GUID matching one of this requirement's
                // attachments are replaced; all other anchors stay as they are.
                if (Guid.TryParse(XmlHelper.GetAttributeValue(anchorElement, "href"), out Guid attachmentUuid))
                {
                    var matchingRelationship = requirement.RequirementAttachRships.FirstOrDefault(cur => cur.FileProduct.Uuid == attachmentUuid);
                    if (matchingRelationship != null)
                    {
                        // The file path is built from the relative directory and the name without
                        // extension. The file's own `href` appends `FileExtension`, and the
                        // preview `href` appends ".png". For a file "spec.pdf" in directory
                        // "docs", the preview becomes "docs/spec.png".
                        var relativePath = Path.Combine(matchingRelationship.FileProduct.GetRelativeDirectoryPath(), Path.GetFileNameWithoutExtension(matchingRelationship.FileProduct.Name));
                        string victHref = relativePath + matchingRelationship.FileProduct.FileExtension;

                        // replace with <object>
                        XElement replacedElement = null;

                        XElement img = XmlHelper.FindElementIgnoreNamespace(anchorElement, "img");
                        if (img != null)
                        {
                            var victPngHref = relativePath + ".png";
                            string src = XmlHelper.GetAttributeValue(img, "src");
                            if (!string.IsNullOrEmpty(src) && src.StartsWith("data:image/png;base64,"))
                            {
                                // Only a png data-URI `src` is decoded and queued under the
                                // preview path, so the preview file travels with the archive.
                                byte[] imageData = Convert.FromBase64String(src.Substring("data:image/png;base64,".Length));
                                context.AddFileDataForExport(victPngHref, imageData);
                            }

                            // The `img` text is preferred as preview label. The anchor's text is
                            // repeated in the outer object only when it differs, so the same label
                            // never appears twice.
                            string value = string.IsNullOrWhiteSpace(img.Value) ? anchorElement.Value : img.Value;

                            replacedElement = new XElement("object",
                                new XAttribute("data", victHref.Replace(Path.DirectorySeparatorChar, '/')),
                                new XAttribute("type", MimeTypeConstants.GetMimeType(victHref)),
                                new XElement("object",
                                    new XAttribute("data", victPngHref.Replace(Path.DirectorySeparatorChar, '/')),
                                    new XAttribute("type", "image/png"),
                                    value
                                    ),
                                anchorElement.Value != value ? anchorElement.Value : string.Empty
                            );
                        }
                        else
                        {
                            replacedElement = new XElement("object",
                                new XAttribute("data", victHref.Replace(Path.DirectorySeparatorChar, '/')),
                                new XAttribute("type", MimeTypeConstants.GetMimeType(victHref)),
                                anchorElement.Value
                            );
                        }

                        //Set marker, that this fileproduct must be exported but do not export it yet.
                        //We might need it to calculate a checksum, but the ReqIf-file should be saved first.
                        context.MarkFileProductForExport(EntityService.GetEntityId(session, matchingRelationship.FileProduct));

                        anchorElement.ReplaceWith(replacedElement);
                    }
                }
            }

            // The result gets the XHTML namespace added.
            return XmlHelper.AddXhtmlNamespace(root.ToString());
        }

        private FileProduct CreateFileProduct(string objectData)
        {
            // Separators become '/' so the archive path and the directory walk use one form.
            objectData = objectData.Replace(Path.DirectorySeparatorChar, '/');

            var filePath = Path.Combine(ImportContext.ExtractedArchiveDirectory, objectData);
            // A missing file, or a path that resolves outside the extracted archive such as one
            // using "..", is logged and yields null.
            if (!File.Exists(filePath) || !IsInsideExtractedArchive(filePath))
            {
                LogError(string.Format("File '{0}' could not be found in reqif archive.", objectData));
                return null;
            }

            var fileInfo = new FileInfo(filePath);
            var directoryProduct = GetOrCreateDirectoryHierarchy(ImportContext.GetOrCreateRequirementsDirectoryProduct(), objectData);

            // A file product with the same name already in the target directory is returned as is.
            // Its content is not rewritten, so repeated imports of one path share one product.
            var createdFileProduct = directoryProduct.FileProducts.FirstOrDefault(cur => cur.Name == fileInfo.Name);
            if (createdFileProduct != null)
            {
                return createdFileProduct;
            }

            createdFileProduct = new FileProduct();
            createdFileProduct.Name = fileInfo.Name;
            createdFileProduct.StereoType = _fileProductStereotype;
            // Size and checksum start as placeholders; they are filled once the content has been
            // copied below.
            createdFileProduct.FileSizeInBytes = 0;
            createdFileProduct.Checksum = string.Empty;
            createdFileProduct.FileAccessDate = DateTime.UtcNow;
            createdFileProduct.FileModificationDate = DateTime.UtcNow;
            createdFileProduct.FileCreationDate = DateTime.UtcNow;
            createdFileProduct.ParentDirectoryProduct = directoryProduct;
            createdFileProduct.CurrentState = _fileProductInitialState;

            ImportContext.Session.Save(createdFileProduct);

            var currentUser = ImportContext.Session.GetDatabaseUser();
            if (directoryProduct != null && directoryProduct.UserHasWorkingFolderPath(currentUser))
            {
                createdFileProduct.SetUserWorkingFolder(ImportContext.Session, currentUser, directoryProduct.GetUserWorkingFolderPath(currentUser));
            }

            // Flush writes the pending saves before the content stream of the new product is
            // opened.
            ImportContext.Session.Flush();

            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (var victivityStream = createdFileProduct.GetFileStream("Content", false, FileAccess.Write))
                {
                    fs.CopyTo(victivityStream);
                }
                // The source stream is rewound after copying so the MD5 covers the whole file.
                // `BitConverter.ToString` renders the hash as uppercase hex pairs joined by
                // hyphens.
                fs.Position = 0;

                createdFileProduct.Checksum = BitConverter.ToString(MD5.Create().ComputeHash(fs));
                createdFileProduct.FileSizeInBytes = fs.Length;
            }
            
            return createdFileProduct;
        }

        private bool IsInsideExtractedArchive(string path)
        {
            // A plain .reqif file has no extracted archive, so no object file lies inside one.
            if (string.IsNullOrEmpty(ImportContext.ExtractedArchiveDirectory)) { return false; }

            // A trailing separator is appended so a sibling sharing the prefix, such as
            // "C:\tmp\arch2\x" against root "C:\tmp\arch", does not match. The comparison ignores
            // case.
            var rootPath = Path.GetFullPath(ImportContext.ExtractedArchiveDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(rootPath, StringComparison.OrdinalIgnoreCase);
        }

        private DirectoryProduct GetOrCreateDirectoryHierarchy(DirectoryProduct directoryProduct, string objectData)
        {

            var relativeDirFile = Path.GetDirectoryName(objectData);
            // A bare file name has no directory part, so the given root directory is returned.
            if (string.IsNullOrWhiteSpace(relativeDirFile))
            {
                return directoryProduct;
            }

            var directoryHierarchyStereotype = ImportContext.Session.GetGlobalStereoTypeByType(typeof(DirectoryProduct));

            // For example, "img/diagrams/a.png" walks "img" then "diagrams" below the root. Each
            // missing level is created and saved, and an existing one is matched by exact `Name`.
            var dirPathSplit = relativeDirFile.Split(new[] {Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            var curDirectoryProduct = directoryProduct;

            foreach (var curPath in dirPathSplit)
            {
                var curDirectory = curDirectoryProduct.SubDirectoryProducts.FirstOrDefault(cur => cur.Name == curPath);
                if (curDirectory == null)
                {
                    curDirectory = new DirectoryProduct();
                    curDirectory.Name = curPath;
                    curDirectory.StereoType = directoryHierarchyStereotype;
                    curDirectory.CreationDate = DateTime.Now;
                    curDirectory.Owner = curDirectoryProduct;

                    ImportContext.Session.Save(curDirectory);
                }

                curDirectoryProduct = curDirectory;
            }

            return curDirectoryProduct;
        }

        public static string GetEntityName(Identifiable reqIfObject)
        {
            return GetEntityName(reqIfObject, false);
        }

        /// <summary>
        /// The name is `LongName` when present, else empty if allowed, else the ReqIF `Identifier`.
        /// </summary>
        public static string GetEntityName(Identifiable reqIfObject, bool allowEptyName)
        {
            if (!string.IsNullOrEmpty(reqIfObject.LongName))
            {
                return reqIfObject.LongName;
            }

            if (allowEptyName)
            {
                return string.Empty;
            }

            return reqIfObject.Identifier;
        }

        private Requirement CreateRequirement(RiaSession session, IPackage targetPackage, SpecObject specObject, SpecTypeMappingViewData specTypeMapping, ConflictInformation conflict)
        {
            // The requirement gets its identifier before the first save. The exchange reference,
            // description, state and property values are all set after that save. A final
            // `SaveOrUpdate` and the revision description close the import.
            var requirement = new Requirement(session);
            requirement.Package = targetPackage;
            requirement.Name = GetEntityName(specObject);
            requirement.StereoType = GetStereotypeByUuid(session, specTypeMapping.StereotypeUuid);
            requirement.ReqIfIdentifier = specObject.Identifier;
            requirement.ReqIfAlternativeID = specObject.AlternativeID != null ? specObject.AlternativeID.Identifier : null;
            requirement.Identifier = GenerateIdentifier(session, requirement, requirement.StereoType);
            session.Save(requirement);

            CreateReqIfExchangeReference(session, ImportContext.ReqIfExchange, requirement);
            SetDescValueToDomainElementProperty(requirement, specObject.Desc, specTypeMapping);
            SetDescValueToStereotypeProperty(session, requirement, requirement.StereoType, specObject.Desc, specTypeMapping, conflict);
            SetCurrentState(session, requirement.Instance, specObject.Values, specTypeMapping);
            MergeStereotypeProperties(session, specObject.Values, specObject.Type, conflict, requirement, specTypeMapping);

            SetDomainElementPropertyValues(requirement, specObject.Values, specTypeMapping);

            session.SaveOrUpdate(requirement);

            CreateRevisionService.SetStateChangedRevisionPointDesciptionFallBack(session, requirement.Instance, "ReqIF Import");
            return requirement;
        }

        private string GenerateIdentifier(RiaSession session, Requirement requirement, IStereoType stereoType)
        {
          return  IdentifierGeneration.GenerateIdentifier(session, stereoType, requirement.Instance, true);
        }

        private void SetDescValueToDomainElementProperty(object entity, string desc, SpecTypeMappingViewData specTypeMapping)
        {
            var descIdentifier = "id_E37F1ED2-19BC-4325-970A-7D3682D0672E";
            // The description mapping is found by a fixed attribute-definition identifier.
            var descAttribute = specTypeMapping.AttributeDefinitionMappings.Items.FirstOrDefault(cur => cur.AttributeDefinitionIdentifier == descIdentifier);
            // A missing, disabled or non-domain-property mapping leaves the description unset
            // without error.
            if (descAttribute == null || !descAttribute.IsMappingEnabled || !ReqIfAttributeHelper.IsMappedToDomainElementProperty(descAttribute))
            {
                return;
            }

            object parentObject;
            // The property name may be a path. `parentObject` receives the object that owns the
            // final property, and a path that resolves to nothing throws with the property name.
            var pi = PropertyHelper.GetPropertyInfo(entity, descAttribute.PropertyName, out parentObject);

            if (pi == null)
            {
                throw new Exception(string.Format("_MESSAGE_|ReqIfSupportComponent_Exceptions_DescMappingInvalid|{0}", descAttribute.PropertyName));
            }

            pi.SetValue(parentObject, desc, null); //first set value for DE-property
        }
    }
}
