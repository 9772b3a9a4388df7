/*
 * Checks the data-access layer against a live SQL Server database with seeded rows. SqlDAO runs
 * stored procedures, scalar functions and scalar procedures, and DataRetriever reaches named
 * queries with positional argument arrays. ClickAnalysisRepository logs visits and reads them back
 * as per-user summaries, filtered by geography and date range. Each test builds its own objects,
 * so the tests share only the database.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ZALVOVEL.DAL;
using ZALVOVEL.Models;
using Xunit;

namespace ZALVOVEL.Tests
{
    /// <summary>Runs against the SQL Server stand-in that test.sh starts.</summary>
    public class DataAccessTests
    {
        [Fact]
        public void SqlDaoRunsProceduresAndScalars()
        {
            var dao = new SqlDAO();
            DataTable registration = dao.ExecStoredProcTable("dbo.[Map_GetMappingRegistrationData]",
                new SqlParameter("@clientName", "OBRETEC"), new SqlParameter("@appModuleName", "ZALVOVEL"));
            // Assert.Equal infers object here, so the expected int only matches if the column
            // comes back as a boxed int of the same type.
            Assert.Equal(1, registration.Rows[0]["BrandId"]);
            Assert.Equal(7, registration.Rows[0]["AppModuleId"]);
            // ExecCmdScalar takes raw SQL text, here a call to a scalar function for geography 4,
            // while ExecStoredProcScalar names a procedure and takes parameters.
            Assert.Equal(1, dao.ExecCmdScalar("Select dbo.IsGeogIdDealerReportLevel(4)"));
            Assert.Equal("Market Share", dao.ExecStoredProcScalar("GetExhibitNameFromUrl",
                new SqlParameter("@url", "/exhibit/obretec"), new SqlParameter("@lang_cd", "en-US")));
        }

        [Fact]
        public void DataRetrieverReachesEachQueryWithItsArguments()
        {
            var retriever = new DataRetriever(new SqlDAO());
            // Arguments reach the named query by position; for geography 4 in fr-CA the crumbs run
            // from the top level down, ids 1, 2 and 4, with French names.
            DataTable crumbs = retriever.GetDataTable("BreadcrumbData", new object[] { 4, "fr-CA" });
            Assert.Equal(new[] { "1 États-Unis", "2 Nord-Est", "4 New York" }, crumbs.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1]));
            // Geography 4 counts as a lowest level and geography 1 does not.
            Assert.Equal(true, retriever.GetDataScalar("IsLowestGeographyLevel", new object[] { 4 }));
            Assert.Equal(false, retriever.GetDataScalar("IsLowestGeographyLevel", new object[] { 1 }));

            DataTable summary = retriever.GetDataTable("GetFilterSummaryData", new object[] { 4, "2025", true, "1,2,3", "1,2", "en-US", 1 });
            Assert.Equal("United States>Northeast>New York", summary.Rows[0]["GeographyPath"]);
            Assert.Equal("2025", summary.Rows[0]["TimePeriodName"]);
            DataTable logos = retriever.GetDataTable("BrandLogoData", new object[] { "en-US", "1,2,3", 4, "1", "2025 Q4" });
            Assert.Equal(new[] { "Alpha Motors", "Beta Autos" }, logos.Rows.Cast<DataRow>().Select(r => r["brnd_nm"]));
            // A query name the retriever does not know surfaces as a NullReferenceException, with
            // no arguments needed to reach it.
            Assert.Throws<NullReferenceException>(() => retriever.GetDataTable("NoSuchQuery"));
        }

        [Fact]
        public void LoggedVisitsComeBackPerUserForTheAreaAndDates()
        {
            var repository = new ClickAnalysisRepository();
            // Guid suffixes keep these rows apart from rows logged by earlier runs against the
            // same database, and the shared prefix lets the filter below drop every other user.
            string first = "user-" + Guid.NewGuid(), second = "user-" + Guid.NewGuid(), outside = "user-" + Guid.NewGuid();
            repository.Log(first, "/Exhibit/Obretec", "4", "s1");
            repository.Log(second, "/Exhibit/Obretec", "5", "s2");
            // The first user now has three visits over two sessions, s1 and s3; NumOfLogins counts
            // sessions, so it is 2, while each exhibit and geography pair counts one visit.
            repository.Log(first, "/Exhibit/Obretec", "5", "s3");
            repository.Log(first, "/Admin/ClickAnalysis", "4", "s3");
            // Geography 6 lies outside geography 2, the area the criteria select, so this user
            // must not appear.
            repository.Log(outside, "/Exhibit/Obretec", "6", "s4");

            // The range is today's UTC date in yyyy-MM-dd form, written as start and end joined by
            // a comma, and it takes in visits logged just now.
            string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            var criteria = new Criteria { AdminGeographyId = 2, AdminDefaultDateRange = today + "," + today };
            var users = repository.GetAllByCriteria(criteria, "en-US").Where(u => u.Username.StartsWith("user-")).ToList();

            var firstUser = users.Single(u => u.Username == first);
            Assert.Equal(2, firstUser.NumOfLogins);
            // Details come back ordered by exhibit then geography; /Exhibit/Obretec resolves to
            // Market Share and /Admin/ClickAnalysis to Click Analysis.
            Assert.Equal(new[] { "Click Analysis New York 1", "Market Share New Jersey 1", "Market Share New York 1" },
                firstUser.ExhibitDetails.Select(e => e.ExhibitName + " " + e.GeoDetails + " " + e.NumOfVisits));
            Assert.Equal(1, users.Single(u => u.Username == second).NumOfLogins);
            Assert.DoesNotContain(users, u => u.Username == outside);

            criteria.AdminDefaultDateRange = "2000-01-01,2000-12-31";
            // A range in 2000 holds none of today's visits, so the first user drops out entirely.
            Assert.DoesNotContain(repository.GetAllByCriteria(criteria, "en-US"), u => u.Username == first);
        }

        [Fact]
        public void GeographyPathAndMalformedDateRange()
        {
            var repository = new ClickAnalysisRepository();
            // The path joins names from the top level down with " > " in the requested language; a
            // null language gives the English name.
            Assert.Equal("États-Unis > Nord-Est > New York", repository.GetGeoSelected(4, "fr-CA"));
            Assert.Equal("United States", repository.GetGeoSelected(1, null));
            // A range with no comma cannot be split into start and end and ends in
            // ArgumentOutOfRangeException; a Criteria with no range at all ends in
            // NullReferenceException.
            Assert.Throws<ArgumentOutOfRangeException>(() => repository.GetAllByCriteria(new Criteria { AdminDefaultDateRange = "2025-01-01" }, "en-US"));
            Assert.Throws<NullReferenceException>(() => repository.GetAllByCriteria(new Criteria(), "en-US"));
        }
    }
}
