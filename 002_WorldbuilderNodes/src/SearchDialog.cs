/*
 * Runs the pop-up node search. Typing in its text field refilters the NodeFactory list; selecting
 * an entry creates that node, wires it to the port the dialog was opened from, places it and
 * closes the dialog. Init must run first to find the UI elements and register callbacks.
 * SetConnectionAnchor then records the pending input or output and the screen point used to place
 * both the dialog and the new node. Import/export and group nodes get their own handling, and the
 * final layout steps wait one frame in a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using UnityEngine.Playables;
using UnityEngine.Video;
using Worldbuilder.Nodes.Manipulators;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Nodes;
using WorldBuilder.Nodes.IO;
using WorldBuilder.Signals;

namespace WorldBuilder.Nodes
{
    public class SearchDialog : MonoBehaviour
    {
        public void Init( NodeTreeVisualizer visualizer, NodeTree nodeTree)
        {
            m_NodeTreeVisualizer = visualizer;
            m_NodeTree = nodeTree;
            
            var root = m_Document.rootVisualElement;
            root.styleSheets.Add(m_StyleSheet);

            m_SearchBox = root.Q<VisualElement>( "SearchBox" );

            // Registered on the trickle-down phase, so key presses are seen here before the
            // focused text field or list handles them.
            m_SearchBox.RegisterCallback<KeyDownEvent>( OnKeyDownReceived, TrickleDown.TrickleDown );
            var titlebar = m_SearchBox.Q<VisualElement>( "Titlebar" );
            titlebar.AddToClassList( "Title" );

            titlebar.AddManipulator(new DialogDragger());

            var searchDialog = m_SearchBox.Q<VisualElement>( "SearchDialog" );
            searchDialog.AddToClassList( "SearchDialog" );
            var inputBox = searchDialog.Q<VisualElement>( "InputBox" );
            inputBox.AddToClassList( "InputBox" );
            
            m_TextField = inputBox.Q<TextField>( TEXT_FIELD );
            m_TextField.AddToClassList( TEXT_FIELD );
            m_TextField.RegisterValueChangedCallback( OnValueChangedKey );
            m_TextField.Focus();

            m_ListView = searchDialog.Q<ListView>( VAR_LIST );
            m_ListView.AddToClassList( LIST_BOX_STYLE );
        }

        private void OnDisable()
        {
            // Removes the handlers that Init added; this relies on Init having run, since both
            // fields are set only there.
            m_TextField.UnregisterValueChangedCallback( OnValueChangedKey ) ;
            m_SearchBox.UnregisterCallback<KeyDownEvent>( OnKeyDownReceived, TrickleDown.TrickleDown );
        }

        public void ApplyFilterToListView( string filterString )
        {
            // Each call replaces the old list with a new one, and bindItem reads the field, so
            // rows always bind against the latest filter result.
            m_SearchList = new List<NodeFactory.ListData>();
            m_ListView.Clear();
            
            var nodeEnumerable = m_NodeFactory.FilterTitles( filterString );

            foreach ( var node in nodeEnumerable )
            {
                // Every entry is tagged Flow whatever node it creates; its create value is what
                // later builds the node.
                m_SearchList.Add( new NodeFactory.ListData()
                {
                    Name = node.name,
                    VarType = NodeFactory.VarType.Flow,
                    Context = node.context,
                    create = node.create,
                } );
            }

            m_ListView.makeItem = () => { return new Label(); };
            m_ListView.bindItem = ( item, ix ) =>
            { (item as Label).text = m_SearchList[ix].Name;};

            m_ListView.itemsSource = m_SearchList;
            // Removing before adding keeps each handler registered once, however many keystrokes
            // refilter the list.
            m_ListView.itemsChosen -= OnSelectItem;
            m_ListView.itemsChosen += OnSelectItem;
            m_ListView.selectionChanged -= OnSelectionChanged;
            m_ListView.selectionChanged += OnSelectionChanged;
        }

        public void SetConnectionAnchor( InputBase input, OutputBase output, Vector2 anchor )
        {
            m_ConnectionInput = input;
            m_ConnectionOutput = output;
            
            m_ConnectionAnchor = anchor;

            // The dialog's top-left corner is placed at the anchor, and the same point later
            // positions the new node.
            m_SearchBox.style.left = m_ConnectionAnchor.x;
            m_SearchBox.style.top = m_ConnectionAnchor.y;
        }

        private void OnValueChangedKey( ChangeEvent<string> e )
        {
            ApplyFilterToListView( e.newValue );
        }

        private void OnSelectItem( IEnumerable<object> selectedItems )
        {
            var listData = selectedItems.First() as NodeFactory.ListData;
            // Repeated choose events for the same entry are ignored.
            if ( listData.Name == m_DoubleClickedText )
                return;
            
            // SetValueWithoutNotify shows the chosen name without raising a change event, so the
            // list is not refiltered to that name.
            m_TextField.SetValueWithoutNotify(listData.Name);
            m_DoubleClickedText = listData.Name;
            
            Debug.Log($"OnSelectItem({listData.Name})");
        }

        private void OnKeyDownReceived( KeyDownEvent e )
        {
            switch ( e.keyCode )
            {
                case KeyCode.Escape:
                case KeyCode.F8:
                    m_NodeTreeVisualizer.CloseSearchDialog();
                    break;
                
                case KeyCode.Return:
                case KeyCode.KeypadEnter:
                    // Return and KeypadEnter are consumed here, so they go no further down to the
                    // field or the list.
                    e.StopPropagation();
                    break;
            }
        }

        private void OnSelectionChanged( IEnumerable<object> selectedItems )
        {
            var listData = selectedItems.First() as NodeFactory.ListData;
            // Selecting the entry that was already handled does nothing, so a repeated selection
            // event cannot create a second node.
            if ( listData == null || listData.Name == m_SelectedText )
                return;
            
            m_TextField.SetValueWithoutNotify(listData.Name);
            m_SelectedText = listData.Name;

            var node = m_NodeFactory.CreateNode( m_NodeTree, listData.create );
            if ( node == null )
            {
                // If the factory builds nothing, the dialog just closes and no node is placed.
                m_NodeTreeVisualizer.CloseSearchDialog();
                return;
            }

            switch ( node )
            {
                case ImportExportNode ioNode:
                    HandleIoNode( ioNode );
                    break;
                case GroupNode groupNode:
                    HandleGroupNode( groupNode );
                    break;
                default:
                    // This case covers a dialog opened from an input with no output chosen: the
                    // new node's first output of the input's type is picked. For example, from a
                    // Bool input, a new node with one Bool output gets that output.
                    if ( m_ConnectionInput != null && m_ConnectionOutput == null )
                    {
                        // Find Output that matches input's Var Type
                        var matchingOutputs = node.FindOutputsOfType( m_ConnectionInput.Type );
                        m_ConnectionOutput = matchingOutputs.FirstOrDefault();
                    }
                    
                    // The reverse case takes the first input whose type matches the pending
                    // output.
                    if ( m_ConnectionInput == null && m_ConnectionOutput != null )
                    {
                        // Find Input that matches output's Var Type
                        var matchingInputs = node.FindInputsOfType( m_ConnectionOutput.Type );
                        m_ConnectionInput = matchingInputs.FirstOrDefault();
                    }

                    // If no port of the right type exists, nothing is connected, but the node is
                    // still placed.
                    if ( m_ConnectionInput != null && m_ConnectionOutput != null )
                    {
                        m_ConnectionInput.TryConnectTo( m_ConnectionOutput, false );
                    }
                    
                    break;
            }

            // The anchor is converted into Nodespace coordinates, so the node appears where the
            // dialog was opened.
            var localMousePosition = m_NodeTreeVisualizer.Nodespace.WorldToLocal( m_ConnectionAnchor );
            m_NodeTreeVisualizer.Visualize( node, localMousePosition );

            StartCoroutine( DelayedMoveCoroutine( node ) );
        }

        private void HandleIoNode( ImportExportNode ioNode )
        {
            if ( m_ConnectionInput != null )
            {
                // From an input, the node is set up through InitAsSetter and returns the output to
                // connect. From an output, InitAsGetter returns the input. The input case wins if
                // both are set.
                m_ConnectionOutput = ioNode.InitAsSetter( m_ConnectionInput, Guid.NewGuid() );
            }
            else if ( m_ConnectionOutput != null )
            {
                m_ConnectionInput = ioNode.InitAsGetter( m_ConnectionOutput, Guid.NewGuid() );
            }

            if ( m_ConnectionInput != null && m_ConnectionOutput != null )
            {
                m_ConnectionInput.TryConnectTo( m_ConnectionOutput, false );
            }
        }

        private void HandleGroupNode( GroupNode groupNode )
        {
            // Group nodes are not wired to the pending port; TryCreateGroup is the only step they
            // get here.
            groupNode.TryCreateGroup();
        }

        private IEnumerator DelayedMoveCoroutine( NodeBase node )
        {
            // Wait a frame to allow node TextField's style.layouts to evaluate their proper sizes
            yield return null;
            
            // CompileIO runs one frame after creation, once the node and any new connection are in
            // place.
            m_NodeTreeVisualizer.NodeTree.CompileIO();
            
            m_NodeTreeVisualizer.ForceRedraw();

            m_NodeTreeVisualizer.DeselectAll();
            // The new node becomes the only selection, and a zero move runs the selection-move
            // path without shifting it.
            node.Select( true );

            m_NodeTreeVisualizer.DeltaMoveSelection( Vector2.zero );

            m_NodeTreeVisualizer.CloseSearchDialog();
        }

        [SerializeField]
        private UIDocument m_Document;
        [SerializeField]
        private StyleSheet m_StyleSheet;
        
        private List<NodeFactory.ListData> m_SearchList;
        private const string VAR_LIST      = "VarList";
        private const string TEXT_FIELD    = "TextField";
        private const string LIST_BOX_STYLE = "ListBox";

        private ListView m_ListView;
        private TextField m_TextField;
        private VisualElement m_SearchBox;

        /// <summary>
        /// The last names handled by the selection and choose handlers, used to ignore repeated
        /// events for the same entry.
        /// </summary>
        private string m_SelectedText = "";
        private string m_DoubleClickedText = "";

        /// <summary>
        /// The pending port the dialog was opened from; the handlers fill in the opposite side once
        /// a node is created.
        /// </summary>
        private InputBase m_ConnectionInput;
        private OutputBase m_ConnectionOutput;
        private Vector2 m_ConnectionAnchor;
        private NodeTree m_NodeTree;
        private NodeFactory m_NodeFactory = new NodeFactory();
        private NodeTreeVisualizer m_NodeTreeVisualizer;
    }
}
