using System.Data;
using System.Windows.Forms;

namespace ConverterModels
{
    /// <summary>
    /// One sheet of the workbook: its node in the table tree, its title and its rows.
    /// </summary>
    public class SelectionItem
    {
        private TreeNode node;
        private string title;
        private DataTable table;

        public void SetNode(TreeNode value)
        {
            node = value;
        }

        public TreeNode GetNode()
        {
            return node;
        }

        public void SetTitle(string value)
        {
            title = value;
        }

        public string GetTitle()
        {
            return title;
        }

        public void SetTable(DataTable value)
        {
            table = value;
        }

        public DataTable GetTable()
        {
            return table;
        }
    }
}
