/*
 * Shows an icon above an NPC for the kind of service it offers. Init instantiates the tip model
 * under the local camp's talk group, picks the sprite from the given type and sizes the widget to
 * it. Update then places the tip every frame at the UI position projected from the "Hp_offset"
 * anchor. Remove only deactivates the tip object; it does not destroy it.
 */
using UnityEngine;
using System;

public class NPCTipHint : MonoBehaviour {

    public Transform NPCTipObj;        
    public Transform offset;
    public enumNPCHintType HintType = enumNPCHintType.Chance;
    UISprite spri;

    public enum enumNPCHintType
    {
        Chance,
        Mission,
        Boss,
        Store,
        AbilityTeach,
        Hotel,
        TalentTeach,
        EmergencyMis,
        SecretStore,
    }

    public void Init(enumNPCHintType Type)
    {
        offset = transform.Find("Hp_offset");
        GameObject NPCTipNode = GameMain.Inst.GetModel("Others", "NPCTipInst");            
        Transform t = NPCTipNode.transform;
        t.parent = UI014_LocalCamp.Inst.TalkGroup.gameObject.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        NPCTipNode.layer = UI014_LocalCamp.Inst.TalkGroup.gameObject.layer;
        NPCTipObj = NPCTipNode.transform;

        spri = NPCTipObj.transform.Find("Sprite").GetComponent<UISprite>();

        // Several types share a sprite: Mission and EmergencyMis, Store and SecretStore, and
        // AbilityTeach and TalentTeach. A type that matches no branch keeps the model's own
        // sprite.
        if (Type == enumNPCHintType.Chance)
        {
            spri.spriteName = "icon_exclamation";
        }
        else if (Type == enumNPCHintType.Mission)
        {
            spri.spriteName = "icon_ questionmark";
        }
        else if (Type == enumNPCHintType.Boss)
        {
            spri.spriteName = "icon_ boss";
        }
        else if (Type == enumNPCHintType.Store)
        {
            spri.spriteName = "icon_ store";
        }
        else if (Type == enumNPCHintType.AbilityTeach)
        {
            spri.spriteName = "icon_teacher";
        }
        else if (Type == enumNPCHintType.Hotel)
        {
            spri.spriteName = "icons_hotel";
        }
        else if (Type == enumNPCHintType.TalentTeach)
        {
            spri.spriteName = "icon_teacher";
        }
        else if (Type == enumNPCHintType.EmergencyMis)
        {
            spri.spriteName = "icon_ questionmark";
        }
        else if (Type == enumNPCHintType.SecretStore)
        {
            spri.spriteName = "icon_ store";
        }

        // Resizes the widget to the chosen sprite's native size.
        spri.MakePixelPerfect();
    }

    public void Remove()
    {
        if (NPCTipObj)
        {
            NPCTipObj.gameObject.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (NPCTipObj)
        {
            // Unlike the speech bubble, no vertical offset is added; the tip sits on the anchor's
            // projected point.
            Vector3 uiPos = GameMain.Inst.WorldPosTransUIPos(offset.position, GameMain.Inst._UI3DMapCamera.GetComponent<Camera>());
            NPCTipObj.localPosition = uiPos;
        }
    }
}
