namespace Peltaro.Cistalk.SystemWindows
{
    /// <summary>
    /// a parking place for the TreeNode AND its tabpage/level
    /// </summary>
    public class NodeLocation
    {
        /// <summary>
        /// Keeps the tab page index and the node together so both can be restored as one.
        /// </summary>
        public NodeLocation(int aTabPage, System.Windows.Forms.TreeNode aTreeNode)
        {
            this.aTabPage = aTabPage;
            this.aTreeNode = aTreeNode;
        }

        public int aTabPage;
        public System.Windows.Forms.TreeNode aTreeNode;
    }
}
