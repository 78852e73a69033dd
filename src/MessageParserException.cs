/*
 * Exception raised by message parsing and typed arrays when they reject input.
 */
using System;


public class MessageParserException:Exception
{
    public MessageParserException(String msg):base(msg){}
}
