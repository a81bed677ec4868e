/*
 * Picks the ITypeMapper implementation for a target language: JAVA and CSHARP each get their own
 * mapper, and any other value is rejected.
 */
using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert;

namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils
{
    public class TypeMapperFactory
    {
        public static ITypeMapper Create(MappedLanguage targetLanguage)
        {
            ITypeMapper mapper = null;
            switch(targetLanguage)
            {
                case MappedLanguage.JAVA:
                    mapper = new JavaTypeMapper();
                    break;
                case MappedLanguage.CSHARP:
                    mapper = new CSharpTypeMapper();
                    break;
                // Any other enum value goes to RejectWithException.Always; the mapper stays null
                // if that call returns.
                default:
                    RejectWithException.Always("Unsupported target language in TypeMapperFactory.Create (" 
                                                + targetLanguage.ToString() + ")");
                    break;
            }
            return mapper;
        }
    }
}
