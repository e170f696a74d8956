/*
 * Recycles a fixed set of grid cells to show a longer list inside an NGUI scroll view. Awake
 * measures how many cells fit the panel's clip area and stores that as MinNum. Init builds that
 * many children from a named prefab once and collects them into itemList, and every clip move of
 * the panel runs LateUpdateEx. When the view is moving and exactly one of the two end cells is
 * visible, the cell at the hidden end moves past the visible end, and a C# or Lua call is issued
 * through NGUIMessage.Send. Currentcount, kept between MinNum and the caller-set MaxNum, tracks
 * how far along the data the window sits.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class UILoopScrollView : MonoBehaviour
{
    public string functionLua { get; set; }

    public string prefabName { get; set; }

    private Vector4 posParam;                 //宽, 高, isWidth, isHeight
    private Transform cachedTransform;

    /// <summary>
    /// Holds the total data count and is set by the caller; Clear resets it to 0. Recycling toward
    /// the end stops once Currentcount reaches it.
    /// </summary>
    public int MaxNum = 0;
    [HideInInspector]
    public int Currentcount = 0;
    [HideInInspector]
    public int MinNum = 0;

    protected virtual void OnMove(UIPanel panel)
    {
        LateUpdateEx();
    }

    private UIScrollView scrollView;
    public string functionName;
    private List<UIWidget> itemList = new List<UIWidget>();

    private UIGrid grid;
    private UIPanel panel;

    private bool mbInit;
    void Awake()
    {
        cachedTransform = transform;

        // Both FindInParents lookups must succeed, or the next line throws on null. Hooking
        // onClipMove makes every clip move run the recycle check.
        panel = NGUITools.FindInParents<UIPanel>(cachedTransform);
        panel.cullWhileDragging = true;
        panel.onClipMove = OnMove;

        scrollView = NGUITools.FindInParents<UIScrollView>(cachedTransform);
        // Restriction is turned off here because LateUpdateEx calls RestrictWithinBounds itself
        // when both end cells are off screen.
        scrollView.restrictWithinPanel = false;

        grid = this.GetComponent<UIGrid>();
        grid.hideInactive = true;
        float width = grid.cellWidth;
        float height = grid.cellHeight;
        // posParam holds cell width and cell height, then 1 or 0 flags for a horizontal and a
        // vertical layout. The flags zero out the unused axis when a recycled cell is moved.
        this.posParam = new Vector4(width, height, grid.arrangement == UIGrid.Arrangement.Horizontal ? 1 : 0, grid.arrangement == UIGrid.Arrangement.Vertical ? 1 : 0);
        float min = 0f;
        if (grid.arrangement == UIGrid.Arrangement.Horizontal)
        {
            min = panel.baseClipRegion.z / width;
        }
        else
        {
            min = panel.baseClipRegion.w / height;
        }
        // Example: clip width 500 and cell width 120 give 4.17, which rounds up to 5, and the
        // extra 1 makes MinNum 6. That is enough cells to cover the view plus one partly visible
        // cell.
        MinNum = Mathf.CeilToInt(min) + 1;
    }

    void Start()
    {
        Currentcount = MinNum;
    }

    public void Clear()
    {
        MaxNum = 0;
        for (int i = itemList.Count - 1; i >= 0; i--)
        {
            UIWidget item = itemList[i];
            item.gameObject.SetActive(false);
        }
    }

    public void Reposition()
    {
        grid.Reposition();
    }

    public void Init(string _prefabName)
    {
        prefabName = _prefabName;
        itemList.Clear();
        if (!mbInit)
        {
            mbInit = true;
            // Prefab loading and child creation happen only on the first Init. Later calls keep
            // the existing children and only rebuild itemList and reactivate them.
            MyGui.LoadUIFile(prefabName);
            GameObject prefab = NGUIResourceMgr.GetCtrl(prefabName);
            if (prefab == null)
            {
                prefab = NGUIResourceMgr.GetPrefab(prefabName);
            }
            else
            {
                // The source object is deactivated before cloning, so the clones start inactive.
                // The loop below activates them once they are collected.
                prefab.SetActive(false);
            }
            for (int i = 0; i < MinNum; ++i)
            {
                GameObject obj = NGUITools.AddChild(gameObject, prefab);
                UIWidget wiget = NGUITools.AddMissingComponent<UIWidget>(obj.gameObject);
                wiget.width = (int)posParam.x;
                wiget.height = (int)posParam.y;
            }
        }

        // itemList follows hierarchy order, and LateUpdateEx treats index 0 and the last index as
        // the two ends of the visible window.
        for (int i = 0; i < cachedTransform.childCount; ++i)
        {
            Transform tran = cachedTransform.GetChild(i);
            UIWidget wiget = tran.GetComponent<UIWidget>();
            if (wiget == null)
            {
                Debug.LogError("LoopScrollView child must be a UIWidget!");
                continue;
            }
            itemList.Add(wiget);
            tran.gameObject.SetActive(true);
        }
        // Resetting Currentcount here puts the window back at the start of the data.
        Currentcount = MinNum;
    }

    public GameObject GetItem(int index)
    {
        if (index < 0 || index >= itemList.Count)
            return null;
        return itemList[index].gameObject;
    }

    public void Reset()
    {
    }

    //----------------------------------------------private-----------------------------------
    private void LateUpdateEx()
    {
        // With three or fewer cells, the method returns without moving any cell.
        if (itemList.Count <= 3) return;
        int firstOutSidePart = -1;              //移动的元素
        int secondOutSidePart = -1;             //相邻的元素
        int posDriect = 0;
        // If both end cells are visible, or both are hidden, nothing moves. In the both-hidden
        // case the view is first pulled back within bounds.
        bool firstVisible = itemList[0].isVisible;
        bool lastVisible = itemList[itemList.Count - 1].isVisible;
        //都在区域内
        if (firstVisible == lastVisible)
        {
            if (firstVisible == false)
            {
                scrollView.RestrictWithinBounds(false, true, true);
            }
            return;
        }

        //如果不是正在拖动
        if (scrollView.currentMomentum == Vector3.zero)
        {
            return;
        }

        // If the first cell is visible, the view has moved toward the start, and the last cell
        // moves to the front while Currentcount is above MinNum. If the last cell is visible, the
        // first cell moves to the back while Currentcount is below MaxNum.
        if (firstVisible)
        {
            if (Currentcount > MinNum)  //向右滚动
            {
                firstOutSidePart = itemList.Count - 1;
                secondOutSidePart = 0;
                posDriect = 1;
            }
        }
        else if (lastVisible)
        {
            if (Currentcount < MaxNum)    //向左滚动
            {
                firstOutSidePart = 0;
                secondOutSidePart = itemList.Count - 1;
                posDriect = -1;
            }
        }

        if (firstOutSidePart > -1)
        {
            //移动第一个到超出范围的为另一边界的位置
            UIWidget widget = itemList[firstOutSidePart];
            // posDriect is +1 or -1, so the moved cell lands one cell beyond the opposite edge
            // along the grid axis (the grid lays x out growing and y shrinking).
            Vector3 posOffset = new Vector3(-posDriect * posParam.x * posParam.z, posDriect * posParam.y * posParam.w, 0);
            widget.cachedTransform.localPosition = itemList[secondOutSidePart].cachedTransform.localPosition + posOffset;
            itemList.RemoveAt(firstOutSidePart);
            itemList.Insert(secondOutSidePart, widget);
            // posDriect is +1 when moving toward the start and -1 toward the end, so Currentcount
            // drops or grows by one. It is then clamped to the range from MinNum to MaxNum.
            Currentcount -= posDriect;
            if (Currentcount >= MaxNum)
            {
                Currentcount = MaxNum;
            }
            else if (Currentcount <= MinNum)
            {
                Currentcount = MinNum;
            }
            // Example with MinNum 6 and Count 6: scrolling toward the end from Currentcount 6
            // gives 7, and the cell moved to slot 5 gets dataIndex 6. Scrolling back gives 6, and
            // the cell moved to slot 0 gets dataIndex 0.
            int dataIndex = secondOutSidePart < firstOutSidePart ? Currentcount - MinNum : Currentcount - 1;

            string csharpFunction = string.Empty;          //c#
            string luaFunction = string.Empty;           //lua

            if (!string.IsNullOrEmpty(functionName))
            {
                // The call is built as text, for example "Fill(6,5)". The second number is the
                // moved cell's new index in itemList.
                csharpFunction = string.Format("{0}({1},{2})", functionName, dataIndex, secondOutSidePart);
            }
            if (!string.IsNullOrEmpty(functionLua))
            {
                luaFunction = string.Format("{0}({1},{2})", functionLua, dataIndex, secondOutSidePart);
            }
            //lua / cs / unity函数
            NGUIMessage.Send(null, null, csharpFunction, luaFunction, null, false, false, false);
        }
    }

    public bool IsNeedRestrict()
    {
        // True when the window sits at either end of the data, meaning no further recycling in at
        // least one direction.
        return Currentcount == MaxNum || Currentcount == MinNum;
    }
}
