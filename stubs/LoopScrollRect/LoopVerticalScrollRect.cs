// Stand-in for the LoopScrollRect package's LoopVerticalScrollRect: one cell per index under content, each sent ScrollCellIndex(index).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>Keeps one cell per index 0..totalCount-1 under content, made from prefabSource and named after it plus the index.</summary>
    public class LoopVerticalScrollRect : ScrollRect
    {
        public int totalCount;
        public GameObject prefabSource;
        readonly List<GameObject> cells = new List<GameObject>();

        /// <summary>Removes every cell; like the package, the count goes back to 0.</summary>
        public void ClearCells()
        {
            foreach (GameObject c in cells)
                if (c != null) { c.SetActive(false); Destroy(c); }
            cells.Clear();
            totalCount = 0;
        }

        /// <summary>Adds or removes cells to match totalCount and sends each its index.</summary>
        public void RefreshCells()
        {
            cells.RemoveAll(c => c == null);
            while (cells.Count > totalCount)
            {
                GameObject c = cells[cells.Count - 1];
                cells.RemoveAt(cells.Count - 1);
                c.SetActive(false);
                Destroy(c);
            }
            while (cells.Count < totalCount)
            {
                GameObject c = Instantiate(prefabSource);
                c.name = prefabSource.name + cells.Count;
                c.transform.SetParent(content, false);
                c.SetActive(true);
                cells.Add(c);
            }
            for (int i = 0; i < cells.Count; i++) cells[i].SendMessage("ScrollCellIndex", i);
        }

        /// <summary>The package fills the view after layout; here every missing cell is made then.</summary>
        void LateUpdate()
        {
            if (cells.Count != totalCount && prefabSource != null) RefreshCells();
        }
    }
}
