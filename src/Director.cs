using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the opening cutscene (OPED/OP): once Length seconds have passed after it starts, it
/// calls OnOPDirEnd, once.
/// </summary>
public class Director : MonoBehaviour
{
    /// <summary>Length of the cutscene in seconds, set in the prefab.</summary>
    public float Length = 0f;

    public System.Action OnOPDirEnd;

    void Start()
    {
        StartCoroutine(PlayToEnd());
    }

    IEnumerator PlayToEnd()
    {
        yield return new WaitForSeconds(Length);

        if (OnOPDirEnd != null)
            OnOPDirEnd();
    }
}
