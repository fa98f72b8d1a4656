/*
 * Stores a string table of clip paths by key as two parallel serialized arrays and rebuilds a
 * lookup dictionary from them after each deserialization. Set edits only the arrays, so its
 * changes reach Get only after the asset is deserialized again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExternAudioClipData : ScriptableObject, ISerializationCallbackReceiver {
    [SerializeField]
    private string sceneid;

    /// <summary>
    /// The slots take the difficulty folder, the scene id and the lowercase language, as LangConfig
    /// fills them.
    /// </summary>
    public static string resourcesPath = "GameData/Difficulty/{0}/LangData/{1}/audioClipData.{2}";
    public static string assetPath = "Assets/" + resourcesPath + ".asset";

    public void OnBeforeSerialize() {

    }

    public void OnAfterDeserialize() {
        m_dico = null;
        // Arrays of unequal length leave the dictionary null, so Get finds nothing and keyCount
        // logs an error.
        if (m_keys.Length != m_values.Length) {
            Debug.LogError("Error with keys and values");
            return;
        }

        m_dico = new Dictionary<string, string>(m_keys.Length);

        for (int i = 0; i < m_keys.Length; ++i) {
            // For a duplicated key the first value is kept and later ones are logged and skipped.
            if (m_dico.ContainsKey(m_keys[i])) {
                Debug.LogError("Key \"" + m_keys[i] + "\" is present multiple times.");
                continue;
            }
            m_dico.Add(m_keys[i], m_values[i]);
        }
    }

    Dictionary<string, string> m_dico;

    [SerializeField]
    private string[] m_keys = new string[0];
    [SerializeField]
    private string[] m_values = new string[0];
    [SerializeField]
    private int selectedIndex = -1;

    public void Set(string a_key, string a_value) {
        int index = System.Array.IndexOf(m_keys, a_key);

        // An unknown key is appended by growing both arrays by one, which keeps their lengths
        // equal.
        if (index < 0) {
            index = m_keys.Length;
            System.Array.Resize(ref m_keys, m_keys.Length + 1);
            System.Array.Resize(ref m_values, m_values.Length + 1);
        }

        m_keys[index] = a_key;
        m_values[index] = a_value;
    }

    public bool Get(string a_key, out string a_value) {
        if (m_dico == null) {
            m_dico = new Dictionary<string, string>(m_keys.Length);
        }
        return m_dico.TryGetValue(a_key, out a_value);
    }


    public int keyCount {
        get {
            if (m_dico != null)
                return m_dico.Count;
            Debug.LogError("ExternAudioClipData " + sceneid + " no dico ready.");
            return 0;
        }
    }
}
