/*
 * Checks whether a member given as signature text can be added to a class or parent object; the
 * CanAddResult says why not, and for the ...Exists results the out parameter hands back the
 * existing item.
 */
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;


namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    public interface ILanguageOptionsServer
    {
        CanAddResult CanAddAttribute(object classObject, string attributeSignature, out object existingAttribute);

        CanAddResult CanAddDelegate(object parentObject, string delegateSignature, out object existingDelegate);

        CanAddResult CanAddEnumeration(object parentObject, string enumerationSignature, out object existingEnumeration);

        CanAddResult CanAddEvent(object classObject, string eventSignature, out object existingEvent);

        CanAddResult CanAddClassMethod(object classObject, string methodSignature, out object existingMethod);

        CanAddResult CanAddClassProperty(object classObject, string propertySignature, out object existingProperty);
    }
}
