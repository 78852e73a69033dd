/*
 * Plain data holders for switch parsing: SwitchResult records whether a switch was found, whether
 * it had a minus, a post-character index and trailing strings; CommandForm pairs an ID string with
 * a post-string mode; CommandSubCharsSet holds characters and an empty-allowed flag.
 */
using System;
using System.Collections;
using System.Security;



namespace SevenZip.CommandLineParser {
    public class SwitchResult
    {
        public bool ThereIs;
        public bool WithMinus;
        public int PostCharIndex;
        public ArrayList PostStrings = new ArrayList();
        public SwitchResult() { ThereIs = false; }
    };

    public class CommandForm
    {
        public bool PostStringMode;
        public string IDString = String.Empty; 
        public CommandForm(string idString, bool postStringMode)
        {
            IDString = idString;
            PostStringMode = postStringMode;
        }
    };

    class CommandSubCharsSet
    {
        public string Chars = String.Empty; 
        public bool EmptyAllowed;
    };
}
