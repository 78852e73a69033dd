/*
 * Checks the binary message format in two layers. MessageData writes and reads raw values and
 * reflected beans in a growing byte buffer, and a reader returns them in the order they were
 * written. MessageStruct, MessageArray and MessageBundle add named, type-checked fields on top,
 * using definitions parsed by MessageParser or found by name through MessageLoader. The expected
 * byte arrays pin the wire format: big-endian numbers, strings and lists preceded by a two-byte
 * count, and one byte each for booleans and bytes.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>
/// Its fields cover primitives, a string, a list, nested objects, a list of lists and a list of
/// objects; spare is left null on purpose.
/// </summary>
public class Stats
{
    public const int Version = 2;
    public int hp;
    public string title;
    public float speed;
    public bool alive;
    public byte kind;
    public List<int> marks = new List<int>();
    public Point home = new Point();
    public Point spare;
    public List<List<int>> grid = new List<List<int>>();
    public List<Point> path = new List<Point>();
}

public class MessageDataTests
{
    [Fact]
    public void ValuesAndBeansRoundTrip()
    {
        MessageData message = new MessageData();
        message.AddInt(-2);
        message.AddString("héllo");
        message.AddBean(new Stats
        {
            hp = 40, title = "knight", speed = 1.5f, alive = true, kind = 7,
            marks = new List<int> { 3, 4 },
            home = new Point { x = 5, y = 6 },
            grid = new List<List<int>> { new List<int> { 1 }, new List<int> { 2, 3 } },
            path = new List<Point> { new Point { x = 1, y = 2 }, new Point { x = 3, y = 4 } },
        });

        // The reader takes the written bytes and must be read in the same order: int, string, then
        // the bean.
        MessageData read = new MessageData(message.ToDataBytes());
        Assert.Equal(-2, read.GetInt());
        Assert.Equal("héllo", read.GetString());
        Stats stats = new Stats();
        read.Packet2Bean(stats);
        Assert.Equal(40, stats.hp);
        Assert.Equal("knight", stats.title);
        Assert.Equal(1.5f, stats.speed);
        Assert.True(stats.alive);
        Assert.Equal(7, stats.kind);
        Assert.Equal(new[] { 3, 4 }, stats.marks);
        Assert.Equal(6, stats.home.y);
        // spare was null when written, yet reading is expected to fill it with a new object whose
        // fields are zero.
        Assert.Equal(0, stats.spare.x);
        Assert.Equal(new[] { 2, 3 }, stats.grid[1]);
        Assert.Equal(new[] { 1, 3 }, stats.path.ConvertAll(p => p.x));
    }

    [Fact]
    public void NumbersAreBigEndianAndStringsCountUtf8Bytes()
    {
        MessageData message = new MessageData();
        // 258 is 0x0102, written big-endian as 0, 0, 1, 2; the short -1 is FF FF; 1.0f is 3F 80 00
        // 00 in IEEE 754.
        message.AddInt(258);
        message.AddShort(-1);
        message.AddFloat(1f);
        // é takes two UTF-8 bytes, C3 A9, after the count 0, 2, and false is a single zero byte.
        message.AddString("é");
        message.addBoolean(false);
        Assert.Equal(new byte[] { 0, 0, 1, 2, 0xFF, 0xFF, 0x3F, 0x80, 0, 0, 0, 2, 0xC3, 0xA9, 0 }, message.ToDataBytes());

        // Four FF bytes read as int -1, the next two as short -1, and a byte of 2 reads as false.
        MessageData read = new MessageData(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 2 });
        Assert.Equal(-1, read.GetInt());
        Assert.Equal(-1, read.GetShort());
        Assert.False(read.getBoolean());
        // clamp bounds a value into the range, here the positive short range.
        Assert.Equal(32767, MessageData.clamp(40000, 0, 32767));
        Assert.Equal(0, MessageData.clamp(-5, 0, 32767));
    }

    [Fact]
    public void TheBufferGrowsAndAListIsCountedFirst()
    {
        MessageData message = new MessageData();
        // 300 ints make the buffer grow; ToDataBytes returns exactly the 1200 written bytes, and
        // the last int starts at 1196.
        for (int i = 0; i < 300; i++) message.AddInt(i);
        byte[] bytes = message.ToDataBytes();
        Assert.Equal(1200, bytes.Length);
        Assert.Equal(299, MessageData.Bytes2Int(bytes, 1196, 4));

        MessageData list = new MessageData();
        list.AddObject(new List<string> { "a", "bc" });
        // The count 0, 2 comes first, then each string with its own two-byte length: 0, 1, 'a' and
        // 0, 2, 'b', 'c'.
        Assert.Equal(new byte[] { 0, 2, 0, 1, 97, 0, 2, 98, 99 }, list.ToDataBytes());
        List<string> back = new List<string>();
        new MessageData(list.ToDataBytes()).Packet2Object(back);
        Assert.Equal(new[] { "a", "bc" }, back);

        MessageData lists = new MessageData();
        lists.AddObject(new List<List<int>> { new List<int> { 1, 2 }, new List<int> { 3 } });
        // Packet2Array reads the outer count and builds one List<int> per row.
        object[] rows = new MessageData(lists.ToDataBytes()).Packet2Array(typeof(List<int>));
        Assert.Equal(new[] { 3 }, (List<int>)rows[1]);
    }
}

public class MessageDefinitionTests
{
    /// <summary>
    /// Pos must be declared in the loaded definitions with int fields x and y.
    /// </summary>
    private static MessageStruct Pos(int x, int y)
    {
        MessageStruct pos = MessageStruct.CreateMessageStruct("Pos");
        pos.PutInt("x", x);
        pos.PutInt("y", y);
        return pos;
    }

    [Fact]
    public void AStructFromTheLoadedDefinitionsIsWrittenAndReadBack()
    {
        MessageStruct hero = MessageStruct.CreateMessageStruct("Hero");
        hero.PutInt("id", 7);
        hero.PutString("name", "Ann");
        hero.PutFloat("speed", 2.5f);
        hero.PutBool("alive", true);
        hero.PutByte("version", 4);
        hero.PutShort("level", 3);
        // Putting a field twice replaces it: the empty scores array gives way to 10 and 20, and
        // pos ends as 1, 2.
        hero.PutMessageArray("scores", MessageArray.CreateMessageArray("int"));
        MessageArray scores = MessageArray.CreateMessageArray("int");
        scores.AddInt(10);
        scores.AddInt(20);
        hero.PutMessageArray("scores", scores);
        hero.PutMessageStruct("pos", Pos(9, 9));
        hero.PutMessageStruct("pos", Pos(1, 2));
        // Created without a generic type; the first struct added sets it.
        MessageArray path = MessageArray.CreateMessageArray();
        path.AddMessageStruct(Pos(3, 4));
        path.AddMessageStruct(Pos(5, 6));
        hero.PutMessageArray("path", path);

        byte[] bytes = MessageBundle.CreateMessageBundle(hero).ToDataBytes();
        // The bytes are read back by looking up the Hero definition by name.
        MessageStruct back = MessageBundle.CreateMessageBundle(bytes).PacketMessageStruct("Hero");

        Assert.Equal(7, back.GetInt("id"));
        Assert.Equal("Ann", back.GetString("name"));
        Assert.Equal(2.5f, back.GetFloat("speed"));
        Assert.True(back.GetBool("alive"));
        Assert.Equal(4, back.GetByte("version"));
        Assert.Equal(3, back.GetShort("level"));
        Assert.Equal(20, back.GetMessageArray("scores").GetInt(1));
        Assert.Equal(2, back.GetMessageStruct("pos").GetInt("y"));
        Assert.Equal(5, back.GetMessageArray("path").GetMessageStruct(1).GetInt("x"));
    }

    [Fact]
    public void DefinitionsAreParsedAndCheckedByName()
    {
        // Leading spaces and a brace right after the name are accepted, and parameter order is
        // kept.
        MessageCacheType type = MessageParser.ParseSingleContent("  message Item{ int id; List<string> tags; }");
        Assert.Equal("Item", type.messageName);
        Assert.Equal(new[] { "id", "tags" }, type.GetParameterNames());
        Assert.Equal("List", type.GetParameterType("tags"));
        Assert.Equal("string", type.GetGenerics("tags"));
        // GetGenerics is allowed only on List fields.
        Assert.Throws<MessageParserException>(() => type.GetGenerics("id"));
        // The keyword must be message, and duplicate field names are rejected.
        Assert.Throws<MessageParserException>(() => MessageParser.ParseSingleContent("record Item{ int id; }"));
        Assert.Throws<MessageParserException>(() => MessageParser.ParseSingleContent("message Item{ int id; string id; }"));
        Assert.Null(MessageLoader.GetMessageStruct("Nothing"));

        // Plain MessageData bytes match the struct layout, int then counted list, so a definition
        // given as text can read them.
        MessageData data = new MessageData();
        data.AddInt(9);
        data.AddObject(new List<string> { "x" });
        MessageStruct item = (MessageStruct)MessageBundle.CreateMessageBundle(data.ToDataBytes())
            .PacketMessageStructByContent("message Item{ int id; List<string> tags; }");
        Assert.Equal(9, item.GetInt("id"));
        Assert.Equal("x", item.GetMessageArray("tags").GetString(0));
    }

    [Fact]
    public void PutsAndGetsMustMatchTheDeclaredType()
    {
        MessageStruct pos = Pos(1, 2);
        // A put or get of another type, or of an undeclared field, throws; a matching put replaces
        // the value.
        Assert.Throws<MessageParserException>(() => pos.PutString("x", "1"));
        Assert.Throws<MessageParserException>(() => pos.GetFloat("y"));
        Assert.Throws<MessageParserException>(() => pos.PutInt("z", 1));
        pos.PutInt("x", 8);
        Assert.Equal(8, pos.GetInt("x"));
    }

    [Fact]
    public void AnArrayKeepsTheTypeOfItsFirstElement()
    {
        MessageArray numbers = MessageArray.CreateMessageArray("int");
        numbers.AddInt(1);
        // Once the first element fixes the type, other types are refused; Clear resets it, so the
        // next add sets string.
        Assert.Throws<MessageParserException>(() => numbers.AddString("a"));
        Assert.Throws<MessageParserException>(() => numbers.GetFloat(0));
        numbers.Clear();
        numbers.AddString("a");
        Assert.Equal("string", numbers.generics);

        MessageArray structs = MessageArray.CreateMessageArray();
        structs.AddMessageStruct(Pos(1, 1));
        Assert.Equal("Pos", structs.generics);
        // An array of Pos structs rejects a nested array.
        Assert.Throws<MessageParserException>(() => structs.AddMessageArray(MessageArray.CreateMessageArray()));

        MessageBundle bundle = MessageBundle.CreateMessageBundle(numbers);
        // The count 0, 1, then the string as length 0, 1 and 'a'.
        Assert.Equal(new byte[] { 0, 1, 0, 1, 97 }, bundle.ToDataBytes());
        MessageArray flags = MessageArray.CreateMessageArray("byte");
        flags.AddByte(5);
        // Bytes are written one each after the count.
        Assert.Equal(new byte[] { 0, 1, 5 }, MessageBundle.CreateMessageBundle(flags).ToDataBytes());
    }
}
