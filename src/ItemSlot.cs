using UnityEngine;

/// <summary>
/// List cell for one item; MonItemManager keeps one as its hint cell.
/// </summary>
public class ItemSlot : MonoBehaviour
{
}
