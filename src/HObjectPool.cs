using System.Collections.Generic;

/// <summary>
/// Objects waiting to be used again. PutObject adds a new object; RecycleObject gives back one
/// that was in use, and never adds it twice.
/// </summary>
public class HObjectPool<T>
{
    private Queue<T> objects = new Queue<T>();

    public bool HasNext()
    {
        return objects.Count > 0;
    }

    /// <summary>
    /// Takes the oldest waiting object out; check HasNext first.
    /// </summary>
    public T GetObject()
    {
        return objects.Dequeue();
    }

    public void PutObject(T obj)
    {
        objects.Enqueue(obj);
    }

    public void RecycleObject(T obj)
    {
        if (!objects.Contains(obj))
        {
            objects.Enqueue(obj);
        }
    }
}
