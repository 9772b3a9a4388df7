/*
 * Owns the one NHibernate configuration and session factory for the process, kept in static fields
 * so every helper instance and the static schema methods share them. The first construction reads
 * the semicolon-separated MappingTypeNames setting, initializes the high-low key values, builds
 * the configuration from the mapping assemblies, and then builds the factory from that
 * configuration; later constructions reuse the factory. A unit of work opens a session, starts a
 * transaction on it and binds it to NHibernate's current-session context, and the Session property
 * hands out that bound session. Disposing closes and clears the factory, so the next construction
 * rebuilds everything.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Cfg.MappingSchema;
using NHibernate.Context;
using NHibernate.Mapping.ByCode;
using CaldeLor.Core.Persistence.Configuration;
using CaldeLor.Core.Persistence.Configuration.NHibernateConfigurations;
using CaldeLor.Core.Persistence.Generators.HighLow;
using CaldeLor.Core.Persistence.SchemaTool;
using CaldeLor.Core.Persistence.SchemaTool.NHibernateTool;

namespace CaldeLor.Core.Persistence.NHibernatePersistence
{
    using Configuration = NHibernate.Cfg.Configuration;

    internal class NHibernateHelper : IDisposable
    {
        /// <summary>
        /// Shared across instances and used as the lock object in the constructor and in
        /// InitializeHighLowValues, so concurrent initializations are serialized.
        /// </summary>
        private static readonly CaldeLorHighLowValues HighLowValues = new CaldeLorHighLowValues();

        /// <summary>
        /// Type names from the MappingTypeNames property; each one only locates an assembly whose
        /// exported types are scanned for mappings.
        /// </summary>
        private static string[] mappingTypeNames;

        /// <summary>
        /// Overwritten by every construction, even when the factory already exists, and read later
        /// by high-low initialization and configuration building.
        /// </summary>
        private static IRepositoryConfiguration repositoryConfiguration;

        private static ISessionFactory sessionFactory;

        private static Configuration configuration;

        private readonly object helperLock = new object();

        internal NHibernateHelper(IRepositoryConfiguration repositoryConfiguration)
        {
            // Helpers constructed at the same time take turns, so only one of them builds the factory.
            lock (HighLowValues)
            {
                NHibernateHelper.repositoryConfiguration = repositoryConfiguration;
                // A value such as "Ns.FirstMap, FirstAsm;Ns.SecondMap, SecondAsm" yields two
                // names, each resolved later in GetMappingClass.
                mappingTypeNames = repositoryConfiguration.Properties["MappingTypeNames"].Split(';');

                // Building happens on the first construction, or the first one after Dispose
                // cleared the factory. BuildSessionFactory reads the configuration that
                // BuildConfiguration sets, so the two calls must stay in this order.
                if (sessionFactory == null)
                {
                    // Ensure the HighLow values have been retrieved and initialized before the configuration and session factory creations.
                    InitializeHighLowValues(false);
                    BuildConfiguration();
                    BuildSessionFactory();
                }
            }

            // Each instance gets a fresh id, even when the shared factory was reused.
            Id = Guid.NewGuid();
        }

        internal static ISessionFactory SessionFactory
        {
            get
            {
                return sessionFactory;
            } 

            set
            {
                sessionFactory = value;
            }
        }

        internal Guid Id { get; private set; }

        /// <summary>
        /// Nesting depth of units of work for this instance; Session refuses to hand out a session
        /// while it is zero.
        /// </summary>
        internal int UnitOfWorkCount { get; set; }

        /// <summary>
        /// Sure 'BeginUnitOfWork' is correct, spell checker. The message is localized to the current culture.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "BeginUnitOfWork", Justification = "The error message is correct as is.")]
        internal ISession Session
        {
            get
            {
                ISession session = null;

                if (UnitOfWorkCount > 0)
                {
                    // If the depth is positive but no session is bound in this context,
                    // BeginUnitOfWork opens and binds a new one with a transaction, and also
                    // raises UnitOfWorkCount by one.
                    if (!CurrentSessionContext.HasBind(sessionFactory))
                    {
                        BeginUnitOfWork();
                    }

                    session = sessionFactory.GetCurrentSession();
                }
                else
                {
                    const string ErrorText = "An attempt to create a session was made outside a unit of work. BeginUnitOfWork must be called before attempting to create a session.";
                    throw new InvalidOperationException(ErrorText);
                }

                return session;
            }
        }

        private static Configuration Configuration
        {
            get
            {
                return configuration;
            }
        }

        public void Dispose()
        {
            // Clears the shared static state, not just this instance's, so every other helper
            // loses the factory as well.
            configuration = null;
            if (SessionFactory != null)
            {
                if (!SessionFactory.IsClosed)
                {
                    SessionFactory.Close();
                }

                sessionFactory = null;
            }
        }

        internal static void RegenerateSchema()
        {
            // Reinitialize high low to avoid any valid key values that may have be consume by the schema export.
            InitializeHighLowValues(true);

            ISchemaGenerator tool = new SchemaGenerator(Configuration);
            tool.RegenerateSchema();
        }

        internal static void RegenerateSchema(int highLowSeed, int highLowBatchSize)
        {
            // These static settings are assigned before initialization so the reinitialized values
            // use the new seed and batch size.
            CaldeLorHighLowValues.HighLowSeed = highLowSeed;
            CaldeLorHighLowValues.HighLowBatchSize = highLowBatchSize;

            // Reinitialize high low to avoid any valid key values that may have be consume by the schema export.
            InitializeHighLowValues(true);

            ISchemaGenerator tool = new SchemaGenerator(Configuration);
            tool.RegenerateSchema(highLowSeed, highLowBatchSize);
        }

        internal static void DropSchema()
        {
            InitializeHighLowValues(true);
            ISchemaGenerator tool = new SchemaGenerator(Configuration);
            tool.DropSchema();
        }

        internal void BeginUnitOfWork()
        {
            // A unit begun while a session is bound in this context joins that session and its
            // transaction instead of replacing it; the next EndUnitOfWork commits and closes it.
            if (CurrentSessionContext.HasBind(sessionFactory))
            {
                lock (helperLock)
                {
                    UnitOfWorkCount++;
                }

                return;
            }

            // The session and transaction are opened before the count is raised and the session is
            // bound, so if either call throws, the count is unchanged and nothing is bound.
            var session = sessionFactory.OpenSession();
            session.BeginTransaction();

            lock (helperLock)
            {
                UnitOfWorkCount++;
            }

            CurrentSessionContext.Bind(session);
        }

        internal void EndUnitOfWork()
        {
            // The session is unbound on every call, whatever the nesting depth, so any
            // EndUnitOfWork commits and closes the shared session while outer units are still
            // counted.
            var session = CurrentSessionContext.Unbind(sessionFactory);

            // This guard keeps the count from going below zero when EndUnitOfWork runs without a
            // matching begin.
            if (UnitOfWorkCount >= 1)
            {
                lock (helperLock)
                {
                    UnitOfWorkCount--;
                }
            }

            try
            {
                // InvalidOperationException is thrown when nothing was bound, the session is
                // closed, or its transaction is no longer active; the finally block still closes
                // any open session.
                if (session != null && session.IsOpen && session.Transaction.IsActive)
                {
                    try
                    {
                        session.Transaction.Commit();
                    }
                    catch (Exception)
                    {
                        // A failed commit is rolled back and the original exception is rethrown,
                        // and the finally block then closes the session.
                        session.Transaction.Rollback();
                        throw;
                    }
                }
                else
                {
                    throw new InvalidOperationException("No transaction is associated with the session.");
                }
            }
            finally
            {
                if (session != null)
                {
                    if (session.IsOpen)
                    {
                        session.Close();
                    }

                    session = null;
                }
            }
        }

        /// <summary>
        /// Sure 'NHibernate' is correct, spell checker. The message is localized to the current culture.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "NHibernate", Justification = "The error message is correct as is.")]
        private static void BuildConfiguration()
        {
            try
            {
                // The base configuration comes from the repository settings, and the compiled
                // mappings are added onto it. Any failure in either step is wrapped in
                // InvalidOperationException with the original exception as inner exception.
                configuration = NHibernateConfigurationBuilder.GetNHibernateConfiguration(repositoryConfiguration);

                HbmMapping mappings = GetMappings();
                configuration.AddDeserializedMapping(mappings, null);
            }
            catch (Exception e)
            {
                const string ErrorText = "The NHibernate configuration was unable to be created. See the inner exception for more detail.";
                throw new InvalidOperationException(ErrorText, e);
            }
        }

        [ExcludeFromCodeCoverage]
        private static HbmMapping GetMappings()
        {
            ModelMapper modelMapper = new ModelMapper();
            var numberOfMappings = 0;

            foreach (string typeName in mappingTypeNames)
            {
                Type mappingClass = GetMappingClass(typeName);

                // Every exported type of the assembly that holds the named class goes to the
                // mapper. Two names in the same assembly add that assembly's types twice.
                modelMapper.AddMappings(Assembly.GetAssembly(mappingClass).GetExportedTypes());
                numberOfMappings++;
            }

            // This counts type names processed, not maps found.
            if (numberOfMappings == 0)
            {
                throw new InvalidOperationException("Unable to find any maps in the supplied mapping assemblies.");
            }

            // Only entity mappings added explicitly above are compiled into the result.
            HbmMapping mapping = modelMapper.CompileMappingForAllExplicitlyAddedEntities();
            return mapping;
        }

        /// <summary>
        /// Sure 'NHibernate' and 'BuildSessionFactory' are correct, spell checker. The message is localized to the current culture.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "NHibernate", Justification = "The error message is correct as is.")]
        [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "BuildSessionFactory", Justification = "The error message is correct as is.")]
        [ExcludeFromCodeCoverage]
        private static void BuildSessionFactory()
        {
            try
            {
                sessionFactory = Configuration.BuildSessionFactory();
            }
            catch (Exception e)
            {
                const string ErrorText = "The NHibernate call to BuildSessionFactory() failed. Please verify your mappings are correct. See the inner exception for more detail.";
                throw new InvalidOperationException(ErrorText, e);
            }
        }

        [ExcludeFromCodeCoverage]
        private static Type GetMappingClass(string typeName)
        {
            Type mappingClass;
            try
            {
                // Type.GetType returns null instead of throwing when the name is not found. A name
                // without an assembly part is searched only in the calling assembly and mscorlib,
                // which is why the message suggests an assembly-qualified name.
                mappingClass = Type.GetType(typeName);
                if (mappingClass == null)
                {
                    const string ErrorText = "The mapping type name '{0}' could not be found. Verify the name is correct, if so try using the assembly-qualified name.";
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ErrorText, typeName));
                }
            }
            catch (TypeLoadException tle)
            {
                const string ErrorText = "The mapping class '{0}' is not valid. Unable to configure the persistence configuration.";
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ErrorText, typeName), tle);
            }

            return mappingClass;
        }

        private static void InitializeHighLowValues(bool regenerateSchema)
        {
            // Monitor locks are reentrant, so this succeeds when called from the constructor,
            // which already holds the same lock.
            lock (HighLowValues)
            {
                HighLowValues.Initialize(regenerateSchema, repositoryConfiguration);
            }
        }
    }
}
