using UnityEngine;
using System.Collections;

/// <summary>
/// The component on every particle effect that ParticlePool hands out. A one-shot effect has a
/// LifeTime: that many seconds after it is shown it hides itself, which puts it back in the pool.
/// With LifeTime 0 it stays until its user hides or destroys it.
/// </summary>
public class FXMotion : MonoBehaviour
{
    /// <summary>Seconds of game time the effect plays; 0 keeps it on.</summary>
    public float LifeTime = 0f;

    void OnEnable()
    {
        if (LifeTime > 0f)
            StartCoroutine(PlayToEnd());
    }

    IEnumerator PlayToEnd()
    {
        yield return new WaitForSeconds(LifeTime);
        gameObject.SetActive(false);
    }
}
