/*
 * A ScriptableObject holding private serialized paths, a name, a language ID and a list of Sound
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioLibraryBackupData : ScriptableObject
{
	[SerializeField]
	private string objectPath;
	[SerializeField]
	private string objetName;
	[SerializeField]
	private string langID;
	[SerializeField]
	private string dataPath;
	[SerializeField]
	private List<Sound> sounds;
}
