/*
 * Displays one PlayerBaseUnit as a list cell and can return to an empty state for reuse. Awake
 * caches the child widgets by name. Init copies the unit's icon, attribute, rarity, tier, level
 * and evolution into them, and UnUse clears all of that and drops the unit reference. SetNumber,
 * SetHilight and CloseHilight toggle the selection glow and team-number badge over whichever state
 * is shown.
 */
using UnityEngine;

public class MonItemSlot : MonoBehaviour {
    
    UISprite _Pic;
    UISprite _Star;
    UISprite _Attri;
    UISprite _TierIcon;
    UISprite _Frame;
    UILabel _Lv;
    UILabel _PlusValue;
  
    GameObject _TeamNumberObj;
    UILabel _TeamNumberLabel;
    GameObject _GlowFrame;

    public ItemData iData;
    public PlayerBaseUnit mUnit;
    public uint UID = 0;
    public uint ID = 0;
                 
    void Awake()
    {
        _Pic = transform.Find("Pic").GetComponent<UISprite>();
        _Star = transform.Find("Star").GetComponent<UISprite>();
        _Attri = transform.Find("attri").GetComponent<UISprite>();
        _TierIcon = transform.Find("TierIcon").GetComponent<UISprite>();
        _Frame = transform.Find("Outline").GetComponent<UISprite>();
        _Lv = transform.Find("Lv").GetComponent<UILabel>();
        _PlusValue = transform.Find("PlusValue").GetComponent<UILabel>();
        _GlowFrame = transform.Find("GlowFrame").gameObject;

        _TeamNumberObj = transform.Find("Number").gameObject;
        _TeamNumberLabel = _TeamNumberObj.transform.Find("number").GetComponent<UILabel>();
    }
    
    public void Init(PlayerBaseUnit unit)
    {
        mUnit = unit;
        ID = unit.Ability.ID;
        UID = unit.Ability.UID;
        _Pic.spriteName = unit.CharacIconStr();
        _Attri.spriteName = unit.MData.GetAttributeIcon();
        // Rarity picks the star sprite with two digits; for example, Rare 3 gives "rare_03".
        _Star.spriteName = "rare_" + unit.MData.Rare.ToString("00");
        _Star.MakePixelPerfect();
        _TierIcon.gameObject.SetActive(unit.Ability.Tier > 0);
        _Lv.text = "Lv " + unit.Lv.ToString();
        
        // An evolution count of 0 shows nothing; a count of 2 shows "+2".
        if (unit.Ability.EvoCount >= 1)
            _PlusValue.text = "+"+unit.Ability.EvoCount.ToString();
        else            
            _PlusValue.text = string.Empty;   
    
    
        // A count at or above the limit switches the frame to the max-evolution sprite.
        if (unit.Ability.EvoCount >= GameMain.EVO_COUNT_LIMIT)
            _Frame.spriteName = "bg_43_EVO MAX";
        else        
            _Frame.spriteName = "bg_43";
  
        // The object's name becomes the unit ID as text, and becomes "unuse" after UnUse.
        transform.name = unit.ID + string.Empty;
        // The selection markers are reset so a reused cell does not keep the previous unit's glow
        // or number.
        _GlowFrame.SetActive(false);
        _TeamNumberObj.SetActive(false);
        // The cell stays active only while its world y lies within 2 units of zero; for example, y
        // = -2.5 deactivates it.
        gameObject.SetActive(Mathf.Abs(transform.position.y) < 2);
    }
    
    public void UnUse()
    {             
        _Pic.spriteName = string.Empty;
        iData = null;
        mUnit = null;     
        
        _Lv.text = string.Empty;
        _Star.spriteName = string.Empty;
        _PlusValue.text = string.Empty;
        _Attri.spriteName = string.Empty;       
        _TierIcon.gameObject.SetActive(false);
        _Frame.spriteName = "bg_43";
        
        UID = 0;
        ID = 0;
        transform.name = "unuse";
        _GlowFrame.SetActive(false);
        _TeamNumberObj.SetActive(false);
        gameObject.SetActive(Mathf.Abs(transform.position.y) < 2);
    }

    public void SetNumber(int number)
    {
        // Showing a team number also turns the glow on; CloseHilight hides both again, while
        // SetHilight touches only the glow.
        _GlowFrame.SetActive(true);
        _TeamNumberObj.SetActive(true);
        _TeamNumberLabel.text = number.ToString();
    }

    public void SetHilight()
    {
        _GlowFrame.SetActive(true);
    }
    public void CloseHilight()
    {
        _GlowFrame.SetActive(false);
        _TeamNumberObj.SetActive(false);
    }
}
