/*
 * Builds the table as a root element holding an optional header row and a vertical ScrollView
 * body. Each Add wraps the given elements in cells of a new row line, records the line in row
 * order, maps it to its data and, for multiselect tables, registers a click that toggles
 * selection. Selection lives in m_SelectedRows and the selected-row style class, which SelectLine
 * and Deselect keep in step. GetAllSelectedDataAs reads the selection back in row order, and Clear
 * empties the body and all three collections together.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A header row of labels over rows of cells, column i of each row taking widths[i] when it
    /// is above zero. In a selectable table a click on a row selects or deselects it.
    /// </summary>
    public class UITable : IUITable
    {
        private const string TABLE_STYLE_NAME = "table";
        private const string DYNAMIC_TABLE_STYLE_NAME = "table-dynamic";
        private const string SHOW_HEADER_TABLE_STYLE_NAME = "table-show-header";
        private const string HEADER_STYLE_NAME = "table-header";
        private const string HEADER_LABEL_STYLE_NAME = "table-header-label";
        private const string DYNAMIC_HEADER_LABEL_STYLE_NAME = "table-header-label-dynamic";
        private const string SHOW_HEADER_LABEL_STYLE_NAME = "table-header-label-show-header";
        private const string ROW_STYLE_NAME = "table-row";
        private const string SELECTED_ROW_STYLE_NAME = "table-row--selected";
        private const string CELL_STYLE_NAME = "table-cell";
        private const string CELL_BORDER_STYLE_NAME = "table-cell-border";

        /// <summary>
        /// Never null: the constructor swaps a null array for an empty one, so SetColumnWidth only
        /// needs a bounds check.
        /// </summary>
        private readonly int[] m_Widths;
        private readonly TableEntryStyles m_EntryStyle;
        private readonly IUITable.Selectability m_Selectability;
        private readonly VisualElement m_Body;
        /// <summary>
        /// Keeps insertion order, which the HashSet does not, so selected data comes back in the
        /// order rows were added.
        /// </summary>
        private readonly List<VisualElement> m_Rows = new List<VisualElement>();
        /// <summary>
        /// Every row gets an entry, even with null data, so the lookup in GetAllSelectedDataAs
        /// never misses a row of this table.
        /// </summary>
        private readonly Dictionary<VisualElement, object> m_DataByRow = new Dictionary<VisualElement, object>();
        private readonly HashSet<VisualElement> m_SelectedRows = new HashSet<VisualElement>();

        public VisualElement Root { get; }

        /// <summary>
        /// Without labels the table has no header row.
        /// </summary>
        public UITable(VisualElement parent, string[] labels, int[] widths, TableStyles style, TableLabelStyles labelStyle, TableEntryStyles entryStyle, string name, IUITable.Selectability selectability)
        {
            // With null widths, every header label and cell takes flexGrow 1 and the columns share
            // the row's width.
            m_Widths = widths ?? new int[0];
            m_EntryStyle = entryStyle;
            m_Selectability = selectability;

            Root = new VisualElement();
            Root.name = name;
            Root.AddToClassList(TABLE_STYLE_NAME);
            if ((style & TableStyles.Dynamic) != 0)
                Root.AddToClassList(DYNAMIC_TABLE_STYLE_NAME);
            if ((style & TableStyles.SHOW_HEADER) != 0)
                Root.AddToClassList(SHOW_HEADER_TABLE_STYLE_NAME);

            // Null labels give no header row at all; an empty array still adds an empty header
            // row.
            if (labels != null)
            {
                VisualElement header = new VisualElement();
                header.AddToClassList(HEADER_STYLE_NAME);
                header.style.flexDirection = FlexDirection.Row;
                for (int i = 0; i < labels.Length; i++)
                {
                    Label label = new Label(labels[i]);
                    label.AddToClassList(HEADER_LABEL_STYLE_NAME);
                    if ((labelStyle & TableLabelStyles.Dynamic) != 0)
                        label.AddToClassList(DYNAMIC_HEADER_LABEL_STYLE_NAME);
                    if ((labelStyle & TableLabelStyles.SHOW_HEADER) != 0)
                        label.AddToClassList(SHOW_HEADER_LABEL_STYLE_NAME);
                    // Header label i and cell i of each row go through the same width rule, so the
                    // header and body columns get matching sizes.
                    SetColumnWidth(label, i);
                    header.Add(label);
                }
                Root.Add(header);
            }

            // The header is added to Root, not to the scroll view, so it does not scroll with the
            // rows.
            m_Body = new ScrollView(ScrollViewMode.Vertical);
            Root.Add(m_Body);
            parent?.Add(Root);
        }

        public VisualElement Add(VisualElement[] row, object data = null)
        {
            VisualElement line = new VisualElement();
            line.AddToClassList(ROW_STYLE_NAME);
            line.style.flexDirection = FlexDirection.Row;
            for (int i = 0; i < row.Length; i++)
            {
                VisualElement cell = new VisualElement();
                cell.AddToClassList(CELL_STYLE_NAME);
                if ((m_EntryStyle & TableEntryStyles.SHOW_CELL_BORDERS) != 0)
                    cell.AddToClassList(CELL_BORDER_STYLE_NAME);
                SetColumnWidth(cell, i);
                cell.Add(row[i]);
                line.Add(cell);
            }

            // Only Multiselect tables get the click toggle; in other tables rows change selection
            // only through SelectLine.
            if (m_Selectability == IUITable.Selectability.Multiselect)
            {
                line.RegisterCallback<ClickEvent>(evt =>
                {
                    if (m_SelectedRows.Contains(line))
                        Deselect(line);
                    else
                        SelectLine(line);
                });
            }

            // The line is recorded before it is shown, and each record is a new element, so the
            // dictionary entry is never overwritten.
            m_Rows.Add(line);
            m_DataByRow[line] = data;
            m_Body.Add(line);
            return line;
        }

        /// <summary>
        /// All four are emptied together, so no stale line stays selected or keeps data after the
        /// rows are gone.
        /// </summary>
        public void Clear()
        {
            m_Body.Clear();
            m_Rows.Clear();
            m_DataByRow.Clear();
            m_SelectedRows.Clear();
        }

        /// <summary>
        /// Works on any table whatever its selectability. Selecting twice leaves the set unchanged,
        /// and a line not added through Add is never returned by GetAllSelectedDataAs, because that
        /// method walks m_Rows.
        /// </summary>
        public void SelectLine(VisualElement line)
        {
            m_SelectedRows.Add(line);
            line.AddToClassList(SELECTED_ROW_STYLE_NAME);
        }

        /// <summary>
        /// The data of the selected rows that is a T, in row order.
        /// </summary>
        public IEnumerable<T> GetAllSelectedDataAs<T>()
        {
            // Example: rows A("x"), B(5) and C(null) all selected; GetAllSelectedDataAs<string>
            // returns ["x"], since OfType drops 5 and the null. ToList takes a snapshot, so later
            // clicks do not change the returned list.
            return m_Rows.Where(m_SelectedRows.Contains).Select(row => m_DataByRow[row]).OfType<T>().ToList();
        }

        private void Deselect(VisualElement line)
        {
            m_SelectedRows.Remove(line);
            line.RemoveFromClassList(SELECTED_ROW_STYLE_NAME);
        }

        /// <summary>
        /// Example with widths {120, 0}: column 0 is 120 wide, while column 1 (zero) and column 2
        /// (past the end) both grow to fill.
        /// </summary>
        private void SetColumnWidth(VisualElement element, int column)
        {
            if (column < m_Widths.Length && m_Widths[column] > 0)
                element.style.width = m_Widths[column];
            else
                element.style.flexGrow = 1f;
        }
    }
}
