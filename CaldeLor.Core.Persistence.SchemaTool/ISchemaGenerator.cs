/*
 * Contract for rebuilding or dropping a database schema, optionally with high-low settings.
 */
namespace CaldeLor.Core.Persistence.SchemaTool
{
    public interface ISchemaGenerator
    {
        void RegenerateSchema();
        void RegenerateSchema(int highLowSeed, int highLowBatchSize);
        void DropSchema();
    }
}
