using System;
using System.Collections.Generic;
using WorldBuilder.Core.Components;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A tree of the scene's objects, whose selection is reported and can be set.
    /// </summary>
    public interface IUIHierarchyTreeView
    {
        event Action<List<ObjectIdentifierData>> OnSelectionChanged;

        /// <summary>Lists the objects anew.</summary>
        void Refresh();

        /// <summary>Selects the given objects without reporting it; null entries are skipped.</summary>
        void Select(List<ObjectIdentifierData> objects);
    }
}
