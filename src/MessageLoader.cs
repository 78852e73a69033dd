/*
 * On first use, parses every text asset in the Resources folder Message as a message definition
 * and caches each by its name.
 */
using UnityEngine;

public class MessageLoader
{
    private static DataBuffer dataBuffer = null;
     static MessageLoader()
     {
         dataBuffer = new DataBuffer();
         Init();          
     }
     public MessageLoader(){}

    public static void Init()
    {
        TextAsset[] datas= Resources.LoadAll<TextAsset>("Message");
        for (int i = 0; i < datas.Length; i++)
        {
            MessageCacheType type= MessageParser.ParseSingleContent(datas[i].text);

            // A later definition with the same name is ignored, so the first one loaded wins.
            dataBuffer.PutMessageStruct(type.messageName, type);
        }
    }


    /// <summary>
    /// 获得一个消息的结构体
    /// </summary>
    /// <returns></returns>
    public static MessageCacheType GetMessageStruct(string name)
    {
        // Returns null for an unknown name.
        return dataBuffer.GetMessageStruct(name);

    }
}
