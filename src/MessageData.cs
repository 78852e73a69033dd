/*
 * Serializes values into a growable byte buffer and reads them back, big-endian throughout: int
 * and float take four bytes, short two, bool and byte one, and strings a two-byte UTF-8 length
 * followed by the bytes. Reading and writing share one cursor, so a packet being built is written
 * from position zero and a received one is read from zero; InitCursor rewinds. AddBean and
 * Packet2Bean walk an object's public fields by reflection and write or read each in turn,
 * recursing into lists through AddObject and Packet2Object and into nested objects. ToDataBytes
 * returns the finished packet.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

public class MessageData  {
	/// <summary>
	/// Next byte position for both writing and reading.
	/// </summary>
	private int index = 0;
    /// <summary>
    /// Length of a packet built from received bytes; ToDataBytes recomputes it.
    /// </summary>
    private int size = 0;

    // 用于存储数据的数组
    protected byte[] data = new byte[1024];

    // 构造函数
    public MessageData() {
        Init();
    }
    /// <summary>
    /// Keeps a reference to the received array rather than copying it; the cursor starts at zero
    /// and size records the full length.
    /// </summary>
    public MessageData(byte[] data)
    {
        this.data = data;
        this.size = data.Length;
    }

    public static MessageData CreateMessage(byte[] data)
    {
        return new MessageData(data);

    }

  
    //初始化数据
    private void Init() {

    }

    // 将接受自服务器的包复制到我们要发送给服务器的Data结构中，也就是把我们服务器收到的包原封不动封给服务器
    public MessageData ToInit()
    {
        // Copies through ToDataBytes, so a packet not yet read gives all its bytes, and one partly
        // read gives only the bytes before the cursor.
        return new MessageData(ToDataBytes());
    }


    //初始化数据指针位置
    public void InitCursor() {
        index = 0;
    }

    // 扩大发送数组的大小
    private void EnlargeData() {
        // Grows by a fixed 1024 bytes and keeps the existing contents, e.g. from 1024 to 2048 when
        // byte 1024 is written.
        byte[] temp = new byte[this.data.Length + 1024];
        Array.Copy(this.data, 0, temp, 0, this.data.Length);
        this.data = temp;
    }

    //添加一个字节
    protected void AddByte(byte b) {
        if (this.index >= this.data.Length) {
            EnlargeData();
        }
        this.data[index] = b;
        this.index++;
    }

    //添加一个字节数组
    private void AddBytes(byte[] b) {
        for (int i = 0; i < b.Length; i++) {
            this.AddByte(b[i]);
        }
    }

    // 获得指定长度的字节组
    private byte[] GetBytes(int len) {
        byte[] ret = new byte[len];
        for (int i = 0; i < len; i++) {
            ret[i] = this.GetByte();
        }
        return ret;
    }

    /**
	 *获得一个字节
	 */
	public byte GetByte() {
        // Nothing checks the cursor against size; reading past the end of data throws
        // IndexOutOfRangeException.
        byte ret = data[index];
        this.index++;
        return ret;
    }

    //把操作码插入到数据头
    public void SetOperationCode(byte code) {
        // Writes byte 0 directly without moving the cursor; on a fresh buffer the next write at
        // index 0 replaces it.
        this.data[0] = code;
    }

    //获得数据头的操作码
    public byte GetOperationCode() {
        return this.data[0];
    }

    //获得数据头的第二个字节
    public byte GetBerryOperation()
    {
        return this.data[1];
    }

    //添加一个Int数据进数组中
    public void AddInt(int value) {
        // Big-endian, e.g. 258 becomes 00 00 01 02.
        byte[] b = Int2Bytes(value, 4);
        this.AddBytes(b);
    }

    public int GetInt() {
        byte[] b = GetBytes(4);
        int ret = Bytes2Int(b, 0, 4);
        return ret;
    }

    public void AddShort(short value) {
        byte[] b = Int2Bytes(value, 2);
        this.AddBytes(b);
    }

    public short GetShort() {
        byte[] array = GetBytes(2);
        // Two bytes give 0 to 65535 and the cast folds that back to a signed short, e.g. FF FF
        // gives 65535 and then -1.
        return (short)Bytes2Int(array, 0, array.Length);
    }
    public void AddString(string value)
    {
        // A null string throws ArgumentNullException here. The prefix counts UTF-8 bytes, not
        // characters, e.g. "é" has a prefix of 2. The cap keeps the prefix non-negative as a
        // short, and only that many bytes are written.
        byte[] vb = Encoding.UTF8.GetBytes(value);
        short len = (short)clamp(vb.Length, 0, 32767);
        Array.Resize(ref vb, len);
        AddShort(len);
        AddBytes(vb);
    }

    // 为服务器端添加的String消息，服务器会根据这个长度开辟String的空间
    public string GetString() {
        // The prefix is signed; AddString keeps it at most 32767, so a length it wrote never reads
        // back negative.
        int length = GetShort();
        byte[] vb = GetBytes(length);
        string ret = string.Empty;
        ret = Encoding.UTF8.GetString(vb);
        return ret;
    }

    
    public void AddFloat(float value) {
        // The float's raw IEEE 754 bits are sent as a big-endian int, e.g. 1.0f becomes 3F 80 00
        // 00.
        byte[] b = Float2Bytes(value);
        this.AddBytes(b);
    }
    
    public float GetFloat() {
        byte[] b = GetBytes(4);
        float ret = Bytes2Float(b, 0);
        return ret;
    }
    
    
    public void addBoolean(bool value) {
        byte b = Boolean2Byte(value);
        this.AddByte(b);
    }
    
    public bool getBoolean() {
        byte b = GetByte();
        // Only the byte 1 reads as true; 0, 2 or any other value reads as false.
        return Byte2Boolean(b);
    }
    
    public virtual byte[] ToDataBytes() {
        // A wrapped received packet whose cursor is still at zero yields its whole array;
        // otherwise the packet ends at the cursor, so a fresh buffer with nothing written yields
        // an empty array.
        if (index == 0 && size != 0) {
            this.size = this.data.Length;
        } else {
            this.size = index;
        }
        byte[] temp = new byte[size];
        for (int i = 0; i < size; i++) {
            temp[i] = this.data[i];
        }
        return temp;
    }
    
 
    //把包数据序列化，并放到传入的类中
    public void Packet2Bean(System.Object bean) {
        // Fields are read in the order GetFields returns them for the type, the same list AddBean
        // walks, so sender and reader must use the same type; constants are skipped on both sides.
        FieldInfo[] fs = bean.GetType().GetFields();
        foreach (FieldInfo f in fs) {
            if (f.IsLiteral) continue;

            Type type = f.FieldType;
            if (type == typeof(Int32)) {
                   int value = GetInt();
                    f.SetValue(bean, value);
            } else if (type == typeof(String)) {
                    string value = GetString();
                    f.SetValue(bean, value);
            } else if (type == typeof(Single)) {
                    float value = GetFloat();
                    f.SetValue(bean, value);
            } else if (type == typeof(bool)) {
                    f.SetValue(bean, getBoolean());
            } else if (type == typeof(byte)) {
                    byte value = GetByte();
                    f.SetValue(bean, value);
            } else  if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                   // A list field gets a new empty list, which Packet2Object fills from a short
                   // count and its elements.
                   var value = Activator.CreateInstance(type);
                    Packet2Object(value);
                    f.SetValue(bean, value);
            } else {
                    // Any other field type is read as a nested object; a class type needs a public
                    // parameterless constructor for Activator.CreateInstance.
                    object value = Activator.CreateInstance(type);
                    Packet2Bean(value);
                    f.SetValue(bean, value);
            }
      }
    

      }



    #region Packet2BeanRef
    //把包数据序列化，并放到传入的类中
    public System.Object Packet2BeanRef(System.Object bean) {
        // Same layout as Packet2Bean, but returns the filled object and logs each float it reads;
        // objects nested below the top level are read with Packet2Bean.
        FieldInfo[] fs = bean.GetType().GetFields();
        foreach (FieldInfo f in fs) {
            if (f.IsLiteral) continue;
            
            Type type = f.FieldType;
            if (type == typeof(Int32)) {
                int value = GetInt();
                f.SetValue(bean, value);
            } else if (type == typeof(String)) {
                string value = GetString();
                f.SetValue(bean, value);
            } else if (type == typeof(Single)) {
                float value = GetFloat();
                Debug.Log(value);
                f.SetValue(bean, value);
            } else if (type == typeof(bool)) {
                f.SetValue(bean, getBoolean());
            } else if (type == typeof(byte)) {
                byte value = GetByte();
                f.SetValue(bean, value);
            } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                var value = Activator.CreateInstance(type);
                Packet2Object(value);
                f.SetValue(bean, value);
            } else {
                object value = Activator.CreateInstance(type);
                Packet2Bean(value);
                f.SetValue(bean, value);
            }

        }
        return bean;

    }
    #endregion



    public void AddBean(System.Object bean) {
        // A null top-level object writes no bytes at all.
        if (bean == null) return;
        FieldInfo[] fs = bean.GetType().GetFields();
        foreach (FieldInfo f in fs) {
            if (f.IsLiteral) continue;
            var obj = f.GetValue(bean);
            Type type = f.FieldType;
            // The branch order matches Packet2Bean, so each field takes the same width on both
            // sides. A short field falls to the last branch, where Int16's public fields are all
            // constants, so it takes no bytes either way.
            if (type==typeof(int)) {
                this.AddInt((int)(obj));
            } else if (type == typeof(string)) {
                AddString((string)obj);
            } else if (type == typeof(float)) {
                AddFloat((float)obj);           
            }else if(type==typeof(bool)){            
               addBoolean((bool)obj);
            }else if (type == typeof(byte)){                
                AddByte((byte)obj);
                Debug.Log("add byte :"+obj);
            } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {                
                AddObject(obj);
            } else {                
                // A null nested bean is written as a new one, because the reader always fills one.
                AddBean(obj ?? Activator.CreateInstance(type));
            }
        }
    }

    #region 这是一个相对简易的序列化，约束条件是Array必须一样
    //序列化数组
    public object[] Packet2Array(Type obj) {      
        // Reads a short count, then one element per count. Each slot starts as a placeholder of
        // the element type, String.Empty for strings because string has no parameterless
        // constructor, since packetBaseType chooses what to read from the placeholder's runtime
        // type.
        short Length = GetShort();
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        Type type = obj;       
        for (int i = 0; i < Length;i++ )
        {
            object value = String.Empty;
            if (type != typeof(string))
            {
               value = Activator.CreateInstance(type);
            }
            
            if (TypeofBaseType(type))
            {
                packetBaseType(ref value);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Packet2Object(value);
            }
            else if(!type.IsPrimitive)
            {
                Packet2Bean(value);
            }  
            list.Add(value);
        }
       // Base-type values come back boxed inside the object array.
       return  list.ToArray();
    }

 
    public void Packet2Object(object obj)
    {
        Type type = obj.GetType();
        if (TypeofBaseType(type))
        {
          
            packetBaseType(ref obj);
        }
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
                // Element type of the list, e.g. float for List<float>; it decides how each of the
                // Length elements is read.
                Type DataType = type.GetGenericArguments()[0];
                short Length = GetShort();
                for (int i = 0; i < Length;i++ )
                {
                    object value = String.Empty;
                    if (DataType != typeof(string))
                    {
                        value = Activator.CreateInstance(DataType);
                    }
                    if (TypeofBaseType(DataType))
                    {
                        packetBaseType(ref value);
                    }else if(DataType.IsGenericType && DataType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        Packet2Object(value);               
                    }else if(!type.IsPrimitive)
                    {
                        Packet2Bean(value);
                    }                    
                    ((System.Collections.IList)obj).Add(value);
                }           
        }
        else if(!type.IsPrimitive)
        {           
            Packet2Bean(obj);
        }        
    }
    public object Packet2ObjectRef(object obj)
    {
        // A list is filled in place and the method returns null, as it does for a base type; only
        // the object branch returns a value, the one Packet2BeanRef fills.
        Type type = obj.GetType();
        if (TypeofBaseType(type))
        {

            packetBaseType(ref obj);
        }
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type DataType = type.GetGenericArguments()[0];
            short Length = GetShort();
            for (int i = 0; i < Length; i++)
            {
                object value = String.Empty;
                if (DataType != typeof(string))
                {
                    value = Activator.CreateInstance(DataType);
                }
                if (TypeofBaseType(DataType))
                {
                    packetBaseType(ref value);
                }
                else if (DataType.IsGenericType && DataType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Packet2ObjectRef(value);
                }
                else if (!type.IsPrimitive)
                {
                    value=Packet2BeanRef(value);
                }
                ((System.Collections.IList)obj).Add(value);
            }
        }
        else if (!type.IsPrimitive)
        {
           return Packet2BeanRef(obj);
        }
        return null;
    }
    /// <summary>
    /// Mirrors Packet2Object: a list is written as a short count followed by each element, e.g.
    /// three ints give 00 03 then 12 bytes.
    /// </summary>
    public void AddObject(object obj)
    {
        Type type = obj.GetType();
        if (TypeofBaseType(type))
        {
            AddBaseType(obj);
        }
        else if (obj is System.Collections.IList)
        {
            // The list is enumerated twice, once to count and once to write, so the count comes
            // before its elements.
            int Length = 0;
            var enumer = (obj as System.Collections.IEnumerable);
            foreach (var count in enumer)
            {
                Length++;
            }
            AddShort((short)Length);
            foreach (var val in enumer)
            {
                AddObject(val);
            }            
        }
        else if(!type.IsPrimitive)
        {
            AddBean(obj);
        }        
    }
    private void AddBaseType(object obj)
    {
         // Types other than these five write nothing.
         if (obj.GetType() == typeof(string)) {
            AddString((string)obj);
        } else if (obj.GetType() == typeof(int)) {
            AddInt((int)obj);
        } else if (obj.GetType() == typeof(float)) {
            AddFloat((float)obj);
        } else if (obj.GetType() == typeof(bool)) {
            addBoolean((bool)obj);
        }else if(obj.GetType()==typeof(byte)){
            AddByte((byte)obj);
        }
    }
    private object packetBaseType(ref object obj)
    {
        // Chooses what to read from the placeholder's runtime type and replaces the placeholder
        // through ref; any other type reads no bytes and is returned unchanged.
        if (obj.GetType() == typeof(string))
        {
            obj = GetString();
        }
        else if (obj.GetType() == typeof(int))
        {
            obj = GetInt();
        }
        else if (obj.GetType() == typeof(float))
        {
            obj = GetFloat();
        }
        else if (obj.GetType() == typeof(bool))
        {
            obj = getBoolean();
        }
        else if(obj.GetType() == typeof(byte)){
            obj = GetByte();
        }
        return obj;
    }

    #endregion



    #region STATIC方法
    // 以下是各个类型数组和Byte数组转换的工具函数 
    // 把Int类型数据转换成byte数组放入一个指定大小的Byte数组中 
    public static byte[] Int2Bytes(int value, int len) {
        byte[] b = new byte[len];
        for (int i = 0; i < len; i++) {
            // Most significant byte first: for 258 with len 4, i=0 puts 0x02 at b[3] and i=1 puts
            // 0x01 at b[2]. With len 2 only the low 16 bits are kept.
            b[len - i - 1] = (byte)((value >> 8 * i) & 0xff);
        }
        return b;
    }

    // 把一组byte从特定的位置(start)开始，按指定的长度len转换成Int，内在中是按高位在前，低位在后的顺序防置的 
    public static int Bytes2Int(byte[] b, int start, int len) {
        int temp = 0;
        int res = 0;
        // Inclusive start,exclusive end  
        int end = start + len;
        for (int i = start; i < end; i++) {
            // len serves as a countdown, so the first byte gets the largest shift, e.g. 00 00 01
            // 02 gives (1 << 8) + 2 = 258.
            int shift = (--len) * 8;
            temp = b[i] & 0xff;
            temp <<= shift;
            res += temp;
        }
        return res;
    }

    // Boolean类型装换成Byte类型 
    public static byte Boolean2Byte(bool value) {
        return (byte)(value ? 1 : 0);
    }

    // Byte类型装换成Boolean类型 
    public static bool Byte2Boolean(byte b) {
        return (b == 1) ? true : false;
    }

    // 浮点型转换为指定大小的Byte数组 
    public static byte[] Float2Bytes(float x) {
        return Int2Bytes(floatToRawIntBits(x), 4);
    }

    // 把一组byte从特定的位置(index)开始，转换成Float型  
    public static float Bytes2Float(byte[] b, int index) {
        return intBitsToFloat(Bytes2Int(b, index, 4));
    }

    public static float intBitsToFloat(int v) {
        // BitConverter uses the same machine byte order for both calls, so the bits pass between
        // int and float unchanged.
        byte[] bytes = BitConverter.GetBytes(v);
        return BitConverter.ToSingle(bytes, 0);
    }

    public static int floatToRawIntBits(float v) {
        byte[] bytes = BitConverter.GetBytes(v);
        return BitConverter.ToInt32(bytes, 0);
    }

    //限制值value在[min,max]间
    public static int clamp(int value, int min, int max)
    {
        int ret = min;
        // Values at or below min give min and values at or above max give max, e.g. clamp(40000,
        // 0, 32767) is 32767.
        if (value > min && value < max)
        {
            ret = value;
        }
        else if (value >= max)
        {
            ret = max;
        }
        else if (value <= min)
        {
            ret = min;
        }
        return ret;
    }
    
    //判断类型是否是系统类型
   public static bool TypeofBaseType(Type type)
   {
       // True only for string, int, bool, float and byte; short, lists and all other types give
       // false.
       bool result=true;
       if(type==typeof(string))
       {          
       }
       else if(type==typeof(int))
       {          
       }
       else if(type==typeof(bool))
       {      
       }
       else if(type==typeof(float))
       {   
       }
       else if(type==typeof(byte))
       {
       }else{
           result=false;
       }
       return result;
   }
   #endregion
}
