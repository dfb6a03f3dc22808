/*
 * Hosts a node-graph editor inside a UI Toolkit tree. BuildPage creates a focusable root, a
 * workspace and a node space, places each node of the tree's current group at its saved position,
 * and hooks OnRedraw into the workspace's mesh generation. Connections are stored as guid
 * references on inputs and outputs: OnDragConnection edits those references, and
 * CompileConnectingSplines turns them into a cached list of workspace-local endpoints that
 * OnRedraw draws as Bezier curves, plus a preview curve while a drag is in progress. Selection,
 * moving, deletion and hotkeys all act on the node tree's NodeList, and most edits end in
 * ForceRedraw, which waits a frame before rebuilding the splines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Nodes.IO;
using Worldbuilder.Nodes.Manipulators;

namespace WorldBuilder.Nodes
{
    public class NodeTreeVisualizer : MonoBehaviour
    {
        // --------------------------------------------------------------------
        #region Fields
        [SerializeField]
        private UnityEngine.UIElements.StyleSheet m_StyleSheet;
        [SerializeField]
        private GameObject m_SearchDialogPrefab;
        [SerializeField]
        private GameObject m_LogicController;
        [SerializeField]
        private LogicRunner m_LogicRunner;
        /// <summary>
        /// Upper bound on the horizontal handle length of every drawn curve; OnRedraw clamps half
        /// the endpoint distance into the range 10 to this value.
        /// </summary>
        [SerializeField]
        private float m_Strength = 200;

        private VisualElement m_NodeRoot;
        private VisualElement m_Workspace;
        private VisualElement m_Nodespace;
        const string NAME_WORKSPACE = "NodeRoot";
        const string NAME_NODESPACE = "NodeSpace";

        private VisualElement m_CurrentVisualElementFrom;
        private VisualElement m_CurrentVisualElementTo;
        private VisualElement m_VisualElementFrom;
        private VisualElement m_VisualElementTo;

        private WorkspaceZoom m_Zoomer;
        private SearchDialog m_SearchDialog = null;

        private IReferenceProvider m_ReferenceProvider;
        private NodeTree m_NodeTree = null;
        /// <summary>
        /// Rebuilt from scratch by CompileConnectingSplines and only read by OnRedraw, so it
        /// reflects connector positions at the last compile.
        /// </summary>
        private List<ConnectingSpline> m_ConnectingSplines = new List<ConnectingSpline>();
        #endregion
        // --------------------------------------------------------------------
        #region Accessors
        /// <summary>
        /// Used to calculate and display a spline while dragging in a new connection
        /// </summary>
        public Color SplineColor { get; set; }
        /// <summary>
        /// Sets the sign of the preview curve's handle offset in OnRedraw: positive when the drag
        /// starts at an output, negated otherwise.
        /// </summary>
        public bool DragIsFromOutput { get; set; }
        public Guid DragSourceGuid { get; set; }
        public bool SplineIsActivelyDrawn { get; set; }
        /// <summary>
        /// Preview endpoints are passed straight to the painter with no conversion, so they must
        /// already be in the workspace's local coordinates, the same space as the compiled splines.
        /// </summary>
        public Vector2 SplineDraw_From { get; set; }
        public Vector2 SplineDraw_To { get; set; }
        public VisualElement Workspace { get { return m_Workspace; } }
        public VisualElement NodeRoot { get { return m_NodeRoot; } }
        public VisualElement Nodespace { get { return m_Nodespace; } }
        public WorkspaceZoom Zoomer { get { return m_Zoomer; } }
        public Dictionary<Guid, NodeBase> NodeList { get { return m_NodeTree.NodeList; } }
        public NodeTree NodeTree { get { return m_NodeTree; } }
        public List<GameObject> LinearGoList { get; set; }
        /// <summary>
        /// Reads the reference provider stored by BuildPage, so it can only be used after BuildPage
        /// has run.
        /// </summary>
        public string CurrentFileNameAndPath { get { return m_ReferenceProvider.LoadedLocation.LogicPath; } }
        #endregion
        // --------------------------------------------------------------------
        #region Node Tree & Visual Tree
        public void BuildPage(IReferenceProvider referenceProvider, NodeTree nodeTree, NodeFile nodeFile, VisualElement root)
        {
            // InitializeNodeTree must run before VisualizeNodeTree, because VisualizeNodeTree
            // clears and fills m_Nodespace, which InitializeNodeTree creates.
            m_ReferenceProvider = referenceProvider;

            InitializeNodeTree(root);
            VisualizeNodeTree(nodeFile, nodeTree);

            // Removing the handler before adding it keeps exactly one OnRedraw subscription even
            // if BuildPage is called again on the same workspace.
            m_Workspace.generateVisualContent -= OnRedraw;
            m_Workspace.generateVisualContent += OnRedraw;

            // Key events only reach OnKeyDownReceived while m_NodeRoot has focus, so hotkeys work
            // straight after the page is built.
            m_NodeRoot.Focus();

            ForceRedraw();
        }

        public void HidePage()
        {
            // Persists the tree through the logic runner, then detaches drawing and closes any
            // open dialog; the visual elements themselves stay in the hierarchy.
            m_LogicRunner.SaveNodeTree(m_NodeTree);
            m_Workspace.generateVisualContent -= OnRedraw;
            CloseSearchDialog();
        }
        
        public void Visualize(NodeBase node, float left, float top)
        {
            Visualize(node, new Vector2(left, top));
        }

        public void Visualize(NodeBase node, Vector2 position)
        {
            // The node builds its own visuals under the node space; the visualizer is passed in so
            // the node can call back into it.
            node.InsertVisual(this, m_Nodespace, position);
        }
        #endregion
        // --------------------------------------------------------------------
        #region Search Dialog
        public void SpawnSearchDialog(NodeFactory.VarType type, InputBase input, OutputBase output, Vector2 splinepoint)
        {
            // Only one dialog exists at a time: it is instantiated under the logic controller on
            // first use and reused afterwards, with only its filter and anchor updated.
            if(m_SearchDialog == null)
            {
                var go = Instantiate(m_SearchDialogPrefab, m_LogicController.transform);
                m_SearchDialog = go.GetComponent<SearchDialog>();
                m_SearchDialog.Init(this, NodeTree);
            }
            // The dialog list is filtered by the name of the variable type, for example "Flow"
            // when opened with the F8 hotkey.
            m_SearchDialog.ApplyFilterToListView(type.ToString());
            m_SearchDialog.SetConnectionAnchor(input, output, splinepoint);
        }

        public void CloseSearchDialog()
        {
            if(m_SearchDialog != null)
            {
                Destroy(m_SearchDialog.gameObject);
                m_SearchDialog = null;
            }
        }
        #endregion
        // --------------------------------------------------------------------
        #region Connections
        public void OnDragConnection(VisualElement sourceElement, Vector2 dropPositionInWorldSpace)
        {
            // The output is looked up at the drag source first and the input at the drop point
            // first, each falling back to the other location, so a drag works in either direction:
            // output to input or input to output.
            var output = m_NodeTree.FindOutput(sourceElement);
            if(output == null)
                output = m_NodeTree.FindOutput(dropPositionInWorldSpace);

            var input = m_NodeTree.FindInput(dropPositionInWorldSpace);
            if(input == null)
                input = m_NodeTree.FindInput(sourceElement);

            if(input != null && output != null)
            {
                // When the connection is accepted, the output is given a back reference to the
                // input so both sides point at each other.
                if(input.TryConnectTo(output, true))
                {
                    output.InputReference = input.InputGuid;
                }
            }
            else if(input != null)
            {
                // Whether the input was unconnected is captured before it is cleared. Dragging off
                // a connected input therefore only disconnects it; the search dialog opens only
                // when the input was already empty.
                var emptyInput = input.OutputReference == NodeTree.INVALID_GUID;
                if(input.OutputReference != NodeTree.INVALID_GUID)
                {
                    try
                    {
                        // The Outputs indexer throws KeyNotFoundException for a guid that is no
                        // longer present; that case is caught and ignored so the input can still
                        // be cleared.
                        var oldOutput = this.NodeTree.Outputs[input.OutputReference];
                        if(oldOutput != null)
                            oldOutput.InputReference = NodeTree.INVALID_GUID;
                    }
                    catch(KeyNotFoundException) { }
                }
                input.OutputReference = NodeTree.INVALID_GUID;
                if(emptyInput)
                {
                    SpawnSearchDialog(input.Type, input, output, dropPositionInWorldSpace);
                }
            }
            else if(output != null)
            {
                // Mirrors the input branch: a connected output is disconnected on both sides, and
                // only an output that had no connection opens the search dialog to create a node
                // to attach.
                var emptyOutput = output.InputReference == NodeTree.INVALID_GUID;
                if(output.InputReference != NodeTree.INVALID_GUID)
                {
                    // A stale reference to an input that is no longer in the dictionary gives null.
                    var oldInput = this.NodeTree.FindInput(output.InputReference);
                    if(oldInput != null)
                        oldInput.OutputReference = NodeTree.INVALID_GUID;
                }
                output.InputReference = NodeTree.INVALID_GUID;
                if(emptyOutput)
                {
                    SpawnSearchDialog(output.Type, input, output, dropPositionInWorldSpace);
                }
            }
            else
            {
                Debug.LogError("I don't know how I got here");
            }

            // Runs after every outcome so the drawn curves match the updated references.
            CompileConnectingSplines();
        }

        public void CompileConnectingSplines()
        {
            if(m_NodeTree == null || m_NodeTree.NodeList == null)
                return;

            // A new list is built on each call, so removed or reset connections disappear from the
            // drawing without explicit removal.
            m_ConnectingSplines = new List<ConnectingSpline>();
            
            foreach(KeyValuePair<Guid, NodeBase> n in m_NodeTree.NodeList)
            {
                var node = n.Value;
                
                //---------------------------------------
                //Find connections for INPUTS only
                foreach(InputBase input in node.Inputs)
                {
                    // Flow connections are skipped here and drawn from the output side in the
                    // second pass, because for flow the reference kept is the output's
                    // InputReference.
                    if(input.Type == NodeFactory.VarType.Flow)
                        continue;

                    if(!input.HasValidConnection())
                        continue;

                    // Connector centres are converted from world space into the workspace's local
                    // space, because OnRedraw paints inside m_Workspace's generated content.
                    Vector2 leftPoint = m_Workspace.WorldToLocal(input.ConnectorSymbol.worldBound.center);
                    var output = m_NodeTree.FindOutput(input.OutputReference);
                    Vector2 rightPoint;
                    // An input whose OutputReference has no matching output is reset, logged and
                    // left out of the drawing, so a stale reference is cleared the first time
                    // splines are compiled.
                    if(output == null)
                    {
                        Debug.LogError("Invalid output assignment!");
                        input.ResetOutput();
                        continue;
                    }
                    else
                    {
                        rightPoint = m_Workspace.WorldToLocal(output.ConnectorSymbol.worldBound.center);
                    }
                    // Spline From is the output connector and To is the input connector, coloured
                    // by the input's variable type.
                    m_ConnectingSplines.Add(new ConnectingSpline(rightPoint, leftPoint, NodeTree.VarTypeColor(input.Type)));
                }
            }
            
            foreach(KeyValuePair<Guid, NodeBase> n in m_NodeTree.NodeList)
            {
                var node = n.Value;
                
                //---------------------------------------
                //Find flow connections - these only visually connect FROM an output
                foreach(OutputBase output in node.Outputs)
                {
                    if(output.Type != NodeFactory.VarType.Flow)
                        continue;
                    
                    // Flow outputs with no InputReference draw nothing.
                    if(output.InputReference == NodeTree.INVALID_GUID)
                        continue;
                    
                    // As in the input pass, an output that refers to a missing input is reset.
                    var input = m_NodeTree.FindInput(output.InputReference);
                    if(input == null)
                    {
                        output.InputReference = NodeTree.INVALID_GUID;
                        continue;
                    }
                    Vector2 leftPoint = m_Workspace.WorldToLocal(input.ConnectorSymbol.worldBound.center);
                    
                    Vector2 rightPoint = m_Workspace.WorldToLocal(output.ConnectorSymbol.worldBound.center);
                    m_ConnectingSplines.Add(new ConnectingSpline(rightPoint, leftPoint, NodeTree.VarTypeColor(input.Type)));
                }
            }
            
            // Requests a repaint so OnRedraw draws the rebuilt list.
            m_Workspace.MarkDirtyRepaint();
        }
        #endregion
        // --------------------------------------------------------------------
        #region Selection (Clicking, Drawing Boxes, Moving)
        public void RectSelect(Vector2 from, Vector2 to, bool addToSelection)
        {
            // A node is selected only when its whole world-space box lies inside the rectangle.
            // Without addToSelection every other node is deselected; with it, nodes outside keep
            // their current state.
            foreach(KeyValuePair<Guid, NodeBase> n in m_NodeTree.NodeList)
            {
                var node = n.Value;
                var nodeBox = node.NodeBox;

                var leftTop = new Vector2(nodeBox.worldBound.x, nodeBox.worldBound.y);
                var rightBottom = new Vector2(nodeBox.worldBound.x + nodeBox.worldBound.width, nodeBox.worldBound.y + nodeBox.worldBound.height);

                // Contains compares component by component, so from must be the top-left and to
                // the bottom-right corner; with the corners swapped on either axis no node
                // matches.
                if(Contains(from, to, leftTop, rightBottom))
                {
                    node.Select(true);
                }
                else if(!addToSelection)
                {
                    node.Select(false);
                }
            }
        }

        public NodeBase ClickSelect(Vector3 clickPoint, bool addToSelection)
        {
            return ClickSelect(new Vector2(clickPoint.x, clickPoint.y), addToSelection);
        }

        public void DeselectAll()
        {
            foreach(KeyValuePair<Guid, NodeBase> n in m_NodeTree.NodeList)
            {
                var node = n.Value;
                node.Select(false);
            }
        }

        public NodeBase ClickSelect(Vector2 clickPoint, bool addToSelection)
        {
            // Counting stops at two, since the second loop only checks whether fewer than two
            // nodes are selected.
            int selectedNodes = 0;
            foreach(KeyValuePair<Guid, NodeBase> n in m_NodeTree.NodeList)
            {
                if(n.Value.IsSelected)
                    selectedNodes++;
                if(selectedNodes > 1)
                    break;
            }

            NodeBase primaryResult = null;
            foreach(KeyValuePair<Guid, NodeBase> n in m_NodeTree.NodeList)
            {
                var node = n.Value;
                
                // The click point is converted into each node box's local space before the hit
                // test, so the test works at any zoom or pan.
                if(node.NodeBox.ContainsPoint(node.NodeBox.WorldToLocal(clickPoint)))
                {
                    primaryResult = node;
                    if(addToSelection)
                    {
                        // With addToSelection a hit toggles the node; otherwise a hit always
                        // selects it.
                        node.Select(!node.IsSelected);
                    }
                    else
                    {
                        node.Select(true);
                    }
                }
                else if(!addToSelection && selectedNodes < 2)
                {
                    node.Select(false);
                }
            }

            return primaryResult;
        }
        #endregion
        // --------------------------------------------------------------------
        #region Visual positioning
        public void ForceRedraw()
        {
            // Splines are rebuilt in a coroutine rather than here, so that callers can request a
            // redraw right after changing layout.
            StartCoroutine(ForceRedrawCoroutine());
        }

        public void DeltaMoveSelection(Vector2 delta)
        {
            foreach(KeyValuePair<Guid, NodeBase> n in m_NodeTree.NodeList)
            {
                var node = n.Value;
                var nodeBox = node.NodeBox;

                if(node.IsSelected)
                {
                    // New position is the current layout position plus the delta, for example
                    // layout (100, 40) with delta (5, -3) gives left 105 and top 37; positions are
                    // set as styles and take effect on the next layout pass.
                    nodeBox.style.left = nodeBox.layout.x + delta.x;
                    nodeBox.style.top = nodeBox.layout.y + delta.y;
                }
            }

            ForceRedraw();
        }

        public void ScaleToFit()
        {
            // Extremes start at the opposite integer limits so the first node sets all four; each
            // bound is truncated to an integer.
            float minY = Int32.MaxValue;
            float maxY = Int32.MinValue;
            float minX = Int32.MaxValue;
            float maxX = Int32.MinValue;

            foreach(KeyValuePair<Guid, NodeBase> n in m_NodeTree.NodeList)
            {
                var node = n.Value;
                minY = Math.Min(minY, (int)node.NodeBox.worldBound.yMin);
                maxY = Math.Max(maxY, (int)node.NodeBox.worldBound.yMax);
                minX = Math.Min(minX, (int)node.NodeBox.worldBound.xMin);
                maxX = Math.Max(maxX, (int)node.NodeBox.worldBound.xMax);
            }

            var treeWidth = maxX - minX;
            var treeHeight = maxY - minY;

            var nodeSpaceWidth = m_Nodespace.worldBound.width;
            var nodeSpaceHeight = m_Nodespace.worldBound.height;

            // The zoom is the smaller of the two ratios so the whole tree fits on both axes: a
            // 1000 by 600 node space and a 2000 by 600 tree give min(0.5, 1) = 0.5.
            Zoomer.ZoomFactor = Mathf.Min(nodeSpaceWidth / treeWidth, nodeSpaceHeight / treeHeight);
        }

        public static bool Contains(Vector2 containerLeftTop, Vector2 containerRightBottom, Vector2 nodeLeftTop, Vector2 nodeRightBottom)
        {
            // Edges are inclusive, so a node exactly touching the rectangle's border counts as
            // inside.
            return containerLeftTop.x <= nodeLeftTop.x &&
                    containerLeftTop.y <= nodeLeftTop.y &&
                    containerRightBottom.x >= nodeRightBottom.x &&
                    containerRightBottom.y >= nodeRightBottom.y;
        }
        #endregion
        // --------------------------------------------------------------------
        #region Hotkeys
        void OnKeyDownReceived(KeyDownEvent e)
        {
            switch(e.keyCode)
            {
                case KeyCode.Escape:
                    CloseSearchDialog();
                    break;
                // F8 toggles the search dialog: it opens at the mouse position, converted from
                // m_NodeRoot's local space to world space, filtered to Flow and with no input or
                // output anchor.
                case KeyCode.F8:
                {
                    if(m_SearchDialog == null)
                    {
                        var spawnLocation = m_NodeRoot.LocalToWorld(e.originalMousePosition);
                        SpawnSearchDialog(NodeFactory.VarType.Flow, null, null, spawnLocation);
                    }
                    else
                    {
                        CloseSearchDialog();
                    }
                    break;
                }
                case KeyCode.Delete:
                    DeleteSelectedNodes();
                    break;
                default:
                    break;
            }
        }

        void DeleteSelectedNodes()
        {
            // Selected nodes are collected first and destroyed in a second loop, so NodeList is
            // not touched while it is being enumerated.
            var selectedNodes = new List<NodeBase>();
            foreach(KeyValuePair<Guid,NodeBase> kvp in this.NodeTree.NodeList)
            {
                var node = kvp.Value;
                if(node.IsSelected)
                    selectedNodes.Add(node);
            }

            foreach(var node in selectedNodes)
            {
                node.DestroyNode();
            }
            ForceRedraw();
        }
        #endregion
        // --------------------------------------------------------------------
        #region Initial Node Visualization
        void InitializeNodeTree(VisualElement topRoot)
        {
            // Builds the hierarchy NodeRoot, then Workspace, then Nodespace. The stylesheet is
            // attached to the root so the class names below resolve for all three.
            m_NodeRoot = new VisualElement();
            m_NodeRoot.styleSheets.Add(m_StyleSheet);
            m_NodeRoot.AddToClassList("node_root");
            // Required so the root can take focus and receive the KeyDownEvent registered below.
            m_NodeRoot.focusable = true;
            m_NodeRoot.RegisterCallback<KeyDownEvent>(OnKeyDownReceived, TrickleDown.NoTrickleDown);

            topRoot.Add(m_NodeRoot);

            m_Workspace = new VisualElement();
            m_Workspace.style.flexDirection = FlexDirection.Row;
            m_Workspace.AddToClassList("workspace_root");
            m_Workspace.style.backgroundRepeat = new BackgroundRepeat(Repeat.Repeat, Repeat.Repeat);
            m_NodeRoot.Add(m_Workspace);

            m_Nodespace = new VisualElement();
            m_Nodespace.AddToClassList("nodespace_root");
            m_Workspace.Add(m_Nodespace);

            // The zoom manipulator acts on the node space but is registered on the root together
            // with panning, so zoom and pan input is received anywhere in the editor area.
            m_Zoomer = new WorkspaceZoom(m_Nodespace);
            m_NodeRoot.AddManipulator(Zoomer);
            m_NodeRoot.AddManipulator(new WorkspacePan(this));
        }

        public void VisualizeNodeTree(NodeFile nodeFile, NodeTree nodeTree)
        {
            // The tree is stored before the null check, so a null tree clears m_NodeTree and turns
            // the accessors that read it unusable until a tree is set again.
            m_NodeTree = nodeTree;

            if(nodeFile == null || nodeTree == null)
                return;

            Vector2 topLeftMost = new Vector2(float.MaxValue, float.MaxValue);
            m_Nodespace.Clear();

            var culledNodes = new List<NodeBase>();
            foreach(KeyValuePair<Guid, NodeBase> n in m_NodeTree.NodeList)
            {
                try
                {
                    var node = n.Value;

                    // Only nodes of the tree's current group are shown; others stay in the tree
                    // without visuals.
                    if(node.GroupGuid != nodeTree.CurrentGroupGuid)
                        continue;

                    // A node with no saved position throws here; it and any other node whose
                    // visualization throws are collected and destroyed with a warning after the
                    // loop, once enumeration of NodeList is complete.
                    var position = nodeFile.NodePosition[n.Key];
                    Visualize(node, position);
                    // Only x is compared, so topLeftMost holds the leftmost node's x and that same
                    // node's y, not the smallest y over all nodes.
                    if(position.x < topLeftMost.x)
                    {
                        topLeftMost.x = position.x;
                        topLeftMost.y = position.y;
                    }
                }
                catch(Exception)
                {
                    culledNodes.Add(n.Value);
                    continue;
                }
            }

            foreach(var node in culledNodes)
            {
                Debug.LogWarning("Invalid node: " + node.Title + ". Removed from Node Tree.");
                node.DestroyNode();
            }

            // When no node was placed, the offset falls back to the origin, giving left 50 and top
            // 500.
            if(topLeftMost.x == float.MaxValue)
            {
                topLeftMost = Vector2.zero;
            }
            // Shifts the node space so the leftmost node appears 50 units from the left and 500
            // units down; a node at (120, -30) gives left -70 and top 530.
            Nodespace.style.left = -topLeftMost.x + 50;
            Nodespace.style.top = -topLeftMost.y + 500;

            ForceRedraw();
        }
        #endregion
        // --------------------------------------------------------------------
        #region Connecting Splines
        private void OnRedraw(MeshGenerationContext ctx)
        {
            var painter = ctx.painter2D;

            // Line width scales with zoom and is clamped to 1..14: zoom 0.2 gives 1, zoom 2 gives
            // 6, zoom 5 gives 14.
            var penWidth = Math.Clamp(3 * Zoomer.ZoomFactor, 1, 14); 

            if(SplineIsActivelyDrawn)
            {
                // Handle length is half the distance between endpoints, clamped to at least 10 and
                // at most m_Strength; endpoints (0,0) and (300,400) are 500 apart, giving 250,
                // capped to 200 by default.
                float preview_splineStrength = Mathf.Min(Mathf.Max(
                    (SplineDraw_From - SplineDraw_To).magnitude / 2, 10), m_Strength);
                preview_splineStrength *= DragIsFromOutput ? 1 : -1;

                painter.strokeColor = SplineColor;
                painter.BeginPath();
                painter.lineWidth = penWidth;
                painter.MoveTo(SplineDraw_From);
                // Both handles are horizontal: the start handle moves right and the end handle
                // left by the same strength, so a curve between outputs on the right and inputs on
                // the left bends outward smoothly.
                Vector2 preview_adjustedPointFrom = new Vector2(SplineDraw_From.x + preview_splineStrength, SplineDraw_From.y);
                Vector2 preview_adjustedPointTo = new Vector2(SplineDraw_To.x - preview_splineStrength, SplineDraw_To.y);
                painter.BezierCurveTo(preview_adjustedPointFrom, preview_adjustedPointTo, SplineDraw_To);
                painter.Stroke();
            }

            foreach(ConnectingSpline spline in m_ConnectingSplines)
            {
                // Compiled splines always run from output to input, so their strength stays
                // positive, unlike the preview.
                float splineStrength = Mathf.Min(Mathf.Max((spline.From - spline.To).magnitude / 2, 10), m_Strength);
                painter.strokeColor = spline.Color;
                painter.BeginPath();
                painter.lineWidth = penWidth;
                painter.MoveTo(spline.From);
                Vector2 adjustedPointFrom = new Vector2(spline.From.x + splineStrength, spline.From.y);
                Vector2 adjustedPointTo = new Vector2(spline.To.x - splineStrength, spline.To.y);
                painter.BezierCurveTo(adjustedPointFrom, adjustedPointTo, spline.To);
                painter.Stroke();
            }
        }

        IEnumerator ForceRedrawCoroutine()
        {
            // Waiting one frame lets the layout pass run first, so the connector worldBound values
            // read by CompileConnectingSplines reflect nodes that were just inserted, moved or
            // removed.
            yield return null;
            CompileConnectingSplines();
            m_Workspace.MarkDirtyRepaint();
        }
        #endregion
        // --------------------------------------------------------------------
        #region Connecting Spline Datamodel
        private class ConnectingSpline
        {
            /// <summary>
            /// From is the output connector and To the input connector, both in the workspace's
            /// local coordinates as computed by CompileConnectingSplines.
            /// </summary>
            public Vector2 From;
            public Vector2 To;
            public Color Color;
            public ConnectingSpline(Vector2 from, Vector2 to, Color color)
            {
                From = from;
                To = to;
                Color = color;
            }
        }
        #endregion
    }
}
