// Stands in for Telerik UI for WinForms (which no registry here serves): the grid's template,
// columns, sort and group expressions, rows and cells, with only the members the UI calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public enum RadSortOrder { None, Ascending, Descending }

    public enum GridViewAutoSizeColumnsMode { None, Fill }

    public class GridViewColumn
    {
        private string uniqueName, headerText;
        private bool isVisible = true;
        private int minWidth, maxWidth;
        internal GridViewTemplate Owner;

        public string UniqueName { get => uniqueName; set => Set(ref uniqueName, value); }
        public string HeaderText { get => headerText; set => Set(ref headerText, value); }
        public bool IsVisible { get => isVisible; set => Set(ref isVisible, value); }

        /// <summary>There is no cell editing, so every column is read-only whatever this says.</summary>
        public bool ReadOnly { get; set; }

        public int MinWidth { get => minWidth; set => Set(ref minWidth, value); }

        /// <summary>0 means no limit.</summary>
        public int MaxWidth { get => maxWidth; set => Set(ref maxWidth, value); }

        internal string FieldName { get; set; }

        public bool IsBoundToFieldName(string fieldName) => string.Equals(FieldName, fieldName, StringComparison.OrdinalIgnoreCase);

        private void Set<T>(ref T field, T value)
        {
            field = value;
            Owner?.Grid?.Repaint();
        }
    }

    public class GridViewDataColumn : GridViewColumn
    {
    }

    public class GridViewTextBoxColumn : GridViewDataColumn
    {
        public GridViewTextBoxColumn(string fieldName)
        {
            FieldName = fieldName;
            UniqueName = fieldName;
            HeaderText = fieldName;
        }
    }

    public class GridViewColumnCollection : IEnumerable<GridViewDataColumn>
    {
        internal readonly List<GridViewDataColumn> List = new List<GridViewDataColumn>();
        private readonly GridViewTemplate owner;
        private bool updating;

        internal GridViewColumnCollection(GridViewTemplate owner)
        {
            this.owner = owner;
        }

        public void BeginUpdate() => updating = true;

        public void EndUpdate()
        {
            updating = false;
            owner.Changed();
        }

        public void Clear()
        {
            List.ForEach(c => c.Owner = null);
            List.Clear();
            Changed();
        }

        public void Add(GridViewDataColumn column)
        {
            column.Owner = owner;
            List.Add(column);
            Changed();
        }

        public GridViewDataColumn FindByDataField(string fieldName) => List.FirstOrDefault(c => c.IsBoundToFieldName(fieldName));

        private void Changed()
        {
            if (!updating)
                owner.Changed();
        }

        public IEnumerator<GridViewDataColumn> GetEnumerator() => List.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => List.GetEnumerator();
    }

    public class GridSortField
    {
        public string FieldName { get; set; }
        public RadSortOrder SortOrder { get; set; }
    }

    /// <summary>Sort keys in priority order; every change raises the grid's SortChanged.</summary>
    public class GridSortFieldCollection : IEnumerable<GridSortField>
    {
        internal readonly List<GridSortField> List = new List<GridSortField>();
        private readonly GridViewTemplate owner;

        internal GridSortFieldCollection(GridViewTemplate owner)
        {
            this.owner = owner;
        }

        public int Count => List.Count;

        /// <summary>A field already present only changes its order; nothing changed raises nothing.</summary>
        public void Add(string fieldName, RadSortOrder sortOrder)
        {
            var field = List.FirstOrDefault(f => f.FieldName == fieldName);
            if (field?.SortOrder == sortOrder)
                return;
            if (field == null)
                List.Add(new GridSortField { FieldName = fieldName, SortOrder = sortOrder });
            else
                field.SortOrder = sortOrder;
            owner.SortsChanged();
        }

        public IEnumerator<GridSortField> GetEnumerator() => List.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => List.GetEnumerator();
    }

    public class GridGroupByField
    {
        public string FieldName { get; set; }
        public string HeaderText { get; set; }

        /// <summary>{0} is the header text, {1} the group's value.</summary>
        public string FormatString { get; set; } = "{0}: {1}";
    }

    /// <summary>One grouping level: rows with equal GroupByFields values share a header showing the SelectFields.</summary>
    public class GridGroupByExpression
    {
        public List<GridGroupByField> GroupByFields { get; } = new List<GridGroupByField>();
        public List<GridGroupByField> SelectFields { get; } = new List<GridGroupByField>();
    }

    public class GridGroupByExpressionCollection
    {
        internal readonly List<GridGroupByExpression> List = new List<GridGroupByExpression>();
        private readonly GridViewTemplate owner;
        private bool updating;

        internal GridGroupByExpressionCollection(GridViewTemplate owner)
        {
            this.owner = owner;
        }

        public void BeginUpdate() => updating = true;

        public void EndUpdate()
        {
            updating = false;
            owner.Changed();
        }

        public void Clear()
        {
            List.Clear();
            if (!updating)
                owner.Changed();
        }

        public void Add(GridGroupByExpression expression)
        {
            List.Add(expression);
            if (!updating)
                owner.Changed();
        }
    }

    public class GridViewCellInfo
    {
        internal GridViewCellInfo(GridViewRowInfo row, GridViewDataColumn column)
        {
            RowInfo = row;
            ColumnInfo = column;
        }

        public GridViewRowInfo RowInfo { get; }
        public GridViewColumn ColumnInfo { get; }
        public object Value => RowInfo.GetValue(((GridViewDataColumn)ColumnInfo).FieldName);
    }

    public class GridViewCellInfoCollection
    {
        private readonly GridViewRowInfo row;

        internal GridViewCellInfoCollection(GridViewRowInfo row)
        {
            this.row = row;
        }

        public GridViewCellInfo this[int index] => new GridViewCellInfo(row, row.Template.Columns.List[index]);

        /// <summary>Looks the column up by UniqueName; null when there is none.</summary>
        public GridViewCellInfo this[string name]
        {
            get
            {
                var column = row.Template.Columns.List.FirstOrDefault(c => c.UniqueName == name);
                return column == null ? null : new GridViewCellInfo(row, column);
            }
        }
    }

    /// <summary>A row: a data row bound to one item, or a group header (RowElementType tells which).</summary>
    public class GridViewRowInfo
    {
        internal readonly GridViewTemplate Template;
        internal int Index = -1;
        internal int Level;
        internal string GroupText;

        internal GridViewRowInfo(GridViewTemplate template, object item, Type elementType)
        {
            Template = template;
            DataBoundItem = item;
            RowElementType = elementType;
            Cells = new GridViewCellInfoCollection(this);
        }

        public object DataBoundItem { get; }
        public Type RowElementType { get; }
        public GridViewCellInfoCollection Cells { get; }

        internal object GetValue(string fieldName) =>
            DataBoundItem == null || fieldName == null ? null : Template.FindProperty(fieldName)?.GetValue(DataBoundItem);
    }

    public class GridViewDataRowInfo : GridViewRowInfo
    {
        internal GridViewDataRowInfo(GridViewTemplate template, object item, int index) : base(template, item, typeof(GridDataRowElement))
        {
            Index = index;
        }
    }

    /// <summary>The data rows, in the data source's order.</summary>
    public class GridViewRowCollection
    {
        private readonly GridViewTemplate owner;

        internal GridViewRowCollection(GridViewTemplate owner)
        {
            this.owner = owner;
        }

        public int Count => owner.DataRows.Count;
        public GridViewRowInfo this[int index] => owner.DataRows[index];
    }

    /// <summary>
    /// Binds a list (List, BindingList, DataView/DataTable) and arranges its rows: sorted by the
    /// sort expressions, grouped under a header row per group. Options the stand-in has no UI for
    /// (editing, adding/deleting rows, context menus, column chooser, drag to group) stay off.
    /// </summary>
    public class GridViewTemplate
    {
        internal readonly RadGridView Grid;
        private object dataSource;
        private IBindingList notifying;
        private PropertyDescriptorCollection properties;
        private List<GridViewDataRowInfo> dataRows = new List<GridViewDataRowInfo>();
        private List<GridViewRowInfo> displayRows = new List<GridViewRowInfo>();
        private bool dirty;

        internal GridViewTemplate(RadGridView grid)
        {
            Grid = grid;
            Columns = new GridViewColumnCollection(this);
            SortExpressions = new GridSortFieldCollection(this);
            GroupByExpressions = new GridGroupByExpressionCollection(this);
            Rows = new GridViewRowCollection(this);
        }

        public bool AllowColumnRemove { get; set; }
        public bool AllowDragToGroup { get; set; }
        public bool AllowRowSelection { get; set; }
        public bool ShowRowHeaderColumn { get; set; } = true;
        public bool AllowColumnHeaderContextMenu { get; set; }
        public bool AllowCellContextMenu { get; set; }
        public bool AllowAddNewRow { get; set; }
        public bool AllowAutoSizeColumns { get; set; }
        public bool AllowColumnChooser { get; set; }
        public bool AllowDeleteRow { get; set; }
        public bool AllowEditRow { get; set; }

        /// <summary>Groups are always shown expanded.</summary>
        public bool AutoExpandGroups { get; set; } = true;

        /// <summary>Lets a third header click remove the sort instead of going back to ascending.</summary>
        public bool AllowNaturalSort { get; set; } = true;

        /// <summary>Lets a header click sort by that column.</summary>
        public bool EnableSorting { get; set; } = true;

        public bool AutoGenerateColumns { get; set; } = true;
        public bool ColumnAutoWidth { get; set; }
        public GridViewAutoSizeColumnsMode AutoSizeColumnsMode { get; set; }

        public GridViewColumnCollection Columns { get; }
        public GridSortFieldCollection SortExpressions { get; }
        public GridGroupByExpressionCollection GroupByExpressions { get; }
        public GridViewRowCollection Rows { get; }

        public object DataSource
        {
            get => dataSource;
            set
            {
                if (notifying != null)
                    notifying.ListChanged -= OnListChanged;
                dataSource = value;
                notifying = List as IBindingList;
                if (notifying != null)
                    notifying.ListChanged += OnListChanged;
                properties = dataSource == null ? null : ListBindingHelper.GetListItemProperties(List);
                if (dataSource != null && AutoGenerateColumns)
                {
                    Columns.List.ForEach(c => c.Owner = null);
                    Columns.List.Clear();
                    foreach (PropertyDescriptor p in properties)
                        Columns.Add(new GridViewTextBoxColumn(p.Name) { HeaderText = p.DisplayName });
                }
                Changed();
            }
        }

        private IList List => dataSource == null ? null : ListBindingHelper.GetList(dataSource, Grid?.DataMember) as IList;

        internal List<GridViewDataRowInfo> DataRows { get { Build(); return dataRows; } }

        /// <summary>What the grid shows, top to bottom: group headers and data rows.</summary>
        internal List<GridViewRowInfo> DisplayRows { get { Build(); return displayRows; } }

        internal PropertyDescriptor FindProperty(string name) => properties?.Find(name, true);

        internal void Changed()
        {
            dirty = true;
            Grid?.Repaint();
        }

        internal void SortsChanged()
        {
            Changed();
            Grid?.RaiseSortChanged();
        }

        private void OnListChanged(object sender, ListChangedEventArgs e) => Changed();

        private void Build()
        {
            if (!dirty)
                return;
            dirty = false;
            var list = List;
            dataRows = new List<GridViewDataRowInfo>();
            for (int i = 0; list != null && i < list.Count; i++)
                dataRows.Add(new GridViewDataRowInfo(this, list[i], i));
            displayRows = new List<GridViewRowInfo>();
            Arrange(dataRows, 0, displayRows);
            Grid?.RowsRebuilt();
        }

        private void Arrange(IEnumerable<GridViewDataRowInfo> rows, int level, List<GridViewRowInfo> output)
        {
            rows = Sort(rows);
            if (level >= GroupByExpressions.List.Count)
            {
                foreach (var row in rows)
                {
                    row.Level = level;
                    output.Add(row);
                }
                return;
            }
            var expression = GroupByExpressions.List[level];
            var keys = expression.GroupByFields;
            var groups = rows.GroupBy(r => string.Join("\u0001", keys.Select(k => Convert.ToString(r.GetValue(k.FieldName))))).ToList();
            if (keys.Count > 0)
            {
                Func<IGrouping<string, GridViewDataRowInfo>, object> first = g => g.First().GetValue(keys[0].FieldName);
                bool descending = SortExpressions.List.Any(s => s.FieldName == keys[0].FieldName && s.SortOrder == RadSortOrder.Descending);
                groups = (descending ? groups.OrderByDescending(first, ValueComparer.Instance) : groups.OrderBy(first, ValueComparer.Instance)).ToList();
            }
            foreach (var group in groups)
            {
                var shown = expression.SelectFields.Count > 0 ? expression.SelectFields : keys;
                var text = string.Join("; ", shown.Select(f => string.Format(f.FormatString ?? "{0}: {1}", f.HeaderText ?? f.FieldName, group.First().GetValue(f.FieldName))));
                output.Add(new GridViewRowInfo(this, null, typeof(GridGroupHeaderElement)) { Level = level, GroupText = text });
                Arrange(group, level + 1, output);
            }
        }

        private IEnumerable<GridViewDataRowInfo> Sort(IEnumerable<GridViewDataRowInfo> rows)
        {
            IOrderedEnumerable<GridViewDataRowInfo> ordered = null;
            foreach (var sort in SortExpressions.List.Where(s => s.SortOrder != RadSortOrder.None && FindProperty(s.FieldName) != null))
            {
                Func<GridViewDataRowInfo, object> key = r => r.GetValue(sort.FieldName);
                bool asc = sort.SortOrder == RadSortOrder.Ascending;
                ordered = ordered == null
                    ? (asc ? rows.OrderBy(key, ValueComparer.Instance) : rows.OrderByDescending(key, ValueComparer.Instance))
                    : (asc ? ordered.ThenBy(key, ValueComparer.Instance) : ordered.ThenByDescending(key, ValueComparer.Instance));
            }
            return ordered ?? rows;
        }

        /// <summary>Header click: ascending, descending, then none (or ascending again without natural sort).</summary>
        internal void CycleSort(GridViewDataColumn column)
        {
            var current = SortExpressions.List.FirstOrDefault(s => s.FieldName == column.FieldName)?.SortOrder ?? RadSortOrder.None;
            var next = current == RadSortOrder.None ? RadSortOrder.Ascending
                : current == RadSortOrder.Ascending ? RadSortOrder.Descending
                : AllowNaturalSort ? RadSortOrder.None : RadSortOrder.Ascending;
            SortExpressions.List.Clear();
            if (next != RadSortOrder.None)
                SortExpressions.List.Add(new GridSortField { FieldName = column.FieldName, SortOrder = next });
            SortsChanged();
        }

        private class ValueComparer : IComparer<object>
        {
            internal static readonly ValueComparer Instance = new ValueComparer();

            public int Compare(object x, object y)
            {
                if (x == null || x is DBNull)
                    return y == null || y is DBNull ? 0 : -1;
                if (y == null || y is DBNull)
                    return 1;
                if (x.GetType() == y.GetType() && x is IComparable c)
                    return c.CompareTo(y);
                return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
            }
        }
    }
}
