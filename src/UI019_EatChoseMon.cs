using UnityEngine;

/// <summary>
/// Screen for choosing a monster to eat. GameMain also takes the ability skill atlas from it
/// (GameMain.UIAtlas_AbilitySkill) once every screen is built.
/// </summary>
public class UI019_EatChoseMon : MonoBehaviour
{
    public static UI019_EatChoseMon Inst;

    /// <summary>
    /// Atlas of the ability skill icons, set in the prefab.
    /// </summary>
    public UIAtlas AbilitySkillUIAtlas;

    void Awake()
    {
        Inst = this;
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }
}
