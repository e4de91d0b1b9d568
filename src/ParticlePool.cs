using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of particle effects, one list per effect ID, kept under this object (ParticleManager,
/// which GameMain keeps across scenes). An effect is free again once it is hidden; a destroyed
/// one leaves the pool.
/// </summary>
public class ParticlePool : MonoBehaviour
{
    public static ParticlePool Inst;

    Dictionary<ushort, List<FXMotion>> Pool = new Dictionary<ushort, List<FXMotion>>();

    // Effects handed out in the current frame are not handed out twice in it, even while still
    // hidden.
    List<FXMotion> HandOut = new List<FXMotion>();
    int HandOutFrame = -1;

    void Awake()
    {
        Inst = this;
    }

    /// <summary>
    /// A hidden effect made from the prefab Particles/ID (the caller places and shows it), taken
    /// from the pool when one is free; null when there is no such prefab.
    /// </summary>
    public FXMotion LoadParticle(ushort ID)
    {
        if (HandOutFrame != Time.frameCount)
        {
            HandOut.Clear();
            HandOutFrame = Time.frameCount;
        }

        List<FXMotion> list;
        if (!Pool.TryGetValue(ID, out list))
        {
            list = new List<FXMotion>();
            Pool.Add(ID, list);
        }

        // Effects destroyed with the object they were put under are gone.
        list.RemoveAll(fx => fx == null);

        FXMotion free = null;
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].gameObject.activeSelf && !HandOut.Contains(list[i]))
            {
                free = list[i];
                break;
            }
        }

        if (free != null)
        {
            // Back under the pool, in case a user had moved it under one of its own objects.
            free.transform.SetParent(transform);
        }
        else
        {
            GameObject prefab = CommonFunction.LoadGameObject("Particles", ID.ToString());
            if (prefab == null)
                return null;

            GameObject go = Instantiate(prefab, transform) as GameObject;
            go.name = ID.ToString();
            go.SetActive(false);

            free = go.GetComponent<FXMotion>();
            if (free == null)
                free = go.AddComponent<FXMotion>();

            list.Add(free);
        }

        HandOut.Add(free);
        return free;
    }

    /// <summary>
    /// Destroys the pooled effects still under the pool and empties it; effects moved under
    /// other objects are left to them.
    /// </summary>
    public void Clear()
    {
        foreach (List<FXMotion> list in Pool.Values)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null && list[i].transform.parent == transform)
                    Destroy(list[i].gameObject);
            }
        }

        Pool.Clear();
        HandOut.Clear();
    }
}
