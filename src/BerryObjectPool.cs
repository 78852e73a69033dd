/*
 * Keeps a process-wide registry of HObjectPool instances keyed by name, shared through static
 * members. Creating under a name that already exists returns the registered pool instead of
 * replacing it. Lookups cast the stored entry back to the requested element type, so the type used
 * to fetch must match the type used to create. Destroying only drops entries from the registry.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 对象池
/// </summary>
public class BerryObjectPool
{
    /// <summary>
    /// Pools of different element types share this one dictionary by being stored as object, so a
    /// name maps to at most one pool whatever its type.
    /// </summary>
    private static Dictionary<string, object> objectPoolMap = new Dictionary<string, object>();


    /// <summary>
    /// 创建对象池
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="poolName"></param>
    /// <returns></returns>
    public static HObjectPool<T> CreateObjectPool<T>(string poolName)
    {
        HObjectPool<T> objectPool = null;
        if (!objectPoolMap.ContainsKey(poolName))
        {
            objectPool = new HObjectPool<T>();
            objectPoolMap.Add(poolName, objectPool);
        }
        else
        {
            // An existing name is never overwritten; asking for a different T under a taken name
            // returns null through the cast in GetObjectPool.
            objectPool = GetObjectPool<T>(poolName);
        }
        return objectPool;
    }

    /// <summary>
    /// 获取缓存对象池
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="poolName"></param>
    /// <returns></returns>
    public static HObjectPool<T> GetObjectPool<T>(string poolName)
    {
        HObjectPool<T> objectPool = null;
        if (objectPoolMap.ContainsKey(poolName))
        {
            // The as cast gives null on a type mismatch, e.g. a pool created as HObjectPool<int>
            // fetched as HObjectPool<string>, and the result is also null for an unknown name.
            objectPool = objectPoolMap[poolName] as HObjectPool<T>;
        }
        return objectPool;
    }

    /// <summary>
    /// 创建并获取
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="poolName"></param>
    /// <returns></returns>
    public static HObjectPool<T> GetAndCreateObjectPool<T>(string poolName)
    {
        HObjectPool<T> objectPool = null;
        if (objectPoolMap.ContainsKey(poolName))
        {
            objectPool = objectPoolMap[poolName] as HObjectPool<T>;
        }
        else
        {
            objectPool = CreateObjectPool<T>(poolName);
        }
        return objectPool;
    }

    /// <summary>
    /// 是否包含此对象池
    /// </summary>
    /// <param name="poolName"></param>
    /// <returns></returns>
    public static bool HasObjectPool(string poolName)
    {
        return objectPoolMap.ContainsKey(poolName);
    }

    /// <summary>
    /// 释放某个对象池
    /// </summary>
    /// <param name="poolName"></param>
    public static void DestroyObjectPool(string poolName)
    {
        if (objectPoolMap.ContainsKey(poolName))
        {
            // Only the registry entry goes away; a caller still holding the pool keeps a working
            // reference to it.
            objectPoolMap.Remove(poolName);
        }
    }

    /// <summary>
    /// 释放所有对象池
    /// </summary>
    public static void DestroyAllObjectPool()
    {
        objectPoolMap.Clear();
    }
}
