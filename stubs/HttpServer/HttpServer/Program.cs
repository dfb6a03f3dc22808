// Stand-in for the test-mode web server (HttpServer.exe): reads config.json from its own folder and
// serves the files of each DOWNLOAD route's FolderPath under its Route on the configured prefixes
// (loopback addresses) until it is ended.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;
using static BasicHttpServerFramework.BasicHttpServer;

static class Program
{
    /// <summary>config.json as the builder writes it.</summary>
    class ServerConfig
    {
        public List<string> Prefixes { get; set; }
        public List<RouteConfig> Routes { get; set; }
    }

    class RouteConfig
    {
        public string RouteType { get; set; }
        public string HttpMethod { get; set; }
        public string Route { get; set; }
        public string FolderPath { get; set; }
    }

    static void Main()
    {
        var config = JsonSerializer.Deserialize<ServerConfig>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "config.json")));
        var routes = config.Routes.ConvertAll(r => new HttpRoute(
            Enum.Parse<HttpRouteType>(r.RouteType), Enum.Parse<HttpMethod>(r.HttpMethod), r.Route, r.FolderPath));

        // .NET's managed HttpListener throws from Start when a client (the viewer, started at once and
        // retrying) connects while it sets up; the half-made listener's socket is freed and a new one starts.
        HttpListener listener;
        for (int attempt = 1; ; attempt++)
        {
            listener = new HttpListener();
            foreach (var prefix in config.Prefixes)
                listener.Prefixes.Add(prefix);
            try
            {
                listener.Start();
                break;
            }
            catch (ArgumentNullException) when (attempt < 20)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
        Console.WriteLine("HttpServer: listening on " + string.Join(" ", config.Prefixes));

        while (true)
        {
            var context = listener.GetContext();
            try
            {
                Answer(context, routes);
            }
            catch (Exception e)
            {
                // A request that fails (the client went away, the listener answered it itself) ends only that request.
                Console.WriteLine("HttpServer: " + e.Message);
            }
        }
    }

    /// <summary>Answers with the file that the first matching route maps the URL path to, or 404.</summary>
    static void Answer(HttpListenerContext context, List<HttpRoute> routes)
    {
        var request = context.Request;
        var response = context.Response;
        var path = Uri.UnescapeDataString(request.Url.AbsolutePath);

        string file = null;
        foreach (var route in routes)
        {
            var start = route.Route.TrimEnd('/') + "/";
            if (route.RouteType == HttpRouteType.DOWNLOAD && request.HttpMethod == route.HttpMethod.ToString()
                && path.StartsWith(start, StringComparison.Ordinal))
            {
                file = Path.Combine(route.FolderPath, path.Substring(start.Length).TrimStart('/'));
                break;
            }
        }

        if (file != null && File.Exists(file))
        {
            var bytes = File.ReadAllBytes(file);
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
        else
        {
            response.StatusCode = 404;
        }
        Console.WriteLine($"HttpServer: {request.HttpMethod} {path} {response.StatusCode}");
        response.Close();
    }
}
