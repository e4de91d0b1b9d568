using UnityEngine;

/// <summary>
/// Screen where the materials for the slime to eat are picked, opened from UI012_EatMain.
/// </summary>
public class UI013_EatMaterialEdit : MonoBehaviour
{
    public static UI013_EatMaterialEdit Inst;

    void Awake()
    {
        Inst = this;
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by GameMain.ShowUI right after the screen is activated.
    /// </summary>
    public void Open()
    {
    }
}
