/*
 * Snaps a scrolling list so that one item lines up with a center marker, and tracks which item
 * sits nearest the view. Each frame Update runs CheckSelectItem. It asks the subclass for items
 * through GetSelectItem, picks the closest active one along the scroll axis, and reports a change
 * through ChangeSelectItem. When a drag ends, or OnSelectLeft or OnSelectRight step selectIndex,
 * ScrollAlign shifts contentsParent by the gap between contentsCenter and the target item.
 * Starting a drag stops any alignment in progress. The base class only clears selectItem and steps
 * selectIndex, so subclasses supply the items and keep both fields current.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIScrollViewBase : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    protected GameObject contentsParent;
    [SerializeField]
    protected GameObject contentsCenter;
    [SerializeField]
    protected GameObject item;

    /// <summary>
    /// Upper bound of the index loop in CheckSelectItem; while it is 0, no item is ever reported.
    /// </summary>
    protected int totalItemCount = 0;
    /// <summary>
    /// Compared with the nearest item in CheckSelectItem; OnEndDrag does no alignment while it is
    /// null.
    /// </summary>
    protected GameObject selectItem = null;

    bool drag = false;
    Vector3 moveCenter;
    /// <summary>
    /// Handle to the running ScrollAlign, so a new alignment or a drag can stop the old one first
    /// instead of two coroutines fighting over the position.
    /// </summary>
    Coroutine moveCenterCo = null;
    bool moving = false;

    protected enum scrollDir
    {
        horizontal,
        vertical
    };

    /// <summary>
    /// Defaults to horizontal, the first enum value, if the ScrollRect has neither axis enabled.
    /// </summary>
    scrollDir scrollType;

    /// <summary>
    /// Horizontal wins when the ScrollRect allows both axes.
    /// </summary>
    protected void Start()
    {
        if (this.GetComponent<ScrollRect>().horizontal)
        {
            scrollType = scrollDir.horizontal;
        }
        else if (this.GetComponent<ScrollRect>().vertical)
        {
            scrollType = scrollDir.vertical;
        }
    }

    protected void Update()
    {
        CheckSelectItem();
    }

    public void OnEnable()
    {
        moveCenter = contentsParent.transform.localPosition;
        // Clearing this makes the nearest item found after re-enabling differ from selectItem, so
        // ChangeSelectItem is called for it.
        selectItem = null;
    }

    public void OnBeginDrag(PointerEventData data)
    {
        drag = true;
        moving = false;
        if (moveCenterCo != null)
        {
            StopCoroutine(moveCenterCo);
        }
    }

    public void OnEndDrag(PointerEventData data)
    {
        drag = false;

        if (selectItem != null)
        {
            float move = 0;
            if (scrollType == scrollDir.horizontal)
            {
                // World-space distance the contents must shift: center at x 0 and item at x 2.5
                // gives -2.5, moving the contents left by 2.5.
                move = contentsCenter.transform.position.x - selectItem.transform.position.x;
            }
            else if(scrollType == scrollDir.vertical)
            {
                move = contentsCenter.transform.position.y - selectItem.transform.position.y;
            }

            // Offsets of 0.1 or less count as already aligned.
            if (Mathf.Abs(move) > 0.1f)
            {
                if (moveCenterCo != null)
                {
                    StopCoroutine(moveCenterCo);
                }
                moveCenterCo = StartCoroutine(ScrollAlign(move));
            }
        }
    }

    /// <summary>
    /// Each step moves the scroll axis 10% of the remaining gap toward the target, about every 1/60
    /// s. If the gap starts at 10, 9 remain after one step. It stops once within 0.1 of the target
    /// or after about a second of steps. The other axes keep the values they had at the start.
    /// While selectItem is null, nothing moves but the time still runs out.
    /// </summary>
    IEnumerator ScrollAlign(float move)
    {
        Vector3 pos = contentsParent.transform.position;

        var targetValue = 0.0f;
        if (scrollType == scrollDir.horizontal)
        {
            targetValue = pos.x + move;
        }
        else if (scrollType == scrollDir.vertical)
        {
            targetValue = pos.y + move;
        }

        var time = 0.0f;

        moving = true;

        while (true)
        {
            if (selectItem != null)
            {
                if (scrollType == scrollDir.horizontal)
                {
                    pos.x = Mathf.Lerp(contentsParent.transform.position.x, targetValue, 0.1f);
                    if (Mathf.Abs(contentsParent.transform.position.x - targetValue) < 0.1f)
                    {
                        yield break;
                    }
                }
                else if (scrollType == scrollDir.vertical)
                {
                    pos.y = Mathf.Lerp(contentsParent.transform.position.y, targetValue, 0.1f);
                    if (Mathf.Abs(contentsParent.transform.position.y - targetValue) < 0.1f)
                    {
                        yield break;
                    }
                }

                contentsParent.transform.position = pos;
            }

            time += 0.016666f;

            if (time > 1.0f)
            {
                break;
            }
            yield return new WaitForSeconds(0.016666f);
        }

        moving = false;
    }

    /// <summary>
    /// Returns null in the base, so without an override nothing is ever found. Callers pass
    /// out-of-range indices such as -1 from OnSelectLeft, and overrides must return null for these.
    /// </summary>
    protected virtual GameObject GetSelectItem(int index)
    {
        return null;
    }

    protected virtual void ChangeSelectItem(int index)
    {
    }

    /// <summary>
    /// Starts at -1. OnSelectLeft and OnSelectRight change it only when GetSelectItem returns a
    /// neighbour.
    /// </summary>
    protected int selectIndex = -1;

    public void CheckSelectItem()
    {
        float myPos = 0.0f;

        if (scrollType == scrollDir.horizontal)
        {
            myPos = this.gameObject.transform.position.x;
        }
        else if (scrollType == scrollDir.vertical)
        {
            myPos = this.gameObject.transform.position.y;
        }

        // Items 100 world units or more from the view are ignored; if none are closer, the method
        // returns without a change.
        var nearestDistance = 100.0f;
        var nearestIndex = -1;
        for (var i = 0; i < totalItemCount; i++)
        {
            var candidate = GetSelectItem(i);
            if (candidate == null || candidate.activeSelf == false)
            {
                continue;
            }

            var candidateDistance = 0.0f;

            if (scrollType == scrollDir.horizontal)
            {
                candidateDistance = Mathf.Abs(myPos - candidate.transform.position.x);
            }
            else if (scrollType == scrollDir.vertical)
            {
                candidateDistance = Mathf.Abs(myPos - candidate.transform.position.y);
            }

            if (candidateDistance < nearestDistance)
            {
                nearestIndex = i;
                nearestDistance = candidateDistance;
            }
        }

        if (nearestIndex < 0)
        {
            return;
        }

        var nearestItem = GetSelectItem(nearestIndex);
        // Passes the index, not the object; the base implementation does nothing with it.
        if (nearestItem != selectItem)
        {
            ChangeSelectItem(nearestIndex);
        }
    }

    public void OnSelectLeft()
    {
        // 이동 시 스크롤
        var targetItem = GetSelectItem(selectIndex - 1);
        if (targetItem != null)
        {
            selectIndex -= 1;

            // Uses the x axis even when the list scrolls vertically.
            var move = contentsCenter.transform.position.x - targetItem.transform.position.x;
            if (Mathf.Abs(move) > 0.1f)
            {
                if (moveCenterCo != null)
                {
                    StopCoroutine(moveCenterCo);
                }
                moveCenterCo = StartCoroutine(ScrollAlign(move));
            }
        }
    }

    public void OnSelectRight()
    {
        // 이동 시 스크롤
        var targetItem = GetSelectItem(selectIndex + 1);
        if (targetItem != null)
        {
            selectIndex += 1;

            var move = contentsCenter.transform.position.x - targetItem.transform.position.x;
            if (Mathf.Abs(move) > 0.1f)
            {
                if (moveCenterCo != null)
                {
                    StopCoroutine(moveCenterCo);
                }
                moveCenterCo = StartCoroutine(ScrollAlign(move));
            }
        }
    }

    public void OnSelectUpper()
    {
    }

    public void OnSelectLower()
    {
    }
}
