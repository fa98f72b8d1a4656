/*
 * Registers this object with its checkpoint; the validation callback then sets the object active.
 */
using UnityEngine;
[System.Serializable]
public class DisableOnCheckpoint : MonoBehaviour
{
	public CheckPoint checkpoint;
	void Start () 
	{
		if(checkpoint != null) checkpoint.RegisterGameObject(gameObject);
	}
	void OnCheckPointValidation(CheckPoint chk)
	{
		// Runs for whichever checkpoint sends the message, because the argument is not checked.
		gameObject.SetActive( true );
	}
}
