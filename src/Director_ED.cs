using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the ending cutscene (OPED/ED): once Length seconds have passed after it starts, it
/// calls OnEDDirEnd, once.
/// </summary>
public class Director_ED : MonoBehaviour
{
    /// <summary>Length of the cutscene in seconds, set in the prefab.</summary>
    public float Length = 0f;

    public System.Action OnEDDirEnd;

    void Start()
    {
        StartCoroutine(PlayToEnd());
    }

    IEnumerator PlayToEnd()
    {
        yield return new WaitForSeconds(Length);

        if (OnEDDirEnd != null)
            OnEDDirEnd();
    }
}
