/*
 * Loads and saves per-strand Hair settings as a binary sequence of HairSaveData records.
 * LoadHaircutIntoCharacterHolder reads records from a Resources text asset until the stream ends,
 * finds each strand by name under the character, copies the values, clamps them and refreshes its
 * visuals, then reloads the holder. SaveHaircut, run from an on-screen button when showSaveButton
 * is set, writes the same fields for every hair of the CharacterHolder on the SetupScene object to
 * hair.txt in persistent storage.
 */
using System.IO;
using UnityEngine;

public class SaveHair : MonoBehaviour
{
	public bool showSaveButton;

	private void OnGUI()
	{
		if (showSaveButton && GUI.Button(new Rect(10f, 10f, 100f, 30f), "Save"))
		{
			SaveHaircut();
		}
	}

	public static void LoadHaircutIntoCharacterHolder(CharacterHolder characterHolder, string haircutName)
	{
		TextAsset obj = Resources.Load("HairCuts/" + haircutName) as TextAsset;
		Stream input = new MemoryStream(obj.bytes);
		int num = 0;
		using (BinaryReader binaryReader = new BinaryReader(input))
		{
			// PeekChar returns -1 at end of stream, so reading stops when no record bytes remain.
			while (binaryReader.PeekChar() >= 0)
			{
				HairSaveData hairSaveData = HairSaveData.ReadFromBinary(binaryReader);
				GameObject gameObject = GameObjectUtils.findChildNamed(hairSaveData.name, characterHolder.character);
				if (gameObject == null)
				{
					// Records whose strand is not found are skipped and do not advance the flip
					// counter.
					continue;
				}
				Hair hair = (Hair)gameObject.GetComponent("Hair");
				if (!(hair == null))
				{
					hair.p = hairSaveData.p;
					hair.tipColor = hairSaveData.tipColor;
					hair.baseColor = hairSaveData.baseColor;
					hair.centerColor1 = hairSaveData.centerColor1;
					hair.centerColor2 = hairSaveData.centerColor2;
					hair.curlFactor = hairSaveData.curlFactor;
					hair.frizzFactor = hairSaveData.frizzFactor;
					hair.length = hairSaveData.length;
					hair.isShaved = hairSaveData.isShaved;
					// Alternates line flipping across the strands that load, starting with flipped
					// for the first one.
					if (num % 2 == 0)
					{
						hair.customLineRenderer.flipped = true;
					}
					else
					{
						hair.customLineRenderer.flipped = false;
					}
					num++;
					hair.ensureMinimumLength();
					hair.limitLength();
					// Caps curl and frizz at 0.96 after the length fixes and before
					// updateCurlFactor uses them.
					if (hair.curlFactor > 0.96f)
					{
						hair.curlFactor = 0.96f;
					}
					if (hair.frizzFactor > 0.96f)
					{
						hair.frizzFactor = 0.96f;
					}
					hair.updateCurlFactor();
					hair.UpdateColors();
					hair.UpdatePositions();
				}
			}
		}
		characterHolder.ReloadData();
	}

	private void SaveHaircut()
	{
		string path = Application.persistentDataPath + "/hair.txt";
		FileInfo fileInfo = new FileInfo(path);
		if (fileInfo.Exists)
		{
			fileInfo.Delete();
		}
		using (BinaryWriter binaryWriter = new BinaryWriter(File.Open(path, FileMode.Create)))
		{
			GameObject gameObject = GameObject.Find("SetupScene");
			CharacterHolder characterHolder = (CharacterHolder)gameObject.GetComponent("CharacterHolder");
			characterHolder.ReloadData();
			for (int i = 0; i < characterHolder.hairCount; i++)
			{
				Hair hair = characterHolder.hairs[i];
				HairSaveData hairSaveData = new HairSaveData();
				hairSaveData.name = hair.transform.name;
				hairSaveData.length = hair.length;
				hairSaveData.p = hair.p;
				hairSaveData.baseColor = hair.baseColor;
				hairSaveData.tipColor = hair.tipColor;
				hairSaveData.centerColor1 = hair.centerColor1;
				hairSaveData.centerColor2 = hair.centerColor2;
				hairSaveData.frizzFactor = hair.frizzFactor;
				hairSaveData.curlFactor = hair.curlFactor;
				hairSaveData.isShaved = hair.isShaved;
				hairSaveData.WriteToBinary(binaryWriter);
			}
		}
	}
}
