using UnityEngine;

/// <summary>
/// Makes and stacks the player's skill books (nature abilities) in GameMain.Inst.NaturePack
/// (keyed by UID).
/// </summary>
public class NatureAbilityManager : MonoBehaviour
{
    public static NatureAbilityManager Inst;

    void Awake()
    {
        Inst = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// A new skill book with a new save UID; not in the pack until AddItem. An unknown skill ID
    /// logs and returns null.
    /// </summary>
    public NatureAbilityUnit CreateItem(uint ID)
    {
        SkillData tempSkillData = DataTableManager.GetSkillData(ID);

        if (tempSkillData != null && tempSkillData.ID != 0)
        {
            NatureAbilityAB tempNatureAb = NatureAbilityAB.ItemAbilityGerarator(tempSkillData);
            return new NatureAbilityUnit(tempSkillData, tempNatureAb);
        }

        Debug.Log("CreateNatureSkill fault : " + ID);
        return null;
    }

    /// <summary>
    /// Puts the book into the pack, onto a stack it can combine with or else under its own UID.
    /// A book stacks to 1, so in practice every book keeps a slot of its own.
    /// </summary>
    public void AddItem(NatureAbilityUnit item)
    {
        if (item == null)
            return;

        foreach (NatureAbilityUnit unit in GameMain.Inst.NaturePack.Values)
        {
            if (unit.CombineAble(item))
            {
                unit.Combine(item.Amount);
                return;
            }
        }

        GameMain.Inst.NaturePack.Add(item.Uid, item);
    }
}
