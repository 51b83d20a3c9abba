/*
 * A snapshot of one strand's shape, factors and colors, with a fixed binary layout: name; curl,
 * frizz and length bytes; the shaved flag; four points as two floats each; then base, tip and both
 * center colors as RGBA bytes. ReadFromBinary must read in exactly the order WriteToBinary writes.
 */
using UnityEngine;
using System.IO;

public class HairSaveData
{
	public HairSaveData ()
	{
	}

	public float 	length;
	public string 	name;

	public Vector2[]	p;

	public float		curlFactor;
	public float		frizzFactor;

	public Color32 		baseColor;
	public Color32 		tipColor;
	public Color32 		centerColor1;
	public Color32 		centerColor2;
	public bool			isShaved;

	public static HairSaveData ReadFromBinary (BinaryReader reader) 
	{
		HairSaveData data = new HairSaveData ();

		// ReadString reads the length-prefixed string written by BinaryWriter.Write(string).
		data.name = reader.ReadString();

		// Factors are stored as bytes in hundredths, so the saved range is 0..2.55 and finer
		// detail is rounded off. For example, a length of 1.237 saves as 124 and loads as 1.24.
		data.curlFactor = reader.ReadByte() / 100f;
		data.frizzFactor = reader.ReadByte() / 100f;
		data.length = reader.ReadByte() / 100f;  

		data.isShaved = reader.ReadBoolean();

		data.p = new Vector2[4];
		for (int j = 0; j < 4; j++) {
			data.p[j] = ReadVector2(reader);
		}

		data.baseColor = ReadColor32 (reader);
		data.tipColor = ReadColor32 (reader);
		data.centerColor1 = ReadColor32 (reader);
		data.centerColor2 = ReadColor32 (reader);

		// The stored alpha is read but replaced with full opacity.
		data.centerColor1.a = data.baseColor.a = data.tipColor.a = data.centerColor2.a = 255;
		
		return data;
	}

	public void WriteToBinary (BinaryWriter writer)
	{				
		writer.Write (name);
		
		// Values are rounded, not truncated, to match the divide by 100 on reading; curl 0.456
		// saves as 46.
		writer.Write ((byte) Mathf.Round(curlFactor*100));
		writer.Write ((byte) Mathf.Round(frizzFactor*100));
		writer.Write ((byte) Mathf.Round(length*100));
		writer.Write (isShaved);
		
		for (int i = 0; i < 4; i++) {
			WriteVector2 (p[i], writer);
		}
		
		WriteColor32 (baseColor, writer);
		WriteColor32 (tipColor, writer);
		WriteColor32 (centerColor1, writer);
		WriteColor32 (centerColor2,	writer);
	}

	private static void WriteVector2 (Vector2 vector, BinaryWriter writer)
	{
		writer.Write (vector.x);
		writer.Write (vector.y);
	}

	/// <summary>
	/// Reads two four-byte little-endian floats, matching writer.Write(float) in WriteVector2.
	/// </summary>
	private static Vector2 ReadVector2 (BinaryReader reader)
	{
		Vector2 v = new Vector2 ();
		v.x = reader.ReadSingle ();
		v.y = reader.ReadSingle ();

		return v;
	}

	private static void WriteColor32 (Color32 color, BinaryWriter writer)
	{
		writer.Write ((byte) color.r);
		writer.Write ((byte) color.g);
		writer.Write ((byte) color.b);
		writer.Write ((byte) color.a);
	}

	private static Color32 ReadColor32 (BinaryReader reader)
	{
		Color32 color = new Color32 ();
		color.r = reader.ReadByte ();
		color.g = reader.ReadByte ();
		color.b = reader.ReadByte ();
		color.a = reader.ReadByte ();
		
		return color;
	}
}
