/*
 * Stores named float tuning values as parallel serialized key and value arrays and rebuilds a
 * lookup dictionary after each deserialization. Get reads only that dictionary, so values added
 * with Set are invisible to Get until the asset is deserialized again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExternFloatData : ScriptableObject, ISerializationCallbackReceiver {
    [SerializeField]
    private string sceneid;

    /// <summary>
    /// Filled with the difficulty folder, scene id and lowercase language, this gives a path
    /// relative to a Resources folder.
    /// </summary>
    public static string resourcesPath = "GameData/Difficulty/{0}/LangData/{1}/floatData.{2}";
    public static string assetPath = "Assets/" + resourcesPath + ".asset";

    public void OnBeforeSerialize() {

    }

    public void OnAfterDeserialize() {
        m_dico = null;
        // A length mismatch leaves the dictionary null, which keyCount reports as an error with 0
        // keys.
        if (m_keys.Length != m_values.Length) {
            Debug.LogError("Error with keys and values");
            return;
        }

        m_dico = new Dictionary<string, float>(m_keys.Length);

        for (int i = 0; i < m_keys.Length; ++i) {
            // The first value for a duplicated key is the one kept.
            if (m_dico.ContainsKey(m_keys[i])) {
                Debug.LogError("Key \"" + m_keys[i] + "\" is present multiple times.");
                continue;
            }
            m_dico.Add(m_keys[i], m_values[i]);
        }
    }

    Dictionary<string, float> m_dico;

    [SerializeField]
    private string[] m_keys = new string[0];
    [SerializeField]
    private float[] m_values = new float[0];
    [SerializeField]
    private int selectedIndex = -1;

    public void Set(string a_key, float a_value) {
        int index = System.Array.IndexOf(m_keys, a_key);

        if (index < 0) {
            index = m_keys.Length;
            System.Array.Resize(ref m_keys, m_keys.Length + 1);
            System.Array.Resize(ref m_values, m_values.Length + 1);
        }

        m_keys[index] = a_key;
        m_values[index] = a_value;
    }

    public bool Get(string a_key, out float a_value) {
        // Without a built dictionary an empty one is created, so every lookup fails and
        // ExternFloat yields 0.
        if (m_dico == null) {
            m_dico = new Dictionary<string, float>(m_keys.Length);
        }
        return m_dico.TryGetValue(a_key, out a_value);
    }


    public int keyCount {
        get {
            if (m_dico != null)
                return m_dico.Count;
            Debug.LogError("ExternFloatData " + sceneid + " no dico ready.");
            return 0;
        }
    }
}
