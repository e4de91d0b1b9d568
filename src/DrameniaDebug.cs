using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Battle and skill test switches. With SkillDebug on, entering the lobby builds a test party
/// (MonsterID with nature skill AbilityID) and starts the battle StageID (or the map MapID), and
/// enemies drop every item of DropItems. All off by default.
/// </summary>
public class DrameniaDebug : MonoBehaviour
{
    public static DrameniaDebug Inst;

    // Skill test
    public bool SkillDebug = false;
    public uint MonsterID = 0;
    public uint AbilityID = 0;
    public uint StageID = 0;
    public uint MapID = 0;
    /// <summary>Item IDs every enemy drops at 100% in a test battle.</summary>
    public List<uint> DropItems = new List<uint>();

    void Awake()
    {
        Inst = this;
        DontDestroyOnLoad(gameObject);
    }
}
