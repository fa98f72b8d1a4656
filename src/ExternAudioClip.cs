/*
 * Resolves a serializable audio reference to an AudioClip. The clip is either a fixed clip or one
 * named by a key in an ExternAudioClipData table, and it is fetched from the game's loaded asset
 * bundles. The audioClip property stores the first result in m_fixedValue, so later reads skip the
 * lookup, and destroy clears that cache and the table reference. The static appendString is shared
 * by every instance and is added to bundle asset names only for instances whose suffix flag is
 * set.
 */
using UnityEngine;
using System.IO;
using System;
using System.Xml.Serialization;

[Serializable]
public class ExternAudioClip
{
    [SerializeField]
    private bool m_extern = false;
    [SerializeField]
    public bool m_fixedValueSet = false;
    [SerializeField]
    public AudioClip m_fixedValue;
    [SerializeField]
    public string m_defaultAudioClipPath;
    [SerializeField]
    private ExternAudioClipData m_externData;
    [SerializeField]
    private string m_externDataKey;

    [NonSerialized]
    public bool suffix = false;
    [NonSerialized]
    public static string appendString = String.Empty;

    public string getKey() {
       string retour = null;
       if (m_extern) {
				    if (m_externData != null) m_externData.Get(m_externDataKey, out retour);
			} else {
				    retour = m_defaultAudioClipPath + "(default)";
			}
       // The key is appended even when no path was found, so the text always ends with " key:" and
       // the key.
       return retour + " key:" + m_externDataKey;
    }

		public AudioClip audioClip{
			get{
				if (m_fixedValue != null) return m_fixedValue;
				// Once a non-null clip is stored here, later calls to setExternData or
				// setAppendString no longer change the result until destroy clears it.
				return m_fixedValue = getAudioClipForExternAudioClip(this);
			}
		}
		
		
		public static AudioClip getAudioClipForExternAudioClip(ExternAudioClip externAudioClip)
		{
			if (externAudioClip == null)
				return null;			
						
			AudioClip audioClip = null;
			string audioClipPath = String.Empty;
			
			
			AssetBundleLoader assetBundles = GameController.current.assetBundles;
						
			// Bundle lookups happen only when the loader reports at least one asset; otherwise an
			// extern clip resolves to null and a non-extern one only to its assigned clip.
			bool found = assetBundles.HasAnyAssets();
			
			if (externAudioClip.m_extern) {
				if (externAudioClip.m_externData != null) {
				    externAudioClip.m_externData.Get(externAudioClip.m_externDataKey, out audioClipPath);
				} else {
				    return null;
				}
				if (!String.IsNullOrEmpty(audioClipPath) && found) {
				    // Only the file name without folder or extension is used. For example,
				    // "Audio/intro.wav" with suffix set and appendString "_en" looks up
				    // "intro_en".
				    String encode = Path.GetFileNameWithoutExtension(audioClipPath) + (externAudioClip.suffix ? appendString : String.Empty);
						audioClip = (AudioClip)assetBundles.GetAsset(encode,false);
				}
			} else {
			    if (externAudioClip.m_fixedValue != null) {
					audioClip = externAudioClip.m_fixedValue;
				} else {
					audioClipPath = externAudioClip.m_defaultAudioClipPath;
				}
				if (found && audioClip == null && !String.IsNullOrEmpty (audioClipPath)) {
				    String encode = Path.GetFileNameWithoutExtension(audioClipPath) + (externAudioClip.suffix ? appendString : String.Empty);
						audioClip = (AudioClip)assetBundles.GetAsset(encode,false);
				}
			}				
			
			return audioClip;
		}
    
	public void destroy() {
		m_fixedValue = null;
		m_externData = null;
	}
        public static void setAppendString(string str) {
            appendString = str;
        }

        public void setExternData (ExternAudioClipData eacd) {
            m_externData = eacd;
        }

        public static implicit operator string(ExternAudioClip a_source){
			if (a_source.m_extern) {
				string retour = null;
				if (a_source.m_externData != null
				    && !string.IsNullOrEmpty (a_source.m_externDataKey)
				    && (a_source.m_externData.Get (a_source.m_externDataKey, out retour))) {
					
					return retour;
				}
				return null;
			} else {
				// In fixed mode the string is the clip object's name, not a path.
				return a_source.m_fixedValue != null ? a_source.m_fixedValue.name : null;					
			}
		}
}
