/*
 * Builds the counting mini-game: candies are split into several differently colored stacks
 * scattered over the position grid, and the player enters on the calculator how many have the
 * color shown with the hint.
 */
using UnityEngine;
using System.Collections.Generic;

public class HowManyMMs : MemoryGame {
	
	string sprite;

	
	protected override void Start () {
		EmptyPositionMap();
		
		base.Start();
		DoMM();
	}
	
	/// <summary>
	/// Stack 0 uses answerSprite, and its size is the single correct answer. Each later stack takes
	/// a new color removed from the list, and the second-to-last iteration sets the last stack to
	/// whatever remains. Example: number 5 gives 3 stacks of 1, 1 and the remaining 3.
	/// </summary>
	void DoMM(){
		int number;

		if(GameManager.gameMode == GameMode.Classic){
			number = 5 + difficulty/2;
		}
		else{
			number = 5 + difficulty;
		}

		number = Mathf.Clamp(number, 5, 16);
		
		int stacks = number / 3;
		stacks = Mathf.Clamp(stacks, 3, 8);
		
		List<string> MMSprites = new List<string>(new string[]{
			"mm_red",
			"mm_yellow",
			"mm_green",
			"mm_blue",
			"mm_orange",
			"mm_purple",
			"mm_grassgreen",
			"mm_brown"
		});
		
		answerSprite = MMSprites[Random.Range(0,MMSprites.Count)];
		sprite = answerSprite;
		MMSprites.Remove(answerSprite);
		
		int k = Random.Range(1, number - stacks);
		correctAnswers.Add(k);
		List<GameObject> mms = new List<GameObject>();
		for(int i=0;i<stacks;i++){
			for(int j=0;j<k;j++){
				GameObject mm = InstantiateAndLocate("M&M");
				mms.Add(mm);
				UISprite mm_sprite = mm.GetComponent<UISprite>();
				mm_sprite.spriteName = sprite;
				mm_sprite.MakePixelPerfect();
			}
			number -= k;
			k = i == (stacks-2) ? number:Random.Range(1, number - stacks + 1+i);

			if(MMSprites.Count > 0){
				sprite = MMSprites[Random.Range(0,MMSprites.Count)];
				MMSprites.Remove(sprite);
			}
		}
		
		hint = "How many              ?";
	}
	
	/// <summary>
	/// Answers arrive through the calculator buttons during the Answer phase.
	/// </summary>
	protected override void HideQuestion(){
		base.HideQuestion();
		UIFrontpage.ToggleMenu("Calculator", true);
	}
	
	protected override void ShowAnswer ()
	{
		UIFrontpage.ToggleMenu("Calculator", false);
	}
	

	

}
