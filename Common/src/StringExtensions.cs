/*
 * Extension helpers for cleaning, parsing and fuzzy-comparing text, plus small formatting,
 * enum-by-XML-name and data-row helpers. Most number parsers turn "." into "," and then call the
 * current-culture parsers, so their results follow the thread culture. The fuzzy layer is stacked:
 * NormalizeRusWord reduces a phrase to a rough key, GetPercentageStringEqual scores two such keys
 * from 0 to 1, and IsApproximatelyEqual, DistinctApproximately, GetPercentageStringContains and
 * IsApproximatelyContains build thresholds and word-by-word averages on that score. The only
 * static field is the public ReplaceXmlSequenceDictionary, which ReplaceXmlSequence reads on every
 * call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

public static class StringExtensions
{
    /// <summary>
    /// Collapses text onto one line and squeezes space runs. Any extra characters given are then
    /// turned into spaces, and listing the space itself deletes every space. Null or
    /// whitespace-only input is returned as is.
    /// </summary>
    public static string RemoveEmptySequences(this string value, char[] additionremove = null)
    {
        if (string.IsNullOrWhiteSpace(value))
            return value;
        // Tabs and line breaks are deleted rather than replaced, so "a\nb" becomes "ab". The
        // fixed-width passes shrink runs step by step: ten spaces become two after the five-space
        // pass and one after the first two-space pass.
        string val = value.Replace("\t",
                "")
            .Replace("\r\n", "")
            .Replace("\n", "")
            .Replace("\r", "")
            .Replace("     ", " ")
            .Replace("    ", " ")
            .Replace("   ", " ")
            .Replace("  ", " ")
            .Replace("  ", " ")
            .Replace("  ", " ")
            .Replace("  ", " ")
            .Replace("  ", " ")
            .Replace("  ", " ");
        if (additionremove != null)
        {
            // This runs after the collapsing, so spaces produced here are not squeezed again.
            foreach (var i in additionremove)
                val = val.Replace(i, ' ');
            // Every space is removed here, including those just produced, e.g. "1 234-5" with {'
            // ', '-'} gives "12345".
            if (additionremove.Contains(' '))
                val = val.Replace(" ", "");
        }
        // A numeric result that has a separator loses trailing zeros and spaces, then any dangling
        // separator, so "12.500" gives "12.5" and "12.00" gives "12". Values without a separator,
        // such as "100", keep their zeros.
        if (IsDigit(val))
            if (val.Contains(".") || val.Contains(","))
            {
                val = val.TrimEnd("0 ".ToArray());
                if (val.EndsWith(".") || val.EndsWith(","))
                    val = val.TrimEnd(".,".ToArray());
            }

        return val;
    }

    /// <summary>
    /// The "." to "," swap does not help here: the default integer style accepts no separators, so
    /// "1.5" fails and throws. val must not be null, because Replace is called on it directly.
    /// </summary>
    public static int ToInt(this string val)
    {
        int rez;
        if (int.TryParse(val.Replace(".", ","), out rez))
            return rez;
        // A failed parse throws a plain Exception whose message quotes the rejected text.
        throw new Exception("val=" + val + " incorrect ToInt");
    }

    /// <summary>
    /// Same conversion rule as ToInt, but through decimal.TryParse, whose default style accepts a
    /// decimal point and group separators as the current culture defines them.
    /// </summary>
    public static decimal ToDecimal(this string val)
    {
        decimal rez;
        if (decimal.TryParse(val.Replace(".", ","), out rez))
            return rez;
        throw new Exception("val=" + val + " incorrect ToDecimal");
    }

    /// <summary>
    /// Null, blank or unparseable text gives null instead of an exception.
    /// </summary>
    public static decimal? TryDecimal(this string val)
    {
        if (string.IsNullOrWhiteSpace(val))
            return null;

        decimal rez;
        if (decimal.TryParse(val.Replace(".", ","), out rez))
            return rez;

        return null;
    }

    /// <summary>
    /// Finds the first c that lies outside parentheses. It scans once with a depth counter, so
    /// "f(a,b),c" with ',' gives 6. Parentheses are never returned even if c is one of them, and a
    /// stray ')' makes the depth negative, which still counts as outside.
    /// </summary>
    public static int? IndexOfNullSkipBranch(this string value, char c)
    {
        if (string.IsNullOrEmpty(value))
            return null;
        var branch = 0;

        for (var i = 0; i < value.Length; i++)
        {
            if (value[i] == '(')
                branch++;
            else if (value[i] == ')')
                branch--;
            else if (branch <= 0 && value[i] == c)
                return i;
        }

        return null;
    }

    /// <summary>
    /// Turns "not found" (-1) and null or empty input into null. The string overload uses the
    /// culture-sensitive IndexOf.
    /// </summary>
    public static int? IndexOfNull(this string value, string c)
    {
        if (string.IsNullOrEmpty(value))
            return null;
        int? index = value?.IndexOf(c);
        return index == null || index == -1 ? null : index;
    }

    /// <summary>
    /// Character overload. It compares code units ordinally and has the same null rules.
    /// </summary>
    public static int? IndexOfNull(this string value, char c)
    {
        if (string.IsNullOrEmpty(value))
            return null;
        int? index = value?.IndexOf(c);
        return index == null || index == -1 ? null : index;
    }

    /// <summary>
    /// Last-occurrence form of the string overload. It is culture-sensitive and returns null when
    /// nothing is found.
    /// </summary>
    public static int? LastIndexOfNull(this string value, string c)
    {
        if (string.IsNullOrEmpty(value))
            return null;
        int? index = value?.LastIndexOf(c);
        return index == null || index == -1 ? null : index;
    }

    /// <summary>
    /// Last-occurrence form of the character overload.
    /// </summary>
    public static int? LastIndexOfNull(this string value, char c)
    {
        if (string.IsNullOrEmpty(value))
            return null;
        int? index = value?.LastIndexOf(c);
        return index == null || index == -1 ? null : index;
    }

    /// <summary>
    /// Only the exact texts "0" and "1" are taken as numbers, so " 1 " gives null. Other text goes
    /// to Boolean.TryParse, which accepts "true"/"false" in any case with surrounding whitespace.
    /// </summary>
    public static bool? TryParseToBool(this string value)
    {
        if (string.IsNullOrEmpty(value))
            return null;
        if (value == "0")
            return false;
        if (value == "1")
            return true;
        bool parsed;
        if (Boolean.TryParse(value.Trim(), out parsed))
            return parsed;
        return null;
    }

    /// <summary>
    /// Parses as a decimal and truncates toward zero, so "2,9" gives 2 and "-2,9" gives -2. The
    /// explicit cast throws OverflowException for values outside the int range instead of returning
    /// null.
    /// </summary>
    public static int? TryParseToInt(this string value)
    {
        if (string.IsNullOrEmpty(value))
            return null;
        decimal parsed;
        if (decimal.TryParse(value.Replace('.', ','), out parsed))
            return (int) parsed;
        return null;
    }

    /// <summary>
    /// Behaves as TryDecimal does. Whitespace-only text reaches the parser, which rejects it, so
    /// the result is still null.
    /// </summary>
    public static decimal? TryParseToDecimal(this string value)
    {
        if (string.IsNullOrEmpty(value))
            return null;
        decimal parsed;
        if (decimal.TryParse(value.Replace('.', ','), out parsed))
            return parsed;
        return null;
    }

    /// <summary>
    /// Produces a hash from the characters alone, so equal strings give equal values in every
    /// process. Each code is XORed with its index, and that value plus (value / (index + 1) *
    /// length) is added to the total. Whenever the total passes 100000 it is divided by 10 once.
    /// For "ab": 1 + 97 + 194 = 292, then 292 + 99 + 99 = 490. Null throws.
    /// </summary>
    public static int GetNonDynamicHashCode(this string value)
    {
        uint hash = 1;
        for (uint i = 0; i < value.Length; i++)
        {
            var z = (uint) value[(int) i] ^ i;
            var z2 = (uint) (((double) z /
                              (i + 1) *
                              value.Length));
            hash += z + z2;
            if (hash > 100000)
                hash /= 10;
        }

        return (int) hash;
    }

    /// <summary>
    /// Uses 1024-based units and integer division, so 1572864 gives "1mb ". The checks are strict,
    /// so exactly 1024 gives "1024b ". Every result ends with a space.
    /// </summary>
    public static string GetShortSizeString(this long input)
    {
        if (input > (1048576))
            return (input / (1048576)) + "mb ";
        else if (input > (1024))
            return (input / (1024)) + "kb ";
        else
            return (input) + "b ";
    }

    /// <summary>
    /// With dots, the result can be up to three characters longer than maxLength. A negative
    /// maxLength makes Substring throw once value is non-empty.
    /// </summary>
    public static string Truncate(this string value, int maxLength, bool withdots = false)
    {
        if (string.IsNullOrEmpty(value)) return value;
        return value.Length <= maxLength ? value : value.Substring(0, maxLength) + (withdots ? "..." : "");
    }

    /// <summary>
    /// Returns the first index whose character is neither '0' nor a space, so "00 12" gives 3. If
    /// there is no such character, including empty input, it returns 0, the same as when index 0
    /// qualifies.
    /// </summary>
    public static int FirstNonZeroChar(string input)
    {
        var index = 0;
        for (var i = 0; i < input.Length; i++)
            if (input[i] != '0' && input[i] != ' ')
            {
                index = i;
                break;
            }

        return index;
    }

    /// <summary>
    /// Spaces are removed first. A 10-character value yields the two characters at zero-based index
    /// 3, so "0123456789" gives "34". A value of 20 or more characters yields the two at index 10.
    /// Null and every other length give null.
    /// </summary>
    public static string GetNationalProjectCode(this string kbkCode)
    {
        kbkCode = kbkCode?.Replace(" ", "");
        if (kbkCode?.Length < 10)
            return null;
        if (kbkCode?.Length == 10)
            return SubstringGuess(kbkCode, 3, 2);
        if (kbkCode?.Length == 2)
            return kbkCode;
        if (kbkCode?.Length >= 20)
            return SubstringGuess(kbkCode, 10, 2);
        return null;
    }

    /// <summary>
    /// Overload that drops the trailing text reported by the three-argument form.
    /// </summary>
    public static bool IsEqualKbk(this string kbk1, string kbk2)
    {
        return IsEqualKbk(kbk1, kbk2, out var kosgu);
    }

    /// <summary>
    /// Zeros and spaces are trimmed from both ends, so "00000000000000000123" and "1230" both
    /// reduce to "123". Anything else longer than 20 characters is cut to its first 20.
    /// </summary>
    public static string GetOnlyPayloadKBK(string input)
    {
        if (input.Trim("0 ".ToArray()).Length == 3)
            return input.Trim("0 ".ToArray());
        if (input.Length > 20)
            return input.Remove(20);
        return input;
    }

    /// <summary>
    /// kosgu receives whatever follows the first 20 characters. If both inputs are longer, the
    /// value from kbk2 wins because it is assigned last. Null inputs throw.
    /// </summary>
    public static bool IsEqualKbk(this string kbk1, string kbk2, out string kosgu)
    {
        kosgu = null;
        if (kbk1.Length > 20)
            kosgu = kbk1.Substring(20);
        if (kbk2.Length > 20)
            kosgu = kbk2.Substring(20);

        kbk1 = GetOnlyPayloadKBK(kbk1);
        kbk2 = GetOnlyPayloadKBK(kbk2);
        // Once one side is three characters, only tails are compared. SubstringGuess returns a
        // three-character value whole and gives the last three characters of a 20-character value,
        // so "00000000000000000123" equals "123".
        if (kbk1.Length == 3 || kbk2.Length == 3)
        {
            var kbk1body = SubstringGuess(kbk1, 17, 3);
            var kbk2body = SubstringGuess(kbk2, 17, 3);

            return kbk1body == kbk2body;
        }

        return kbk1 == kbk2;
    }


    /// <summary>
    /// Left-pads a three-character value with 17 zeros to reach 20 characters. Other lengths pass
    /// through unchanged, and null throws.
    /// </summary>
    public static string FillStringZero20IfNeed(string input)
    {
        if (input.Length == 3)
            input = new string('0', 17) + input;
        return input;
    }

    /// <summary>
    /// Clamps instead of throwing when the range runs past the end, so ("abcdef", 4, 5) gives "ef".
    /// When len equals the input length, the whole input is returned whatever start is. When start
    /// is past the end, start becomes 0 and len shrinks by the old start, so ("ab", 5, 7) gives
    /// "ab".
    /// </summary>
    public static string SubstringGuess(this string input, int start, int len)
    {
        if (input == null)
            return null;
        if (len == input.Length)
            return input;
        if (start > input.Length)
        {
            len -= start;
            start = 0;
        }

        if ((start + len) > input.Length)
        {
            len = input.Length - start;
        }

        return input.Substring(start, len);
    }

    /// <summary>
    /// Splits text into alternating pieces and separators, keeping the separators. Matching ignores
    /// case, but the added separator is spelled as in the list. On each pass the earliest match
    /// wins, and on a tie the separator listed first wins. "a AND b" with {"and"} gives ["a ",
    /// "and", " b"]. A leading separator yields an empty first piece, and a whitespace-only
    /// remainder is dropped because the loop stops.
    /// </summary>
    public static string[] SeparateString(this string input, string[] separators)
    {
        var rezult = new List<string>();

        var stop = input;

        while (stop.Trim().Length > 0)
        {
            var ind = -1;
            string sep = null;
            foreach (var i in separators)
            {
                var tmp = stop.ToLower().IndexOf(i.ToLower());
                if (tmp != -1)
                {
                    if (ind > tmp || ind == -1)
                    {
                        ind = tmp;
                        sep = i;
                    }
                }
            }

            if (ind != -1)
            {
                rezult.Add(stop.Substring(0, ind));
                stop = stop.Remove(0, ind);
                rezult.Add(sep);
                stop = stop.Remove(0, sep.Length);
            }
            else
            {
                rezult.Add(stop.Substring(0, stop.Length));
                stop = stop.Remove(0, stop.Length);
            }
        }

        return rezult.ToArray();
    }

    /// <summary>
    /// Rewrites Russian month words into numeric date parts. The year marker "г." is deleted
    /// anywhere, then each month name with spaces on both sides becomes ".MM.", so "DD мая YYYY"
    /// becomes "DD.05.YYYY". Both case forms of each month are listed. A month at the very start or
    /// end of the text, lacking one of its spaces, stays unchanged.
    /// </summary>
    public static string ReplaceMonthSentences(this string input)
    {
        if (input == null)
            return null;
        foreach (var pair in new Dictionary<string, string>
                 {
                     {"г.", ""},
                     {" января ", ".01."},
                     {" февраля ", ".02."},
                     {" марта ", ".03."},
                     {" апреля ", ".04."},
                     {" мая ", ".05."},
                     {" июня ", ".06."},
                     {" июля ", ".07."},
                     {" августа ", ".08."},
                     {" сентября ", ".09."},
                     {" октября ", ".10."},
                     {" ноября ", ".11."},
                     {" декабря ", ".12."},
                     {" январь ", ".01."},
                     {" февраль ", ".02."},
                     {" март ", ".03."},
                     {" апрель ", ".04."},
                     {" май ", ".05."},
                     {" июнь ", ".06."},
                     {" июль ", ".07."},
                     {" август ", ".08."},
                     {" сентябрь ", ".09."},
                     {" октябрь ", ".10."},
                     {" ноябрь ", ".11."},
                     {" декабрь ", ".12."}
                 })
            if (input.Contains(pair.Key))
                input = input.Replace(pair.Key, pair.Value);
        return input;
    }

    /// <summary>
    /// This is a public, writable static, so any caller that edits it changes ReplaceXmlSequence
    /// for every later call.
    /// </summary>
    public static Dictionary<string, string> ReplaceXmlSequenceDictionary = new Dictionary<string, string>
    {
        {"&amp;", "&"},
        {"&quot;", "\""},
        {"&#xB9;", "№"},
        {"&apos;", "'"},
        {"&#x96;", char.ConvertFromUtf32(96)},
        {"˚", "°"},
        {"&gt;", ">"},
        {"&lt;", "<"},
        {"<br/>", " "},
        {"<br>", " "},
    };

    /// <summary>
    /// Pairs are applied one after another, so output of an earlier pair can feed a later one:
    /// "&amp;amp;lt;" first becomes "&amp;lt;" and then "&lt;".
    /// </summary>
    public static string ReplaceXmlSequence(this string input)
    {
        if (input == null)
            return null;
        string r = input;
        foreach (var pair in ReplaceXmlSequenceDictionary)
            if (r.Contains(pair.Key))
                r = r.Replace(pair.Key, pair.Value);
        return r;
    }

    /// <summary>
    /// Real line breaks and tabs are deleted, along with their two-character escaped forms. The
    /// escaped "\t" alone becomes a space. The two closing passes shrink runs of up to four spaces
    /// to one.
    /// </summary>
    public static string ReplaceNextLineSequence(this string input)
    {
        if (input == null)
            return null;
        return input.Replace("\n", "")
            .Replace("\r", "")
            .Replace("\\n", "")
            .Replace("\\r", "")
            .Replace("\t", "")
            .Replace("\\t", " ")
            .Replace("  ", " ")
            .Replace("  ", " ");
    }

    /// <summary>
    /// Keeps the head and tail around a "[...]" marker. The budget is first cut to 95%, then halved
    /// by integer division. For maxLength 10 the budget is 9, each end keeps 4 characters, and the
    /// result has 13 characters, which is more than maxLength.
    /// </summary>
    public static string TruncateAndRestCenter(this string value, int maxLength)
    {
        if (string.IsNullOrEmpty(value)) return value;
        if (value.Length <= maxLength)
            return value;
        maxLength = (int) (maxLength * 0.95f);
        return value.Substring(0, maxLength / 2) + "[...]" + value.Substring(value.Length - maxLength / 2);
    }

    /// <summary>
    /// Blank text, and text close to "нет" or "отсутствует", gives null. Otherwise the first "%" or
    /// "п" found is used, and the text before it is parsed, so "12,5 %" gives 12.5. The last
    /// fallback parses the whole text with invariant culture and currency style.
    /// </summary>
    public static decimal? GetPercent(this string str)
    {
        if (string.IsNullOrWhiteSpace(NormalizeRusWord(str)) || str.IsApproximatelyEqual("нет") ||
            str.IsApproximatelyEqual("отсутствует"))
            return null;
        decimal myNo;
        foreach (var i in new[] {"%", "п"})
            if (str.Contains(i))
            {
                var newstr = str.Trim();
                if (decimal.TryParse(newstr.Remove(newstr.IndexOf(i)).Replace('.', ','), out myNo))
                    return myNo;
            }

        if (decimal.TryParse(str, NumberStyles.Currency, CultureInfo.InvariantCulture, out myNo))
            return myNo;

        return null;
    }

    /// <summary>
    /// Builds a rough comparison key. Abbreviations are first expanded and the long forms folded
    /// back to "ОМС", so "ТФОМС" and its spelled-out form both end as "территориальныйфондомс". The
    /// key is then lowercased and stripped of spaces and punctuation. Each ending rule below runs
    /// once, in order, so one rewrite can feed the next: "делаться" becomes "делать". "от" and
    /// "под" are removed anywhere in the key, not only at the start.
    /// </summary>
    public static string NormalizeRusWord(this string str)
    {
        str = str.Replace("ТФОМС",
                "Территориальный фонд обязательного медицинского страхования")
            .Replace("ОМС", "обязательного медицинского страхования");
        str = str
            .Replace("по обязательному медицинскому страхованию", "ОМС")
            .Replace("обязательному медицинскому страхованию", "ОМС")
            .Replace("обязательного медицинского старахования", "ОМС")
            .Replace("обязательного медицинского страхования", "ОМС")
            .Replace("средства", "источники")
            .Replace("Российской Федерации", "РФ")
            .Replace("средств ТФОМС", "ТФОМС")
            .Replace("источники ТФОМС", "ТФОМС")
            .Replace(".", "");
        var s = str.ToLower().Trim();
        foreach (var i in " \t'\":-(),.".ToCharArray())
            s = s.Replace(i.ToString(), "");
        if (s.EndsWith("ться"))
            s = s.Remove(s.Length - 4) + "ть";
        s = s.Replace(" ", "");
        s = s.Replace("-", "");
            s = s.Replace("_", "");
        if (s.EndsWith("ся"))
            s = s.Remove(s.Length - 2);
        s = s.Replace("от", "");
        s = s.Replace("под", "");
        if (s.EndsWith("ое") || s.EndsWith("ая") || s.EndsWith("ый") || s.EndsWith("ые"))
            s = s.Remove(s.Length - 2) + "ость";
        if (s.EndsWith("нье"))
            s = s.Remove(s.Length - 3) + "сть";
        if (s.EndsWith("ние"))
            s = s.Remove(s.Length - 3) + "ть";
        if (s.EndsWith("ой"))
            s = s.Remove(s.Length - 2) + "ать";
        if (s.EndsWith("ик"))
            s = s.Remove(s.Length - 2);
        if (s.EndsWith("еж"))
            s = s.Remove(s.Length - 2) + "ить";
        if (s.EndsWith("и") || s.EndsWith("а"))
            s = s.Remove(s.Length - 1);
        if (s.EndsWith("й"))
            s = s.Remove(s.Length - 1) + "ть";
        return s;
    }

    /// <summary>
    /// Returns a similarity from 0 to 1. Both strings are lowercased, trimmed and optionally
    /// normalized. Two empties score 1 and one empty scores 0.
    /// </summary>
    public static float GetPercentageStringEqual(this string str1, string str2,
        bool normalize = true)
    {
        if (str1 == null)
            str1 = "";
        if (str2 == null)
            str2 = "";
        str1 = str1.ToLower().Trim();
        str2 = str2.ToLower().Trim();

        if (normalize)
        {
            str1 = NormalizeRusWord(str1);
            str2 = NormalizeRusWord(str2);
        }

        if (string.IsNullOrWhiteSpace(str1) && string.IsNullOrWhiteSpace(str2))
            return 1;

        if (string.IsNullOrWhiteSpace(str1) || string.IsNullOrWhiteSpace(str2))
            return 0;

        // A negated form against its positive form scores 0. "неполный" vs "полный" normalize to
        // "неполность" and "полность", and removing every "не" from the first makes it start with
        // the second.
        if (str1.StartsWith("не") && !str2.StartsWith("не") && str1.Replace("не", "").StartsWith(str2)
            || str2.StartsWith("не") && !str1.StartsWith("не") && str2.Replace("не", "").StartsWith(str1))
            return 0;
        if (str1 == str2)
            return 1;

        // When both sides are numeric, only exact equality counts, after one leading "n" or "№" is
        // dropped: "№5" vs "5" scores 1 and "5" vs "6" scores 0.
        if (str1.IsDigit() && str2.IsDigit())
        {
            var cleared1 = str1;
            if (cleared1?.ToLower().StartsWith("n") == true ||
                cleared1?.ToLower().StartsWith("№") == true)
                cleared1 = cleared1.Remove(0, 1).Trim();
            var cleared2 = str2;
            if (cleared2?.ToLower().StartsWith("n") == true ||
                cleared2?.ToLower().StartsWith("№") == true)
                cleared2 = cleared2.Remove(0, 1).Trim();
            if (cleared1 == cleared2)
                return 1;
            return 0;
        }

        // A length gap of four or more scores 0 before any letters are compared.
        if (Math.Abs(str1.Length - str2.Length) >= 4)
            return 0;

        float rezult = 0;


        // Each letter of str1 counts once if the same letter occurs within two positions of it in
        // str2. The second pass does the reverse, and the two fractions are averaged. "abcd" vs
        // "abxd" gives 3/4 in each pass, so 0.75. Letters swapped within the window still match,
        // so "кот" vs "кто" scores 1 without normalization.
        var ii = 0;
        var chars = new List<int>();
        for (var i = 0; i < str1.Length; i++)
        for (var j = i - 2; j <= i + 2; j++)
            if (j >= 0 && j < str2.Length && str1[i] == str2[j] && chars.Contains(i) == false)
            {
                ii++;
                chars.Add(i);
                break;
            }

        rezult += ii / (float) str1.Length;


        ii = 0;
        chars = new List<int>();
        for (var i = 0; i < str2.Length; i++)
            for (var j = i - 2; j <= i + 2; j++)
                if (j >= 0 && j < str1.Length && str2[i] == str1[j] && chars.Contains(i) == false)
                {
                    ii++;
                    chars.Add(i);
                    break;
                }


        rezult += ii / (float) str2.Length;

        rezult /= 2;

        return rezult;
    }

    /// <summary>
    /// Builds a lowercase code from a Latin identifier. It takes the first letter of each word (at
    /// the start, after '_' or a space, or at an uppercase letter) and every digit. Each pick is
    /// followed by an empty slot in rezult. "OrderItemCount" gives "oic".
    /// </summary>
    public static string GetMnemonic(this string input, int endFullingCount = 0, int fullingNameLength = 4)
    {
        if (string.IsNullOrWhiteSpace(input))
            return null;
        var rezult = new List<string>();
        var positions = new List<int>();
        var needStart = true;
        for (var i = 0; i < input.Length; i++)
        {
            var st = input[i].ToString().ToLower()[0];
            if (st >= 'a' && st <= 'z')
            {
                if (needStart)
                {
                    rezult.Add(input[i].ToString());
                    rezult.Add("");
                    positions.Add(i);
                }
                else if (input[i] == input[i].ToString().ToUpper()[0])
                {
                    rezult.Add(input[i].ToString());
                    rezult.Add("");
                    positions.Add(i);
                }

                needStart = false;
            }

            if (st >= '0' && st <= '9')
            {
                rezult.Add(input[i].ToString());
                rezult.Add("");
            }

            if (input[i] == '_' || input[i] == ' ')
                needStart = true;
        }

        // For the last endFullingCount word starts, counted from the end, the slot is filled with
        // up to fullingNameLength-1 following lowercase Latin letters, minus up to two trailing
        // vowels. With a count of 1, "OrderItemCount" fills "oun" after "C" and gives "oicoun".
        if (endFullingCount > 0)
            if (positions.Count > 0)
                for (var i = 0; i < endFullingCount; i++)
                {
                    var compistions = "";
                    var pos = positions.OrderByDescending(x => x).Skip(i).FirstOrDefault();
                    for (var j = pos + 1; j < input.Length && j < pos + fullingNameLength; j++)
                    {
                        var st = input[j].ToString()[0];
                        if (st >= 'a' && st <= 'z')
                            compistions += input[j]
                                .ToString();
                        else
                            break;
                    }

                    if (compistions.Length > 0)
                    {
                        if (compistions.Length > 0 && "eyuioa".ToArray().Contains(compistions.Last()))
                            compistions = compistions.Remove(compistions.Length - 1);
                        if (compistions.Length > 0 && "eyuioa".ToArray().Contains(compistions.Last()))
                            compistions = compistions.Remove(compistions.Length - 1);

                        if (rezult.Count - 1 - i * 2 > 0)
                            rezult[rezult.Count - 1 - i * 2] = compistions;
                    }
                }

        // With at most one pick there is no real code. The first fullingNameLength characters are
        // used instead, lowercased, with up to two trailing vowels removed, so "value" gives
        // "val".
        if (rezult.Count <= 2)
        {
            var zaglushka = input.Truncate(fullingNameLength).ToLower();
            if ("eyuioa".ToArray().Contains(zaglushka.Last()))
                zaglushka = zaglushka.Remove(zaglushka.Length - 1);
            if ("eyuioa".ToArray().Contains(zaglushka.Last()))
                zaglushka = zaglushka.Remove(zaglushka.Length - 1);
            return zaglushka;
        }

        return string.Join("", rezult).ToLower();
    }

    /// <summary>
    /// Drops near-duplicates, keeping first occurrences in their original order and trimmed. An
    /// entry is skipped if it scores above border against any earlier non-blank entry, including
    /// earlier entries that were themselves skipped.
    /// </summary>
    public static string[] DistinctApproximately(this string _null, string[] inputSeq, float border = 0.88f)
    {
        if (inputSeq == null)
            return null;
        inputSeq = inputSeq.Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
        var rezult = new List<string>();
        for (var i = 0; i < inputSeq.Length; i++)
        {
            var copy = false;
            for (var j = 0; j < i; j++)
                if (i != j && inputSeq[i].GetPercentageStringEqual(inputSeq[j]) > border)
                {
                    copy = true;
                    break;
                }

            if (!copy)
                rezult.Add(inputSeq[i].Trim());
        }

        return rezult.ToArray();
    }

    /// <summary>
    /// The comparison is strict, so the default 0.90 rejects the 0.75 of "abcd"/"abxd". Null is
    /// treated as empty, so two nulls count as equal.
    /// </summary>
    public static bool IsApproximatelyEqual(this string one, string two, float border = 0.90f)
    {
        if (one.GetPercentageStringEqual(two) > border)
            return true;

        return false;
    }

    /// <summary>
    /// True when the text, after one leading "n", "N" or "№" is dropped, parses through TryDecimal,
    /// so "№12" is true and "12a" is false. The word "не" is also treated as numeric.
    /// </summary>
    public static bool IsDigit(this string str)
    {
        if (string.IsNullOrWhiteSpace(str))
            return false;
        if (str.ToLower() == "не")
            return true;
        if (str?.ToLower().StartsWith("n") == true ||
            str?.ToLower().StartsWith("№") == true)
            str = str.Remove(0, 1);
        return str.TryDecimal() != null;
    }

    /// <summary>
    /// Scores how well the words of two are found in one. Blanks are handled first, then a length
    /// gap over 10 scores 0, and plain containment (ignoring case, dots and spaces) scores 1.
    /// Otherwise each word of two takes its best score against the words of one, and those scores
    /// are averaged.
    /// </summary>
    public static float GetPercentageStringContains(this string one, string two, bool normalize)
    {
        if (string.IsNullOrWhiteSpace(one) && string.IsNullOrWhiteSpace(two))
            return 1;
        if (string.IsNullOrWhiteSpace(one) && !string.IsNullOrWhiteSpace(two) ||
            !string.IsNullOrWhiteSpace(one) && string.IsNullOrWhiteSpace(two))
            return 0;

        if (Math.Abs(one.Length - two.Length) > 10)
            return 0;

        if (one.ToLower().Replace(".", "").Replace(" ", "").Contains(two.ToLower().Replace(" ", "").Replace(".", "")))
            return 1;

        if (normalize)
        {
            one = one.Replace(" СМП", " субъестам малого предпринимательства")
                .Replace(" ТЗ", " техническим заданием")
                .Replace(" СОНО", " социально ориентированным некоммерческим организациям")
                .Replace(" п.", " пункта ")
                .Replace(" ч.", " части ")
                .Replace(" пп.", " подпункта ");
            two = two.Replace(" СМП", " субъестам малого предпринимательства")
                .Replace(" ТЗ", " техническим заданием")
                .Replace(" СОНО", " социально ориентированным некоммерческим организациям")
                .Replace(" п.", " пункта ")
                .Replace(" ч.", " части ")
                .Replace(" пп.", " подпункта ");
        }

        // Words shorter than two characters are dropped unless numeric, and dots are removed
        // inside each word.
        var ones = one.ToLower().Replace(",", " ")
            .Replace("\t", " ")
            .Replace("\n", " ")
            .Replace("\r", " ")
            .Replace("(", " ")
            .Replace(")", " ")
            .Replace("-", " ")
            .Replace(":", " ")
            .Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries)
            .Where(x => x.Length >= 2 || x.IsDigit())
            .Select(x =>
                x.Replace(".", ""))
            .ToArray();
        var twos = two.ToLower().Replace(",", " ")
            .Replace("\t", " ")
            .Replace("\n", " ")
            .Replace("\r", " ")
            .Replace("(", " ")
            .Replace(")", " ")
            .Replace(":", " ")
            .Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries)
            .Where(x =>
                x.Length >= 2 || x.IsDigit())
            .Select(x =>
                x.Replace(".", ""))
            .ToArray();
        var lencounts = new float[twos.Length];
        var lastIndex = 0;
        for (var j = 0; j < twos.Length; j++)
        {
            float bestrez = 0;
            int bestcurindex = 0;
            for (var i = 0; i < ones.Length; i++)
            {
                var r = twos[j].GetPercentageStringEqual(ones[i], normalize);
                // Since bestrez starts at 0, a negative score is never kept, so an unmatched word
                // adds 0 to the average.
                if (r == 0 && twos[j].IsDigit())
                    r = -0.1f;
                // A match is penalised 0.003 per position of distance from the previous best
                // match. For example, a perfect match five words away scores 0.985. So the early
                // break on 1 only happens when no penalty applies.
                r -= lastIndex == 0 ? 0 : (Math.Abs(i - lastIndex) * 0.003f);
                if (r > bestrez)
                {
                    bestrez = r;
                    bestcurindex = i;
                    if (r == 1)
                        break;
                }
            }

            lencounts[j] = bestrez;
            // Index 0 doubles as "no previous match", so a best match at index 0 leaves lastIndex
            // unchanged.
            if (bestcurindex != 0)
                lastIndex = bestcurindex;
        }

        if (lencounts.Length == 0)
            return 0;
        return lencounts.Average();
    }

    /// <summary>
    /// Unlike IsApproximatelyEqual, this threshold is inclusive, and the abbreviation expansion is
    /// always on.
    /// </summary>
    public static bool IsApproximatelyContains(this string one, string two, float border = 0.92f)
    {
        if (one.GetPercentageStringContains(two, true) >= border)
            return true;

        return false;
    }

    /// <summary>
    /// A null value gives null. Otherwise the call goes to the non-nullable overload.
    /// </summary>
    public static string GetXmlEnumAttributeValueFromEnum<TEnum>(this TEnum? value)
        where TEnum : struct, IConvertible
    {
        if (!value.HasValue)
            return null;
        return value.Value.GetXmlEnumAttributeValueFromEnum<TEnum>();
    }

    /// <summary>
    /// Returns the XmlEnum name on the member matching value. It returns null when TEnum is not an
    /// enum, when value names no single member (undefined numbers and flag combinations print as
    /// something GetMember cannot find), or when the member has no such attribute.
    /// </summary>
    public static string GetXmlEnumAttributeValueFromEnum<TEnum>(this TEnum value)
        where TEnum : struct, IConvertible
    {
        var type = typeof(TEnum);
        if (!type.IsEnum)
            return null;
        var memInfo = type.GetMember(value.ToString()).FirstOrDefault();
        if (memInfo == null)
            return null;
        var attr = memInfo.GetCustomAttributes(false).OfType<XmlEnumAttribute>().FirstOrDefault();
        if (attr == null)
            return null;
        return attr.Name;
    }

    /// <summary>
    /// Throwing lookup: exact XmlEnum name first, then the enum's own names or numbers.
    /// </summary>
    public static T TryEnum<T>(this string input) where T : struct
    {
        return GetEnumValueByXmlAttribute<T>(input);
    }

    /// <summary>
    /// Null-returning form of TryEnum for blank or unknown text.
    /// </summary>
    public static T? TryEnumNullable<T>(this string input) where T : struct
    {
        return GetEnumValueByXmlAttributeNullable<T>(input);
    }

    /// <summary>
    /// Returns the first attribute of type T on the field, or null.
    /// </summary>
    public static T GetCustomAttribute<T>(FieldInfo fieldInfo) where T : Attribute
    {
        return fieldInfo.GetCustomAttributes(false).OfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// The exact, case-sensitive XmlEnum name is matched first. If it fails, Enum.TryParse accepts
    /// a member name or any numeric text, even one that names no member. Only then is null
    /// returned.
    /// </summary>
    public static T? GetEnumValueByXmlAttributeNullable<T>(string attributeValue) where T : struct
    {
        if (string.IsNullOrWhiteSpace(attributeValue))
            return null;
        var fieldInfo = typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public)
            .Select(f => new
                {f, attr = GetCustomAttribute<XmlEnumAttribute>(f)})
            .Where(c => c.attr != null &&
                        c.attr.Name == attributeValue).Select(c => c.f).FirstOrDefault();
        T rez;
        if (fieldInfo == null && Enum.TryParse(attributeValue, out rez))
            return rez;
        if (fieldInfo == null)
            return null;
        return (T) fieldInfo.GetValue(null);
    }

    /// <summary>
    /// Same lookup order as the nullable form, but an unknown value throws an Exception naming the
    /// type and the text.
    /// </summary>
    public static T GetEnumValueByXmlAttribute<T>(string attributeValue) where T : struct
    {
        // Load enum fields
        var fieldInfo = typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public)
            .Select(f => new
                {f, attr = GetCustomAttribute<XmlEnumAttribute>(f)})
            .Where(c => c.attr != null &&
                        c.attr.Name == attributeValue).Select(c => c.f).FirstOrDefault();
        T rez;
        if (fieldInfo == null && Enum.TryParse(attributeValue, out rez))
            return rez;
        if (fieldInfo == null)
            throw new Exception(typeof(T) + " unknown:" + attributeValue);
        return (T) fieldInfo.GetValue(null);
    }

    /// <summary>
    /// This overload has no Enum.TryParse fallback, so a plain member name without a matching
    /// XmlEnum name gives defaultValue.
    /// </summary>
    public static T GetEnumValueByXmlAttribute<T>(string attributeValue, T defaultValue) where T : struct
    {
        // Load enum fields
        var fieldInfo = typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public)
            .Select(f => new
                {f, attr = GetCustomAttribute<XmlEnumAttribute>(f)})
            .Where(c => c.attr != null && c.attr.Name == attributeValue)
            .Select(c => c.f)
            .FirstOrDefault();

        if (fieldInfo == null)
        {
            return defaultValue;
        }

        return (T) fieldInfo.GetValue(null);
    }

    /// <summary>
    /// Only ' ' is removed. Tabs and other whitespace stay.
    /// </summary>
    public static string RemoveWhitespaces(this string value)
    {
        if (value == null)
            return value;
        return value.Replace(" ", "");
    }

    /// <summary>
    /// The default pattern takes a four-digit year beginning "202", then two-digit month and day,
    /// followed by 4 to 8 more digits between underscores and a lowercase extension. The parts are
    /// reassembled as dd.MM.yyyy for GetDateTime, which returns null if no parser accepts them. A
    /// null filename makes Regex.Match throw.
    /// </summary>
    public static DateTime? GetDateTimeFromFileName(this string filename,
        string regexPattern = @".*_(202\d)(\d{2})(\d{2})\d{4,8}_.+\.[a-z]+")
    {
        var match = Regex.Match(filename, regexPattern);
        if (!match.Success)
            return null;

        var year = match.Groups[1].Value;
        var month = match.Groups[2].Value;
        var day = match.Groups[3].Value;

        string dateString = $"{day}.{month}.{year}";
        return dateString.GetDateTime();
    }

    /// <summary>
    /// Free-form parse using the current culture.
    /// </summary>
    public static DateTime? GetDateTimeDefaultParser(this string datestring)
    {
        DateTime dt = DateTime.MinValue;
        if (DateTime.TryParse(datestring, out dt))
            return dt;
        return null;
    }

    /// <summary>
    /// Exact format with invariant culture. Leading, trailing and inner whitespace are allowed.
    /// </summary>
    public static DateTime? GetDateTimeFormat(this string datestring, string format)
    {
        DateTime dt;
        if (DateTime.TryParseExact(datestring, format,
                CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt))
            return dt;
        return null;
    }

    /// <summary>
    /// Tries date with hours and minutes first, then the date alone, then the free-form
    /// current-culture parse. Input with seconds therefore only succeeds through the last step.
    /// </summary>
    public static DateTime? GetDateTime(this string datestring)
    {
        foreach (var i in new[] {"dd.MM.yyyy HH:mm", "dd.MM.yyyy"})
        {
            var tmp = datestring.GetDateTimeFormat(i);
            if (tmp != null)
                return tmp;
        }

        return datestring.GetDateTimeDefaultParser();
    }

    /// <summary>
    /// A missing column or a DB null yields defaultValue, which is still converted.
    /// Convert.ToInt32(null) is 0, so an int column with no default gives 0 rather than null.
    /// Decimal gives 0 and bool gives false in the same way.
    /// </summary>
    public static T Get<T>(this DataRowView dataRowView, string columnName, object defaultValue = null)
    {
        return (T) (ConvertFildValue<T>(
            dataRowView.Row.Table.Columns.Contains(columnName) && !dataRowView.Row.IsNull(columnName)
                ? dataRowView[columnName]
                : defaultValue, defaultValue));
    }

    /// <summary>
    /// The branches are checked in order. defaultValue is used only for strings and for types not
    /// listed, where it is cast straight to T.
    /// </summary>
    public static object ConvertFildValue<T>(object val, object defaultValue)
    {
        if ((typeof(T) == typeof(int) || typeof(T) == typeof(int?)))
            return Convert.ToInt32(val);
        if (typeof(T) == typeof(decimal?) || typeof(T) == typeof(decimal))
            return Convert.ToDecimal(val);
        if (typeof(T) == typeof(string))
        {
            string str = val?.ToString();
            if (str == null)
            {
                if (defaultValue == null)
                    return null;
                str = defaultValue.ToString();
            }

            return str;
        }

        if (typeof(T) == typeof(bool) || typeof(T) == typeof(bool?))
            return Convert.ToBoolean(val);

        if (typeof(T) == typeof(DateTime) || typeof(T) == typeof(DateTime?))
            return Convert.ToDateTime(val);

        if (typeof(T) == typeof(long) || typeof(T) == typeof(long?))
            return Convert.ToInt64(val);

        return (T) defaultValue;
    }

    /// <summary>
    /// Maps each character typed on a QWERTY layout to the Cyrillic key at the same position. Only
    /// lowercase letters and a few punctuation keys are mapped. Replacements run in order and
    /// cannot chain, because the output characters are never in qwertyKeys.
    /// </summary>
    public static string ToRusKeyBoard(this string input)
    {
        var russianKeys = "йцукенгшщзхъфывапролджэячсмитьбю";
        var qwertyKeys = "qwertyuiop[]asdfghjkl;'zxcvbnm,.";
        for (int i = 0; i < qwertyKeys.Length; i++)
            if (input.Contains(qwertyKeys[i]))
                input = input.Replace(qwertyKeys[i], russianKeys[i]);
        return input;
    }

    /// <summary>
    /// Returns "Да" for true and "Нет" for false via the nullable overload.
    /// </summary>
    public static string ToRusString(this bool input)
    {
        return ToRusString((bool?) input);
    }

    /// <summary>
    /// Null gives nullstring, which is null unless the caller passes one.
    /// </summary>
    public static string ToRusString(this bool? input, string nullstring = null)
    {
        if (input == null)
            return nullstring;
        if (input == true)
            return "Да";
        return "Нет";
    }

    public static string ToRusString(this DateTime input)
    {
        return ToRusString((DateTime?) input);
    }

    /// <summary>
    /// Formats as HH:mm dd.MM followed by the year. The year is not zero-padded.
    /// </summary>
    public static string ToRusString(this DateTime? input, string nullstring = null)
    {
        if (input == null)
            return nullstring;
        return input.Value.Hour.ToString("00") + ":" + input.Value.Minute.ToString("00") + " " +
               input.Value.Day.ToString("00") + "." +
               input.Value.Month.ToString("00") + "." + input.Value.Year;
    }

    public static string ToShortRusString(this DateTime input)
    {
        return ToShortRusString((DateTime?) input);
    }

    /// <summary>
    /// Date-only variant, dd.MM followed by the unpadded year.
    /// </summary>
    public static string ToShortRusString(this DateTime? input, string nullstring = null)
    {
        if (input == null)
            return nullstring;
        return input.Value.Day.ToString("00") + "." +
               input.Value.Month.ToString("00") + "." + input.Value.Year;
    }
}
