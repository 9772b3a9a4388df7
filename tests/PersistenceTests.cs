using System;
using System.IO;
using System.Linq;
using CaldeLor.Core.Persistence.Configuration;
using CaldeLor.Core.Persistence.Configuration.NHibernateConfigurations.Configurations;
using CaldeLor.Core.Persistence.NHibernatePersistence;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;
using Xunit;

namespace ZALVOVEL.Tests
{
    public class Widget
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
    }

    public class WidgetMap : ClassMapping<Widget>
    {
        public WidgetMap()
        {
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

        private static readonly Lazy<NHibernateRepository> repository = new Lazy<NHibernateRepository>(() =>
        {
            var r = new NHibernateRepository(Configuration);
            r.RegenerateSchema();
            return r;
        });

        public static NHibernateRepository Repository { get { return repository.Value; } }
    }

    [Collection("persistence")]
    public class PersistenceTests
    {
        private readonly NHibernateRepository repository = TestRepository.Repository;

        [Fact]
        public void SavedEntityIsReadBackInTheNextUnitOfWork()
        {
            repository.BeginUnitOfWork();
            var saved = repository.Save(new Widget { Name = "first" });
            repository.EndUnitOfWork();

            repository.BeginUnitOfWork();
            var read = repository.Get<Widget>(saved.Id);
            Assert.NotSame(saved, read);
            Assert.Equal("first", read.Name);
            Assert.Contains(repository.Query<Widget>().ToList(), w => w.Id == saved.Id);
            repository.EndUnitOfWork();
        }

        [Fact]
        public void SessionOutsideAUnitOfWorkIsRefused()
        {
            Assert.Throws<InvalidOperationException>(() => repository.Get<Widget>(1));
            Assert.Throws<InvalidOperationException>(() => repository.EndUnitOfWork());
        }

        [Fact]
        public void SchemaIsRegeneratedWithSeedAndDropped()
        {
            repository.BeginUnitOfWork();
            repository.Save(new Widget { Name = "gone" });
            repository.EndUnitOfWork();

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
            repository.RegenerateSchema();
        }
    }
}
