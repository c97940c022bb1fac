/*
 * Runs the extreme-mode countdown on a label: Restart sets a fresh deadline, IncrementTime pushes
 * it back after each win, and reaching the deadline reports a loss to MemoryGame.current.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour {
	
	public static TimeManager instance;
	bool _isEnabled;
	float _endingTime = -1;
	
	UILabel _timeLabel;
	
	public int secondsStarting = 10;
	public int secondsAddedPerGame = 5;
	
	/// <summary>
	/// Only pauses updates; the deadline keeps its value, so time spent while stopped still counts
	/// once IncrementTime re-enables the timer.
	/// </summary>
	public void StopTimer(){
		_isEnabled =false;
	}
	
	void Awake(){
		instance = this;
		_timeLabel = GetComponent<UILabel>();
	}
	
	void Update(){
		if(!_isEnabled)
			return;
		// A value of -1 means no deadline. Disabling before the report keeps the loss from firing
		// again on later frames.
		if(_endingTime > 0){
			if(_endingTime <= Time.time){
				_endingTime = -1;
				_timeLabel.text = "Time left: "+0.ToString("F");
				_isEnabled =false; //// !important
				MemoryGame.current.CallShowResultCoroutine(false);
			}
			else{
				_timeLabel.text = "Time left: "+(_endingTime - Time.time).ToString("F");
			}
		}
	}
	public static void Restart(){
		instance._isEnabled = true;
		instance._endingTime = Time.time + instance.secondsStarting;
	}
	
	public static void IncrementTime(){
			instance._isEnabled = true;
			instance._endingTime += instance.secondsAddedPerGame;
	}
}
