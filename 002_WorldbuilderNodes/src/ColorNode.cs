/*
 * Provides a color constant node with a single color output and no input. A new node starts
 * yellow, with a fresh output Guid and no connection. A loaded node takes its color from the
 * file's Vector4List, keyed by the output's Guid, and its connection from the entry. InsertVisual
 * reassigns the color after the base visual exists.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Nodes.IO;
using Worldbuilder.Nodes.FileIO;

namespace WorldBuilder.Nodes
{
    public class ColorNode : NodeBase
    {
        public const string NODE_GUID = "4cf07da6-a511-43bc-b685-f1b95792909e";
        public const string NODE_CLASS_NAME = "Color";

        ColorOutput m_ColorOutput;
        InputBase m_Vector4Input;
        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        // These instance constructors are used by the SearchDialog window.
        public ColorNode( NodeTree nodeTree, Guid nodeInstanceGuid ) : base(nodeTree, nodeInstanceGuid)
        {
            Initialize( nodeInstanceGuid, Color.yellow, Guid.NewGuid(), NodeTree.INVALID_GUID );
        }

        // This instance constructors is used when loading from .node file
        public ColorNode( NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry ) : base(nodeTree, nodeFileEntry.Identity)
        {
            VariableMode = VarMode.editable;
            
            // The saved Vector4 is converted to Color component by component, with x, y, z and w
            // becoming r, g, b and a.
            Initialize(nodeFileEntry.Identity, (Color)nodeFile.Vector4List[nodeFileEntry.Outputs[0].Identity], nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid );
        }

        void Initialize( Guid nodeInstanceGuid, Color colorValue, Guid outputId, Guid outputRef )
        {
            m_ColorOutput = new ColorOutput(this.NodeTree, nodeInstanceGuid, outputId );
            m_ColorOutput.ColorValue = colorValue;
            m_ColorOutput.InputReference = outputRef;
            Outputs.Add( m_ColorOutput );
        }

        // Called when added to NodeTree
        public override void InsertVisual( NodeTreeVisualizer visualizer, VisualElement root, UnityEngine.Vector2 position )
        {
            // base.InsertVisual runs first, so the color reassignment below acts on the visual
            // that this call builds.
            base.InsertVisual(visualizer, root, position);

            // Update visual settings in NodeTreeVisualizer, if any exist
            m_ColorOutput.ColorValue = m_ColorOutput.ColorValue;
        }
    }
}
