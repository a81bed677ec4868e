/*
 * Exercises the language server wrapper on unsaved entities and the modelling language loaded by
 * name. It covers building an entity into its signature tree, writing such a tree back onto an
 * entity, classifying attributes and methods, setting specifiers, querying the language's options,
 * writing signatures from templates, and naming types. Trees travel between the server and the
 * tests as flat lists; SyntaxTreeConverter turns them into syntax trees and back, and the tree
 * walkers read or build the named parts of a declaration. Each test builds its own entities, so
 * only the static language and the server lookup are shared.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer;
using Xunit;

namespace LanguageServer.Tests
{
    /// <summary>
    /// The language server as the entity extensions reach it: through LC's server wrapper, with the
    /// modelling language found in the application directory. Entities stay unsaved, so no
    /// database is needed.
    /// </summary>
    public class LanguageServerTests
    {
        /// <summary>
        /// Loaded once for the class; every test uses the same language object.
        /// </summary>
        private static readonly ILanguage Modeling = LC.GetLanguage("Modeling.Modeling");

        /// <summary>
        /// Fetched anew on each access rather than cached.
        /// </summary>
        private static ILanguageComponentsServerWrapper Server
        {
            get { return LC.GetLanguageComponentsServerWrapper(); }
        }

        /// <summary>
        /// Each call builds its own enumeration as owner, so values from different calls never
        /// share a parent.
        /// </summary>
        private static IEnumerationValue NewValue(string name, string value)
        {
            var enumeration = new IEnumeration { Name = "Color", TechnicalName = "Color" };
            var enumerationValue = new IEnumerationValue { Name = name, TechnicalName = name, Value = value };
            enumeration.AddItemToOwnedElements(enumerationValue);
            return enumerationValue;
        }

        /// <summary>
        /// Builds a declaration tree from its parts by starting a walker with no tree and setting
        /// Name and Init. The tree is then flattened into the list form the server takes.
        /// </summary>
        private static System.Collections.Generic.IList<object> DeclarationOf(string name, string init)
        {
            var walker = new EnumerationValueDeclTreeWalker(null, Modeling) { Name = name, Init = init };
            return SyntaxTreeConverter.SyntaxTreeToList(walker.Tree);
        }

        [Fact]
        public void AnEntityIsBuiltIntoItsDeclarationTree()
        {
            // The element type picks which declaration tree is built; here Red and 7 land in the
            // name and initialiser parts, as the walker reads them back.
            var tree = Server.ConstructSignatureTreeAsList(LanguageElementType.ENUMERATION_VALUE_DECLARATION, NewValue("Red", "7"), Modeling);

            var declaration = new EnumerationValueDeclTreeWalker(SyntaxTreeConverter.ListToSyntaxTree(tree), Modeling);
            Assert.Equal("Red", declaration.Name);
            Assert.Equal("7", declaration.Init);
        }

        [Fact]
        public void ADeclarationTreeIsWrittenBackOntoItsEntity()
        {
            var target = NewValue("Old", "1");

            // The server copies the tree's name onto both Name and TechnicalName, and its
            // initialiser onto Value.
            Server.ReverseSignature(null, LanguageElementType.ENUMERATION_VALUE_DECLARATION, target, Modeling, DeclarationOf("Red", "7"));

            Assert.Equal("Red", target.Name);
            Assert.Equal("Red", target.TechnicalName);
            Assert.Equal("7", target.Value);
        }

        [Fact]
        public void WrittenBackWithErrorsIgnoredTheEntityKeepsItsSemanticName()
        {
            var target = NewValue("Old", "1");

            // With IGNORE_ERRORS added to the element type, only the technical name is taken over
            // and Name stays Old.
            Server.ReverseSignature(null, LanguageElementType.ENUMERATION_VALUE_DECLARATION | LanguageElementType.IGNORE_ERRORS, target, Modeling, DeclarationOf("Red", "7"));

            Assert.Equal("Old", target.Name);
            Assert.Equal("Red", target.TechnicalName);
        }

        [Fact]
        public void AnAttributeMarkedConstIsAConstantAndOtherwiseAField()
        {
            var constant = new IAttribute { Name = "Max", TechnicalName = "Max" };
            // The const language property alone decides between constant and field; neither
            // attribute has a type set.
            constant.SetLanguageProperty("const", true);
            var field = new IAttribute { Name = "count", TechnicalName = "count" };

            Assert.Equal(LanguageElementType.CONSTANT, Server.GetBasicLanguageElementType(constant));
            Assert.Equal(LanguageElementType.FIELD, Server.GetBasicLanguageElementType(field));
        }

        [Fact]
        public void AProcedureIsToldApartFromAFunctionAndBuiltIntoAMethodDeclarationTree()
        {
            var procedure = new IMethod { Name = "Run", TechnicalName = "Run", Kind = MethodKind.METHODKIND_PROCEDURE };
            var function = new IMethod { Name = "Count", TechnicalName = "Count", Kind = MethodKind.METHODKIND_METHOD };
            // The procedure's basic type is combined with DECLARATION to choose the tree to build.
            var kind = Server.GetBasicLanguageElementType(procedure);

            var tree = Server.ConstructSignatureTreeAsList(kind | LanguageElementType.DECLARATION, procedure, Modeling);

            Assert.NotEqual(Server.GetBasicLanguageElementType(function), kind);
            // CreateTreeWalkerByRootTreeNode picks the walker from the tree's root, so getting a
            // MethodDeclTreeWalker shows that a method declaration was built.
            Assert.IsType<MethodDeclTreeWalker>(TreeWalker.CreateTreeWalkerByRootTreeNode(SyntaxTreeConverter.ListToSyntaxTree(tree), Modeling));
        }

        [Fact]
        public void ClearingOneSpecifierLeavesTheOthersSet()
        {
            var method = new IMethod { Name = "Run", TechnicalName = "Run" };
            Server.SetSpecifier(method, "static", true);
            Server.SetSpecifier(method, "abstract", true);

            // Specifier names match without regard to case: clearing STATIC removes the static set
            // above, and abstract stays set.
            Server.SetSpecifier(method, "STATIC", false);

            Assert.False(Server.IsSpecifierSet(method, "static"));
            Assert.True(Server.IsSpecifierSet(method, "abstract"));
        }

        [Fact]
        public void AnEventCannotBeAddedInALanguageWithoutEvents()
        {
            var cls = new IClass { Name = "Order", TechnicalName = "Order" };
            object existing;

            // The modelling language's options report the item type as not allowed, and no
            // existing item is handed out.
            var result = Server.LanguageOptionsServer(Modeling).CanAddEvent(cls, "event Changed", out existing);

            Assert.Equal(CanAddResult.ItemTypeNotAllowed, result);
            Assert.Null(existing);
        }

        [Fact]
        public void AMethodsSignatureIsWrittenByTheLanguagesTemplates()
        {
            // Only the package names a language. The constructor's signature is written in that
            // language because the constructor hangs below the package through the class.
            var package = new IPackage { Name = "Sales", TechnicalName = "Sales", AssignedLanguage = "Modeling.Modeling" };
            var cls = new IClass { Name = "Order", TechnicalName = "Order" };
            package.AddItemToOwnedElements(cls);
            var constructor = new IMethod { Name = "Order", TechnicalName = "Order", Kind = MethodKind.METHODKIND_CONSTRUCTOR, AccessType = AccessRight.ACCESS_PROTECTED_INTERNAL };
            cls.AddItemToOwnedElements(constructor);

            // The constructor gets no return type and takes the class name, and the access right
            // is written out as two words.
            Assert.Equal("protected internal Order()", constructor.GetSignature());
        }

        [Fact]
        public void TheTypeOfATypedAttributeIsItsTypesName()
        {
            var attribute = new IAttribute { Name = "customer", TechnicalName = "customer" };
            attribute.Type = new IClass { Name = "Customer", TechnicalName = "Customer" };

            // The attribute's type is an unsaved class, and that class's Name is what comes back.
            Assert.Equal("Customer", Server.GenerateType(Modeling, attribute));
        }
    }
}
