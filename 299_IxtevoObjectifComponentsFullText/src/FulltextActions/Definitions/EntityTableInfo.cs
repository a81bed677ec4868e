/*
 * Holds one table's numeric id, its name and the name of its primary key.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions
{
    
    public class EntityTableInfo
    {
            public long TableId { get; set; }

            public string TableName { get; set; }

            public string PrimaryKeyName { get; set; }
    }
}
