// Stand-in for NGUI: NGUITools and UICamera.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent, at the parent's origin and on its layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab, parent != null ? parent.transform : null);
        if (parent != null)
        {
            Transform t = go.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}

/// <summary>NGUI's event camera. The pointer is fed by the start.</summary>
public class UICamera : MonoBehaviour
{
    /// <summary>The camera of the first active UICamera.</summary>
    public static Camera currentCamera
    {
        get
        {
            UICamera ui = Object.FindObjectOfType<UICamera>();
            return ui != null ? ui.GetComponent<Camera>() : null;
        }
    }

    /// <summary>The UI object the pointer is on: one under a UIRoot.</summary>
    public static GameObject hoveredObject
    {
        get
        {
            GameObject go = Input.pointerTarget;
            if (go && go.activeInHierarchy && go.GetComponentInParent<UIRoot>() != null)
                return go;
            return null;
        }
    }
}
