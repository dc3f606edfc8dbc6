using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

public class FunctionTools
{
    public FunctionTools()
    {

    }

    /// <summary>
    ///  日期转Unix时间戳
    /// </summary>
    /// <param name="dateTime"></param>
    /// <returns></returns>
    public static long DateTimeToUnixTime(DateTime dateTime)
    {
        // The epoch is 08:00 on 1 Jan 1970 in the input's Kind, so a UTC+8 wall-clock time maps to
        // Unix milliseconds: 1970-01-01 08:00:01 gives 1000.
        DateTime epoch = new DateTime(1970, 1, 1, 8, 0, 0, dateTime.Kind);
        return Convert.ToInt64((dateTime - epoch).TotalMilliseconds);
    }

    public static long DateTimeToUnixTimeTen(DateTime dateTime)
    {
        // Same 08:00 epoch, but the result is in whole seconds.
        DateTime epoch = new DateTime(1970, 1, 1, 8, 0, 0, dateTime.Kind);
        return Convert.ToInt64((dateTime - epoch).TotalSeconds);
    }

    /// <summary>
    ///  Unix时间戳转日期
    /// </summary>
    /// <param name="unixTime"></param>
    /// <returns></returns>
    public static DateTime UnixTimeToDateTime(string unixTime)
    {
        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0));
        // Appending "0000" multiplies by 10,000, turning milliseconds into 100 ns ticks: "1000"
        // becomes 10,000,000 ticks, which is one second after the local epoch; non-digit input
        // makes long.Parse throw.
        long lTime = long.Parse(unixTime + "0000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dateTimeStart.Add(toNow);
    }
    /// <summary>
    /// 字符串处理
    /// </summary>
    /// <param name="s_UnicodeStr">json 字符串</param>
    /// <returns>返回string</returns>
    public static string UnicodeToString(string s_UnicodeStr)
    {
        string outStr = string.Empty;

        MatchCollection mc = Regex.Matches(s_UnicodeStr, @"\\u([\w]{2})([\w]{2})", RegexOptions.IgnoreCase);

        byte[] bts = new byte[2];

        foreach (Match mt in mc)
        {
            bts[0] = (byte)int.Parse(mt.Groups[2].Value, NumberStyles.HexNumber);
            bts[1] = (byte)int.Parse(mt.Groups[1].Value, NumberStyles.HexNumber);
            outStr += Encoding.Unicode.GetString(bts);
        }

        return outStr;
    }

    // Json 字符串值里的 \ 和 " 要转义
    private static string JsonEscape(string value)
    {
        // A null value stays null through the ?. chain; backslashes are doubled before quotes are
        // escaped so the added backslashes are not escaped again.
        return value?.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }

    /// <summary>
    /// 组合 Json格式数据
    /// </summary>
    /// <param name="array_Fields">字段存储列表</param>
    /// <param name="s_Name">GameObject Name属性</param>
    /// <returns>返回的Json格式字符串</returns>
    public static string JsonDateCombination(string s_Name, Dictionary<string, string> array_Fields, params string[] s_SpecialString)
    {
        if (s_SpecialString != null && s_SpecialString.Length == 0) s_SpecialString = null;   // params 无参数时为空数组
        string jsonStr = string.Empty;
        string concentrationStr = string.Empty;

        int iTagIndex = 0;

        // With a name, every value is inserted raw and the result is wrapped as {"name":{...}};
        // special keys are ignored in this branch.
        if (s_Name != null)
        {
            foreach (KeyValuePair<string, string> item in array_Fields)
            {
                concentrationStr = concentrationStr + '"' + item.Key + '"' + ':' + item.Value;

                // A comma follows every entry except the last, tracked by a counter against Count.
                if (iTagIndex < (array_Fields.Count - 1))
                {
                    concentrationStr = concentrationStr + ",";
                }

                iTagIndex++;
            }

            jsonStr = "{\"" + s_Name + '"' + ':' + '{' + concentrationStr + '}' + "}";

        }
        else
        {
            foreach (KeyValuePair<string, string> item in array_Fields)
            {
                // Without a name, values are quoted and escaped unless their key equals the first
                // or second special string: {a:"1", b:"x"} with special "a" gives {"a":1,"b":"x"};
                // keys themselves are never escaped.
                if (s_SpecialString != null)
                {
                    if (item.Key != s_SpecialString[0])
                    {
                        if (s_SpecialString.Length >= 2)
                        {
                            if (item.Key != s_SpecialString[1])
                            {
                                concentrationStr = concentrationStr + '"' + item.Key + '"' + ':' + '"' + JsonEscape(item.Value) + '"';
                            }
                            else
                            {
                                concentrationStr = concentrationStr + '"' + item.Key + '"' + ':' + item.Value;
                            }
                        }
                        else
                        {
                            concentrationStr = concentrationStr + '"' + item.Key + '"' + ':' + '"' + JsonEscape(item.Value) + '"';
                        }
                    }
                    else
                    {
                        concentrationStr = concentrationStr + '"' + item.Key + '"' + ':' + item.Value;
                    }
                }
                else
                {
                    concentrationStr = concentrationStr + '"' + item.Key + '"' + ':' + '"' + JsonEscape(item.Value) + '"';
                }

                if (iTagIndex < (array_Fields.Count - 1))
                {
                    concentrationStr = concentrationStr + ",";
                }

                iTagIndex++;
            }

            jsonStr = '{' + concentrationStr + '}';
        }

        return jsonStr;
    }

    /// <summary>
    /// Inserts every value raw, so each value must already be valid JSON text.
    /// </summary>
    public static string JsonDateCombination(Dictionary<string, string> array_Fields)
    {
        string concentrationStr = string.Empty;

        int iTagIndex = 0;

        foreach (KeyValuePair<string, string> item in array_Fields)
        {
            concentrationStr = concentrationStr + '"' + item.Key + '"' + ':' + item.Value;

            if (iTagIndex < (array_Fields.Count - 1))
            {
                concentrationStr = concentrationStr + ",";
            }

            iTagIndex++;
        }

        return '{' + concentrationStr + '}';
    }

    /// <summary>
    /// Only the first special string is honoured here; any further ones are ignored.
    /// </summary>
    public static string SpecialJsonCombination(Dictionary<string, string> array_Fields, params string[] s_SpecialString)
    {
        if (s_SpecialString != null && s_SpecialString.Length == 0) s_SpecialString = null;   // params 无参数时为空数组
        string concentrationStr = string.Empty;

        int iTagIndex = 0;

        foreach (KeyValuePair<string, string> item in array_Fields)
        {
            if (s_SpecialString != null)
            {
                if (item.Key != s_SpecialString[0])
                {
                    concentrationStr = concentrationStr + '"' + item.Key + '"' + ':' + '"' + JsonEscape(item.Value) + '"';
                }
                else
                {
                    concentrationStr = concentrationStr + '"' + item.Key + '"' + ':' + item.Value;
                }
            }
            else
            {
                concentrationStr = concentrationStr + '"' + item.Key + '"' + ':' + '"' + JsonEscape(item.Value) + '"';
            }

            if (iTagIndex < (array_Fields.Count - 1))
            {
                concentrationStr = concentrationStr + ",";
            }

            iTagIndex++;
        }

        return '{' + concentrationStr + '}';
    }

    /// <summary>
    /// 分割字符串
    /// </summary>
    /// <param name="s_ClipPoint">分割点 | \ 要转义</param>
    /// <param name="s_String">源字符创</param>
    /// <returns>分割出的字符串数组</returns>
    public static string[] ClipString(string s_ClipPoint, string s_String)
    {
        // ClipString(@"\|", "a|b") returns ["a","b"], while an empty input string yields one empty
        // element.
        return Regex.Split(s_String, s_ClipPoint, RegexOptions.IgnoreCase);
    }
}
