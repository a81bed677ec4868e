/*
 * Walks a context element along a JSON schema to find the files and directories that need
 * uploading. Each public call first starts a fresh circular-reference tracker and then recurses
 * through every schema property. A matching virtual property that needs attachment transfer is
 * recorded together with the element it belongs to. Ordinary properties are read through the first
 * fitting property resolver and followed into nested objects and collection items. Finally the
 * collected properties are filtered by file or directory kind, and each is asked for the product
 * to upload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Abstractions;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Constants;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer
{
    public class ExtensionSchemaAttachmentPropertyDetector
    {
        /// <summary>
        /// Pairs a found property with the object it was found on, because GetFileToUpload and
        /// GetDirectoryToUpload take that object as their context.
        /// </summary>
        private class AttachmentTransferPropertyWithContext
        {
            public IAttachmentTransferRequiringProperty Property { get; set; }
            public object Context { get; set; }
        }
        
        private readonly List<IPropertyResolver> _propertyResolvers;
        /// <summary>
        /// Replaced at the start of each public call, so visits from an earlier search do not carry
        /// into the next one; the recursive helpers expect it to be set already.
        /// </summary>
        private JsonSchemaCircularReferenceProtection _circularReferenceProtection;

        public ExtensionSchemaAttachmentPropertyDetector(IEnumerable<IPropertyResolver> propertyResolvers)
        {
            // Copied into a list once; order matters because GetPropertyValue uses the first
            // resolver that claims a property.
            _propertyResolvers = propertyResolvers.ToList();
        }
        
        public ICollection<FileProduct> FindFilesRequiringUpload(RiaSession session, object contextElement, IEnumerable<JsonSchemaProperty> jsonSchemaProperties)
        {
            _circularReferenceProtection = new JsonSchemaCircularReferenceProtection();
            // Distinct runs over the results of all top-level schema properties, so a product
            // returned through several properties appears once in the list.
            return jsonSchemaProperties.SelectMany(schemaProperty =>
                FindPropertiesRequiringAttachmentTransfer(session, contextElement, schemaProperty)
                    .Where(fp => fp.Property is IFileTransferRequiringProperty)
                    .Select(fp => ((IFileTransferRequiringProperty)fp.Property).GetFileToUpload(session, fp.Context)))
                .Distinct()
                .ToList();
        }
        
        public ICollection<DirectoryProduct> FindDirectoriesRequiringUpload(RiaSession session, object contextElement, IEnumerable<JsonSchemaProperty> jsonSchemaProperties)
        {
            _circularReferenceProtection = new JsonSchemaCircularReferenceProtection();
            return jsonSchemaProperties.SelectMany(schemaProperty =>
                    FindPropertiesRequiringAttachmentTransfer(session, contextElement, schemaProperty)
                        .Where(fp => fp.Property is IDirectoryTransferRequiringProperty)
                        .Select(fp => ((IDirectoryTransferRequiringProperty)fp.Property).GetDirectoryToUpload(session, fp.Context)))
                .Distinct()
                .ToList();
        }

        private IEnumerable<AttachmentTransferPropertyWithContext> FindPropertiesRequiringAttachmentTransfer(RiaSession session, object contextElement, IEnumerable<JsonSchemaProperty> schemaProperties)
        {
            return schemaProperties.SelectMany(schemaProperty => FindPropertiesRequiringAttachmentTransfer(session, contextElement, schemaProperty));
        }

        private IEnumerable<AttachmentTransferPropertyWithContext> FindPropertiesRequiringAttachmentTransfer(RiaSession session, object contextElement, JsonSchemaProperty schemaProperty)
        {
            List<AttachmentTransferPropertyWithContext> filePropertiesWithContext = new List<AttachmentTransferPropertyWithContext>();
            
            // A virtual property matches when its PropertyName equals the schema property's
            // artifact-aware key, the same key that GetPropertyValue uses.
            var virtualPropertyMatchingSchemaProperty = 
                GetVirtualSchemaPropertiesRequiringAttachmentTransfer(contextElement.GetType())
                    .FirstOrDefault(vp => vp.PropertyName.Equals(schemaProperty.GetArtifactAwarePropertyKey()));
            
            // The pattern test also fails when nothing matched (null). A match is recorded with
            // the current element as its context and is not descended into.
            if (virtualPropertyMatchingSchemaProperty is IAttachmentTransferRequiringProperty fileRequiringVirtualProperty)
            {
                filePropertiesWithContext.Add(new AttachmentTransferPropertyWithContext
                {
                    Property = fileRequiringVirtualProperty,
                    Context = contextElement
                });
            }
            else if(schemaProperty.Name != ExtensionPropertyName.TempRefId)
            {
                // The TempRefId property is skipped entirely. For any other property the value is
                // read, and a referenced schema, when present, replaces the property's own
                // definition when deciding how to descend.
                object propertyValue = GetPropertyValue(contextElement, schemaProperty);
                JsonSchemaProperty actualSchemaDefinition = schemaProperty.ReferencedSchema ?? schemaProperty;

                // Runs before any descent, so the tracker sees this element and property before
                // any of its children.
                _circularReferenceProtection.VisitNode(contextElement, schemaProperty, propertyValue);

                // An object value is searched against the resolved schema's sub-properties and
                // becomes the new context element.
                if (propertyValue != null && actualSchemaDefinition.IsOfObjectType())
                {
                    filePropertiesWithContext.AddRange(FindPropertiesRequiringAttachmentTransfer(session, propertyValue, actualSchemaDefinition.SubProperties));
                }
                
                // A definition can pass both this check and the object check; the value is then
                // searched both as an object and as a collection.
                if (propertyValue != null && actualSchemaDefinition.IsOfEnumerableType())
                {
                    var enumeration = propertyValue as IEnumerable;
                    
                    // The item schema comes from the ItemDefinition of actualSchemaDefinition. The
                    // item's referenced schema wins over its inline
                    // sub-properties.
                    var itemSchemaDefinition =
                        actualSchemaDefinition.ItemDefinition.ReferencedSchema != null
                            ? actualSchemaDefinition.ItemDefinition.ReferencedSchema.SubProperties
                            : actualSchemaDefinition.ItemDefinition.SubProperties;
                    
                    // Values that are not IEnumerable, and item definitions without
                    // sub-properties, are skipped. Each item becomes its own context element, so a
                    // list of three items runs the item schema three times.
                    if (enumeration != null && itemSchemaDefinition != null)
                    {
                        foreach (var item in enumeration)
                        {
                            filePropertiesWithContext.AddRange(FindPropertiesRequiringAttachmentTransfer(session, item, itemSchemaDefinition));
                        }
                    }
                }
            }

            return filePropertiesWithContext;
        }

        private IEnumerable<IVirtualExtensionSchemaProperty> GetVirtualSchemaPropertiesRequiringAttachmentTransfer(Type contextElementType)
        {
            return VirtualExtensionSchemaPropertyService.GetVirtualProperties(contextElementType)
                .Where(p => p is IAttachmentTransferRequiringProperty);
        }

        private object GetPropertyValue(object contextElement, JsonSchemaProperty schemaProperty)
        {
            var pascalCasePropertyName = schemaProperty.GetArtifactAwarePropertyKey();
            
            // The first resolver in constructor order that accepts both the element and the key
            // wins.
            var propertyResolver = _propertyResolvers.FirstOrDefault(pr => pr.CanResolveProperty(contextElement, pascalCasePropertyName));

            // If no resolver can read a schema property, the whole search stops with a validation
            // exception. Its message is a pipe-separated localization key, followed by the plain
            // property key and the element's type name.
            if (propertyResolver == null)
            {
                throw new JsonSchemaValidationException($"_MESSAGE_|ExtensionService_Exceptions_JsonSchemaValidation_PropertyDoesNotExist|{schemaProperty.GetPropertyKey()}|{contextElement.GetType().Name}");
            }

            return propertyResolver.GetPropertyValue(contextElement, pascalCasePropertyName);
        }
    }
}
