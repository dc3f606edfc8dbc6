/*
 * Holds an RGBA color as four integers and converts it to a packed ARGB integer, a hex string or a
 * Unity Color.
 */
using UnityEngine;

public class OColor
{
	public int R;
	public int G;
	public int B;
	public int A;
	
	public OColor(int r, int g, int b, int a)
	{
		R = r;
		G = g;
		B = b;
		A = a;
	}
	
	public OColor(int r, int g, int b)
	{
		R = r;
		G = g;
		B = b;
		A = 255;
	}
	
	/// <summary>
	/// Accepts "r,g,b" with alpha 255 or "r,g,b,a"; any other count gives opaque black.
	/// </summary>
	public OColor(string s)
	{
		string[] colors = s.Split(',');
		if (colors.Length == 3)
		{
			R = int.Parse(colors[0]);
			G = int.Parse(colors[1]);
			B = int.Parse(colors[2]);
			A = 255;
		}
		else if (colors.Length == 4)
		{
			R = int.Parse(colors[0]);
			G = int.Parse(colors[1]);
			B = int.Parse(colors[2]);
			A = int.Parse(colors[3]);
		}
		else
		{
			R = 0;
			G = 0;
			B = 0;
			A = 255;
		}
	}
	
	// Get the argb color
	public int GetColor()
	{
		// format argb
		return System.Drawing.Color.FromArgb(A, R, G, B).ToArgb();
	}
	
	/// <summary>
	/// Each channel becomes its last two lowercase hex digits in R, G, B, A order, e.g.
	/// 255,128,0,255 gives "ff8000ff".
	/// </summary>
	public string GetHtmlColor()
	{
		// format ARGB
		return R.ToString("x8").Substring(6) + G.ToString("x8").Substring(6) + B.ToString("x8").Substring(6) + A.ToString("x8").Substring(6);
	}
	
	// Get the color for Unity
	public Color GetUnityColor()
	{
		return new Color(R / 255f, G / 255f, B / 255f, A / 255f);
	}
}
