/*
 * Runs a memory round: a random number in comma-separated groups is shown on a note, then answered
 * on a calculator menu; the digit count, the variety of digits and the allowed time all grow with
 * difficulty.
 */
using System;
using UnityEngine;

public class CallMeMaybe : MemoryGame
{
	protected override void Start ()
	{
		// Integer division adds 0.01 seconds for each full 3 difficulty levels: difficulty 7 adds
		// 0.02.
		secondsAllowed += difficulty / 3 * .01f;

		base.Start();
		DoNumberSequence();
		
		hint = "Call me maybe";
	}
	
	void DoNumberSequence()
	{
		// Only the first resultIndexRange entries of this order can be drawn, so low difficulties
		// use fewer distinct digits.
		int[] possibleResults = {1,3,5,0,2,4,8,9,7,6};

		int gameResultLength = 0;

		if (GameManager.gameMode == GameMode.Classic) {
			// Classic mode at difficulty 7 gives 5+7/4=6 digits. Other modes grow twice as fast.
			gameResultLength = 5 + difficulty / 4;
		}
		else {
			gameResultLength = 5 + difficulty / 2;			
		}

		gameResultLength = Mathf.Clamp( gameResultLength, 5, 27 );

		// Difficulty 7 gives 3+1+2=6, drawing from 1,3,5,0,2,4; the clamp keeps at least 4 digits
		// and stays inside the array.
		int resultIndexRange = 3 + difficulty % 3 + difficulty / 3;
		resultIndexRange = Mathf.Clamp( resultIndexRange, 4, 10 );

		GameObject note = NGUITools.AddChild(GameObject.Find("GameStage"), Resources.Load<GameObject>("NumberNote"));
		UILabel lbl = note.GetComponentInChildren<UILabel>();
		
		for (int i=0;i<gameResultLength;++i) {
			int resultIndex = UnityEngine.Random.Range(0, resultIndexRange);
			correctAnswers.Add(possibleResults[resultIndex]);

			if (i != 0) {
				// Commas group digits in threes from the right: with 7 digits the first group has
				// 7%3=1, so commas go before i=1 and i=4, giving the shape 1,234,567.
				if (i == gameResultLength % 3 || ((i - gameResultLength % 3) % 3) == 0) {
					lbl.text += ",";
				}
			}
			lbl.text += correctAnswers[i];
		}
	}
	
	protected override void HideQuestion()
	{
		base.HideQuestion();
		
		UIFrontpage.ToggleMenu( "Calculator", true );
	}
	
	/// <summary>
	/// Does not call the base ShowAnswer; it only closes the calculator.
	/// </summary>
	protected override void ShowAnswer()
	{
		UIFrontpage.ToggleMenu( "Calculator", false );
	}
}
