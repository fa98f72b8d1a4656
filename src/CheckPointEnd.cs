/*
 * Collects validations from its listed checkpoints, which point back to it after Start. Once that
 * many distinct checkpoints have reported, it sends OnCheckPointEnd on its own GameObject, one
 * time only.
 */
using UnityEngine;

public class CheckPointEnd : MonoBehaviour {

	public CheckPoint[] checkpoints;
	private int counter;
	private System.Collections.Generic.HashSet<CheckPoint> validated = new System.Collections.Generic.HashSet<CheckPoint>();
	private bool triggered;


	void Start () {
		// register self with checkpoints
		foreach(CheckPoint c in checkpoints){
			if(c != null)
				c.checkPointEnd = this;
		}
	}

	public void OnCheckPointValidation(CheckPoint checkpoint){

		Debug.Log(checkpoint.ToString() + " is done. ");

		// The HashSet stops repeated validations of one checkpoint from counting twice.
		if(validated.Add(checkpoint)) counter++;
		if(!triggered && checkpoints != null && counter >= checkpoints.Length){
			// send end signal
			gameObject.SendMessage("OnCheckPointEnd", null, SendMessageOptions.DontRequireReceiver);
			triggered = true;
		}
	}
}
