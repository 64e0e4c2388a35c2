/*
 * Pretty-prints a JSON string in one scan and one rebuild. The scan records each structural
 * character found outside string literals, with its line-break side and the spaces to add on each
 * side. The rebuild copies the text between those positions and inserts the breaks and spaces.
 * Whitespace already in the input is kept.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class JsonHelper
{
    private const int INDENT_SIZE = 4;

    public static string FormatJson(string str)
    {
        // Null becomes an empty string. The backslash put before each empty bracket pair makes the
        // scan treat both brackets as escaped, so the pair stays on one line. The final line
        // undoes this swap.
        str = (str ?? String.Empty).Replace("{}", "\\{\\}").Replace("[]", "\\[\\]");

        var indentRanges = new List<int[]>();
        bool escaped = false;
        bool insideString = false;
        int indentSize = 0;
        for (int i = 0, count = str.Length; i < count; i++)
        {
            char ch = str[i];
            
            if (!escaped && !insideString)
            {
                switch (ch)
                {
                    case '{':
                    case '[':
                        // Each entry is {position, break flag (1 after, -1 before, 0 none), spaces
                        // before, spaces after}. An opener raises the level first, so for {"a":1}
                        // the "a" line gets four spaces.
                        indentRanges.Add(new[] { i, 1, 0, INDENT_SIZE * ++indentSize });
                        break;
                    case ',':
                        indentRanges.Add(new[] { i, 1, 0, INDENT_SIZE * indentSize });
                        break;
                    case '}':
                    case ']':
                        // Surplus closers drive the level negative. The > 0 checks below then add
                        // no indent.
                        indentRanges.Add(new[] { i, -1, INDENT_SIZE * --indentSize, 0 });
                        break;
                    case ':':
                        // A colon gets one space on each side and no line break, giving "a" : 1.
                        indentRanges.Add(new[] { i, 0, 1, 1 });
                        break;

                }
            }

            insideString = ch == '"' && !escaped ? !insideString : insideString;
            // A backslash flips the flag, so a doubled backslash leaves the next quote unescaped
            // and able to close the string.
            escaped = ch == '\\' ? !escaped : false;
        }

        if (indentRanges.Count > 0)
        {
            var buffer = new StringBuilder(str.Length * 2);

            int last = 0;
            foreach (var indent in indentRanges)
            {
                int pos = indent[0];
                int indentBefore = indent[2];
                int indentAfter = indent[3];
                bool newLineBefore = indent[1] == -1;
                bool newLineAfter = indent[1] == 1;
                
                buffer.Append(str.Substring(last, pos - last));

                if (newLineBefore)
                {
                    buffer.AppendLine();
                }

                if (indentBefore > 0)
                {
                    buffer.Append(
                        new string(
                            ' ',
                            indentBefore
                        )
                    );
                }

                buffer.Append(
                    str[pos]
                );

                if (newLineAfter)
                {
                    buffer.AppendLine();
                }

                if (indentAfter > 0)
                {
                    buffer.Append(
                        new string(
                            ' ',
                            indentAfter
                        )
                    );
                }

                last = pos + 1;
            }

            str = buffer.ToString();
        }

        return str.Replace("\\{\\}", "{}").Replace("\\[\\]", "[]");
    }
}
