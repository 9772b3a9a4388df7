/*
 * Runs NHibernate's SchemaExport against the injected configuration to rebuild or drop the
 * database schema. All three public operations go through one helper, which both prints the DDL
 * script and executes it.
 */
using NHibernate.Cfg;
using NHibernate.Tool.hbm2ddl;
using CaldeLor.Core.Persistence.Generators.HighLow;

namespace CaldeLor.Core.Persistence.SchemaTool.NHibernateTool
{
    using Configuration = NHibernate.Cfg.Configuration;

    public class SchemaGenerator : ISchemaGenerator
    {
        private readonly Configuration configuration;

        public SchemaGenerator(Configuration configuration)
        {
            this.configuration = configuration;
        }

        public void RegenerateSchema()
        {
            ExecuteExport(true, true, false);
        }

        /// <summary>
        /// The static high-low values are assigned before the export runs, so the schema build sees
        /// them, and they stay set afterwards.
        /// </summary>
        public void RegenerateSchema(int highLowSeed, int highLowBatchSize)
        {
            CaldeLorHighLowValues.HighLowSeed = highLowSeed;
            CaldeLorHighLowValues.HighLowBatchSize = highLowBatchSize;
            
            ExecuteExport(true, true, false);
        }
        
        public void DropSchema()
        {
            ExecuteExport(true, true, true);
        }

        private void ExecuteExport(bool script, bool export, bool justDrop)
        {
            // Execute writes the script to the console when script is true and runs it against the
            // database when export is true. With justDrop false it drops and then creates the
            // schema, and with justDrop true it only drops.
            new SchemaExport(configuration).Execute(script, export, justDrop);
        }
    }
}
