/*
 * Keeps the preferred and current language as static state, plus a character table built from the
 * Font/FanLut resource. GetFanValue uses that table to map each character of a string. The table
 * is built only through instance, so GetFanValue should be reached that way. Setting preLang
 * refreshes the language button.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class LocalLang
{
	private static LangType _preLang;

	private static LangType _curLang;

	private static LocalLang _instance;

	private static Dictionary<char, char> fanLut = null;

	public static LangType preLang
	{
		get
		{
			return _preLang;
		}
		set
		{
			_preLang = value;
			SetLangButton();
		}
	}

	public static LangType curLang
	{
		get
		{
			return _curLang;
		}
		set
		{
			_curLang = value;
		}
	}

	public static LocalLang instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LocalLang();
				_instance.Init();
			}
			return _instance;
		}
	}

	private void Init()
	{
		fanLut = new Dictionary<char, char>();
		TextAsset textAsset = Resources.Load("Font/FanLut") as TextAsset;
		if (textAsset == null)
		{
			return;
		}
		// Each line is a "from_to" pair, and only the first character of each side is used, so
		// "a_b" maps 'a' to 'b'. Lines with an empty side or no underscore are skipped, and a
		// later duplicate replaces an earlier one. A missing resource leaves the table empty.
		foreach (string line in textAsset.text.Split('\n'))
		{
			string[] pair = line.Split('_');
			if (pair.Length < 2 || pair[0].Length == 0 || pair[1].Length == 0)
			{
				continue;
			}
			fanLut[pair[0][0]] = pair[1][0];
		}
		Debug.Log("[SwithPlat.InitFanLut] lut count: " + fanLut.Count);
	}

	public string GetFanValue(string str)
	{
		// An empty string is returned as is; characters not in the table pass through unchanged.
		if (str != string.Empty)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (char key in str)
			{
				stringBuilder.Append((!fanLut.ContainsKey(key)) ? key : fanLut[key]);
			}
			str = stringBuilder.ToString();
		}
		return str;
	}

	/// <summary>
	/// Does nothing without a canvas or button. NONE and any unlisted value hide the button, CN and
	/// TW show it with two loaded textures, and EN leaves it as it is.
	/// </summary>
	public static void SetLangButton()
	{
		if (OVal.canvas == null)
		{
			return;
		}
		if (OVal.canvas.langButton == null)
		{
			return;
		}
		Texture2D t = null;
		Texture2D t2 = null;
		switch (preLang)
		{
		case LangType.NONE:
			OVal.canvas.langButton.SetDisplay(false);
			break;
		case LangType.CN:
			OVal.canvas.langButton.SetDisplay(true);
			t = OBitmap.LoadBitmap("btncn.png");
			t2 = OBitmap.LoadBitmap("btncn2.png");
			OVal.canvas.langButton.SetBtnBG(new Texture2D[] { t, t2 });
			break;
		case LangType.TW:
			OVal.canvas.langButton.SetDisplay(true);
			t = OBitmap.LoadBitmap("btntw.png");
			t2 = OBitmap.LoadBitmap("btntw2.png");
			OVal.canvas.langButton.SetBtnBG(new Texture2D[] { t, t2 });
			break;
		default:
			OVal.canvas.langButton.SetDisplay(false);
			break;
		case LangType.EN:
			break;
		}
	}
}
