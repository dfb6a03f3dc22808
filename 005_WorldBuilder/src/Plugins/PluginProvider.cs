/*
 * Loads every .dll in a Plugins folder beside the application, together with the builder's own
 * assembly. In Awake it creates one instance of each concrete PluginBase subclass found in them.
 * In Start it sets each plugin up with the reference provider. Because Unity runs every scene
 * Awake before any Start, all plugins exist before the first Setup, and GetPlugins filters that
 * single list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace WorldBuilder.Plugins
{
    /// <summary>
    /// Loads the plugins: the builder's own assembly and every library in the Plugins folder
    /// beside the builder, one instance of each plugin class in them.
    /// </summary>
    public class PluginProvider : MonoBehaviour, IPluginProvider
    {
        #region Const Fields
        public const string PLUGINS_FOLDER_NAME = "Plugins";
        #endregion

        #region Serialized Fields
        [SerializeField] private ReferenceProvider m_ReferenceProvider;
        #endregion

        #region Fields
        private readonly List<Assembly> m_Assemblies = new List<Assembly>();
        private readonly List<PluginBase> m_Plugins = new List<PluginBase>();
        #endregion

        #region Properties
        public List<Assembly> Assemblies => m_Assemblies;
        /// <summary>
        /// The files of the loaded assemblies.
        /// </summary>
        public List<string> LibraryList => m_Assemblies.Select(a => a.Location).ToList();
        #endregion

        #region Methods - Public
        public List<T> GetPlugins<T>()
        {
            // OfType matches the runtime type, so a plugin that implements several interfaces
            // appears in each list; each call returns a new list.
            return m_Plugins.OfType<T>().ToList();
        }
        #endregion

        #region Methods - Private
        private void Awake()
        {
            m_Assemblies.Add(typeof(PluginProvider).Assembly);
            string pluginsFolder = Path.Combine(AppContext.BaseDirectory, PLUGINS_FOLDER_NAME);
            if (Directory.Exists(pluginsFolder))
            {
                foreach (string library in Directory.GetFiles(pluginsFolder, "*.dll"))
                {
                    // A file that is not a loadable assembly makes LoadFrom throw, which stops
                    // Awake before any plugin is created.
                    m_Assemblies.Add(Assembly.LoadFrom(library));
                }
            }
            foreach (Type type in m_Assemblies.SelectMany(a => a.GetTypes()))
            {
                // IsSubclassOf excludes PluginBase itself, and abstract subclasses are skipped
                // because they cannot be instantiated.
                if (type.IsSubclassOf(typeof(PluginBase)) && !type.IsAbstract)
                {
                    // CreateInstance needs a public parameterless constructor on the plugin class.
                    m_Plugins.Add((PluginBase)Activator.CreateInstance(type));
                }
            }
        }

        private void Start()
        {
            foreach (PluginBase plugin in m_Plugins)
            {
                plugin.Setup(m_ReferenceProvider);
            }
        }
        #endregion
    }
}
