/*
 * Drives the world-map screen. Awake records each child of Areas as an area whose id is its
 * numeric name, then hides the screen. Open fills each area's NameLabel from the world-map table
 * and fades in through the shared alpha mask. AreaClick stores a known area id in GameMain and
 * opens the local map.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UI005_WorldMap : MonoBehaviour
{
	public static UI005_WorldMap Inst;
	List<int> AreaIds = new List<int>();	//區域Ids
	List<GameObject> AreaGameObjs = new List<GameObject>();            //區域們
	
	void Awake ()
	{
		Inst = this;
		//區域們的Ids
		Transform AreaTf = transform.Find("Areas").transform;
		for (int i=0; i<AreaTf.childCount; i++)
		{
			// Convert.ToInt32 throws on a non-numeric name, so every child of Areas must be named
			// by a number.
			AreaIds.Add(System.Convert.ToInt32(AreaTf.GetChild(i).name));
			AreaGameObjs.Add(AreaTf.GetChild(i).gameObject);
		}
		this.gameObject.SetActive(false);
	}
	
	public void Open ()
	{
		for (int i=0; i<AreaGameObjs.Count; i++)
		{
			GameObject area = AreaGameObjs[i];
			int result;
			if (int.TryParse(area.name, out result))
			{
				WorldMapData tWorld = DataTableManager.GetWorldMapData((UInt32)result);
				area.transform.Find("NameLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(tWorld.NameID);
			}
		}
		
		UI000_Common.Inst.OpenAlphaMask(0.3f, 1, new EventDelegate.Callback(OpenFinish));
	}
	
	void OpenFinish ()
	{
	}
	
	public void Back ()
	{
		GameMain.Inst.ShowUI(UIMember.UI002_Main);
	}
	
	public void AreaClick (GameObject Area)
	{
		int areaID = System.Convert.ToInt32(Area.name);
		
		//該區域是否可點
		if (AreaIds.Contains(areaID))
		{
			GameMain.Inst.WorldAreaID = areaID;
			//進入Local地圖
			UI006_LocalMap.Inst.Open();
		}
	}
}
