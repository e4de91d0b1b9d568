using UnityEngine;

/// <summary>
/// The secret store on the camp map (tile class 18), open only at certain times. GameMain also
/// takes the head and item icon atlases from it once every screen is built.
/// </summary>
public class UI026_SecretStoreList : MonoBehaviour
{
    public static UI026_SecretStoreList Inst;

    /// <summary>
    /// Atlas of the monster head icons, set in the prefab (GameMain.UIAtlas_HeadIcon).
    /// </summary>
    public UIAtlas HeadIconUIAtlas;
    /// <summary>
    /// Atlas of the item icons, set in the prefab (GameMain.UIAtlas_ItemIcon).
    /// </summary>
    public UIAtlas ItemIconUIAtlas;

    void Awake()
    {
        Inst = this;
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opened straight from LocalCampStage when the store's NPC tile is tapped.
    /// </summary>
    public void Open()
    {
    }

    /// <summary>
    /// True while the secret store is open; LocalCampStage only places its NPC then.
    /// </summary>
    public bool SecretStoreCheckInOpenTime()
    {
        return false;
    }
}
