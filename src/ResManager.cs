/*
 * Loads sprites and prefabs from Resources when the singleton is constructed and serves them from
 * two dictionaries by name or MapType. A lookup of an unknown name logs an error and returns null.
 */
using Data;
using System.Collections.Generic;
using UnityEngine;

public class ResManager : SingletonBase<ResManager>
{
	public Dictionary<string, GameObject> prefabs;
	public Dictionary<string, Sprite> sprites;

	public ResManager()
	{
		prefabs = new Dictionary<string, GameObject>();
		sprites = new Dictionary<string, Sprite>();

		// Sprites for the MapType values below Total are keyed and loaded by enum name from
		// Resources/Textures. A missing file stores null without an error.
		for (int i = 0; i < (int)MapType.Total; i++)
		{
			string mapName = ((MapType)i).ToString();
			sprites.Add(mapName, Resources.Load<Sprite>("Textures/" + mapName));
		}

		// Prefabs are keyed by ElementPrefabType names plus the literal key Map; Dictionary.Add
		// throws if two keys collide.
		prefabs.Add("Map", Resources.Load<GameObject>("Prefabs/Map"));
		prefabs.Add(ElementPrefabType.Player.ToString(), Resources.Load<GameObject>("Prefabs/Player"));
		prefabs.Add(ElementPrefabType.Men.ToString(), Resources.Load<GameObject>("Prefabs/Men"));
		prefabs.Add(ElementPrefabType.Block.ToString(), Resources.Load<GameObject>("Prefabs/Block"));
		prefabs.Add(ElementPrefabType.JianCi.ToString(), Resources.Load<GameObject>("Prefabs/JianCi"));
		prefabs.Add(ElementPrefabType.KaiGuan.ToString(), Resources.Load<GameObject>("Prefabs/KaiGuan"));
		prefabs.Add(ElementPrefabType.JiGuan.ToString(), Resources.Load<GameObject>("Prefabs/JiGuan"));
		prefabs.Add(ElementPrefabType.HuangTu.ToString(), Resources.Load<GameObject>("Prefabs/HuangTu"));
	}
	
	public GameObject GetPrefabs(string name) {
		GameObject go = null;
		if (!prefabs.TryGetValue(name, out go))
		{
			Debug.LogError(name + " is not found");
		}
		return go;
	}

	public Sprite GetSprite(string name)
	{
		Sprite sprite = null;
		if (!sprites.TryGetValue(name, out sprite))
		{
			Debug.LogError(name + " is not found");
		}
		return sprite;
	}
	/// <summary>
	/// Uses the enum name, the same key the constructor built, so every MapType below Total
	/// resolves.
	/// </summary>
	public Sprite GetSprite(MapType mapType)
	{
		return GetSprite(mapType.ToString());
	}

	/// <summary>
	/// Clears and nulls both dictionaries, after which any lookup throws NullReferenceException.
	/// </summary>
	public void Dispose()
	{
		prefabs.Clear();
		prefabs = null;
		sprites.Clear();
		sprites = null;
	}
}
