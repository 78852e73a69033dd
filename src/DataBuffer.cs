using System;
using System.Collections.Generic;
/// <summary>
/// 大致思路和文件缓存思路差不多，只不过这个不是缓存的数据。只是缓存的读取文件之后的对应格式
/// </summary>
public class DataBuffer
{
    /// <summary>
    /// 用 string 格式 读取的 数据索引 字典，值为 MessageCacheType 结构类型
    /// </summary>
    public Dictionary<String, MessageCacheType> mBuffer = new Dictionary<String, MessageCacheType>();
    public DataBuffer()
    {


    }
    /// <summary>
    /// 添加结构体对应的数据
    /// </summary>
    /// <param name="key"></param>
    /// <param name="mStruct"></param>
    public void PutMessageStruct(String key, MessageCacheType mStruct)
    {
        // The first registration for a key wins; later ones are ignored without an error.
        if (!mBuffer.ContainsKey(key))
        {
            mBuffer.Add(key, mStruct);
        }
    }

    /// <summary>
    /// 根据所要索引 获得发的数据
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public MessageCacheType GetMessageStruct(String key)
    {
        MessageCacheType structc = null;
        // An unknown key gives null rather than throwing.
        if(mBuffer.ContainsKey(key))
        {
            structc = mBuffer[key];
        }
        return structc;    
    }

    public bool HasMessageStruct(string name)
    {
        return mBuffer.ContainsKey(name);
    }
}
