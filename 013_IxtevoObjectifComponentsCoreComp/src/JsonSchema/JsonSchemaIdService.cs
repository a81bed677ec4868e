/*
 * Turns a slash-separated schema id into its path segments below the root, either top down or
 * reversed; for example "#/a/b" gives a, b and b, a.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema
{
    public class JsonSchemaIdService
    {
        public const string RootSchemaId = "#";
        public const char SubSchemaIdSeparator = '/';

        public static string[] GetHierarchyTopDownFromSchemaId(string subSchemaId)
        {
            // Skip(1) drops the root segment, so an id with no separator, such as "#", yields an
            // empty array.
            return subSchemaId.Split(SubSchemaIdSeparator).Skip(1).ToArray();
        }

        public static string[] GetHierarchyBottomUpFromSchemaId(string subSchemaId)
        {
            return GetHierarchyTopDownFromSchemaId(subSchemaId).Reverse().ToArray();
        }

        public static string GetRootSchemaId()
        {
            return RootSchemaId;
        }
    }
}
