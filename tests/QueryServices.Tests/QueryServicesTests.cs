/*
 * Checks filtering by a subtype predicate through FilterService.ApplyFilter, and JSON checking
 * with JsonSchemaJsonValidator and JsonSchemaValidator. A valid document or schema passes without
 * a result, and a mismatch throws JsonSchemaValidationException.
 */
namespace QueryServices.Tests
{
    using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices.RiaFilter;

    using Xunit;

    public class QueryServicesTests
    {
        [Fact]
        public void APredicateConditionKeepsOnlyTheElementsOfTheSubtypeItNames()
        {
            var requirement = new IDomainElement { SubtypeName = "Ixtevo.Requirement" };
            var risk = new IDomainElement { SubtypeName = "Ixtevo.Risk" };
            // With CollectionName "*", the filter is expected to apply even though ApplyFilter is
            // given a null collection name.
            var filter = new Filter { CollectionName = "*", Condition = new PredicateCondition { PredicateType = "HasSubtypeName", Param = "Ixtevo.Requirement" } };

            var kept = FilterService.ApplyFilter(new object[] { requirement, risk }, null, new[] { filter });

            // Only the element whose SubtypeName equals the parameter is kept.
            Assert.Equal(new object[] { requirement }, kept);
        }

        [Fact]
        public void AnExtensionsJsonIsRefusedWhereItGivesTextForAnIntegerOfItsSchema()
        {
            const string schema = "{ \"type\": \"object\", \"properties\": { \"Priority\": { \"type\": \"integer\" } } }";
            var validator = new JsonSchemaJsonValidator();

            // A matching document returns without throwing, and there is no other result to check.
            validator.ValidateJson("{ \"Priority\": 3 }", schema);
            Assert.Throws<JsonSchemaValidationException>(() => validator.ValidateJson("{ \"Priority\": \"high\" }", schema));
        }

        [Fact]
        public void AnExtensionsJsonIsRefusedWhereItLacksARequiredEnumOfItsSchema()
        {
            const string schema = "{ \"type\": \"object\", \"properties\": { \"Status\": { \"enum\": [ \"Open\", \"Closed\" ] } }, \"required\": [ \"Status\" ] }";
            var validator = new JsonSchemaJsonValidator();

            validator.ValidateJson("{ \"Status\": \"Open\" }", schema);
            // An empty object lacks the required Status, so it throws even though it holds no
            // wrong value.
            Assert.Throws<JsonSchemaValidationException>(() => validator.ValidateJson("{ }", schema));
        }

        [Fact]
        public void ASchemaIsRefusedWhereTwoPropertiesUnderAPropertyWithoutIdShareAnId()
        {
            // A and B share the $id x under Owner, which has no $id of its own, so
            // ValidateSchemaIds refuses the schema.
            const string schema = "{ \"type\": \"object\", \"properties\": { \"Owner\": { \"type\": \"object\", \"properties\": { \"A\": { \"$id\": \"x\", \"type\": \"string\" }, \"B\": { \"$id\": \"x\", \"type\": \"string\" } } } } }";

            Assert.Throws<JsonSchemaValidationException>(() => new JsonSchemaValidator(schema).ValidateSchemaIds());
        }
    }
}
