/*
 * Holds the shared constants and flags for cloud save traffic: interface name strings, "key="
 * markers with their bare field names, the "&" and "#" separators, three status codes and two
 * ranges of numeric command ids. NotifyCenter switches on the S2C and C2C ids to pick which
 * delegate a callback joins or which delegates a message reaches, so each id must stay distinct
 * and have a matching case there. The static bools are mutable state visible to the whole program.
 */
using UnityEngine;

public class CloudStatic
{
    public const string CloudInterface_Cloud_Down_Tex = "cloud_down_tex";
    public const string CloudInterface_Save_Cloud = "cloud_save";
    public const string CloudInterface_Load_Cloud = "cloud_load";
    public const string CloudInterface_Save_Cloud_EX = "cloud_save_ex";
    public const string CloudInterface_Load_Cloud_EX = "cloud_load_ex";
    public const string CloudInterface_Cloud_Flag = "cloud_flag";

    public const string Mark_MdFiveKey = "YOUR_SIGN_KEY";
    public const string Mark_ClipPoint = "&";
    public const string Post_ClipPoint = "#";
    /// <summary>
    /// Each Mark_ string is the matching Post_ name plus a trailing '=', for example Post_Guid
    /// "guid" and Mark_Guid "guid=", so the two lists must be changed together.
    /// </summary>
    public const string Mark_Guid = "guid=";
    public const string Mark_Uid = "uid=";
    public const string Mark_Content = "content=";
    public const string Mark_Gindex = "gindex=";
    public const string Mark_Client_type = "client_type=";
    public const string Mark_Ts = "ts=";
    public const string Mark_Sign = "sign=";
    public const string Mark_Auth = "auth=";
    public const string Mark_Device_code = "device_code=";
    public const string Mark_Sv = "sv=";
    public const string Mark_Cur_ver = "cur_ver=";
    public const string Mark_Nt = "nt=";
    public const string Mark_Token = "token=";
    public const string Mark_VarsEx = "varsEx=";
    public const string Post_Guid = "guid";
    public const string Post_Gindex = "gindex";
    public const string Post_Uid = "uid";
    public const string Post_Content = "content";
    public const string Post_Auth = "auth";
    public const string Post_VarsEx = "varsEx";
    public const string Mark_VarsExTime = "time=";
    public const string Mark_Limit = "limit=";
    public const string Mark_NewEx = "new=";
    public const string Mark_VarsType = "varsType=";
    public const string Mark_LimitFree = "limitfree=";

    public const string Post_VarsType = "varsType";
    public const string Post_LimitFree = "limitfree";

    public const string Mark_Platform = "platform=";

    /// <summary>
    /// Three distinct status codes, 1 to 3; zero is not one of them, so a zero value matches none
    /// of these.
    /// </summary>
    public const int Un_Have_Cloud = 1;
    public const int Have_Only_Cloud = 2;
    public const int Have_All_Cloud = 3;
    public static bool Cloud_Is_FristRecharge;
    public static bool Cloud_Is_SendFlower;


    /// <summary>
    /// Cloud_Is_Login starts as true, while the two bools above start as false by default.
    /// </summary>
    public static bool Cloud_Is_Login = true;

    /// <summary>
    /// Server-to-client ids run from 10 to 18 without gaps; S2C_GAME_INFO and S2C_GAME_EXTENSION
    /// have no C2C partner.
    /// </summary>
    public const int S2C_CLOUD_FLAG = 10;
    public const int S2C_SAVE_CLOUD = 11;
    public const int S2C_LOAD_CLOUD = 12;
    public const int S2C_SAVE_VAREX_CLOUD = 13;
    public const int S2C_LOAD_VAREX_CLOUD = 14;
    public const int S2C_DOWN_SCREENSHOT = 15;
    public const int S2C_FLOWER_COUNT = 16;
    public const int S2C_GAME_INFO = 17;
    public const int S2C_GAME_EXTENSION = 18;

    /// <summary>
    /// Each C2C id is its S2C id plus 40, for example S2C_SAVE_CLOUD 11 + 40 = 51 = C2C_SAVE_CLOUD.
    /// A new id that equals an existing one would give duplicate case labels in NotifyCenter's
    /// switches, which does not compile.
    /// </summary>
    public const int C2C_CLOUD_FLAG = 50;
    public const int C2C_SAVE_CLOUD = 51;
    public const int C2C_LOAD_CLOUD = 52;
    public const int C2C_SAVE_VAREX_CLOUD = 53;
    public const int C2C_LOAD_VAREX_CLOUD = 54;
    public const int C2C_DOWN_SCREENSHOT = 55;
    public const int C2C_FLOWER_COUNT = 56;
}
