/*
 * Turns a text definition such as message Player{ int hp; List<string> tags; } into a
 * MessageCacheType that holds the message name, each parameter's type name and, for lists, the
 * element type. Parsing is plain string cutting: the keyword, the name up to the opening brace,
 * the body up to the first closing brace, then one type and one name for each semicolon-separated
 * entry. The instance constructors and CreateParser factories hold no state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 解析每个传过来，需要解析的文件或者流。然后缓存结构类型
/// </summary>
public class MessageParser
{

    #region 构造器，无参数有参数
    public MessageParser()
    {        
    }

    public MessageParser(string name)
    {
    }
    public static MessageParser CreateParser(string name)
    {
        return new MessageParser(name);
    }
    public static MessageParser CreateParser()
    {
        return new MessageParser();
    }
    private void Parse(string name)
    {
    }

    #endregion
    #region 静态方法
    //合法类型
    private static string[] dataType = new string[]
    {
        "int","string","short","byte","bool","List","float","Struct"
    };
    //开始解析数据的格式字符串
    private static string format ="message";

    /// <summary>
    /// 文件内容是一个消息格式的定义String，按照固定的格式来读取一个消息结构.
    /// 读取完成后放到一个 MessageCacheType 的结构类型中。这个结构类型是解析格式的产物，功能与描述的数据一样。可以直接用
    /// 来描述某个数据加载解析完成后的结构形式
    /// </summary>
    /// <exception cref="MessageParserException">
    /// 文件格式错误，参数名重复
    /// </exception>
    /// <param name="content"> 格式源 sample：
    /// message name{
    /// string name;
    /// int age;
    /// short type;
    /// byte version;
    /// bool active;  
    /// List<sample> array;
    /// float xv;
    /// list<state> states
    /// }
    /// </param>
    /// <returns></returns>

#endregion
    //把一个格式和对应的结构组合成 能描述结构体的类 MessageCacheType
    public static MessageCacheType ParseSingleContent(string content)
    {
        string _content = content.TrimStart();
        // The keyword is the text up to the first space; the check below ignores case.
        string itemStr = _content.Substring(0, _content.IndexOf(" "));
      
        //检查格式开始关键字
        if(itemStr.ToUpper()!="MESSAGE")
        {
            throw new MessageParserException("解析格式错误！" + itemStr);
        }
        // Drops seven characters, the length of format, once the keyword has matched.
        _content = _content.Remove(0, format.Length).TrimStart();

        //开始截取消息的名字
        string messageName = _content.Substring(0, _content.IndexOf("{"));
        messageName = messageName.TrimEnd();
        // Keeps the opening brace so the Substring below starts just after it; the body ends at
        // the first closing brace.
        _content = _content.Remove(0, _content.IndexOf("{"));
        
        
        
       //开始截取消息的所有参数内容
        _content = _content.Substring(1, _content.IndexOf("}") - 1).Trim();

        //把所有参数放到一个数组空间上
        string[] array = _content.Split(new char[]{';' },StringSplitOptions.RemoveEmptyEntries);

        //创建一个消息缓存结构
        MessageCacheType cacheType = new MessageCacheType();
        //设置结构的所对应的消息格式名字
        cacheType.messageName = messageName;
        

        //检查参数，开始位置从0开始，使用父类的ToString会造成字符格式差错
        //解析所有参数的类型、名字，并且分配一个对应结构
        for (int i = 0; i < array.Length; i++)       
        {
            // Splits each entry on spaces, so kv[0] is the type and kv[1] the name, e.g.
            // "List<string> tags" gives List<string> and tags.
            string[] kv = array[i].Trim().Split(new char[]{' '},StringSplitOptions.RemoveEmptyEntries);            
            
            //检查是否参数名称重复
            //检查参数是List类型
            if (!cacheType.HasParameter(kv[1]))
            {
                //检查是否具有链表格式
                if (kv[0].Contains("List"))
                {
                    // The Contains check is case-sensitive. A list parameter is stored with the
                    // type "List", and the trimmed text between its angle brackets, e.g. string,
                    // is stored as its generics.
                    cacheType.PutParameter(kv[1], "List");
                    int startsymbol = kv[0].IndexOf('<');
                    string generics = kv[0].Substring(startsymbol + 1, kv[0].LastIndexOf('>') - startsymbol - 1).Trim();
                    cacheType.PutGenerics(kv[1],generics);
                }
                else
                { 
                    if (CheckDataType(kv[0]))                   
                        cacheType.PutParameter(kv[1], kv[0]);
                    else
                        cacheType.PutParameter(kv[1], kv[0]);                    
                }
            }
            else
            {
                // A repeated parameter name throws, so every name within one message is unique.
                throw new MessageParserException("该参数名已存在！" + kv[1]);
            }

        }
        return cacheType;
    }

    //检查基本参数格式
    private void CheckBaseContentFormat(string content)
    {
    }

    //检查名字是否是限定格式
    private static bool CheckDataType(string type)
    {
       // Exact, case-sensitive match against the dataType names.
       bool result = false;
       for (int i = 0; i < dataType.Length; i++)
        {
            if (dataType[i] == type)
            {
                result = true;
            }
        }
        return result;
     }
}
