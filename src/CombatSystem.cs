/*
 * Scene-level front end to the enemy combat queues. Awake stores the instance in the static
 * current. The Start methods pick a queue and forward its completion to this object's onComplete,
 * and Exit and Stop halt it. HitCurrentEnemy delays a hit through a coroutine, keeping
 * blakeAttacking true while it waits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CombatSystem : MonoBehaviour
{

		/// <summary>
		/// This reads the queue-side static, so it reflects any running queue, not only one started
		/// here.
		/// </summary>
		static public bool isRunning{
				get{
						return EnemyCombatQueue.current != null;
				}
		}

		public delegate void CombatSystemEvent ();

		public CombatSystemEvent onComplete;
		
		public EnemyCombatQueue currentQueue;
		public bool blakeAttacking = false;
	
		static public CombatSystem current;
	
		void Awake ()
		{
				current = this;
		}
	
		public void HitCurrentEnemy (float delay)
		{
				StartCoroutine (enemyHitDelay (delay));
		}

		IEnumerator enemyHitDelay (float delay)
		{
				if (currentQueue.currentCombatStepType != CombatSequenceStepType.PUSHBACK) {
						blakeAttacking = true;
				}
		
				if (delay > 0) {
						yield return new WaitForSeconds (delay);
				}

				if (currentQueue) {
						currentQueue.hitCurrentEnemy ();
				}

				blakeAttacking = false;
		}
	
		public void StartQueue (EnemyCombatQueue enemyCombatQueue)
		{
				if(!EnemyCombatQueue.list.Contains(enemyCombatQueue)){
						return;
				}
				currentQueue = enemyCombatQueue;
		
				// Each call adds another handler to the queue, even if its StartQueue then returns
				// early, so repeated starts make onComplete fire several times.
				currentQueue.onComplete += delegate {
						if (onComplete != null) {
								onComplete ();
						}
				};
		
				currentQueue.StartQueue ();
		}
	
		public EnemyCombatQueue GetRandomQueue ()
		{
			return EnemyCombatQueue.list [Random.Range (0, EnemyCombatQueue.list.Count)];
		}
	
		public void StartRandom ()
		{
				currentQueue = GetRandomQueue ();
		
				currentQueue.onComplete += delegate {
						if (onComplete != null) {
								onComplete ();
						}
				};
		
				currentQueue.StartQueue ();
		}
		
		public void Exit(bool nullify = true){
				if(currentQueue == null){
						return;
				}
			
				currentQueue.Exit(nullify);
			
				// With nullify false the queue's coroutine stops, but both current references stay
				// set.
				if(nullify){
						currentQueue = null;
				}
		}
		
		public void Stop(){
				if(currentQueue == null){
						return;
				}
		
				currentQueue.StopQueue();
				currentQueue = null;
		}
	
	
}
