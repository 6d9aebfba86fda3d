/*
 * Pools GameObjects per prefab so instances are reused instead of made again. Use finds or creates
 * the PrefabCache for a prefab, takes an inactive instance from it or instantiates a new one, then
 * positions and activates it. Use also records each handed-out object in _cachedObjects with the
 * cache that made it. Disuse deactivates the object and returns it to that cache, and destroys any
 * object it has no record of. Clear returns all handed-out objects, then destroys every pooled
 * instance and the holder objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabCache
{
    GameObject _goParent;

    GameObject _prefab;
    List<GameObject> _objects;

    public void Initialize(Transform thatParent, GameObject thatPrefab)
    {
        // Pooled instances are parented under this holder object, named after the prefab and
        // placed under the given transform.
        _goParent = new GameObject(GHelper.TryStringFormat("cached:{0}", thatPrefab.name));
        _goParent.transform.SetParent(thatParent);

        _prefab = thatPrefab;
        _objects = new List<GameObject>();
    }

    public void Push(GameObject go)
    {
        go.transform.SetParent(_goParent.transform);
        _objects.Add(go);
    }

    public GameObject Pop()
    {
        if (0 < _objects.Count)
        {
            // Takes the last pushed object, so the most recently returned instance is reused
            // first.
            int idx = _objects.Count - 1;
            GameObject o = _objects[idx];
            _objects.RemoveAt(idx);
            return o;
        }

        // 없으면, 그 때 가서 프리팹에서 만듦.
        GameObject go = GameObject.Instantiate(_prefab);
        // New instances are named with the prefab name and their instance ID, so each name
        // differs.
        go.name = GHelper.TryStringFormat("{0}_{1}", _prefab.name, go.GetInstanceID());
        return go;
    }

    public void Clear()
    {
        foreach (GameObject o in _objects)
        {
            GameObject.Destroy(o);
        }
        _objects.Clear();

        if (null != _goParent)
        {
            // Destroying the holder also takes any remaining children under it.
            GameObject.Destroy(_goParent);
        }
    }
}

public class ReuseMgr : MonoBehaviour
{
    public Dictionary<GameObject, PrefabCache>	_prefabCached		= new Dictionary<GameObject, PrefabCache>();
	public Dictionary<GameObject, PrefabCache>	_cachedObjects		= new Dictionary<GameObject, PrefabCache>();
    public List<GameObject>						_queue				= new List<GameObject>();

    public void Clear()
    {
        if (null != _cachedObjects && 0 < _cachedObjects.Count)
        {
            // !warning : When iterate KeyValuePairs of _cachedObjects and changing value of Keys Exception occurred.
            var keys = new List<GameObject>(_cachedObjects.Keys);
            foreach (var key in keys)
            {
                Disuse(key);
			}
        }

		foreach(KeyValuePair<GameObject, PrefabCache> pair in _prefabCached)
		{
			pair.Value.Clear();
		}
		_prefabCached.Clear();
    }

    public void OnEnable()
    {
    }

    public GameObject Use(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (null == prefab) return null;

		// 캐시를 뒤져봐서, 없으면 추가, 있으면 그 pop을 리턴한다.
		PrefabCache pc = null;
		if( !_prefabCached.TryGetValue(prefab, out pc))
		{
			pc = new PrefabCache();
			// Each prefab gets its own holder under this manager's transform.
			pc.Initialize(transform, prefab);
			_prefabCached.Add(prefab, pc);
		}
		
		// 있으면, 그 캐시에서 뽱.
		GameObject go = pc.Pop();
        go.transform.position = position;
        go.transform.rotation = rotation;
        go.SetActive(true);
        // The object is recorded with its cache so Disuse can return it to the same pool.
        _cachedObjects.Add(go, pc);

        return go;
    }

    public void Disuse(GameObject go)
    {
        go.SetActive(false);

		// !warning : key(GameObject)를 가지고 바로 캐시를 넣지말고, pop해서 얻은 PrefabCache를 사용해야한다. 아니면 전혀 엉뚱한 프리팹 캐시에 할당된다.
		PrefabCache pc = null;
		// The lookup uses the handed-out instance, which gives the cache that made it.
		if( _cachedObjects.TryGetValue(go, out pc))
		{
			pc.Push(go);
			_cachedObjects.Remove(go);
		}
        else
        {
            // Objects that Use did not hand out are destroyed instead of pooled.
            Destroy(go);
        }
    }

}
