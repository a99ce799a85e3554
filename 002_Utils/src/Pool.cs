/*
 * Reuses instances of a prefab's component T, handing out the first whose GameObject is inactive
 * and instantiating a new one when none is.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pool<T> where T : MonoBehaviour
{
    private GameObject m_prefab;
    private Transform m_parent;
    private List<T> m_objectList;

    public Pool( GameObject prefab, Transform parent = null )
    {
        m_prefab = prefab;
        m_parent = parent;
        m_objectList = new List<T>();
    }

    /// <summary>
    /// The object is returned in whatever active state it was found, so until the caller activates
    /// it the next call returns the same one. Every returned object is re-parented to the pool's
    /// parent.
    /// </summary>
    public T getObjectFromPool()
    {
        T obj = null;
        int count = 0;
        while ((obj == null) && (count < m_objectList.Count)) {
            if (!m_objectList[count].gameObject.activeSelf) {
                obj = m_objectList[count];
            } else {
                count++;
            }
        }
        if (obj == null) {
            obj = ((GameObject)GameObject.Instantiate( m_prefab )).GetComponent<T>();
            m_objectList.Add( obj );
        }
        obj.transform.parent = m_parent;
        return obj;
    }

    public void resetPool()
    {
        foreach (T obj in m_objectList) {
            obj.gameObject.SetActive( false );
        }
    }

    public void deleteObjectsInPool()
    {
        foreach (T obj in m_objectList) {
            GameObject.DestroyImmediate( obj.gameObject );
        }
        m_objectList.Clear();
    }
}
