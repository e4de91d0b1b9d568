using UnityEngine;

/// <summary>
/// Camp map test switch: with StartToDebug on, the camp screen opens the local map
/// LocalMapTestID instead of the current one. Off by default.
/// </summary>
public class SolvariaDebug : MonoBehaviour
{
    public static SolvariaDebug Inst;

    public bool StartToDebug = false;
    public ushort LocalMapTestID = 0;

    void Awake()
    {
        Inst = this;
        DontDestroyOnLoad(gameObject);
    }
}
