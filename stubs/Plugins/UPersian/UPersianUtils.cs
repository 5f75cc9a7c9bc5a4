// Stand-in for UPersian's RtlFix: the text renderer draws left to right and does not join letters, so
// Persian/Arabic letters are put in their joined presentation forms and the text is reversed, with runs
// of digits and Latin kept in their order.
using System.Collections.Generic;
using System.Text;

namespace UPersian.Utils
{
    public static class UPersianUtils
    {
        // Letter, its isolated presentation form, and how many forms follow it in the order isolated,
        // final, initial, medial (2: the letter does not join the letter after it; 1: it joins none).
        private static readonly Dictionary<char, int[]> mForms = new Dictionary<char, int[]>
        {
            { 'ء', new[] { 0xFE80, 1 } }, { 'آ', new[] { 0xFE81, 2 } }, { 'أ', new[] { 0xFE83, 2 } },
            { 'ؤ', new[] { 0xFE85, 2 } }, { 'إ', new[] { 0xFE87, 2 } }, { 'ئ', new[] { 0xFE89, 4 } },
            { 'ا', new[] { 0xFE8D, 2 } }, { 'ب', new[] { 0xFE8F, 4 } }, { 'ة', new[] { 0xFE93, 2 } },
            { 'ت', new[] { 0xFE95, 4 } }, { 'ث', new[] { 0xFE99, 4 } }, { 'ج', new[] { 0xFE9D, 4 } },
            { 'ح', new[] { 0xFEA1, 4 } }, { 'خ', new[] { 0xFEA5, 4 } }, { 'د', new[] { 0xFEA9, 2 } },
            { 'ذ', new[] { 0xFEAB, 2 } }, { 'ر', new[] { 0xFEAD, 2 } }, { 'ز', new[] { 0xFEAF, 2 } },
            { 'س', new[] { 0xFEB1, 4 } }, { 'ش', new[] { 0xFEB5, 4 } }, { 'ص', new[] { 0xFEB9, 4 } },
            { 'ض', new[] { 0xFEBD, 4 } }, { 'ط', new[] { 0xFEC1, 4 } }, { 'ظ', new[] { 0xFEC5, 4 } },
            { 'ع', new[] { 0xFEC9, 4 } }, { 'غ', new[] { 0xFECD, 4 } }, { 'ف', new[] { 0xFED1, 4 } },
            { 'ق', new[] { 0xFED5, 4 } }, { 'ك', new[] { 0xFED9, 4 } }, { 'ل', new[] { 0xFEDD, 4 } },
            { 'م', new[] { 0xFEE1, 4 } }, { 'ن', new[] { 0xFEE5, 4 } }, { 'ه', new[] { 0xFEE9, 4 } },
            { 'و', new[] { 0xFEED, 2 } }, { 'ى', new[] { 0xFEEF, 2 } }, { 'ي', new[] { 0xFEF1, 4 } },
            { 'پ', new[] { 0xFB56, 4 } }, { 'چ', new[] { 0xFB7A, 4 } }, { 'ژ', new[] { 0xFB8A, 2 } },
            { 'ک', new[] { 0xFB8E, 4 } }, { 'گ', new[] { 0xFB92, 4 } }, { 'ی', new[] { 0xFBFC, 4 } },
        };

        // Lam followed by one of these alefs becomes one ligature (isolated form; the final form follows).
        private const string LamAlefs = "آأإا";
        private const int FirstLamAlef = 0xFEF5;
        private const string Mirrored = "()[]{}<>";

        public static string RtlFix(this string str)
        {
            // Shaping, in logical order.
            var shaped = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (!mForms.ContainsKey(c))
                {
                    shaped.Append(c);
                    continue;
                }
                int next = Neighbour(str, i, 1);
                bool joinsPrevious = JoinsNext(str, Neighbour(str, i, -1));
                int lamAlef = c == 'ل' && next >= 0 ? LamAlefs.IndexOf(str[next]) : -1;
                if (lamAlef >= 0)
                {
                    shaped.Append((char)(FirstLamAlef + 2 * lamAlef + (joinsPrevious ? 1 : 0)));
                    i = next;
                    continue;
                }
                bool joinsNext = JoinsNext(str, i) && next >= 0 && mForms[str[next]][1] > 1;
                int form = joinsPrevious ? (joinsNext ? 3 : 1) : (joinsNext ? 2 : 0);
                shaped.Append((char)(mForms[c][0] + form));
            }

            // Reversal for a left-to-right renderer; a run from one digit or Latin letter to the last
            // one before the next right-to-left letter keeps its order.
            var result = new StringBuilder(shaped.Length);
            for (int i = shaped.Length - 1; i >= 0; i--)
            {
                if (!IsLeftToRight(shaped[i]))
                {
                    int mirror = Mirrored.IndexOf(shaped[i]);
                    result.Append(mirror >= 0 ? Mirrored[mirror ^ 1] : shaped[i]);
                    continue;
                }
                int start = i;
                for (int j = i - 1; j >= 0 && !IsRightToLeft(shaped[j]); j--)
                    if (IsLeftToRight(shaped[j])) start = j;
                result.Append(shaped.ToString(start, i - start + 1));
                i = start;
            }
            return result.ToString();
        }

        // The index of the nearest letter before (step -1) or after (step 1), skipping vowel marks;
        // -1 if there is none or a non-letter comes first.
        private static int Neighbour(string str, int index, int step)
        {
            for (int i = index + step; i >= 0 && i < str.Length; i += step)
            {
                if (str[i] >= '\u064B' && str[i] <= '\u065F') continue;
                return mForms.ContainsKey(str[i]) ? i : -1;
            }
            return -1;
        }

        private static bool JoinsNext(string str, int index)
        {
            return index >= 0 && mForms[str[index]][1] == 4;
        }

        private static bool IsLeftToRight(char c)
        {
            return char.IsDigit(c) || (char.IsLetter(c) && c < '\u0590');
        }

        private static bool IsRightToLeft(char c)
        {
            return c >= '\u0590' && !char.IsDigit(c);
        }
    }
}
