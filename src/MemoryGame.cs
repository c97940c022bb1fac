/*
 * Base class for the mini-games. A subclass lays out its objects in Start after calling
 * base.Start, and this class then runs the round through the Look, Hint and Answer phases in
 * Update. It checks taps against correctAnswers in order and shows the result. When a round
 * finishes, it clears the stage and destroys itself, handing control back to GameManager for the
 * menu or the next level. The static current lets the timer report a timeout to the active game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MemoryGame : MonoBehaviour {
	
	public static MemoryGame current;
	
	
	
	protected Phases _currentPhase;
	public enum Phases{
		Menu,
		Look,
		Hint,
		Answer,
		Result
	};
	
	public int difficulty;
	
	protected string hint = string.Empty;
	/// <summary>
	/// Expected answers in the order they must be given; the list is created in Start, so
	/// subclasses fill it only after base.Start.
	/// </summary>
	protected List<int> correctAnswers;
	protected string answerSprite = string.Empty;
	public float secondsAllowed;
	/// <summary>
	/// Multiplies secondsAllowed in Classic only; subclasses must set it before calling base.Start.
	/// </summary>
	protected float allowTimeModifier = 1.0f;

	protected bool _allowInput = true;
	protected float startTime;
	
	
	/// <summary>
	/// Outside Classic the look time is forced to 0.35 s, whatever GameManager chose. In Classic,
	/// WrongCard at difficulty 0 gets 2.5 * 1.15 = 2.875 s.
	/// </summary>
	protected virtual void Start () {
		current = this;
		
		calculatorLabel = GameObject.Find("CalculaorDisplay").GetComponent<UILabel>();
		calculatorLabel.text = string.Empty;
		
		correctAnswers = new List<int>();
		
		if(GameManager.gameMode == GameMode.Classic)
			secondsAllowed *= allowTimeModifier;
		else{
			secondsAllowed = 0.35f;
		}
			
		_currentPhase = Phases.Look;		
		
		startTime = Time.time;
		
		UIFrontpage.ToggleMenu("MainMenu", false);
		
		if(GameManager.gameMode == GameMode.Classic)
			AdsManager.IncrementInterstitialAdCounter();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Look ends on timeout in every mode, and on a tap only in Classic.
		if(_currentPhase == Phases.Look && Time.time - startTime > secondsAllowed){
			_currentPhase = Phases.Hint;
			StartCoroutine("ShowHint");
		}
		
		if(Input.GetMouseButtonUp(0) && _allowInput){
			if(_currentPhase == Phases.Look){
				if(GameManager.gameMode == GameMode.Classic){
					_currentPhase = Phases.Hint;
					StartCoroutine("ShowHint");
				}
			}
			else if(_currentPhase == Phases.Hint){
				// HideQuestion switches the phase to Answer first, so a cover tapped on this same
				// click is checked as an answer.
				HideQuestion();
				RaycastHit hit = new RaycastHit();
				if(Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)){
					string tag = hit.collider.tag;
					if(tag == "Covers"){
						int answer = -1;
						Destroy(hit.collider.gameObject);
						if(int.TryParse(hit.collider.transform.parent.name,out answer)){
							CheckAnswer(answer);
						}
					}
				}				
			}
			
			else if(_currentPhase == Phases.Result){
				HideResult();
			}
			
			else if(_currentPhase == Phases.Answer){
				RaycastHit hit = new RaycastHit();
				if(Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)){
					string tag = hit.collider.tag;
					if(tag == "Covers" || tag == "Button"||tag== "Card"){
						int answer = -1;
						bool hasAnswer = false;
						// Covers carry the answer in their parent's name, calculator buttons in
						// their own name once "Calc" is removed, and cards in their own name.
						if(tag == "Covers"){
							Destroy(hit.collider.gameObject);
							hasAnswer = int.TryParse(hit.collider.transform.parent.name, out answer);
						}
						else if(tag == "Button"){
							string itemName = hit.collider.transform.name.Replace("Calc", string.Empty);
							hasAnswer = int.TryParse(itemName, out answer);
							calculatorLabel.text += answer;
						}
						else if(tag == "Card"){
							hasAnswer = int.TryParse(hit.collider.transform.name, out answer);
						}
						if(hasAnswer){
							CheckAnswer(answer);
						}
					}
				}
			}
		}
	}
	
	
	
	
	protected virtual void ShowAnswer(){}
	protected virtual void HideAnswer(){}
	public void CallShowResultCoroutine(bool isWon){
		StartCoroutine(ShowResult(isWon));
	}
	/// <summary>
	/// Blocks taps for the rest of the round. After one second it hides the result, unless the
	/// phase has already been set to Menu.
	/// </summary>
	IEnumerator ShowResult(bool isWon){
		_allowInput = false;
		
		ShowAnswer();
		UIHint.SetAnswer(false, string.Empty);
		
		string txt;
		if(isWon){
			txt = "LEVEL PASSED!";
			UIHint.SetColorBand(new Color(0.36f, 0.75f, 0.55f));
			GameManager.LevelUp();
			
			if(GameManager.gameMode == GameMode.Extreme){
				TimeManager.IncrementTime();
			}
		}
		else{
			txt = "FAILED!";
			if(GameManager.gameMode == GameMode.Extreme){
				txt = "GAME OVER!";
			}
			UIHint.SetColorBand(new Color(0.82f, 0.35f, 0.35f));
		}
		
		UIGameModeSwitcher.CheckExtremeModeUnlocked();
		
		UIHint.SetHint(txt);
		UIHint.PlayAnimation(true);
		
		// Ads show on every Classic result but in extreme only on a loss, so an extreme winning
		// streak runs without interruption.
		if(GameManager.gameMode == GameMode.Classic || !isWon)
		{
			AdsManager.ShowInterstitialAd(false);
		}
		
		if(GameManager.gameMode == GameMode.Classic && !isWon){
			GameManager.AddFailedCount();			
		}
		
		yield return new WaitForSeconds(1);
		if(_currentPhase == Phases.Menu)
			yield break;

		HideResult(isWon);
	}
	
	void HideResult(){
		DoHideResult();
		
		if(GameManager.gameMode == GameMode.Classic){
			UIFrontpage.ToggleMenu("MainMenu", true);
		}
		else{
			GameManager.CreateLevel();
		}
	}
	/// <summary>
	/// Classic results and extreme losses return to the menu. An extreme loss also resets the
	/// extreme level and marks the next level as first, so the timer restarts. An extreme win
	/// reopens GameManager.allowInput and schedules the next level on GameManager, because this
	/// component is being destroyed.
	/// </summary>
	void HideResult(bool isWon){
		DoHideResult();
		
		
		
		if(GameManager.gameMode == GameMode.Classic || !isWon){
			if(GameManager.gameMode == GameMode.Extreme){
				ScoreManager.ResetCurrentExtremeLevel();
				GameManager.isFirstExtremeLevel = true;
			}
			UIFrontpage.ToggleMenu("MainMenu", true);
			UIFrontpage.UpdateMenu();
		}
		else{
			GameManager.allowInput = true;
			GameManager.WaitAndCreateLevel(0.5f);
		}
	}
	
	/// <summary>
	/// Destroy is deferred to the end of the frame, so the callers' code after this still runs.
	/// </summary>
	void DoHideResult(){
		_currentPhase = Phases.Menu;
		
		HideAnswer();
		UIHint.PlayAnimation(false);
		
		Transform stage = GameObject.Find("GameStage").transform;
		foreach(Transform tran in stage){
			Destroy(tran.gameObject);
		}
		Destroy(this);		
	}
	
	/// <summary>
	/// Started by name so that StopShowHintCoroutine can stop it by name. It removes display-only
	/// objects, shows the covers and hides the cards, then after 1.5 s moves to Answer unless a tap
	/// already did.
	/// </summary>
	IEnumerator ShowHint(){
		if(this is HowManyMMs){
			UIHint.SetAnswer(true, answerSprite);
		}
		else{
			UIHint.SetAnswer(false, string.Empty);
		}
		
		foreach(GameObject display in GameObject.FindGameObjectsWithTag("DisplayOnly")){
			Destroy(display.gameObject);
		}		
		
		foreach(GameObject cover in GameObject.FindGameObjectsWithTag("Covers")){
			cover.GetComponent<UISprite>().enabled = true;
		}
		foreach(GameObject card in GameObject.FindGameObjectsWithTag("Card")){
			card.GetComponent<UISprite>().enabled = false;
		}
		
		UIHint.SetColorBand(new Color(0.75f, 0.75f, 0.36f));
		UIHint.SetHint(hint);
		UIHint.PlayAnimation(true);
		UIFrontpage.ToggleHintRemover(true);
		yield return new WaitForSeconds(1.5f);
		
		if(_currentPhase == Phases.Hint){
			HideQuestion();
		}
	}
	
	public void StopShowHintCoroutine(){
		StopCoroutine("ShowHint");
		if(_currentPhase == Phases.Hint){
			HideQuestion();
		}
	}
	
	protected virtual void HideQuestion(){
		UIHint.PlayAnimation(false);
		UIFrontpage.ToggleHintRemover(false);
		_currentPhase = Phases.Answer;
	}
	
	/// <summary>
	/// int.Parse throws a FormatException on non-numeric text.
	/// </summary>
	public virtual void CheckAnswer(string userAnswer){
		TimeManager.instance.StopTimer();
		CheckAnswer(int.Parse(userAnswer));
	}
	
	/// <summary>
	/// Ignored outside the Answer phase. A right answer removes the head of the list, and the last
	/// right answer wins; any wrong answer loses at once. With NumberSequence 1..4, tapping 1, 2, 3
	/// removes them and 4 wins, while 1 then 3 fails.
	/// </summary>
	public virtual void CheckAnswer(int userAnswer){
		if(_currentPhase == Phases.Answer){
			if(userAnswer == correctAnswers[0]){
				if(correctAnswers.Count == 1){
					StartCoroutine(ShowResult(true));
				}
				else{
					correctAnswers.RemoveAt(0);		
				}
			}
			else{
				if(GameManager.gameMode == GameMode.Extreme)
					TimeManager.instance.StopTimer();
				StartCoroutine(ShowResult(false));
			}
		}
	}
	
	public void DoDebugWin(){
		StartCoroutine(ShowResult(true));
	}
	
	IEnumerator EnableInput(){
		yield return new WaitForSeconds(0.2f);
		_allowInput = true;
	}
	
	List<Vector2> availablePos = new List<Vector2>();
	/// <summary>
	/// Builds a grid of floor(8 * screenRatio) by 8 free cells; a ratio of 1.5 gives 12 x 8 = 96
	/// cells.
	/// </summary>
	protected void EmptyPositionMap(){
		int x =Mathf.FloorToInt(8.0f*GameManager.screenRatio);
		int y = 8;
		availablePos = new List<Vector2>();
		for(int i = 0; i<x;i++){
			for(int j=0; j<y;j++){
				availablePos.Add(new Vector2(i,j));
			}
		}
	}
	
	
	/// <summary>
	/// Each call takes a random free cell and removes it, so no two objects share a cell; the list
	/// must not be empty. Cell x 3 with ratio 1.5 gives 100 * (1.5 + 1) - 300 = -50, and cell y 3
	/// gives 250 - 200 = 50; both are then clamped inside the stage.
	/// </summary>
	protected GameObject InstantiateAndLocate(string prefabName){
		int rand = Random.Range(0, availablePos.Count);
		Vector3 position = availablePos[rand];
		availablePos.RemoveAt(rand);
		
		position.x = 100 * (position.x/2 + position.x%2) - 800 *GameManager.screenRatio /4;
		position.y = 100 * (position.y/2 + position.y%2) -200;
		position.x = Mathf.Clamp(position.x, -800*GameManager.screenRatio/2+50, 800*GameManager.screenRatio/2-50);
		position.y = Mathf.Clamp(position.y, -350, 350);

		
		GameObject gameObject =NGUITools.AddChild(GameObject.Find("GameStage"), Resources.Load<GameObject>(prefabName));
		gameObject.transform.localPosition = position;
		
		return gameObject;
	}
	
	UILabel calculatorLabel;
};
