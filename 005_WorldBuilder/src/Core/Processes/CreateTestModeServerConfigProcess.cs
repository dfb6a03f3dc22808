/*
 * Writes the JSON config for a local HTTP server used in play mode. ProcessFunc builds two
 * loopback prefixes on port 8000 and one GET download route that serves the folder passed to the
 * constructor. SaveHttpServerConfig then copies each route into the serializable ServerConfig and
 * RouteConfig types and writes them to the config path with Unity's JsonUtility. All work happens
 * before the single yield, so the process finishes on its first step.
 */
using Daltavio.Processes;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace WorldBuilder.Core.Processes
{
    public class CreateTestModeServerConfigProcess : Process
    {
        string m_HttpServerConfigPath;
        string m_HttpServerDownloadRoutePath;
        string m_VrmlPath;


        /// <summary>
        /// Both paths are stored as given and are not checked until SaveHttpServerConfig writes the
        /// file.
        /// </summary>
        public CreateTestModeServerConfigProcess(string httpServerConfigPath, string httpServerDownloadRoutePath) : base("Prepare play mode!")
        {
            m_HttpServerConfigPath = httpServerConfigPath;
            m_HttpServerDownloadRoutePath = httpServerDownloadRoutePath;
        }

        protected override IEnumerator ProcessFunc()
        {
            List<string> addresses = new List<string>();
            List<BasicHttpServerFramework.BasicHttpServer.HttpRoute> routes = new List<BasicHttpServerFramework.BasicHttpServer.HttpRoute>();

            addresses.Add("http://localhost:8000/");
            addresses.Add("http://127.0.0.1:8000/");

            routes.Add(new BasicHttpServerFramework.BasicHttpServer.HttpRoute(BasicHttpServerFramework.BasicHttpServer.HttpRouteType.DOWNLOAD, BasicHttpServerFramework.BasicHttpServer.HttpMethod.GET, "/download", m_HttpServerDownloadRoutePath));

            SaveHttpServerConfig(m_HttpServerConfigPath, addresses, routes);

            yield return null;
        }

        /// <summary>
        /// The enum fields are stored as their names through ToString, so the file holds text such
        /// as "DOWNLOAD" and "GET" rather than numbers. File.WriteAllText replaces any existing
        /// file at jsonFilePath.
        /// </summary>
        public void SaveHttpServerConfig(string jsonFilePath, List<string> prefixes, List<BasicHttpServerFramework.BasicHttpServer.HttpRoute> routes)
        {
            ServerConfig config = new ServerConfig
            {
                Prefixes = prefixes,
                Routes = new List<RouteConfig>()
            };

            foreach (var route in routes)
            {
                config.Routes.Add(new RouteConfig
                {
                    RouteType = route.RouteType.ToString(),
                    HttpMethod = route.HttpMethod.ToString(),
                    Route = route.Route,
                    FolderPath = route.FolderPath
                });
            }

            string json = JsonUtility.ToJson(config);
            File.WriteAllText(jsonFilePath, json);
        }

        /// <summary>
        /// JsonUtility writes public fields of [Serializable] types, which is why both config
        /// classes use public fields and carry this attribute; the lists come out as JSON arrays.
        /// </summary>
        [System.Serializable]
        public class ServerConfig
        {
            public List<string> Prefixes;
            public List<RouteConfig> Routes;
        }

        [System.Serializable]
        public class RouteConfig
        {
            public string RouteType;
            public string HttpMethod;
            public string Route;
            public string FolderPath;
        }
    }
}
