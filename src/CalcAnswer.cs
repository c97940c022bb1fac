/*
 * Passes this object's name as the chosen answer to the MemoryGame component on the game manager's
 * object.
 */
using UnityEngine;

public class CalcAnswer : MonoBehaviour
{
	public void Answer()
	{
		MemoryGame gm = GameManager.instance.GetComponent<MemoryGame>();
		
		gm.CheckAnswer( name );
	}
}
