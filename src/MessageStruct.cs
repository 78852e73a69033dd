/*
 * Stores the values for one structure definition and checks every access against it. Base-type Put
 * and Get calls first require the parameter to exist and its declared type name to equal the type
 * the method handles, throwing MessageParserException otherwise. Put adds or overwrites, and Get
 * unboxes the stored object. Nested structures and arrays are checked only for existence, so any
 * declared parameter can hold them. A Get on a declared parameter that was never put throws
 * KeyNotFoundException from the dictionary.
 */
using System;
using System.Collections.Generic;


public class MessageStruct : AMessageStruct {

    /// <summary>
    /// 用结构解析格式构建一个结构的数据样式格式 
    /// </summary>
    /// <param name="type"> 解析格式之后的结构</param>
    public MessageStruct(MessageCacheType type)
    {
        // messageName is not set here; only messageType links the struct to its definition.
        messageType = type;
    }


    #region 检查安全性方法
    //检查一个参数的类型
    private void CheckParameterType(string type,string name)
    {
        CheckParameterExist(name);
        // HasType compares exact strings, so a parameter declared as "Int" fails a check for
        // "int".
        if(!messageType.HasType(name,type))
        {
            throw new MessageParserException("参数类型不一致，" + type);
        }
    }

    //检查参数是否存在
    private void CheckParameterExist( string name )
    {
        if (!messageType.HasParameter(name))
        {
            throw new MessageParserException("参数不存在，" + name);
        }                
    }
    #endregion

    #region Get方法
    //获取布尔
    public override bool GetBool(string name)
    {   
        CheckParameterType("bool",name);
        // The unboxing cast needs the exact stored type; PutBool only stores bool, so the cast
        // holds for values put through it.
        return (Boolean)datas[name];
    }
    //获取byte
    public override byte GetByte(string name)
    {
        CheckParameterType("byte", name);
        return (byte)datas[name];
    }
    //获取Float
    public override float GetFloat(string name)
    {
        CheckParameterType("float", name);
        return (float)datas[name];
    }
    //获取Int
    public override int GetInt(string name)
    {
        CheckParameterType("int", name);
        return (int)datas[name];
    }
    //获取List ，这边是可能是其他类结构
    public override List<T> GetList<T>(string name)
    {
        CheckParameterType("List", name);          

        // Copies each element into a new List<T> with a cast, so the returned list can change
        // without touching the stored one; an element that is not a T throws InvalidCastException.
        System.Collections.IEnumerable enumer = datas[name] as  System.Collections.IEnumerable;
        List<T> list = new List<T>();
        foreach (object va in enumer)
        {
            list.Add((T)va);        
        }
        return list;
    }
    //获取Short
    public override short GetShort(string name)
    {
        CheckParameterType("short", name);
        return (short)datas[name];
    }
    //获取字符串
    public override string GetString(string name)
    {
        CheckParameterType("string", name);
        return (String)datas[name];
    }
    #endregion

    #region Put方法
    //添加布尔
    public override void PutBool(string name, bool value)
    {
        CheckParameterType("bool", name);
        // Add or replace: a second Put on the same name overwrites the value.
        if(datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }
    //添加byte
    public override void PutByte(string name, byte value)
    {
        CheckParameterType("byte", name);
        if (datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }
    //添加Float
    public override void PutFloat(string name, float value)
    {
        CheckParameterType("float", name);
        if (datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }
    //添加Int
    public override void PutInt(string name, int value)
    {
        CheckParameterType("int", name);
        if (datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }
    //添加List
    public override void PutList<T>(string name, List<T> value)
    {
        CheckParameterType("List", name);
        if (datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }
    //添加Short
    public override void PutShort(string name, short value)
    {
        CheckParameterType("short", name);
        if (datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }
    //添加字符串
    public override void PutString(string name, string value)
    {   
        CheckParameterType("string", name);
        if (datas.ContainsKey(name))
        {
            datas[name] = value;
        }
        else
        {
            datas.Add(name, value);
        }
    }

    //获取链表，非自定义链表，这边每个元素的类型是特定的
    public override object GetList(string name)
    {
        // Returns the stored object itself, not a copy.
        CheckParameterType("List", name);
        return datas[name];
    }

    public override void PutMessageStruct(string name, MessageStruct mb)
    {
        // Checks existence only, with no type check; the indexer adds or replaces.
        CheckParameterExist(name);      
        datas[name] = mb;
    }
    public override MessageStruct GetMessageStruct(string name)
    {  
        CheckParameterExist(name);  
        // Throws InvalidCastException when the parameter holds something else, such as a
        // MessageArray.
        return (MessageStruct)(datas[name]);
    }

    /// <summary>
    /// 数组类行也视为链表类型，只不过，这边放的是自定义类型
    /// 比如：结构体 sample[] array.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="array"></param>
    public void PutMessageArray(string name,MessageArray array)
    {
        CheckParameterExist(name);
        // As in PutMessageStruct, only existence is checked and the value is added or replaced.
        datas[name] = array;
    }
    public MessageArray GetMessageArray(string name)
    {
        CheckParameterExist(name);
        return (MessageArray)(datas[name]);
    }


    #endregion

    /// <summary>
    /// The definition comes from MessageLoader by name; the struct starts with no values.
    /// </summary>
    public static MessageStruct CreateMessageStruct(string messageName)
    {
        return new MessageStruct(MessageLoader.GetMessageStruct(messageName));
    }
}
