// Stand-in for the test-mode web server's library (BasicHttpServerFramework): only the route types
// that the builder names when it writes the server's config.json.
namespace BasicHttpServerFramework
{
    public class BasicHttpServer
    {
        public enum HttpRouteType { DOWNLOAD }

        public enum HttpMethod { GET }

        /// <summary>A route: requests with this method under this URL path are answered from the folder.</summary>
        public class HttpRoute
        {
            public HttpRoute(HttpRouteType type, HttpMethod method, string route, string folderPath)
            {
                RouteType = type;
                HttpMethod = method;
                Route = route;
                FolderPath = folderPath;
            }

            public HttpRouteType RouteType { get; }
            public HttpMethod HttpMethod { get; }
            public string Route { get; }
            public string FolderPath { get; }
        }
    }
}
