// Stand-in for the ObjectPool plug-in's PoolExtensions: Spawn reuses a recycled copy of the prefab or makes one; Recycle keeps the copy inactive for the next Spawn.
using System.Collections.Generic;
using UnityEngine;

public static class PoolExtensions {
	
	// prefab -> its recycled (inactive) copies
	private static readonly Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
	// copy made by Spawn -> its prefab
	private static readonly Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();
	
	static PoolExtensions () {
		Loop.OnReset += () => {
			pooled.Clear();
			spawned.Clear();
		};
	}
	
	public static GameObject Spawn (this GameObject prefab, Transform parent, Vector3 position, Quaternion rotation) {
		GameObject obj = null;
		
		List<GameObject> list;
		if(pooled.TryGetValue(prefab, out list)) {
			while(obj == null && list.Count > 0) {
				GameObject recycled = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
				
				if(recycled != null) {
					obj = recycled;
				} else {
					spawned.Remove(recycled);
				}
			}
		}
		
		if(obj == null) {
			obj = Object.Instantiate(prefab);
			spawned[obj] = prefab;
		}
		
		obj.transform.parent = parent;
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		obj.SetActive(true);
		return obj;
	}
	
	public static T Spawn<T> (this T prefab, Transform parent, Vector3 position, Quaternion rotation) where T : Component {
		return Spawn(prefab.gameObject, parent, position, rotation).GetComponent<T>();
	}
	
	public static void Recycle (this GameObject obj) {
		GameObject prefab;
		if(!spawned.TryGetValue(obj, out prefab)) {
			Object.Destroy(obj);
			return;
		}
		
		obj.SetActive(false);
		
		List<GameObject> list;
		if(!pooled.TryGetValue(prefab, out list)) {
			list = new List<GameObject>();
			pooled[prefab] = list;
		}
		if(!list.Contains(obj)) list.Add(obj);
	}
	
	public static void Recycle<T> (this T obj) where T : Component {
		Recycle(obj.gameObject);
	}
}
