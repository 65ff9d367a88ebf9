/*
 * Cuts a code into exactly blockCount pieces of up to blockLength characters each. A null code
 * counts as empty, missing pieces come back as empty strings, and text past blockCount ×
 * blockLength is dropped. Example: "ABCDEFG" with 3 and 4 gives "ABCD", "EFG" and "".
 */
using System.Collections.Generic;

namespace Obtato.YmUtil.Toolkit
{
    /// <summary>
    /// 番号の文字列を扱います。
    /// </summary>
    public static class CodeUtility
    {
        /// <summary>
        /// 番号を blockLength 文字ずつ blockCount 個に分けます(足りない分は空文字列)。
        /// </summary>
        public static string[] SplitCode(string code, int blockCount, int blockLength)
        {
            var blocks = new List<string>();
            code = code ?? string.Empty;
            for (int i = 0; i < blockCount; i++)
            {
                int start = i * blockLength;
                blocks.Add(start >= code.Length ? string.Empty : code.Substring(start, System.Math.Min(blockLength, code.Length - start)));
            }
            return blocks.ToArray();
        }
    }
}
