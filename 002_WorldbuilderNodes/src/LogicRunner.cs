/*
 * Unity component that loads, runs and saves the location's logic node tree. At Start it gets an
 * IReferenceProvider from a configured GameObject and reloads the logic file whenever that
 * provider reports a loaded location. While the running flag is set, Update calls Run on every
 * UpdateNode in the world tree and then in the location tree. Saving writes a new NodeFile for the
 * location tree, carrying over node positions from the last file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Core;
using WorldBuilder.Plugins;
using Debug = UnityEngine.Debug;

namespace WorldBuilder.Nodes
{
    public class LogicRunner : MonoBehaviour, ILogicRunner
    {
        [SerializeField] private GameObject m_ReferenceProviderGO;

        private NodeTree m_WorldNodeTree;
        public NodeTree WorldNodeTree => m_WorldNodeTree;
        private Worldbuilder.Nodes.FileIO.NodeFile m_WorldNodeFile;
        public Worldbuilder.Nodes.FileIO.NodeFile WorldNodeFile => m_WorldNodeFile;

        public string WorldNodeFilePath => "";


        private NodeTree m_LocationNodeTree;
        public NodeTree LocationNodeTree => m_LocationNodeTree;
        private Worldbuilder.Nodes.FileIO.NodeFile m_LocationNodeFile;
        public Worldbuilder.Nodes.FileIO.NodeFile LocationNodeFile => m_LocationNodeFile;
        private string m_LocationNodeFilePath;
        public string LocationNodeFilePath => m_LocationNodeFilePath;

        private NodeFactory m_NodeFactory = new NodeFactory();

        private bool m_RunTree = false;
        public bool IsRunning => m_RunTree;
        public event Action<bool> OnIsRunningChanged;

        private IReferenceProvider m_ReferenceProvider;


        private void Start()
        {
            // Throws if m_ReferenceProviderGO is unassigned; GetComponent returns null if the
            // object has no IReferenceProvider, and the next line then throws.
            m_ReferenceProvider = m_ReferenceProviderGO.GetComponent<IReferenceProvider>();
            
            m_ReferenceProvider.OnLocationLoaded += OnLocationLoaded;
        }

        private void OnLocationLoaded(ILocation location)
        {
            LoadLogicFileLocal(location.LogicPath, m_ReferenceProvider);
        }

        /// <summary>
        /// Flips the flag, logs the new state and raises OnIsRunningChanged with it.
        /// </summary>
        public void ToggleSimulationMode()
        {
            m_RunTree = !m_RunTree;
            
            if(m_RunTree)
                Debug.Log("Logic is RUNNING");
            else
                Debug.Log("Logic is STOPPED");
            
            OnIsRunningChanged?.Invoke(m_RunTree);

        }

        /// <summary>
        /// Replaces the current location tree and file. The new tree is compiled and given this
        /// runner as its LogicRunner before Update can run it.
        /// </summary>
        public void LoadLogicFileLocal(string path, IReferenceProvider referenceProvider)
        {
            m_ReferenceProvider = referenceProvider;
            m_LocationNodeFilePath = path;
            m_LocationNodeFile = LoadNodeTree(path, out m_LocationNodeTree);
            m_LocationNodeTree.CompileIO();
            m_LocationNodeTree.LogicRunner = this;
        }

        /// <summary>
        /// Raises OnIsRunningChanged even when the value does not change.
        /// </summary>
        public void SetRunTree(bool runTree)
        {
            m_RunTree = runTree;
            OnIsRunningChanged?.Invoke(m_RunTree);
        }

        /// <summary>
        /// Returns an empty NodeFile, with nodeTree left as a new empty tree, if the file cannot be
        /// opened or read. Only the read is inside the try, so a parse error or an exception while
        /// building nodes reaches the caller. IsRunning is restored on both paths and no change
        /// event is raised.
        /// </summary>
        private Worldbuilder.Nodes.FileIO.NodeFile LoadNodeTree(string path, out NodeTree nodeTree)
        {
            var oldValueRunTree = m_RunTree;

            var jsonString = "{}";
            nodeTree = new NodeTree(m_ReferenceProvider);
            
            
            nodeTree.CurrentGroupGuid = NodeTree.INVALID_GUID;
            try
            {
                var sr = File.OpenText(path);
                jsonString = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception )
            {
                m_RunTree = oldValueRunTree;
                return new Worldbuilder.Nodes.FileIO.NodeFile();
            }
            


            var loadedNodeFile = Worldbuilder.Nodes.FileIO.NodeFile.LoadFromJsonString(jsonString);
            loadedNodeFile.BuildTree(nodeTree, m_ReferenceProvider);
            Debug.Log("successfully loaded NodeTree file from " + path);

            m_RunTree = oldValueRunTree;
            return loadedNodeFile;
        }

        // Update is called once per frame
        void Update()
        {
            if (!m_RunTree)
                return;

            RunNodeTree(m_WorldNodeTree);
            RunNodeTree(m_LocationNodeTree);
        }

        /// <summary>
        /// A null tree is skipped. Only nodes that are UpdateNode get Run each frame; other nodes
        /// run only when something else triggers them.
        /// </summary>
        private void RunNodeTree(NodeTree nodeTree)
        {
            if (nodeTree == null)
                return;

            foreach (KeyValuePair<Guid, NodeBase> node in nodeTree.NodeList)
            {
                if (node.Value is UpdateNode updateNode)
                    updateNode.Run();
            }
        }

        /// <summary>
        /// Only the location tree is saved; any other tree passed in is ignored.
        /// </summary>
        public void SaveNodeTree(NodeTree tree)
        {
            if (tree == m_LocationNodeTree)
            {
                m_LocationNodeFile = SaveNodeTree(tree, LocationNodeFilePath);
            }
        }

        /// <summary>
        /// Overwrites filePath and returns the new NodeFile, which becomes the source of
        /// carried-over positions on the next save.
        /// </summary>
        private Worldbuilder.Nodes.FileIO.NodeFile SaveNodeTree(NodeTree nodeTree, string filePath)
        {
            var nodeFile = new Worldbuilder.Nodes.FileIO.NodeFile();
            // Nodes that were not shown keep the position they were loaded with.
            foreach (var position in m_LocationNodeFile.NodePosition)
                if (nodeTree.NodeList.ContainsKey(position.Key))
                    nodeFile.NodePosition[position.Key] = position.Value;
            var jsonString = nodeFile.SaveToJsonString(nodeTree);

            var sr = File.CreateText(filePath);
            sr.Write(jsonString);
            sr.Close();

            Debug.Log("saved NodeFile  " + filePath);
            return nodeFile;
        }
    }
}
