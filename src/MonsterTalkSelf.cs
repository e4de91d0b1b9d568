/*
 * Gives a character a speech bubble that fades in at random intervals. Init instantiates the
 * bubble model under the local camp's talk group, sets its text and hides it. Update then waits a
 * random whole number of seconds while the alpha tween is disabled, replays the tween, and every
 * frame keeps the bubble 100 UI units above the "Hp_offset" anchor. Nothing happens in Update
 * until Init has set TalkObj.
 */
using UnityEngine;

public class MonsterTalkSelf : MonoBehaviour {

    public string TalkString = string.Empty;
    public Transform TalkObj;
    public Transform Talk_offset;

    public TweenAlpha Tween;

    float TimeCounter;
    int RandomWaitSecond;
 
    // Use this for initialization
    void Awake () {
        // The integer Random.Range excludes its upper bound, so each wait lasts 3 to 19 seconds.
        RandomWaitSecond = Random.Range(3,20);
	}

    public void Init(string TalkStr)
    {
        TalkString = TalkStr;

        Talk_offset = transform.Find("Hp_offset");
        GameObject TalkNode = GameMain.Inst.GetModel("Others", "TalkInst");            
        Transform t = TalkNode.transform;
        t.parent = UI014_LocalCamp.Inst.TalkGroup.gameObject.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        TalkNode.layer = UI014_LocalCamp.Inst.TalkGroup.gameObject.layer;

        Tween = TalkNode.GetComponent<TweenAlpha>();

        UILabel Talklabel = TalkNode.transform.Find("Label").GetComponent<UILabel>();
        Talklabel.text = TalkString;
        TalkObj = TalkNode.transform;
        TalkNode.SetActive(false);        
    }

    public void RemoveTalk()
    {
        Destroy(TalkObj.gameObject);
    }

	// Update is called once per frame
	void Update () {
        if (TalkObj)
        {
            if (Tween && Tween.enabled == false)
            {
                // Time only builds up while the tween is disabled, so the next wait starts once
                // the current fade has stopped.
                if (TimeCounter >= RandomWaitSecond)
                {
                    Tween.ResetToBeginning();
                    Tween.PlayForward();                    
                    Tween.enabled = true;
                    TimeCounter = 0;
                    RandomWaitSecond = UnityEngine.Random.Range(3, 20);
                    TalkObj.gameObject.SetActive(true);
                }
                else
                {
                    TimeCounter += Time.deltaTime;
                }
            }

            // Positioning runs every frame, whether or not the bubble is showing.
            Vector3 uiPos = GameMain.Inst.WorldPosTransUIPos(Talk_offset.position, GameMain.Inst._UI3DMapCamera.GetComponent<Camera>() );
            uiPos.y += 100;
            TalkObj.localPosition = uiPos;
        }
    }    
}
