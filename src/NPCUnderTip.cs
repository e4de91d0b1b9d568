/*
 * Puts a text label under an NPC. Init instantiates the label model under the local camp's talk
 * group and sets its text, and Update keeps it 80 UI units below the projected "buff_3" anchor
 * until RemoveTalk destroys it. The label is visible from Init on.
 */
using UnityEngine;

public class NPCUnderTip : MonoBehaviour {

    public string LabelString = string.Empty;
    public Transform TalkObj;
    public Transform Obj_offset;

	// Use this for initialization
	void Awake () {
	
	}

    public void Init(string Str)
    {
        LabelString = Str;

        Obj_offset = transform.Find("buff_3");
        GameObject TalkNode = GameMain.Inst.GetModel("Others", "NPCUnderTipInst");
        Transform t = TalkNode.transform;
        t.parent = UI014_LocalCamp.Inst.TalkGroup.gameObject.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        TalkNode.layer = UI014_LocalCamp.Inst.TalkGroup.gameObject.layer;

        UILabel Talklabel = TalkNode.transform.Find("Label").GetComponent<UILabel>();
        Talklabel.text = LabelString;
        TalkObj = TalkNode.transform;
    }

    public void RemoveTalk()
    {
        Destroy(TalkObj.gameObject);
    }

	// Update is called once per frame
	void Update () {
        if (TalkObj)
        {
            Vector3 uiPos = GameMain.Inst.WorldPosTransUIPos(Obj_offset.position, GameMain.Inst._UI3DMapCamera.GetComponent<Camera>());
            // Subtracting places the label below the anchor point, the opposite of the +100 used
            // for speech bubbles.
            uiPos.y -= 80;
            TalkObj.localPosition = uiPos;
        }
    }
}
