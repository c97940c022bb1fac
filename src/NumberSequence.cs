/*
 * Builds the ordering mini-game: numbered buttons 1..count are scattered on the grid and must be
 * tapped in ascending order once their numbers are covered.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumberSequence : MemoryGame {

	protected override void Start () {
		EmptyPositionMap();
		
		base.Start();
		
		DoNumberSequence();
	}
		
	void DoNumberSequence(){
		
		int count = 0;
		if(GameManager.gameMode == GameMode.Classic){
			count= 4 + difficulty / 2;
		}
		else{
			count = 4 + difficulty;
		}
		
		// Each number beyond four adds 0.05 s of look time, so count 10 adds 0.3 s. Because this
		// runs after base.Start, the extra time is also added on top of the 0.35 s forced outside
		// Classic.
		count = Mathf.Clamp(count, 4, 16);
		secondsAllowed += (count-4)*0.05f;
		hint = "Numerical Order";
		
		List<GameObject> numbers = new List<GameObject>();
		for(int i = 1;i<count+1;i++){
			correctAnswers.Add(i);
			
			GameObject number = InstantiateAndLocate("Button");
			numbers.Add(number);
			
			// The name carries the value that a tapped cover's parent reports to CheckAnswer.
			number.name = string.Empty+i;
			
			foreach(Transform child in number.transform){
				// The cover stays hidden while the numbers are being memorized.
				if(child.name == "NumberCover"){
					child.GetComponent<UISprite>().enabled = false;
				}
				else if(child.name == "Number"){
					UILabel label = child.GetComponent<UILabel>();
					label.text = i.ToString();
					
					if(GameManager.gameMode == GameMode.Extreme)
						label.color = Color.white;
					
				}
			}
		}

	}	
}
