/*
 * Defines typed message structures and serializes them to and from a byte stream inherited from
 * MessageData. MessageCacheType holds a structure's definition: parameter names mapped to type
 * names such as "int" or "List", plus element types for list parameters. MessageBundle writes a
 * MessageStruct by walking GetParameterNames and appending each value, with nested structures
 * inline and lists as a short count followed by elements; PacketMessageStruct reads the values
 * back in that same walk. The Get calls take no position, so the reading definition must list the
 * same parameters, types and order as the writing one, or values land in the wrong fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;


/// <summary>
/// Base for named, typed field stores; values live in datas keyed by parameter name, and
/// messageType is the definition they are checked against.
/// </summary>
public abstract class AMessageStruct
{
    protected Dictionary<string, object> datas = new Dictionary<string, object>();
    public string messageName;
    public MessageCacheType messageType ;
    public abstract void PutString(string name, string value);
    public abstract void PutInt(string name, int value);
    public abstract void PutBool(string name, bool value);
    public abstract void PutByte(string name, byte value);
    public abstract void PutFloat(string name, float value);
    public abstract void PutShort(string name, short value);
    public abstract void PutList<T>(string name, List<T> value);
    public abstract void PutMessageStruct(string name, MessageStruct mb);
    public abstract string GetString(string name);
    public abstract int GetInt(string name);
    public abstract bool GetBool(string name);
    public abstract byte GetByte(string name);
    public abstract float GetFloat(string name);
    public abstract short GetShort(string name);
    public abstract List<T> GetList<T>(string name);
    public abstract object GetList(string name);
    public abstract MessageStruct GetMessageStruct(string name);
}
/// <summary>
/// Type names as written in definitions; the switch statements below match the same literal
/// strings.
/// </summary>
public class MessageBaseType
{
    public const string Int = "int";
    public const string Float = "float";
    public const string String = "string";
    public const string Short = "short";
    public const string Bool = "bool";
    public const string Byte = "byte";
    public const string List = "List";
    public const string Struct = "Struct";
}
public class MessageBundle:MessageData
{
    /// <summary>
    /// Set only by the MessageStruct constructor and CreateMessageStruct; the byte and array
    /// constructors leave it null.
    /// </summary>
    private MessageStruct mMessageStruct;

    public MessageBundle() : base()
    {
        
    }
    public MessageBundle(byte[] bytes) : base(bytes)
    {
        
    }
    /// <summary>
    /// Serializes at once, so every parameter must already hold a value: MessageStruct's Get
    /// methods throw for a parameter that was never put.
    /// </summary>
    public MessageBundle(MessageStruct messageStruct):base()
    {
        mMessageStruct = messageStruct;
        PushBytes(messageStruct);
    }
    /// <summary>
    /// Writes only the array: a short count, then its elements.
    /// </summary>
    public MessageBundle(MessageArray messageArray) : base()
    {
        PushArrayBytes(messageArray);
    }
    public MessageStruct MMessageStruct { get {
            return mMessageStruct;
        }
    }


    /// <summary>
    /// Replaces the held struct with an empty one built from the definition MessageLoader returns
    /// for message; nothing is written to the bytes.
    /// </summary>
    public MessageStruct CreateMessageStruct(string message)
    {
        mMessageStruct = new MessageStruct(MessageLoader.GetMessageStruct(message));
        return mMessageStruct;
    }

    public static MessageBundle CreateMessageBundle(MessageStruct messageStruct)
    {
        return new MessageBundle(messageStruct);
    }
    public static MessageBundle CreateMessageBundle(MessageArray messageArray)
    {
        return new MessageBundle(messageArray);
    }
    public static MessageBundle CreateMessageBundle()
    {
        return new MessageBundle();
    }
    public static MessageBundle CreateMessageBundle(byte[] bytes)
    {
        return new MessageBundle(bytes);
    }

    private void PushArrayBytes(MessageArray messageArray)
    {
        // The count goes out as a short, the same width PacketMessageArray reads first.
        AddShort((short)messageArray.Count);

        for (int i = 0; i < messageArray.Count; i++)
        {

            PushBaseType(messageArray[i], messageArray.generics);
        }

    }

    private void PushBytes(MessageStruct messageStruct)
    {

        // The write order is the order of this list; PacketMessageStruct reads using the same
        // list.
        List<string> keys = messageStruct.messageType.GetParameterNames();

        for (int i = 0; i < keys.Count; i++)
        {


            switch (messageStruct.messageType.GetParameterType(keys[i]))
            {
                case "int":
                    AddInt(messageStruct.GetInt(keys[i]));
                    break;
                case "string":
                    AddString(messageStruct.GetString(keys[i]));
                    break;
                case "float":
                    AddFloat(messageStruct.GetFloat(keys[i]));
                    break;
                case "bool":
                    addBoolean(messageStruct.GetBool(keys[i]));
                    break;
                case "byte":
                    AddByte(messageStruct.GetByte(keys[i]));
                    break;
                case "short":
                    AddShort(messageStruct.GetShort(keys[i]));
                    break;
                // A List field is a short count followed by elements of the parameter's registered
                // generic type. GetGenerics throws MessageParserException when none was
                // registered.
                case "List":

                    MessageArray ms = messageStruct.GetMessageArray(keys[i]);
                    AddShort((short)ms.Count);

                    for (int j = 0; j < ms.Count; j++)
                    {
                        PushBaseType(ms[j],messageStruct.messageType.GetGenerics( keys[i]));
                    }

                    break;
                // Any other type name is taken as a nested structure and written inline with no
                // length or marker, so the reader must know its definition.
                default:
                    PushBytes(messageStruct.GetMessageStruct(keys[i]));
                    break;
            }
        }
    }

    /// <summary>
    /// Writes one list element by its element type name. Unboxing needs the exact boxed type, so
    /// for example an int stored where "short" is named throws InvalidCastException.
    /// </summary>
    private void PushBaseType(object data,string type)
    {
        switch (type)
        {
            case "int":
                AddInt((int)data);
                break;
            case "float":
                AddFloat((float)data);
                break;
            case "bool":
                addBoolean((bool)data);
                break;
            case "byte":
                AddByte((byte)data);
                break;
            case "short":
                AddShort((short)data);
                break;
            case "string":
                AddString((string)data);
                break;
            case "List":
                
                break;
            default:
                // Element type names that are not base names stand for nested structures.
                PushBytes((MessageStruct)data);
                break;
        }
    }

    /// <summary>
    /// Reads the structure named by structName from the bytes, using the definition MessageLoader
    /// returns.
    /// </summary>
    public MessageStruct PacketMessageStruct(string structName)
    {
        MessageStruct mstruct = new MessageStruct(MessageLoader.GetMessageStruct(structName));
        PacketMessageStruct(mstruct);
        return mstruct;
    }

    /// <summary>
    /// Fills mstruct's parameters in definition order from the bytes and returns the same instance.
    /// </summary>
    public MessageStruct PacketMessageStruct(MessageStruct mstruct)
    {

        List<string> keys = mstruct.messageType.GetParameterNames();
        for (int i = 0; i < keys.Count; i++)
        {
            string type = mstruct.messageType.GetParameterType(keys[i]);
            switch (type)
            {
                case "int":
                    mstruct.PutInt(keys[i], GetInt());
                    break;
                case "string":
                    mstruct.PutString(keys[i], GetString());
                    break;
                case "float":
                    mstruct.PutFloat(keys[i], GetFloat());
                    break;
                case "bool":
                    mstruct.PutBool(keys[i], getBoolean());
                    break;
                case "byte":
                    mstruct.PutByte(keys[i], GetByte());
                    break;
                case "short":
                    mstruct.PutShort(keys[i], GetShort());
                    break;
                case "List":
                    // GetGenerics throws when no element type was registered for this parameter.
                    string generics = mstruct.messageType.GetGenerics(keys[i]);

                    MessageArray ms = PacketMessageArray(generics);
                    mstruct.PutMessageArray(keys[i], ms);
                    break;
                default:

                    // The type name is looked up as a structure definition; null means none is
                    // known, and a MessageParserException follows.
                    MessageCacheType mct = MessageLoader.GetMessageStruct(type);

                    if (mct != null)
                    {
                        MessageStruct joint = new MessageStruct(mct);
                        Debug.Log(keys[i]+"-type:" + type);
                        // The nested struct is attached before it is filled; because it is the
                        // same object, the fill below still shows through mstruct.
                        mstruct.PutMessageStruct(keys[i], joint);
                        PacketMessageStruct(joint);
                    }

                    else
                    {
                        throw new MessageParserException("无法找到"+type+"类型的数据！");
                    }


                    break;
            }

        }


        return mstruct;

    }

    /// <summary>
    /// The definition comes from parsing structContent with MessageParser instead of from the
    /// loaded definitions; the bytes are then read into it as in PacketMessageStruct.
    /// </summary>
    public AMessageStruct PacketMessageStructByContent(string structContent)
    {
        MessageStruct messageStruct = new MessageStruct(MessageParser.ParseSingleContent(structContent));
        PacketMessageStruct(messageStruct);

        return messageStruct;
    }

    public MessageArray PacketMessageArray(string generics)
    {

        // Element count, matching the short that PushArrayBytes and the List case of PushBytes
        // write first.
        int len = GetShort();

        MessageArray ms = MessageArray.CreateMessageArray(generics);

        for (int i = 0; i < len; i++)
        {
            // One element type holds for the whole array, so every element is read the same way.
            switch (generics)
            {
                case "int":
                    ms.AddInt(GetInt());
                    break;
                case "float":
                    ms.AddFloat(GetFloat());
                    break;
                case "bool":
                    ms.AddBool(getBoolean());
                    break;
                case "byte":
                    ms.AddByte(GetByte());
                    break;
                case "short":
                    ms.AddShort(GetShort());
                    break;
                case "string":
                    ms.AddString(GetString());
                    break;
                case "List":
                    break;
                default:
                    // Each element is a fresh struct of the definition named by generics, read
                    // inline.
                    ms.AddMessageStruct(PacketMessageStruct(generics));
                    
                    break;
            }
        }

        return ms;

    }

    /// <summary>
    /// Reads one base value into parameter of mStruct; for "List" and any other name no value is
    /// read.
    /// </summary>
    private void PacketBaseData(AMessageStruct mStruct, string generics, string parameter)
    {
        switch (generics)
        {
            case "int":
                mStruct.PutInt(parameter, GetInt());
                break;
            case "float":
                mStruct.PutFloat(parameter, GetFloat());
                break;
            case "bool":
                mStruct.PutBool(parameter, getBoolean());
                break;
            case "byte":
                mStruct.PutByte(parameter, GetByte());
                break;
            case "short":
                mStruct.PutShort(parameter, GetShort());
                break;
            case "string":
                mStruct.PutString(parameter, GetString());

                break;
            case "List":

                break;
            default:
                break;
        }
    }

    public override byte[] ToDataBytes()
    {
        return base.ToDataBytes();
    }

}

/// <summary>
/// Definition of one structure: parameter names mapped to type names and, for list parameters, to
/// their element type.
/// </summary>
public class MessageCacheType
{
    public string messageName;
    private Dictionary<string,string> parameters = new Dictionary<string, string>();
    private Dictionary<string, string> genericsMap = new Dictionary<string, string>();

    public MessageCacheType()
    {
        
    }

    /// <summary>
    /// Kept only for a parameter already added through PutParameter, and only the first element
    /// type given; later calls and unknown parameters are ignored without error.
    /// </summary>
    public void PutGenerics(string parameter,string generics)
    {
        if (HasParameter(parameter) && !genericsMap.ContainsKey(parameter))
        {
            genericsMap.Add(parameter, generics);
        }
    }

    public string GetGenerics(string parameter)
    {
       if(genericsMap.ContainsKey(parameter))
        {
            return genericsMap[parameter];
        }
        else
        {
            throw new MessageParserException("无法找到参数"+parameter+"的集合泛型！");
        }
    }

    /// <summary>
    /// A second type for the same name is ignored, so the first one wins.
    /// </summary>
    public void PutParameter(string name,string type)
    {
        if (!HasParameter(name))
        {
            parameters.Add(name, type);
        }
    }

    public bool HasParameter(string name)
    {
        return parameters.ContainsKey(name);
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown name; MessageStruct checks HasParameter first.
    /// </summary>
    public bool HasType(string name,string type)
    {
        return parameters[name] == type;
    }

    public string GetParameterType(string name)
    {
        return parameters[name];
    }

    /// <summary>
    /// Returns a new list on each call, in the dictionary's key order, which both writer and reader
    /// rely on.
    /// </summary>
    public List<string> GetParameterNames()
    {
        return parameters.Keys.ToList();
    }

}
