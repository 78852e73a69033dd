/*
 * Holds a list of values whose element type is fixed by the first item added, so each array stays
 * uniform. The typed Add methods for primitives record a type name in generics and reject any
 * other name. Nested arrays and structs are checked instead by comparing their runtime type with
 * the first element's. The matching Get methods run the same name check and then cast the stored
 * object, while the indexer and the list-style members pass straight to the inner list.
 */
using System;
using System.Collections.Generic;

public class MessageArray
{
    /// <summary>
    /// Type name the array is locked to: a primitive name such as "int", "List" for nested arrays,
    /// or a struct's message name.
    /// </summary>
    public string generics = null;
    List<object> array = new List<object>();
    private MessageArray()
    {
        
    }
    private MessageArray(string generics)
    {
        this.generics = generics;
    }
    public static MessageArray CreateMessageArray(string generics)
    {
        return new MessageArray(generics);
    }
    public static MessageArray CreateMessageArray()
    {
        return new MessageArray();
    }
   
    #region 内部参数、方法
    public int Count
    {
        get
        {
            return array.Count;
        }
    }
    

    /// <summary>
    /// Like Insert, the indexer stores any object without a generics check.
    /// </summary>
    public object this[int index]
    {
        get
        {
            return array[index];
        }
        set
        {
            array[index] = value;
        }
    }
    /// <summary>
    /// An empty array accepts any value; otherwise the runtime type must equal the first element's,
    /// e.g. after adding a MessageStruct, adding a MessageArray throws.
    /// </summary>
    private void CheckValueType(object value)
    {
        if (array.Count > 0)
        {
            if (array[0].GetType() != value.GetType())
            {
                throw new MessageParserException("无法添加"+value.GetType()+"类型数据，Araay添加类型已限定为" + array[0].GetType());
            }
        }
    }
    /// <summary>
    /// An empty array adopts the given name first, so the comparison then passes; e.g. AddInt(1)
    /// then AddFloat(2f) throws because "float" differs from "int". Once Clear empties the list,
    /// the next Add can lock a new type.
    /// </summary>
    private void CheckGenerics(string type)
    {
        if (array.Count < 1)
        {
            generics = type;            
        }
        if (type != generics)        
        {
            throw new MessageParserException("无法添加" + type + "类型数据，Araay添加类型已限定为" + generics);
        }
    }
    #endregion
    public void AddMessageArray(MessageArray value)
    {
        if (array.Count < 1)
        {
            // The first nested array makes generics "List".
            generics = MessageBaseType.List;
        }
        CheckValueType(value);
        array.Add(value);
    }

    /// <summary>
    /// Locks generics to the struct's message name on the first add; later structs are checked only
    /// by runtime type, not by name.
    /// </summary>
    public void AddMessageStruct(MessageStruct value)
    {
        if(array.Count<1)
        {
            generics = value.messageType.messageName;
        }
        CheckValueType(value);
        array.Add(value);
    }
    public MessageArray GetMessageArray(int index)
    {

        return (MessageArray)array[index];
    }
    public MessageStruct GetMessageStruct(int index)
    {
       return (MessageStruct)array[index];
    }




    public void AddInt(int value)
    {
        CheckGenerics("int");
        array.Add(value);
    }
    public void AddFloat(float value)
    {
        CheckGenerics("float");
        array.Add(value);
    }
    public void AddBool(bool value)
    {
        CheckGenerics("bool");
        array.Add(value);
    }
    public void AddByte(byte value)
    {
        CheckGenerics("byte");
        array.Add(value);
    }
    public void AddString(string value)
    {
        CheckGenerics("string");
        array.Add(value);
    }
    public void AddShort(short value)
    {
        CheckGenerics("short");
        array.Add(value);
    }
    /// <summary>
    /// Getters run the same name check before casting, so reading an int from an array locked to
    /// "float" throws MessageParserException, not InvalidCastException.
    /// </summary>
    public int GetInt(int index)
    {
        CheckGenerics("int");
       return (int)array[index];
    }
    public float GetFloat(int index)
    {
        CheckGenerics("float");
        return (float)array[index];
    }
    public bool GetBool(int index)
    {
        CheckGenerics("bool");
        return (bool)array[index];
    }
    public byte GetByte(int index)
    {
        CheckGenerics("byte");
        return (byte)array[index];
    }
    public string GetString(int index)
    {
        CheckGenerics("string");
        return (string)array[index];
    }
    public short GetShort(int index)
    {
        CheckGenerics("short");
        return (short)array[index];
    }
    public void Clear()
    {
        array.Clear();
    }

    public bool Contains(object value)
    {
        return array.Contains(value);
              
    }

    public void CopyTo(Array array, int index)
    {
        ((System.Collections.ICollection)this.array).CopyTo(array, index);        
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return array.GetEnumerator();
    }

    public int IndexOf(object value)
    {
        return array.IndexOf(value);
    }

    public void Insert(int index, object value)
    {
        array.Insert(index, value);
    }

    public void Remove(object value)
    {
        array.Remove(value);
    }

    public void RemoveAt(int index)
    {
        array.RemoveAt(index);
    }
}
