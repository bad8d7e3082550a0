/*
 * Draws the game's immediate-mode GUI as a state machine keyed on show. The states are the start
 * screen with a random tip, the score panel during play, the how-to-play screen, and an end state
 * that draws nothing. Start either jumps straight into play or begins the title fade. OnGUI
 * applies the fade alpha and dispatches to one drawing method. GameOver and SendScores are
 * coroutines: the first finishes the level and saves, and the second posts leaderboard data and
 * puts the server's ranks in textRank.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameGUI : MonoBehaviour
{
	public int show=0; // 0= start, 1 = playing, 2 = instructions, 3 = end of game
	public TextAsset introText;
	public string intro; // randomized text
	public GUITexture howToPlay;
	public GUIStyle styleSmall;
	public string textRank="";
	
	private GUIStyle styleSmallRight;
	private GUIStyle styleSmallCentered;
	
	/// <summary>
	/// Alpha applied to GUI.color in every OnGUI call and raised from 0 to 1 by FadeIn.
	/// </summary>
	private float a = 1.0f;
	private bool showButtons = false;
	
	public void Start()
	{
		// because our style changes per individual element.
		styleSmallRight = new GUIStyle(styleSmall);
		styleSmallRight.alignment=TextAnchor.MiddleRight;

		styleSmallCentered = new GUIStyle(styleSmall);
		styleSmallCentered.alignment=TextAnchor.MiddleCenter;

		OldMessage.instance.Listen("gameloop", gameObject);

		string[] allLines;
		// Splits on the first character of "\n" and picks one line. Random.Range with ints
		// excludes its upper bound, so every index from 0 to Length-1 can be chosen.
		allLines=introText.text.Split("\n"[0]);
		intro=allLines[Random.Range(0, allLines.Length)];
		
		if (GlobalGame.skipIntro)
		{
			show = 1;
			// PlayGame runs as a coroutine on the GameLevel object rather than on this one.
			GameLevel.instance.StartCoroutine(GameLevel.instance.PlayGame());
		}
		else
		{
			show=0;
			StartCoroutine(FadeIn());
		}
	}

	/// <summary>
	/// Shows a placeholder rank text, waits 2.5 seconds, then computes bonuses, switches to the end
	/// state, shows the summary, saves the profile and sends the level log, in that order.
	/// </summary>
	public IEnumerator GameOver()
	{
		textRank = "(Sending scores to server...)";

		yield return new WaitForSeconds(2.5f);

		ScoreManager.use.CalculateBonuses();

		show = 3;
		EvvivanGameSummary.Show();
		
		Evvivan.instance.SaveProfile();

		ScoreKeeper.instance.SendLevelLog();
	}

	public IEnumerator SendScores()
	{
		EvvivanForm form;
		form = Evvivan.GetForm();
		form.AddField("mode", 1); // 1 = new leaderboard format

		GlobalScore.instance.SaveLeaderboards(form); // save all scores locally, including Global if Steam
			
		string scoreString = "";
		// Each row is followed by a pipe, so two rows give "row1|row2|".
		foreach(DataScoreLog row in GlobalScore.instance.scoreLog)
			scoreString = scoreString + row.GetString() + "|";

		form.AddField("scorelog", scoreString);
		
		/* send me off to the server, and return whatever the
		   server has to return */
		WWW serverResponse;
		serverResponse=form.Submit("raptor_new_leaderboard");
		yield return serverResponse;

		if (serverResponse.error!=null)
			{
				textRank = "(Connection error.)";
			}
		else
		{
			// The daily and all-time ranks are read from the second and third response lines.
			string[] info=form.GetLines();
			
			if (form.OK())
			{
			   // Show rank from server!
				textRank = string.Format("Daily Rank: {0}  |  All-Time Rank: {1}", info[1], info[2]);
			}
			else
			{
				textRank = "(Connection error.)";
			}
		}
	}
	
	// fade in intro title
	public IEnumerator FadeIn()
	{
		a = 0;
		while (a < 1)
		{
			// Alpha grows by elapsed seconds, so the fade takes about one second; the line after
			// the loop clamps any overshoot back to 1.
			a+=1*Time.deltaTime;
			yield return null;
		}
		a = 1;
	}
	
	// execute fade
	public void OnGUI()
	{
		// OnGUI can run several times per frame, so the matrix and skin are set on every call.
		GUI.matrix = Global.instance.guiMatrix;
		GUI.skin = Global.instance.defaultSkin;
		
		Color c = GUI.color;
		c.a = a;
		GUI.color = c;

		// State 3 draws nothing, and values outside 0 to 3 draw nothing either.
		switch(show)
		{
			case 0:
				GUIStart();
				break;
			case 1:
				GUIScore();
				break;
			case 2:
				GUIHowToPlay();
				break;
			case 3:
				GUIEndGame();
				break;
		}
	}
	
	// click events - what buttons do
	public void ClickHowToPlay()
	{
		show = 2;
		howToPlay.enabled = true;
	}
	public void ClickPlay()
	{
		show = 1;
		GameLevel.instance.StartCoroutine(GameLevel.instance.PlayGame());
	}
	
	public void GUIEndGame()
	{
		return;
	}
	
	public void GUIStart()
	{
		GUILayout.BeginArea(Helpers.GuiRectCentered(500, 500), "", "window");
			GUILayout.Label("GOAL:", "box");
			GUILayout.Label("Score points in five minutes of play.  Lots of things can be scored.", styleSmall);

			GUILayout.Space(7);
			GUILayout.Label("SUPER-HELPFUL TIP:", "box");
			GUILayout.Label(intro, styleSmall);

			GUILayout.FlexibleSpace();			
		
			GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();				
				if (GUILayout.Button("How to Play", GUILayout.Width(250)))
					ClickHowToPlay();
				GUILayout.FlexibleSpace();			
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();				
				if (GUILayout.Button("Play!", GUILayout.Width(250), GUILayout.Height(80)))
					ClickPlay();
				GUILayout.FlexibleSpace();			
			GUILayout.EndHorizontal();

		GUILayout.EndArea();
	}
	
	
	// show score
	public void GUIScore()
	{
		// A 300 by 90 panel whose far corner sits at x 1000, y 750 in the GUI matrix's
		// coordinates.
		GUILayout.BeginArea(new Rect(1000-300, 750-90, 300, 90), "", "slider");	
			float timeLeft = GameLevel.instance.timeEnd;
			// The sandbox format has no {0}, so only the score appears, with thousands grouping:
			// 12345 shows as "12,345".
			if (Global.use.isSandbox)
				GUILayout.Label(string.Format("Time: SANDBOX\nScore:{1:#,0}", (timeLeft - Time.time), ScoreKeeper.instance.scoresLevel.total));
			else if (Time.time < timeLeft)
			{
				// Remaining time to one decimal place, e.g. 42.37 seconds shows as "42.4".
				GUILayout.Label(string.Format("Time: {0:0.0}\nScore:{1:#,0}", (timeLeft - Time.time), ScoreKeeper.instance.scoresLevel.total));
			}
			else
			{
				GUILayout.Label(string.Format("TIME OVER\nScore:{1}", (timeLeft - Time.time), ScoreKeeper.instance.scoresLevel.total));
			}
		GUILayout.EndArea();
	}
	
	
	// instructions screen, with a button to start playing
	public void GUIHowToPlay()
	{
		GUI.matrix = Global.instance.guiMatrix;

		if (GUI.Button(new Rect(300,685,400,50),"OK, Let's Play!"))
		{
			// The instructions image is destroyed before play starts, so it does not stay on
			// screen.
			GameObject.Destroy(howToPlay.gameObject);
			ClickPlay();
		}
	}
}
