/*
 * Smoke tests against the running server. The MVC home page must render its title through the
 * layout at both the root path and the explicit Home/Index path. The help pages must list an API
 * route and describe it on its own page. The IWatch API routes must return success envelopes whose
 * Data arrays match the seeded data, so a change to that seed breaks these counts and values.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    [Collection("server")]
    public class ShellTests
    {
        private readonly ServerFixture server;

        public ShellTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void HomePageShowsItsTitleInTheLayout()
        {
            Assert.Contains("<title>Home Page", server.Get(""));
            Assert.Contains("<title>Home Page", server.Get("Home/Index"));
        }

        [Fact]
        public void HelpListsTheRoutesAndShowsOne()
        {
            string list = server.Get("Help");
            Assert.Contains("GET api/IWatchSizeBandList/{modelID}", list);
            string one = server.Get("Help/Api/GET-api-IWatchSizeBandList-modelID");
            Assert.Contains("modelID", one);
            Assert.Contains("Binary JSON content", one);
        }

        [Fact]
        public void IWatchRoutesAnswerFromTheServices()
        {
            var models = server.GetJson("api/IWatchList");
            Assert.True((bool)models["IsSuccess"]);
            Assert.Equal(3, models["Data"].Count());
            var bands = server.GetJson("api/IWatchSizeBandList/1")["Data"];
            // Assert.Equal on sequences compares element by element, so the bands must come back
            // as 41mm and then 45mm.
            Assert.Equal(new[] { "41mm", "45mm" }, bands.Select(b => (string)b["SizeBand"]));
            var tests = server.GetJson("api/GetIWatchTestList/1/2")["Data"];
            Assert.Equal("Heart Rate Sensor", (string)tests.Single()["TestName"]);
        }

        [Fact]
        public void AnUnknownWatchModelHasNoSizeBands()
        {
            // Model 99 is outside the seed. An unknown model still answers IsSuccess true, with an
            // empty Data array rather than an error.
            var answer = server.GetJson("api/IWatchSizeBandList/99");
            Assert.True((bool)answer["IsSuccess"]);
            Assert.Empty(answer["Data"]);
        }
    }
}
