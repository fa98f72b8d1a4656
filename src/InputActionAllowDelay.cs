/*
 * Element of GameController's serialized inputActionAllowDelay list; nothing reads its content.
 */
[System.Serializable]
public class InputActionAllowDelay
{
}
