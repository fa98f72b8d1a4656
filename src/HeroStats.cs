using UnityEngine;

[System.Serializable]
public class HeroStats : CharacterCombatStats
{
	[HideInInspector]public int boughtLives = 0; //upgrades can add extra lives, for example. Hero.current.RemoveLife occurs before healthbar, so we have to add here

	public HeroStats ()
	{
		type = CharacterType.HERO;
	}
	
	public int totalLives{
		get{
			return lives + boughtLives;
		}
	}

	public void RemoveLife(){
		if(lives > 0){
			lives--;
		}else if(boughtLives > 0){
			boughtLives--;
		}else{
			boughtLives = 0;
		}
	}
}
