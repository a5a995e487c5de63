/*
 * Loads a language-dependent text resource into an array of id/text records and answers lookups by
 * numeric id or by hashed key. Initialize must run first, since every lookup walks the array it
 * fills. SetFirstString moves the start of the circular search used by GetString and
 * FindObjectName. The index methods let callers walk a run of records that share a key prefix, one
 * at a time, through GetStringByIndex.
 */
using Assets.Project.Scripts.Base.Scene;
using UnityEngine;

// класс с текстами на языке игры
public class Strings : MonoBehaviour, StringsInterface
{
	// структура хранения id+text
	private struct ScenarioString
	{
		public int id;
		/// <summary>
		/// Hash of the key part before its first underscore; it stays 0 when the key has no
		/// underscore, because the array is freshly allocated.
		/// </summary>
		public int label;
		public string text;
	}
	// массив с текстами на языке игры
	private ScenarioString[] strings;
	// количество строк
	private int numStrings;
	// индекс первого элемента
	private int firstString;
	
	// открываем файл и заполняем список всеми id+text
	public void Initialize()
	{
		string filename = null;
		switch(Main.instance.language)
		{
		case Main.Lang.RU:
			filename = "Texts/strings";
			break;
		case Main.Lang.EN:
			filename = "Texts/stringsEN";
			break;
		default:
			Debug.LogError("strings::Initialize: [Main.instance.language] is unknown");
			break;
		}
		
		strings = null;
		numStrings = 0;
		firstString = 0;

		TextAsset textAsset = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		var strArray = textAsset.text.Split('\n');
		
		int numLines = strArray.Length;
		// Sized for every line, so unused tail slots keep default values; numStrings counts the
		// filled ones.
		strings = new ScenarioString[numLines];
		
		numStrings = 0;
		for (int i = 0; i < numLines; ++i) 
		{
			string str = strArray[i];
			// Anything after // is dropped, and a line left blank after trimming is skipped.
			if(str.IndexOf("//") >= 0)
			{
				str = str.Remove(str.IndexOf("//"));
			}
			str = str.Trim();
			
			if(str.Length == 0)
				continue;
			int indexSpace = str.IndexOf(' ');
			
			string indexStr = str;
			if(indexSpace >= 0)
			{
				indexStr = str.Remove(indexSpace);
			}
			indexStr = indexStr.Trim();
			if(indexStr.Length == 0)
				continue;

			int indexUnderscore = indexStr.IndexOf('_');
			if(indexUnderscore >= 0)
			{
				strings[numStrings].label = indexStr.Remove(indexUnderscore).GetHashCode();
			}

			// Numeric keys are parsed and others hashed: for the line intro_1 Hello\nthere the id
			// is the hash of intro_1, the label is the hash of intro, and the text gets a real
			// line break.
			if (!int.TryParse(indexStr, out strings[numStrings].id))
			{
				strings[numStrings].id = indexStr.GetHashCode();
			}
			
			if(indexSpace < 0)
			{
				strings[numStrings].text = string.Empty;
			}
			else
			{
				strings[numStrings].text = str.Substring(indexSpace + 1).Trim();
				strings[numStrings].text = strings[numStrings].text.Replace("\\n", "\n");
			}
			numStrings++;
		}
	}
	
	// установить в качестве первого элемента с заданным id
	public void SetFirstString(int id)
	{
		firstString = 0;
		while(firstString < numStrings)
		{
			if(id == strings[firstString].id)
			{
				return;
			}
			firstString++;
		}
		firstString = 0;
	}
	
	// получить строку по ее ID на языке игры
	public string GetString(int id)
	{
		// The search wraps with modulo: with 5 strings and firstString 3 it checks 3, 4, 0, 1, 2.
		// With no strings the loop never runs and null is returned.
		for(int i = firstString; i < firstString + numStrings; i++)
		{
			if(id == strings[i % numStrings].id)
			{
				return strings[i % numStrings].text;
			}
		}
		return null;
	}

	public string FindObjectName(int id)
	{
		for(int i = firstString; i < firstString + numStrings; i++)
		{
			if(id == strings[i % numStrings].id)
			{
				return strings[i % numStrings].text;
			}
		}
		if(null != Main.scene.FindSceneObject(id))
			return Main.scene.FindSceneObject (id).name;
		return string.Format( "{0}", id );
	}
	
	// получить перевод строки
	public string TranslateString(string label)
	{
		// Hashes the label the same way Initialize hashes non-numeric keys, so it matches the key
		// as written in the file.
		int id = label.GetHashCode();
		return GetString(id);
	}
	
	public string StringIDToSoundFilePath(int id)
	{
		string filePath  = "sounds/SPEECH";
		// Example: id 112345678 gives folder SPEECH11 and file name 12_345678, after dropping the
		// first digit and inserting an underscore after the next two.
		filePath += (id / 10000000);
		filePath += "/";
		string strId = id.ToString ();
		strId = strId.Substring (1);
		strId = strId.Insert (2, "_");
		return filePath + strId;
		}
	
	public string GetStringByIndex(int index)
	{
		return strings[index].text;
	}
	
	public int GetFirstStringIndex(int id)
	{
		for(int i = 0; i < numStrings; i++)
		{
			// Matches either the full id or the shared prefix label, so with a label this and
			// GetLastStringIndex bound the run of records with that prefix; -1 when none match.
			if(id == strings[i].id || id == strings[i].label)
			{
				return i;
			}
		}
		return -1;
	}
	
	public int GetLastStringIndex(int id)
	{
		for(int i = numStrings-1; i >= 0; i--)
		{
			if(id == strings[i].id || id == strings[i].label)
			{
				return i;
			}
		}
		return -1;
	}
}
