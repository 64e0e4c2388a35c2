using System.Collections.Generic;
using UnityEngine;
using Common.Utilities;

/// <summary>
/// Singleton pool keyed by prefab. A clone counts as free while its GameObject is inactive, so
/// callers hand it back by deactivating it.
/// </summary>
public class ComponentPool  {
	private static ComponentPool _instance;
    private Dictionary<Component, List<Component>> _pool = new Dictionary<Component, List<Component>>();
	
	private ComponentPool()
	{
		
	}

	public static ComponentPool Instance { get {
			if (_instance == null) {
				_instance = new ComponentPool();
			}

			return _instance;
		}}
	/// <summary>
    /// Получить клон префаба. Сначала метод ищет в пуле объёкты, работа с которыми закончена. В случае неудачи - создает.
    /// </summary>
    /// <param name="prefab">Префаб</param>
    /// <returns>Префаб</returns>
    public T GetClone<T>(T prefab) where T : Component
    {
        //При совпадении - ищем свбодный объект в списке объектов.
        if (_pool.ContainsKey(prefab))
        {
			List<Component> list = _pool[prefab];
            foreach (Component item in list)
            {
                // Unity's bool check is false for destroyed objects, so such entries are skipped
                // and never handed out.
                if (!item) continue;
                if (!item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(true);
					return item as T;//Return object
                }
            }
            //Свободные объекты закончились - создадим новый.
            T component = GameObject.Instantiate( prefab );
            list.Add(component);
            return component;//Return object
        }
        //Если объекта нет - создадим его и добавить в конец словаря.
        else
        {
            _pool.Add(prefab, new List<Component>());
            // The prefab now has a list, so this recursion takes the first branch and goes at most
            // one level deep.
            return GetClone(prefab);
        }
    }
}
