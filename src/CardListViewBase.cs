/*
 * Base behaviour for a card list view. On Start it caches the single child grid and the
 * SelectCardPanel found among its parents. AddCard moves a card object into that grid and hooks
 * the card's drag-scroll components to this object's scroll view. Each add and each selection asks
 * the grid to reposition its children.
 */
using UnityEngine;

//卡牌列表的显示控制的基类
public class CardListViewBase : MonoBehaviour 
{
    [HideInInspector]
    public GameObject GridGO;
    public SelectCardPanel selectCardPanel;

    public CardListViewBase()
    {
    }

    /// <summary>
    /// Must run before AddCard or OnSelect, because both use GridGO; CandidateView reaches it
    /// through base.Start.
    /// </summary>
    public void Start()
    {
        //panel中应该只有一个Grid，否则需要重写。
        GridGO = GetComponentInChildren<UIGrid>().gameObject;

        selectCardPanel = NGUITools.FindInParents<SelectCardPanel>(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    //添加卡片到视图中
    public void AddCard(GameObject cardGo)
    {
        Transform cardTrans = cardGo.transform;
        cardTrans.parent = GridGO.transform;
        cardTrans.localScale = new Vector3(1, 1, 1);
        cardTrans.localPosition = new Vector3(0, 0, 0);

        // Points the UIDragScrollView on the card root, and the first one found on the card or its
        // children, at this view's scroll view, so dragging a card scrolls the list.
        cardGo.GetComponent<UIDragScrollView>().scrollView = GetComponent<UIScrollView>();
        
        cardGo.GetComponentInChildren<UIDragScrollView>().scrollView = GetComponent<UIScrollView>();
        
        
        UIDragScrollView uIDragScrollView = cardGo.GetComponentInChildren<UIDragScrollView>();
        uIDragScrollView.scrollView = GetComponent<UIScrollView>();
        OutLog.Instance.Log("add complate");
        
        GridGO.GetComponent<UIGrid>().repositionNow = true;
    }

    //当有卡片被选中时。
    public virtual void OnSelect(GameObject go)
    {
        // Only requests a re-layout; subclasses override this to act on the selection and then
        // call it.
        GridGO.GetComponent<UIGrid>().repositionNow = true;
    }
}
