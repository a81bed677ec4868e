/*
 * Stores a generalisation's type arguments as one pipe-separated string in a hidden named code
 * "TypeArguments", and reads them back by splitting on '|'.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class IGeneralisationExtension
    {
        public static string[] GetTypeArguments(this IGeneralisation generalization)
        {
            var namedCode = generalization.GetNamedCode("TypeArguments");
            if (namedCode == null)
            {
                return null;
            }
            // If the stored string is empty, this returns one empty element rather than an empty
            // array.
            return namedCode.String.Split('|');
        }

        public static void SetTypeArguments(this IGeneralisation generalization, string[] typeArguments)
        {
            var namedCode = generalization.GetNamedCode("TypeArguments");
            // A null or empty array removes the stored code, so a later read returns null.
            if (typeArguments == null || typeArguments.Length < 1)
            {
                if (namedCode != null)
                {
                    namedCode.Remove();
                }
                return;
            }
            if (namedCode == null)
            {
                namedCode = generalization.CreateNamedCode("TypeArguments", true);
            }
            // Joins with '|', so {"A","B"} is stored as "A|B".
            namedCode.String = typeArguments.Aggregate(string.Empty, (acc, ta) => acc == string.Empty ? acc + ta : acc + "|" + ta);
        }
    }
}
