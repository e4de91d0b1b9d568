// Stand-in for NGUI's UIInput: a text field. Nothing is typed here; value is what the field holds.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public string value { get; set; } = string.Empty;
}
