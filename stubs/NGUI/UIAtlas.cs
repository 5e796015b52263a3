// Stand-in for NGUI's UIAtlas: a named list of sprites (art is blank, so the list is what the scene gives it).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		return spriteList.Find(s => s.name == name);
	}
}

[System.Serializable]
public class UISpriteData
{
	public string name;
}
