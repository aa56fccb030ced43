// Stand-in for the BrightIdeasSoftware ObjectListView controls: FastObjectListView is a ListView
// in virtual mode that shows the objects given to AddObjects, one row each, with one cell per
// OLVColumn taken from the column's AspectName: the object's property of that name, else its
// string indexer (as for a DataRow). ClearObjects empties it.
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }
        public bool Groupable { get; set; }
        public Color HeaderForeColor { get; set; }
        public bool Searchable { get; set; }
        public bool UseFiltering { get; set; }

        /// <summary>The cell text of this column for one row object.</summary>
        public string GetStringValue(object rowObject)
        {
            PropertyInfo property = rowObject.GetType().GetProperty(AspectName, System.Type.EmptyTypes);
            object value = property != null
                ? property.GetValue(rowObject, null)
                : rowObject.GetType().GetProperty("Item", new[] { typeof(string) }).GetValue(rowObject, new object[] { AspectName });
            return System.Convert.ToString(value);
        }
    }

    public class FastObjectListView : ListView, ISupportInitialize
    {
        private readonly ArrayList objects = new ArrayList();

        public FastObjectListView()
        {
            VirtualMode = true;
        }

        public bool CellEditUseWholeCell { get; set; }
        public Color HighlightBackgroundColor { get; set; }
        public Color HighlightForegroundColor { get; set; }

        public void AddObjects(ICollection modelObjects)
        {
            objects.AddRange(modelObjects);
            VirtualListSize = objects.Count;
            Invalidate();
        }

        public void ClearObjects()
        {
            objects.Clear();
            VirtualListSize = 0;
            Invalidate();
        }

        protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
        {
            object rowObject = objects[e.ItemIndex];
            ListViewItem item = new ListViewItem();
            for (int i = 0; i < Columns.Count; i++)
            {
                OLVColumn column = Columns[i] as OLVColumn;
                string text = column == null ? "" : column.GetStringValue(rowObject);
                if (i == 0)
                {
                    item.Text = text;
                }
                else
                {
                    item.SubItems.Add(text);
                }
            }
            e.Item = item;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
