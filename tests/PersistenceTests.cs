/*
 * Tests the NHibernate repository against a SQLite file in the temp folder, and the builder that
 * turns repository configurations into NHibernate settings. Every persistence test shares one
 * repository whose schema is regenerated on first use. So work happens between BeginUnitOfWork and
 * EndUnitOfWork, ids are read back from saved entities, and a test that drops the schema must
 * rebuild it before it returns. WidgetMap is the one mapping the configuration lists, by its
 * assembly-qualified name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldeLor.Core.Persistence.Configuration;
using CaldeLor.Core.Persistence.Configuration.NHibernateConfigurations;
using CaldeLor.Core.Persistence.Configuration.NHibernateConfigurations.Configurations;
using CaldeLor.Core.Persistence.NHibernatePersistence;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;
using Xunit;

namespace ZALVOVEL.Tests
{
    public class Widget
    {
        /// <summary>
        /// Members are virtual so NHibernate can proxy the entity for lazy loading.
        /// </summary>
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
    }

    public class WidgetMap : ClassMapping<Widget>
    {
        public WidgetMap()
        {
            // Native generation lets the database pick the id, so Id is known only after a save.
            Id(x => x.Id, m => m.Generator(Generators.Native));
            Property(x => x.Name);
        }
    }

    /// <summary>One SQLite file repository shared by every persistence test (the helper is static).</summary>
    public static class TestRepository
    {
        public static readonly SQLiteConfiguration Configuration = new SQLiteConfiguration(
            "Data Source=" + Path.Combine(Path.GetTempPath(), "zalvovel-tests.db") + ";Version=3",
            SessionContext.ThreadStatic, false, new[] { typeof(WidgetMap).AssemblyQualifiedName });

        /// <summary>
        /// Lazy builds the repository once, on first use by any test, and RegenerateSchema clears
        /// rows left in the file by earlier runs.
        /// </summary>
        private static readonly Lazy<NHibernateRepository> repository = new Lazy<NHibernateRepository>(() =>
        {
            var r = new NHibernateRepository(Configuration);
            r.RegenerateSchema();
            return r;
        });

        public static NHibernateRepository Repository { get { return repository.Value; } }
    }

    public class PersistenceTests
    {
        private readonly NHibernateRepository repository = TestRepository.Repository;

        [Fact]
        public void SavedEntityIsReadBackInTheNextUnitOfWork()
        {
            repository.BeginUnitOfWork();
            // Save hands back the entity with its generated id, and EndUnitOfWork commits it so
            // the next unit can read it.
            var saved = repository.Save(new Widget { Name = "first" });
            repository.EndUnitOfWork();

            repository.BeginUnitOfWork();
            var read = repository.Get<Widget>(saved.Id);
            // Each unit opens a new session, so the read is a different instance from the one
            // saved.
            Assert.NotSame(saved, read);
            Assert.Equal("first", read.Name);
            Assert.Contains(repository.Query<Widget>().ToList(), w => w.Id == saved.Id);
            repository.EndUnitOfWork();

            // A unit begun inside another joins its session, whose work the first end commits.
            repository.BeginUnitOfWork();
            var outer = repository.Save(new Widget { Name = "outer" });
            repository.BeginUnitOfWork();
            repository.EndUnitOfWork();
            Assert.Throws<InvalidOperationException>(() => repository.EndUnitOfWork());
            repository.BeginUnitOfWork();
            Assert.Equal("outer", repository.Get<Widget>(outer.Id).Name);
            repository.EndUnitOfWork();
        }

        [Fact]
        public void RepositoryMembersWorkInsideUnitsOfWork()
        {
            repository.BeginUnitOfWork();
            var saved = repository.SaveMany(new[] { new Widget { Name = "a" }, new Widget { Name = "b" }, new Widget { Name = "c" } }).ToList();
            // ForceCommit commits mid-unit without ending it, so the same session carries on.
            repository.ForceCommit();
            // Saving with true merges a detached Widget carrying an existing id; the session
            // already tracks that row, so saved[0] comes back, renamed a2.
            var merged = repository.Save(new Widget { Id = saved[0].Id, Name = "a2" }, true);
            Assert.Same(saved[0], merged);
            repository.EndUnitOfWork();

            repository.BeginUnitOfWork();
            var ids = saved.Select(w => w.Id).ToList();
            // GetMany returns the widgets here in the order of the ids given.
            Assert.Equal(new[] { "a2", "b", "c" }, repository.GetMany<Widget>(ids).Select(w => w.Name));
            Assert.Equal("b", repository.Get<Widget>(ids[1], true).Name);
            Assert.True(repository.FindAll(typeof(Widget)).Count >= 3);
            var evicted = repository.Get<Widget>(ids[2]);
            // Evicting detaches the widget, so the name change below is never flushed and c is
            // still read back later.
            repository.Evict(evicted);
            evicted.Name = "not saved";
            repository.Delete(repository.Get<Widget>(ids[0]));
            // Deleting by id returns the id it deleted.
            Assert.Equal(ids[1], repository.Delete<Widget>(ids[1]));
            repository.EndUnitOfWork();

            repository.BeginUnitOfWork();
            Assert.Null(repository.Get<Widget>(ids[0]));
            Assert.Null(repository.Get<Widget>(ids[1]));
            Assert.Equal("c", repository.Get<Widget>(ids[2]).Name);
            repository.DeleteMany<Widget>(new[] { ids[2] });
            repository.EndUnitOfWork();

            repository.BeginUnitOfWork();
            // Filtering on this test's ids keeps widgets saved by other tests out of the check.
            Assert.Empty(repository.Query<Widget>().Where(w => ids.Contains(w.Id)).ToList());
            repository.EndUnitOfWork();
        }

        [Fact]
        public void SessionOutsideAUnitOfWorkIsRefusedAndASecondDisposeIsHarmless()
        {
            // Without a unit of work there is no session, so a read and an end both throw
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => repository.Get<Widget>(1));
            Assert.Throws<InvalidOperationException>(() => repository.EndUnitOfWork());

            var other = new NHibernateRepository(TestRepository.Configuration);
            // A second Dispose does nothing, and another repository can still be built afterwards.
            other.Dispose();
            other.Dispose();
            new NHibernateRepository(TestRepository.Configuration);
        }

        [Fact]
        public void SchemaIsRegeneratedWithSeedAndDropped()
        {
            repository.BeginUnitOfWork();
            repository.Save(new Widget { Name = "gone" });
            repository.EndUnitOfWork();

            // Regenerating with a seed and batch size stores them in the static
            // CaldeLorHighLowValues and wipes saved rows.
            repository.RegenerateSchema(10, 50);
            Assert.Equal(10, CaldeLor.Core.Persistence.Generators.HighLow.CaldeLorHighLowValues.HighLowSeed);
            Assert.Equal(50, CaldeLor.Core.Persistence.Generators.HighLow.CaldeLorHighLowValues.HighLowBatchSize);
            repository.BeginUnitOfWork();
            Assert.Empty(repository.Query<Widget>().ToList());
            repository.EndUnitOfWork();

            repository.DropSchema();
            repository.BeginUnitOfWork();
            Assert.ThrowsAny<Exception>(() => repository.Query<Widget>().ToList());
            repository.EndUnitOfWork();
            // Dropped tables make queries fail, so the schema is rebuilt here for the other tests
            // that share this repository.
            repository.RegenerateSchema();
        }
    }

    public class ConfigurationTests
    {
        /// <summary>
        /// Supplies any property set with a fixed connection string, so the builder can be fed
        /// incomplete or altered settings.
        /// </summary>
        private class PartialConfiguration : IRepositoryConfiguration
        {
            public string ConnectionString { get { return "x"; } }
            public IDictionary<string, string> Properties { get; set; }
        }

        [Fact]
        public void ConfigurationsBecomeNHibernateConfigurations()
        {
            // SessionContext values become NHibernate setting names: ThreadStatic gives
            // thread_static and Web gives web.
            var sqlite = NHibernateConfigurationBuilder.GetNHibernateConfiguration(TestRepository.Configuration);
            Assert.Equal("NHibernate.Dialect.SQLiteDialect", sqlite.Properties["dialect"]);
            Assert.Equal("thread_static", sqlite.Properties["current_session_context_class"]);
            Assert.Equal(TestRepository.Configuration.ConnectionString, sqlite.Properties["connection.connection_string"]);

            // The configuration's own dialect overrides the dialect in the extra dictionary, other
            // extras pass through, and mapping type names land under MappingTypeNames.
            var sqlServer = NHibernateConfigurationBuilder.GetNHibernateConfiguration(new SqlServer2008Configuration(
                "Server=.", SessionContext.Web, true, new[] { "A" }, new Dictionary<string, string> { { "dialect", "other" }, { "extra", "1" } }));
            Assert.Equal("NHibernate.Dialect.MsSql2008Dialect", sqlServer.Properties["dialect"]);
            Assert.Equal("web", sqlServer.Properties["current_session_context_class"]);
            Assert.Equal("1", sqlServer.Properties["extra"]);
            Assert.Equal("A", sqlServer.Properties["MappingTypeNames"]);
        }

        [Fact]
        public void MissingSettingsAndUnknownSessionContextAreRefused()
        {
            // An empty connection string is refused as the configuration is built, before any
            // NHibernate setup.
            Assert.Throws<InvalidOperationException>(() => new SQLiteConfiguration("", SessionContext.Call, false, new string[0]));
            Assert.Throws<ArgumentNullException>(() => NHibernateConfigurationBuilder.GetNHibernateConfiguration(null));
            var settings = new Dictionary<string, string>(TestRepository.Configuration.Properties);
            settings.Remove("dialect");
            Assert.Throws<InvalidOperationException>(() => NHibernateConfigurationBuilder.GetNHibernateConfiguration(new PartialConfiguration { Properties = settings }));
            settings = new Dictionary<string, string>(TestRepository.Configuration.Properties);
            // The builder refuses a session-context setting it does not recognise, such as the
            // already-translated thread_static.
            settings["current_session_context_class"] = "thread_static";
            Assert.Throws<ArgumentException>(() => NHibernateConfigurationBuilder.GetNHibernateConfiguration(new PartialConfiguration { Properties = settings }));
        }
    }
}
