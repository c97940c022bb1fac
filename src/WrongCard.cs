/*
 * Builds the spot-the-extra-card mini-game. Distinct random cards are laid out in centered rows,
 * with the last one hidden. All cards are then hidden for the hint. When answering starts, they
 * reappear in shuffled positions, so the player must find the one not seen before.
 */
using UnityEngine;
using System.Collections.Generic;

public class WrongCard : MemoryGame {

	
	protected override void Start () {
		// Set before base.Start, which applies it to the Classic look time.
		allowTimeModifier = 1.15f;
		
		base.Start();
		DoWrongCard();
	}
	
	void DoWrongCard(){
		int count = 0;
		if(GameManager.gameMode == GameMode.Classic){
			count = 4 + difficulty / 3;
		}
		else{
			count= 4 + difficulty/2;
		}

		int offset = 10;
		// With ratio 1.5, (1200 - 10) / 106 floors to 11, minus 1 gives 10. For rows, 790 / 138
		// floors to 5, minus 1 gives 4, so count is capped at 40. A row fills until cols passes
		// eachRowCards, so each row holds eachRowCards + 1 cards.
		int eachRowCards =  Mathf.FloorToInt((800*GameManager.screenRatio-offset)/(96+offset))-1;
		int totalRows = Mathf.FloorToInt((800-offset)/(128+offset))-1;
		int totalCards = eachRowCards*totalRows;
		count = count>totalCards? totalCards:count;
		
		List<int> card_ids = new List<int>();
		for(int i =0;i<52;i++){
			card_ids.Add(i);
		}
		string[] type = new string[]{"spade","heart","diamond","club"};
		// The start x centers the first row, and the start y lifts the block by half its height,
		// using the integer number of extra rows. Count 5 gives x = -212 and y = 0.
		float x = - (((count-1 > eachRowCards )? eachRowCards:count-1)*(96+offset) /2);
		float y = (Mathf.Floor((count-1)/(eachRowCards+1))*(128+offset/2))/2;
		int cols = 0;
		int rows = 0;
		for(int i = 0;i < count;i++){
			int rand = Random.Range(0, card_ids.Count);
			int id = card_ids[rand];

			card_ids.RemoveAt(rand);
			
			string typeName = type[id/13];
			// Suit comes from id / 13 and rank from (id + 1) % 13 + 1, so id 0 gives 2, id 11
			// gives 13 and id 12 gives 1.
			int n = (id+1)%13+1;
			
			GameObject gameCard = Instantiate(Resources.Load("PokerCard")) as GameObject;
			gameCard.name = id.ToString();
			gameCard.transform.parent = GameObject.Find("GameStage").transform;
			gameCard.transform.localPosition = new Vector3(x + (cols++) * (96 + offset),y+(128+offset/2)*rows,0);
			gameCard.transform.localScale = new Vector3(96.0f,128.0f,1);
			
			if(cols > eachRowCards){
				rows--;
				cols = 0;
			}
			
			gameCard.GetComponent<UISprite>().spriteName = typeName + " (" + n +")";
			// The last card placed is the answer; it stays invisible during Look and is named by
			// its id for the tap check.
			if(i == count-1){
				correctAnswers.Add(id);
				gameCard.GetComponent<UISprite>().enabled = false;
			}
		}		
		hint = "Find the Extra Card";
	}

	
	/// <summary>
	/// Each card is made visible, then swaps world positions with a random card, possibly itself.
	/// </summary>
	void ShuffleDisplayCards(){
		GameObject[] cards = GameObject.FindGameObjectsWithTag("Card");
		foreach(GameObject card in cards){
			card.GetComponent<UISprite>().enabled = true;
			Vector3 originalPosition = card.transform.position;
			GameObject randomCard = cards[Random.Range(0, cards.Length)];
			card.transform.position = randomCard.transform.position;
			randomCard.transform.position = originalPosition;
		}
	}



	protected override void HideQuestion(){
		base.HideQuestion();

		ShuffleDisplayCards();
	}	


	protected override void HideAnswer ()
	{
		GameObject.Find(correctAnswers[0].ToString()).transform.localPosition -= Vector3.up*30;
	}

	/// <summary>
	/// Lifts the answer card 30 units to reveal it; HideAnswer undoes the shift.
	/// </summary>
	protected override void ShowAnswer ()
	{
		GameObject.Find(correctAnswers[0].ToString()).transform.localPosition +=  Vector3.up*30;
	}
	

	

}
