/*
 * Marks view model properties as customizable collections and finds them at runtime.
 * GetCollections reflects over a form control view model's properties through ReflectionService.
 * It keeps those that carry this attribute, inherited ones included, and yields each of their
 * values that is an IEnumerable. The identifier property name given to the constructor is only
 * stored and exposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    /// <summary>
    /// Attribute for customizable collections.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CustomizableCollectionAttribute : Attribute
    {
        private readonly string _identifierPropertyName;

        public CustomizableCollectionAttribute(string identifierPropertyName)
        {
            _identifierPropertyName = identifierPropertyName;
        }       

        /// <summary>
        /// Gets the collections of the specified form control view model.
        /// </summary>
        /// <param name="formControlViewModel">The form control view model.</param>
        /// <returns>IEnumerable&lt;IEnumerable&gt;.</returns>
        public static IEnumerable<IEnumerable> GetCollections(FormControlViewModel formControlViewModel)
        {
            // Because this is an iterator, nothing here runs until the result is enumerated, so a
            // null argument throws at the first MoveNext rather than at the call.
            Type type = formControlViewModel.GetType();

            if (typeof(FormControlViewModel).IsAssignableFrom(type))
            {
                IEnumerable<System.Reflection.PropertyInfo> properties = ReflectionService.GetProperties(type);
                foreach (System.Reflection.PropertyInfo propertyInfo in properties)
                {
                    if (ReflectionService.GetCustomAttributes(propertyInfo, typeof(CustomizableCollectionAttribute), true).Any())
                    {
                        // A null property value or a value that is not an IEnumerable fails the
                        // pattern match and is skipped, so the sequence holds only non-null
                        // collections.
                        if (propertyInfo.GetValue(formControlViewModel, null) is IEnumerable collection)
                            yield return collection;
                    }
                }
            }
        }

        public string IdentifierPropertyName => _identifierPropertyName;
    }
}
