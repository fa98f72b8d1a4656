using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

[System.Serializable]
public class CheckPoint : MonoBehaviour {
	public enum CheckPointCheckType{
		BOOLTRUE,
		OBJNULL,
	}
	public string checkPointName;

	public Component component;
	public bool checkForComponentValue;
	public CheckPointCheckType checkType;
	public string propertyName;

	[Header("Children CheckPoints :")]
	public CheckPoint[] children;

	public bool enableMultipleActivation;

	[HideInInspector]
	public bool isActivated;

	[HideInInspector]
	public CheckPointEnd checkPointEnd;

	#region exposed classes

	// used for looking through the master list outside of this class.
	public static List<CheckPoint> masterList = new List<CheckPoint>();
	#endregion

	#region private var
	private List<GameObject> registeredObjects = new List<GameObject>();
	private FieldInfo propinfo;

	public bool breakCurrentCalls = false;
	#endregion

	protected virtual void Awake(){ 
		if(!string.IsNullOrEmpty(this.propertyName) && checkForComponentValue){
			propinfo = this.component.GetType().GetField(this.propertyName);
			if(propinfo == null){
				this.checkForComponentValue = false;
				Debug.Log("[CheckPoint] could not find property " + propertyName);
			}
		}else{
			checkForComponentValue = false;
		}

		// I like keeping a master list :)
		masterList.Add(this);
	}

	void OnDestroy(){
		if(masterList != null)
			masterList.Remove(this);

		Deactivate();
	}

	public void Deactivate(){
		// disable everything
		this.checkForComponentValue = false;
		breakCurrentCalls = true;

		registeredObjects.Clear();

		// deactivate reference.
		checkPointEnd = null;
	}

	protected virtual void Start(){
		
	}

	protected virtual void Update(){
		if(!checkForComponentValue)
			return;

		if(component == null)
			return;

		if(propinfo == null)
			return;

		// for optimization, and since we are never sure when developers may have 
		// referenced a property in a start function, we configure this check in the
		// Awake() step.

		// if already activated and multiple activation not allowed, return
		if(isActivated && !enableMultipleActivation)
			return;

		switch(checkType){
			case (CheckPointCheckType.BOOLTRUE) :
				if((bool)propinfo.GetValue(component)){
					OnCheckPointDone(this);
				}
				break;
			case (CheckPointCheckType.OBJNULL) :
				if(propinfo.GetValue(component) == null){
					OnCheckPointDone(this);
				}
				break;
			default:

				break;
		}
	}

	public virtual void RegisterGameObject(GameObject go){
		registeredObjects.Add(go);
	}

	public virtual void Reset(){
		checkForComponentValue = true;
	}

	public virtual void OnCheckPointDone(MonoBehaviour activator = null){

		if(isActivated && !enableMultipleActivation)
			return; // this checkpoint has already been cleared.


		// setting this to false ensures that events are processed up till this point.
		breakCurrentCalls = false;

		CheckPoint parent = null;
		if(activator is CheckPoint){
			parent = activator as CheckPoint;
		}

		this.checkForComponentValue = false;
		isActivated = true;

		if(checkPointEnd != null){
			checkPointEnd.OnCheckPointValidation(this);
		}

		List<GameObject> registeredObjs = new List<GameObject>(registeredObjects);
		// pass on the call to registered objects.
		foreach(GameObject go in registeredObjs){
			go.SendMessage("OnCheckPointValidation", this, SendMessageOptions.DontRequireReceiver);
			if(breakCurrentCalls){
				break;
			}
		}
		
		// do children
		if(children != null){
			foreach(CheckPoint child in children){
				if(child == null)
					continue;

				// not ready for this child checkpoint
				if(child.checkForComponentValue)
					continue;

				child.OnCheckPointDone(this);
				
			}
		}


		registeredObjs.Clear();
		registeredObjects.Clear();
	}
}
