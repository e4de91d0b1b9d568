/*
 * Displays one NatureAbilityUnit as a list cell. Init shows its art, amount and rarity star, names
 * the object after the unit's Uid and clears the glow. UnUse blanks the widgets and drops the
 * unit, and SetHilight and CloseHilight toggle only the glow.
 */
using UnityEngine;

public class NatureAbilitySlot : MonoBehaviour {
    
    public UISprite _Pic;
    public UILabel _Amount; 
    UISprite _Star;
    GameObject _GlowFrame;
    
    public SkillData sData;
    public NatureAbilityUnit nUnit;
    public uint UID = 0;
               
    void Awake()
    {
        _Pic = transform.Find("Pic").GetComponent<UISprite>();
        _Amount = transform.Find("Amount").GetComponent<UILabel>();
        _Star = transform.Find("Star").GetComponent<UISprite>();
        _GlowFrame = transform.Find("GlowFrame").gameObject;
    }
    
    public void Init(NatureAbilityUnit unit)
    {
        nUnit = unit;
        UID = unit.Uid;
        _Pic.spriteName = unit.Art2D;
        
        _Amount.text = unit.Amount.ToString();
        _Star.spriteName = "rare_" + unit.Rare.ToString("00");
        _Star.MakePixelPerfect();
        
        _GlowFrame.SetActive(false);
        transform.name = unit.Uid + string.Empty;
        // As in the other slot types, the cell is active only while its world y is within 2 units
        // of zero.
        gameObject.SetActive(Mathf.Abs(transform.position.y) < 2);
    }
    
    public void UnUse()
    {             
        _Pic.spriteName = string.Empty;
        _Amount.text = string.Empty;
        _Star.spriteName = string.Empty;
        
        sData = null;
        nUnit = null;
        UID = 0;
        transform.name = "unuse";
        _GlowFrame.SetActive(false);
        gameObject.SetActive(Mathf.Abs(transform.position.y) < 2);
    }

    
    public void SetHilight()
    {
        _GlowFrame.SetActive(true);
    }
    public void CloseHilight()
    {
        _GlowFrame.SetActive(false);
    }
}
