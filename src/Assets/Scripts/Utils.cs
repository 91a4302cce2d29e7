/*
 * Static helpers for loading text resources and parsing them into UV pairs or key-value fields.
 * They also save and load objects through binary serialization or line files, convert 0–255
 * colours, and pick random values. Text loaders trim the resource, split it on '\n' and drop empty
 * lines before parsing.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;

public class Utils : MonoBehaviour
{
    
    void Start()
    {
	
    }
    
    void Update()
    {
	
    }    
    
    /// <summary>
    /// Each line must hold four numbers: after the first ':', three end in ',' and the last in ';'.
    /// For example "a:0.1,0.2,0.3,0.4;" gives UV[0] = (0.1, 0.2) and UV[1] = (0.3, 0.4).
    /// </summary>
    public static List<Vector2[]> loadTextureSetting(string dir) {
	
	List<Vector2[]> UVlist = new List<Vector2[]>();

	List<string> lines = new List<string>();
	TextAsset txt = (TextAsset)Resources.Load(dir, typeof(TextAsset));
	string text = txt.text.Trim();
	
	string[] resArr;
	resArr = text.Split('\n');
	for (int i = 0; i < resArr.Length; i++) {
		if (resArr[i] != string.Empty) {
		    lines.Add(resArr[i]);			
		}
	}
	
	foreach (string line in lines) {
	    string s = line;
	    	    
	    // Without a ':' IndexOf gives -1, so parsing starts at the beginning of the line.
	    int ind1 = s.IndexOf(":")+1;
	    int ind2 = s.IndexOf(",");
	    float x = float.Parse(s.Substring(ind1, ind2-ind1)); 
	    s = s.Substring(ind2+1);
	    ind1 = 0;
	    ind2 = s.IndexOf(",");
	    float y = float.Parse(s.Substring(ind1, ind2-ind1));
	    s = s.Substring(ind2+1);
	    
	    ind1 = 0;
	    ind2 = s.IndexOf(",");
	    float x1 = float.Parse(s.Substring(ind1, ind2-ind1));
	    s = s.Substring(ind2+1);
	    
	    ind1 = 0;
	    ind2 = s.IndexOf(";");
	    float y1 = float.Parse(s.Substring(ind1, ind2-ind1));
	    
	    Vector2[] UV = new Vector2[2];
	    UV[0] = new Vector2(x, y);
	    UV[1] = new Vector2(x1, y1);
	    UVlist.Add(UV);	    
	}
	
	
	return UVlist;
    }
    
        public static void saveObject(object obj, string path) {
	// FileMode.Create replaces any existing file at path.
	Stream fs = File.Open(path, FileMode.Create);
	BinaryFormatter binaryFormatter = new BinaryFormatter();
	
	binaryFormatter.Serialize(fs, obj);
	fs.Close();
    }
    
    public static void saveObject(List<string> saveList, string path)
    {
	string[] fileData = saveList.ToArray();
	File.WriteAllLines(path, fileData);
	
    }
    
    public static System.Object deserializeObject(string path)
    {
	// FileMode.Open requires the file to exist already.
	Stream fs = File.Open(path, FileMode.Open);
	
	BinaryFormatter binaryFormatter = new BinaryFormatter();
	System.Object obj = binaryFormatter.Deserialize(fs);
	fs.Close();
	
	return obj;
    }
    

    
    public static List<string> loadObject(string path)
    {
	List<string> loadList = new List<string>();
	// Any exception here, such as a missing resource leaving txt null, switches to reading
	// ./Assets/Resources/<path>.txt relative to the working directory.
	try {	    
	    TextAsset txt = (TextAsset)Resources.Load(path, typeof(TextAsset));
	    string text = txt.text.Trim();
	    
	    string[] resArr;
	    resArr = text.Split('\n');
	    for (int i = 0; i < resArr.Length; i++) {
		if (resArr[i] != string.Empty) {
		    loadList.Add(resArr[i]);
		}
	    }			    
	    return loadList;
	} 
	catch (Exception e) {
	    TextAsset txt = new TextAsset(File.ReadAllText("./Assets/Resources/"+path+".txt"));
	    string text = txt.text.Trim();
	    
	    string[] resArr;
	    resArr = text.Split('\n');
	    for (int i = 0; i < resArr.Length; i++) {
		if (resArr[i] != string.Empty) {
		    loadList.Add(resArr[i]);
		}
	    }
	    Debug.Log("Cannot load file: "+path+"  ;"+e.Message);
	    return loadList;
	}
    }
    
/// <summary>
/// Returns the text between the first ':' after name and the next ';'. "speed:5;size:3;" with
/// "size" gives "3". The match is the first occurrence of name, even inside a longer key. A missing
/// name makes IndexOf -1 and Substring throw.
/// </summary>
public static string getParam(string name, string source) {
    
    int ind = source.IndexOf(name);
    source = source.Substring(ind);
    ind = source.IndexOf(":");
    source = source.Substring(ind+1);
    ind = source.IndexOf(";");
    source = source.Substring(0, ind);
    return source;
}

/// <summary>
/// Channels are given as 0–255 and divided to Unity's 0–1 range, while alpha is already 0–1. For
/// example 255 becomes 1.
/// </summary>
public static Color createColor(float r, float g, float b, float alpha) {
    float add_r = r/255;
    float add_g = g/255;
    float add_b = b/255;
    return new Color(add_r, add_g, add_b, alpha);
}

/// <summary>
/// Draws from both ranges, then keeps one of the two at about even odds.
/// </summary>
public static float getRandom(float x1, float x2, float x3, float x4) {
	float t1 = UnityEngine.Random.Range(x1, x2);
	float t2 = UnityEngine.Random.Range(x3, x4);
	float t3 = 0;
	if (UnityEngine.Random.Range(0f, 1f) > 0.5f) {
	    t3 = t1;
	} else {
	    t3 = t2;
	}
	
	return t3;    
}

public static void RandomClipTime(AudioSource s) {
    // Starts playback somewhere in the first half of the clip. A 120 s clip starts between 0 and
    // 60 s.
    float maxTime = s.clip.length/2;
    float val = UnityEngine.Random.Range(0f, maxTime);
    s.time = val;
}
}
