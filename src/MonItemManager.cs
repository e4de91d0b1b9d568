/*
 * Runs a pooled, scrollable NGUI grid of monster item slots and also edits item counts in
 * GameMain.Inst.ItemPack. Wake has to run first: it caches the child objects the other methods use
 * and hides the panel. ShowItem activates the panel, tops the grid up to PACKSIZE slots and fills
 * them in sorted order. Click, press and release handlers find the slot under the pointer by its
 * world-space distance and pass that slot's unit to the callbacks set by AddEventCallbacks. Close
 * clears those callbacks and fires onItemClose once.
 */
using UnityEngine;
using System.Linq;

using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class MonItemManager : MonoBehaviour
{
    /// <summary>
    /// PackInitialize grows the grid to this many children, and ShowItem fills slots by position,
    /// so a pack must not hold more units than there are tracked slots.
    /// </summary>
    public const ushort PACKSIZE = 112;

    public delegate void OnClose();
    public delegate void OnItemClick(PlayerBaseUnit unit);
    public delegate void OnItemPress(PlayerBaseUnit unit);
    public delegate void OnItemRelease(PlayerBaseUnit unit);

    /// <summary>
    /// ShowItem sets this: the sorting overload stores byPage, and the overload that takes a unit
    /// stores byPart.
    /// </summary>
    private enum RefreshRule
    {
        byPart,
        byPage
    }

    /// <summary>
    /// Wake assigns it, so it refers to the instance whose Wake ran last.
    /// </summary>
    public static MonItemManager Inst;

    GameObject _Item;
    public GameObject _ItemInstCopy;
    UIGrid _ItemGrid;

    UILabel _Coin;


    OnItemClick onItemClick;
    OnItemPress onItemPress;
    OnItemRelease onItemRelease;
    public OnClose onItemClose;

    Transform _ChooseLight;

    UIDragScrollView _DragAreaScrollView;
    /// <summary>
    /// Set by ItemPress and cleared by a release, a drag or the end of a long press; Update counts
    /// time only while it is set.
    /// </summary>
    bool PressStart;
    float PressStartTimer;

    Transform _ItemHint;
    ItemSlot _HintItemSlot;

    /// <summary>
    /// Holds only the slots that PackInitialize instantiates, so grid children that were already
    /// present are never filled or hit-tested.
    /// </summary>
    List<MonItemSlot> _MonItemSlots = new List<MonItemSlot>();

	/// <summary>
	/// Called explicitly rather than by Unity. Hooking onClipMove makes scrolling drive
	/// DragPanelOnMove, and the object is deactivated last so it starts hidden until ShowItem.
	/// </summary>
	public void Wake () 
    {
        Inst = this;

        _ItemInstCopy = Resources.Load("UI/MonItemInst") as GameObject;

        _Item = transform.Find("Item").gameObject;
        _ItemGrid = transform.Find("Item/Scroll View/Grid").GetComponent<UIGrid>();
        transform.Find("Item/Scroll View").GetComponent<UIPanel>().onClipMove = DragPanelOnMove;
        _DragAreaScrollView = transform.Find("Item/DragArea").GetComponent<UIDragScrollView>();
        _ChooseLight = transform.Find("Item/ChooseLight");
        _ItemHint = transform.Find("Item/ItemHint");

        gameObject.SetActive(false);
    }

    void Update () 
    {
        if (PressStart)
        {
            if (_DragAreaScrollView.scrollView.isDragging)
            {
                PressStart = false;
                return;
            }

            PressStartTimer += Time.deltaTime;
            // A press counts as long once it has been held for half a second without the scroll
            // view being dragged. Dragging cancels it at once.
            if (PressStartTimer >= 0.5f)
            {
                // Converts the pointer into UI-camera world space. A slot is hit when it lies
                // within 0.64 units and has a nonzero UID; for example, a slot at (1,0) and a
                // pointer at (1.5,0.3) are about 0.58 apart, which counts as a hit.
                Vector3 pointerPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
                for (int i = 0; i < _MonItemSlots.Count; i++)
                {
                    if (_MonItemSlots[i].gameObject.activeSelf)
                        if ((_MonItemSlots[i].transform.position - pointerPos).magnitude < 0.64f
                            && _MonItemSlots[i].UID != 0)
                        {
                            // Saved before the callback so that ItemRelease can hand the same unit
                            // to the release callback.
                            PressedUnit = _MonItemSlots[i].mUnit;
                            if (onItemPress != null)
                                onItemPress(_MonItemSlots[i].mUnit);

                            break;
                        }
                }
                // Runs whether or not a slot was hit, so each press fires at most one long-press.
                PressStartTimer = 0;
                PressStart = false;

            }
        }
	}
    /// <summary>
    /// Uses Find only for its side effect, and its first match ends the search. Slots are matched
    /// by ID, not UID, and numbered from the list index: for [7, 3], the slot with ID 7 gets 1 and
    /// the slot with ID 3 gets 2.
    /// </summary>
    public void HilightItems(List<uint> TeamMembers)
    {
        for (int i = 0; i < TeamMembers.Count; ++i) 
        {
            _MonItemSlots.Find(x => 
            { 
                if (x.ID != 0 && TeamMembers[i] == x.ID)
                {
                    x.SetNumber(i+1);
                    return true;
                }
                return false;
            } );
        }
    }

    /// <summary>
    /// Mirrors HilightItems and clears the mark on the first slot whose ID matches each member.
    /// </summary>
    public void CloseTeamHilight(List<uint> TeamMembers)
    {
        for (int i = 0; i < TeamMembers.Count; ++i)
        {
            _MonItemSlots.Find(x =>
            {
                if (x.ID != 0 && TeamMembers[i] == x.ID)
                {
                    x.CloseHilight();
                    return true;
                }
                return false;
            });
        }
    }

    /// <summary>
    /// Matches by UID, so a UID of 0 never matches any slot.
    /// </summary>
    public void SetHilightDisable(uint UID)
    {
        _MonItemSlots.Find(x=>
            { 
                if (x.UID != 0 && UID == x.UID)
                {           
                    x.CloseHilight();
                    return true;
                }
                return false;
            }
                    );          
    }

    public void SetHilight(uint UID)
    {      
        _MonItemSlots.Find(x=>
            { 
                if (x.UID != 0 && UID == x.UID)
                {           
                    x.SetHilight();
                    return true;
                }
                return false;
            }
                    );
    }

    /// <summary>
    /// Keeps a slot active only while its world y lies within ±2. Inactive slots are also skipped
    /// by the hit tests in ItemClick and Update.
    /// </summary>
    public void DragPanelOnMove(UIPanel panel)
    {
        for (int i = 0; i < _MonItemSlots.Count; i++)
        {
            _MonItemSlots[i].gameObject.SetActive(Mathf.Abs(_MonItemSlots[i].transform.position.y) < 2);
        }
    }

    /// <summary>
    /// Fires the click callback for at most the first active, nonempty slot within 0.64 units of
    /// the pointer.
    /// </summary>
    public void ItemClick()
    {
        Vector3 pointerPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
        for (int i = 0; i < _MonItemSlots.Count; i++)
        {
            if (_MonItemSlots[i].gameObject.activeSelf)
            if ((_MonItemSlots[i].transform.position - pointerPos).magnitude < 0.64f
                && _MonItemSlots[i].UID != 0)
            {
                if (onItemClick != null)
                    onItemClick(_MonItemSlots[i].mUnit);

                break;
            }
        }
    }

    /// <summary>
    /// Restarts the hold timer on every press, so the half-second is measured from the latest
    /// press.
    /// </summary>
    public void ItemPress()
    {
        PressStart = true;
        PressStartTimer = 0;
    }

    PlayerBaseUnit PressedUnit;
    /// <summary>
    /// If the release comes before a long press registered, PressedUnit is still null and the
    /// callback receives null. PressedUnit is cleared only when a release callback is set.
    /// </summary>
    public void ItemRelease()
    {
        PressStart = false;
        if (onItemRelease != null)
        {
            onItemRelease(PressedUnit);
            PressedUnit = null;
        }
    }

    /// <summary>
    /// Zero local position centres the light on the new parent.
    /// </summary>
    public void SetChooseLight( Transform parent)
    {
        _ChooseLight.gameObject.SetActive(false);
        _ChooseLight.parent = parent;
        _ChooseLight.localPosition = Vector3.zero;
        _ChooseLight.gameObject.SetActive(true);
    }

    /// <summary>
    /// Example: with 40 existing children, 72 slots are added to reach 112, then Reposition lays
    /// the grid out again.
    /// </summary>
    void PackInitialize(Dictionary<uint, PlayerBaseUnit> pack)
    {
        gameObject.SetActive(true);
        _Item.SetActive(true);

        {
            int len = _ItemGrid.transform.childCount;
            if (MonItemManager.PACKSIZE > len)
            {
                for (int i = 0; i < MonItemManager.PACKSIZE - len; ++i)
                {
                    var go = NGUITools.AddChild(_ItemGrid.gameObject, _ItemInstCopy);
                    _MonItemSlots.Add(go.GetComponent<MonItemSlot>());
                }
            }

            _ItemGrid.Reposition();
        }
    }


    /// <summary>
    /// Each sort branch copies an ascending OrderBy into a new dictionary whose enumeration then
    /// supplies the slot order. An unmatched SortItem keeps the incoming order. IsReverse flips
    /// whichever order results, and every slot past the last unit is set to UnUse.
    /// </summary>
    public void ShowItem(Dictionary<uint, PlayerBaseUnit> pack, SortItem sort, bool IsReverse = false)
    {
        PackInitialize(pack);


        if (sort == SortItem.Lv)
        {
            pack = pack.OrderBy(data => data.Value.Lv).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.UR)
        {
            pack = pack.OrderBy(data => data.Value.MData.Rare).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.Attribute)
        {
            pack = pack.OrderBy(data => data.Value.MData.Attribute).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.PlusValue)
        {
            pack = pack.OrderBy(data => data.Value.Ability.EvoCount).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.ID)
        {
            pack = pack.OrderBy(data => data.Value.MData.ID).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }

        if (IsReverse)
            pack = pack.Reverse().ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);


        int i = 0;
        foreach (var item in pack.Values)
        {
            _MonItemSlots[i].Init(item);            
            ++i;
        }
        for (int j = i; j < _MonItemSlots.Count; ++j) 
        { 
            _MonItemSlots[j].UnUse();
        }

        refreshRule = RefreshRule.byPage;
    }

    PlayerBaseUnit tempPb;
    /// <summary>
    /// Only prepares the grid and stores the unit. It does not fill any slots.
    /// </summary>
    public void ShowItem(Dictionary<uint, PlayerBaseUnit> pack, PlayerBaseUnit pb)
    {
        PackInitialize(pack);

        refreshRule = RefreshRule.byPart;
        tempPb = pb;
    }

    /// <summary>
    /// Replaces any earlier callbacks rather than adding to them. Close sets them back to null.
    /// </summary>
    public void AddEventCallbacks(OnItemClick clickCallBack, OnItemPress pressCallBack, OnItemRelease releaseCallBack)
    {
        onItemClick = clickCallBack;
        onItemPress = pressCallBack;
        onItemRelease = releaseCallBack;

    }

    public List<ItemUnit> FilterPack(Dictionary<int, ItemUnit> pack)
    {
        return null;
    }

    public void FliterPage(GameObject bt)
    {
    }

    public void PartButtonActive(bool value)
    {
    }

    RefreshRule refreshRule;
    public void Refresh()
    {

    }
        
    public void RefreshCurrentPage()
    {
        if (refreshRule == RefreshRule.byPage)
        {
            
        }
        else if (refreshRule == RefreshRule.byPart)
        {
        }
    }

    /// <summary>
    /// onItemClose is invoked and then cleared, so each assignment fires once. The choose light is
    /// moved back under _Item and parked 999 units along x.
    /// </summary>
    public void Close()
    {
        onItemClick = null;
        onItemPress = null;
        onItemRelease = null;
        this.gameObject.SetActive(false);
        if (onItemClose != null)
        {
            onItemClose();
            onItemClose = null;
        }

        _ChooseLight.parent = _Item.transform;
        _ChooseLight.position = Vector3.right * 999;
    }

    /// <summary>
    /// Returns an empty list when no item matches. Stacks are ordered by ascending Amount.
    /// </summary>
    public List<ItemUnit> FindItemsByID(ushort ID)
    {
        List<ItemUnit> stacks = new List<ItemUnit>();

        foreach (ItemUnit item in GameMain.Inst.ItemPack.Values)
        {
            if (item.ID == ID)
            {
                stacks.Add(item);
            }
        }

        return stacks.OrderBy(i => i.Amount).ToList();
    }

    /// <summary>
    /// refItem is assigned before a possible removal, so after the last use the caller still holds
    /// the item with Amount 0, for example going from 1 to 0.
    /// </summary>
    public bool UseItem(uint uid, ref ItemUnit refItem)
    {
        if (GameMain.Inst.ItemPack.ContainsKey(uid))
        {
            GameMain.Inst.ItemPack[uid].Amount -= 1;
            refItem = GameMain.Inst.ItemPack[uid];



            if (GameMain.Inst.ItemPack[uid].Amount <= 0)
            {
                GameMain.Inst.ItemPack.Remove(uid);
            }

            return true;
        }
        else
        {

            Debug.LogError("使用道具失敗 uid:" + uid);
            return false;
        }
    }

    /// <summary>
    /// An amount equal to or greater than the stack removes the whole entry. For example, with
    /// Amount 5, deleting 7 removes it and deleting 3 leaves 2.
    /// </summary>
    public bool DeleteItem(uint uid, byte amount)
    {
        if( GameMain.Inst.ItemPack.ContainsKey(uid))
        {
            if (amount >= GameMain.Inst.ItemPack[uid].Amount)
            {
                GameMain.Inst.ItemPack.Remove(uid);
            }
            else
            {	
                GameMain.Inst.ItemPack[uid].Amount -=amount;
            }
            return true;
        }
        else
        {

            Debug.LogError("移除道具失敗 : uid"+uid);
            return false;
        }

    }

    /// <summary>
    /// Negative numbers already carry their minus sign, so -3 gives "(-3)" inside the colour tag
    /// and 5 gives "(+5)". Zero is returned without colour markup.
    /// </summary>
    string ParseDiffValue(int value)
    {
        if (value == 0)
        {
            return "(+0)";
        }
        else if (value < 0)
        {
            return "[ff0000](" + value + ")[-]";
        }
        else
        {
            return "[00ff00](+" + value +")[-]";
        }
    }

    /// <summary>
    /// Parks the choose light the same way Close does.
    /// </summary>
    public void CloseItemHint()
    {
        _ItemHint.gameObject.SetActive(false);

        _ChooseLight.parent = _Item.transform;
        _ChooseLight.position = Vector3.right * 999;
    }
}
