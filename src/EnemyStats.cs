/// <summary>
/// Combat stats marked as enemy type, starting with one life.
/// </summary>
[System.Serializable]
public class EnemyStats : CharacterCombatStats
{
	
	public EnemyStats ()
	{
		type = CharacterType.ENEMY;
		lives = 1;
	}
	
	
}
