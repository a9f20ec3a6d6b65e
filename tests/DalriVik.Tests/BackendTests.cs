/*
 * Exercises the in-process backend's HTTP API directly, without the app, by sending GET requests
 * with the x-authorization header and checking status codes or the names and ids in the JSON
 * replies. The Backend fixture is shared through the "phone" collection, so the server starts once
 * for the run and Url holds its loopback address.
 */
using System.Net;
using System.Text.Json.Nodes;
using Xunit;

namespace DalriVik.Tests
{
    [Collection("phone")]
    public class BackendTests
    {
        readonly Backend backend;

        public BackendTests(Backend backend)
        {
            this.backend = backend;
        }

        /// <summary>
        /// The key defaults to the fixture's own key, and passing another value lets a test reach
        /// the 401 reply; each call builds a new HttpClient.
        /// </summary>
        async Task<HttpResponseMessage> get(string path, string key = Backend.Key)
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.Add("x-authorization", key);
            return await client.GetAsync(backend.Url + path);
        }

        /// <summary>
        /// Parses the body as a JSON array and keeps each element's name in order, so the
        /// assertions also check ordering; a body that is not an array makes AsArray throw.
        /// </summary>
        async Task<List<string>> names(string path) =>
            JsonNode.Parse(await (await get(path)).Content.ReadAsStringAsync()).AsArray().Select(n => (string)n["name"]).ToList();

        [Fact]
        public async Task RefusesAWrongKeyAndAnUnknownId()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, (await get("/api/v1/attraction/1", "wrong")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await get("/api/v1/structure/999")).StatusCode);
        }

        [Fact]
        public async Task FiltersPointsByTypeCityAndDistance()
        {
            // An empty ids list selects no type, so nothing comes back; with city=-1 both museums
            // come back, while city=2 keeps only one.
            Assert.Empty(await names("/api/v1/attractions/types?ids=&city=-1"));
            Assert.Equal(new[] { "Museo del Mare", "Museo Diocesano" }, await names("/api/v1/attractions/types?ids=3&city=-1"));
            Assert.Equal(new[] { "Museo Diocesano" }, await names("/api/v1/attractions/types?ids=3&city=2"));
            // The position is written with decimal commas, while the event test below uses dots,
            // so the backend accepts both forms.
            Assert.Equal(new[] { "Chiesa di Piedigrotta" }, await names("/api/v1/attractions/types?ids=1,2&city=-1&distance=1000&u_position=38,7447;16,1614"));
        }

        [Fact]
        public async Task FiltersEventsByDatesCityAndDistance()
        {
            Assert.Equal(new[] { "Festa di Piedigrotta", "Concerto al Castello" }, await names("/api/v1/events/between?from=2027-01-01&to=2028-12-31&city=-1"));
            // An empty to leaves the range open at its end, so only events from 2035 on match.
            Assert.Equal(new[] { "Mostra del Corallo" }, await names("/api/v1/events/between?from=2035-01-01&to=&city=-1"));
            Assert.Equal(new[] { "Sagra del Tartufo" }, await names("/api/v1/events/between?from=2029-01-01&to=2029-12-31&city=1&distance=500&u_position=38.7349;16.1601"));
        }

        [Fact]
        public async Task NestsAStructureWithItsParentAndSite()
        {
            var structure = JsonNode.Parse(await (await get("/api/v1/structure/12")).Content.ReadAsStringAsync());
            // Structure 12 comes back nested: both its parent's children and its site's structures
            // are checked by id and in order, and audio paths are absolute URLs under the
            // backend's /media/.
            Assert.Equal(new[] { 11, 12, 13 }, structure["parent"]["children"].AsArray().Select(c => (int)c["id"]));
            Assert.Equal(new[] { 10, 14, 17 }, structure["attraction"]["structures"].AsArray().Select(c => (int)c["id"]));
            Assert.StartsWith(backend.Url + "/media/", (string)structure["contents"][0]["audio_guide"]["path"]);
        }
    }
}
