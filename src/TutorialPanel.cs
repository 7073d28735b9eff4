/*
 * Runs a step-by-step tutorial over a fixed maze. Each stage shows a pair of texts in the middle
 * and bottom dialogs, sets finger hints and input locks, and moves on when the maze manager
 * reaches set cells or directions, or when a tap is allowed. tutorialStart picks the text source
 * and resets the stage, and tutorialUpdate is then polled. The flick and tap control methods share
 * one stage counter, but both switches branch on it plus 100 under tap control. Start must have
 * cached the maze manager first.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialPanel : MonoBehaviour 
{
	public UISprite singleFingerSprite;
	public UISprite tapFingerSprite;

	public GameObject bottomDialog;
	public GameObject middleDialog;

	public TextAsset tutorialFlickTextAsset;
	public TextAsset tutorialTapTextAsset;

	public UILabel bottomLabel;
	public UILabel middleLabel;

	MazeManager mazeManager;
	Vector2 tapPosition;

	/// <summary>
	/// Built-in text pairs, used when no flick text asset is assigned. Index 2n is the middle
	/// dialog and 2n+1 the bottom dialog for stage n, and an empty string hides that dialog.
	/// </summary>
	string[] ratTutorialText = 
	{
		"Follow along to learn how to play.",											"[i]Tap the screen to continue[-]",
		"",																				"To move the rat though the maze, flick your finger up across the screen in the direction indicated.",
		"",																				"",
		"Well done, you can flick your finger anywhere on the screen to move in the direction flicked.\nNow move to the right",	"",
		"",																				"",
		"Dead End! You need to move left and down to get closer to the cheese",			"[i]Tap the screen to continue",
		"You need to make two moves, first a flick left and then a flick down\n\nYou can flick down before the rat gets to the first path down.",								"[i]Tap the screen to continue",
		"",																				"Flick left and then quickly flick down",
		"You didn't get the rat down the first path, try again",						"[i]Remember, flick down while the rat is moving left but before it gets to the path you want it to take",
		"",																				"",
		"Well done, now try and use flicks to move the rat towards the cheese",			"[i]Tap the screen to continue",
		"",																				"",
		"Tutorial Complete",															"Tap the screen to return to the title page",
	};
	/// <summary>
	/// Same pair layout as the list above, with alternate wording; it is chosen when the project's
	/// app title contains the checked name.
	/// </summary>
	string[] cuCatTutorialText = 
	{
		"Follow along to learn how to play.",											"[i]Tap the screen to continue[-]",
		"",																				"To move Cu Cat though the maze, flick your finger up across the screen in the direction indicated.",
		"",																				"",
		"Well done, you can flick your finger anywhere on the screen to move in the direction flicked.\nNow move to the right",	"",
		"",																				"",
		"Dead End! You need to move left and down to get closer to the exit",			"[i]Tap the screen to continue",
		"You need to make two moves, first a flick left and then a flick down\n\nYou can flick down before Cu Cat gets to the first path down.",								"[i]Tap the screen to continue",
		"",																				"Flick left and then quickly flick down",
		"You didn't get Cu Cat down the first path, try again",							"[i]Remember, flick down while Cu Cat is moving left but before he gets to the path you want him to take",
		"",																				"",
		"Well done, now try and use flicks to move Cu Cat towards the exit",			"[i]Tap the screen to continue",
		"",																				"",
		"Tutorial Complete",															"Tap the screen to return to the title page",

	};
	
	/// <summary>
	/// Active text pairs: stage n reads indices 2n and 2n+1.
	/// </summary>
	string[] tutorialText;
	/// <summary>
	/// Current stage. Stages with no case in either switch fall to the default in
	/// setupTutorialStage, which lets a tap advance.
	/// </summary>
	int tutorialStage;
	/// <summary>
	/// When true, a screen tap through AdvanceTutorialStageTapped moves to the next stage; stages
	/// that wait for a move clear it.
	/// </summary>
	bool advanceEnabled;


	// Use this for initialization
	void Start () 
	{
		// Cached here, so tutorialStart and tutorialUpdate rely on Start having run.
		mazeManager = MazeMainPanel.instance.mazeManager;
	}

	/// <summary>
	/// Flipped by downSwipeFinished so the demo swipe alternates between left and down.
	/// </summary>
	bool swipeDirection;
	TweenPosition tp;
	public void tutorialStart()
	{
		// Whether the flick asset is assigned decides between asset text and built-in text, even
		// though the tap asset is the one read under tap control.
		if(tutorialFlickTextAsset != null)
		{
			string[] lines;
            if(MazeManager.UseTapControlMethod)
            {
                lines = tutorialTapTextAsset.text.Split('\n');
            }
            else
            {
                lines = tutorialFlickTextAsset.text.Split('\n');
            }
			// Turns literal backslash-n sequences in the file into real line breaks.
			for(int i = 0; i < lines.Length; i++)
			{
				if(lines[i].Contains("\\n"))
					lines[i] = lines[i].Replace("\\n", "\n");
			}

			List<string> messages= new List<string>();
			foreach (string l in lines)
			{
				// Only nonempty lines containing a double quote count as data rows; every other
				// line is skipped.
				if(l.Length == 0 || (l.Contains("\"") == false))
					continue;
				
				string[] lineParts = PBInfo.splitQuotedString(l, ',');
				
				// A row with fewer than two parts ends the whole start early, so tutorialText, the
				// stage and the dialogs keep their previous state.
				if(lineParts.Length < 2)
				{
					Debug.Log("Error with line parts - expected at least two parts!");
					return;
				}

                // Only the first two parts of a row are kept, as one stage's middle and bottom
                // text; a row with three quoted parts still adds two entries.
                for (int i = 0; i < 2; i++)
                {
                    messages.Add(lineParts[i]);
                }
			}
			
			tutorialText = messages.ToArray();
		}
		else
		{
			if(PBProjectProperties.AppTitle.Contains("Cu Cat"))
			{
				tutorialText = cuCatTutorialText;
			}
			else
			{
				tutorialText = ratTutorialText;
			}
		}	

		// Cleared so that a stale tap cell can't match a target on the first update.
		tapPosition = Vector2.zero;

		singleFingerSprite.gameObject.SetActive(false);
		tapFingerSprite.gameObject.SetActive(false);
		tutorialStage = 0;
		advanceEnabled = true;
		
		setupTutorialStage();
		MazeMainPanel.instance.exitArrow.SetActive(false);
		PBInfo.LogEvent("TutorialStart");
	}

	public void tutorialUpdate()
	{
        // Under tap control the maze cell under the held mouse button becomes tapPosition.
        // Releasing resets it to (0,0), which none of the target cells below equals.
        if(MazeManager.UseTapControlMethod)
        {
            if(Input.GetMouseButton(0))
            {
                tapPosition = mazeManager.getMazePositionOfMouse();
            }
            else
            {
                tapPosition = Vector2.zero;
            }
        }
		// Each listed stage checks its own condition every call; the other stages wait for a tap
		// instead.
		switch(tutorialStage + ((MazeManager.UseTapControlMethod)? 100 : 0))
		{
			case 1:
				if(mazeManager.currentDirection == MazeManager.Directions.North)
					advanceTutorialStage();
				break;
			case 2:
				if(mazeManager.currentPosition == new Vector2(1,7))
					advanceTutorialStage();
				break;
			// Requires both east movement and still standing at (1,7), so the rightward move has
			// to begin from that cell.
			case 3:
				if(mazeManager.currentDirection == MazeManager.Directions.East && mazeManager.currentPosition == new Vector2(1,7))
					advanceTutorialStage();
				break;
			case 4:
				if(mazeManager.currentPosition == new Vector2(7,7))
					advanceTutorialStage();
				break;
			// Reaching (3,5) advances three times, from 7 through 8 and 9 to 10, skipping the
			// retry text. Falling back to (1,7) advances only to 8, the retry message.
			case 7:
				if(mazeManager.currentPosition == new Vector2(3,5))
				{
					advanceTutorialStage();
					advanceTutorialStage();
					advanceTutorialStage();
				}
				if(mazeManager.currentPosition == new Vector2(1,7))
					advanceTutorialStage();
				break;
			case 9:
				// Stage 9 sends the player back toward (7,7) and rewinds to stage 6, so the
				// left-then-down move can be tried again.
				mazeManager.currentDestination = new Vector2(7,7);
				tutorialStage = 6;
				setupTutorialStage();
				break;
			case 11:
				// Reaching (1,1) hides the exit arrow and moves to stage 12, whose default setup
				// lets a tap finish the tutorial.
				if(mazeManager.currentPosition == Vector2.one)
				{
					MazeMainPanel.instance.exitArrow.SetActive(false);
					advanceTutorialStage();
				}
				break;
            // Tap stages 1, 3 and 6 wait until the held cell matches the hinted cell, then pass
            // the press to the manager's mouse-down handler before advancing. The following stage
            // then waits for the player to arrive there.
            case 100 + 1:
                if(tapPosition == new Vector2(1,7))
                {
					mazeManager.TARGET_handleMouseDown(true);
                    advanceTutorialStage();
                }
                break;
            case 100 + 2:
                if(mazeManager.currentPosition == new Vector2(1,7))
                {
                    advanceTutorialStage();
                }
                break;
            case 100 + 3:
                if (tapPosition == new Vector2(3, 7))
                {
					mazeManager.TARGET_handleMouseDown(true);
                    advanceTutorialStage();
                }
                break;
            case 100 + 4:
                if (mazeManager.currentPosition == new Vector2(3, 7))
                {
                    advanceTutorialStage();
                }
                break;
            case 100 + 6:
                if (tapPosition == new Vector2(4, 5))
                {
					mazeManager.TARGET_handleMouseDown(true);
                    advanceTutorialStage();
                }
                break;
            case 100 + 7:
                if (mazeManager.currentPosition == new Vector2(4, 5))
                {
                    advanceTutorialStage();
                }
                break;
            // Tap stage 9 mirrors flick stage 11: reaching (1,1) hides the exit arrow and
            // advances.
            case 100 + 9:
                if (mazeManager.currentPosition == Vector2.one)
                {
                    MazeMainPanel.instance.exitArrow.SetActive(false);
                    advanceTutorialStage();
                }
                break;
		}
	}

	/// <summary>
	/// Shows stage n's text pair when it exists and hides a dialog whose text is empty, then
	/// applies the stage's finger hint, input override and tap permission. With the 26 built-in
	/// entries, stage 13 has no pair, so the labels keep stage 12's text while the title page is
	/// shown.
	/// </summary>
	private void setupTutorialStage()
	{
		if(tutorialText.Length > tutorialStage * 2)
		{
			middleLabel.text = tutorialText[tutorialStage * 2];
			bottomLabel.text = tutorialText[(tutorialStage * 2) + 1];
			if(middleLabel.text.Length > 0)
				middleDialog.SetActive(true);
			else
				middleDialog.SetActive(false);
			if(bottomLabel.text.Length > 0)
				bottomDialog.SetActive(true);
			else
				bottomDialog.SetActive(false);
		}
        switch (tutorialStage + ((MazeManager.UseTapControlMethod)? 100 : 0))
		{
			// Flick stages 1 and 3 loop the finger tween 100 units up or right from the centre,
			// block tap advance, set inputOverride and stop the player.
			case 1:
				singleFingerSprite.gameObject.SetActive(true);
				singleFingerSprite.transform.localPosition = Vector3.zero;
				tp = TweenPosition.Begin(singleFingerSprite.gameObject, 0.5f, new Vector3(0, 100, 0));
				tp.style = UITweener.Style.Loop;
				advanceEnabled = false;
				MazeManager.inputOverride = true;
				mazeManager.currentDirection = MazeManager.Directions.Stopped;
				break;
			case 2:
				singleFingerSprite.gameObject.SetActive(false);
				MazeManager.inputOverride = false;
				advanceEnabled = false;
				break;
			case 3:
				singleFingerSprite.gameObject.SetActive(true);
				singleFingerSprite.transform.localPosition = Vector3.zero;
				tp = TweenPosition.Begin(singleFingerSprite.gameObject, 0.5f, new Vector3(100, 0, 0));
				tp.style = UITweener.Style.Loop;
				advanceEnabled = false;
				MazeManager.inputOverride = true;
				mazeManager.currentDirection = MazeManager.Directions.Stopped;
				break;
			case 4:
				singleFingerSprite.gameObject.SetActive(false);
				MazeManager.inputOverride = false;
				advanceEnabled = false;
				break;
			// Stage 7 stops the player and attaches a tween whose onFinished callback is
			// downSwipeFinished, so each finished swipe starts the next. The direct call plays the
			// first swipe.
			case 7:
				mazeManager.currentDirection = MazeManager.Directions.Stopped;
				singleFingerSprite.gameObject.SetActive(true);
				tp = singleFingerSprite.gameObject.AddMissingComponent<TweenPosition>();
				EventDelegate.Add(tp.onFinished, downSwipeFinished);
				downSwipeFinished();
				MazeManager.inputOverride = true;
				mazeManager.currentDirection = MazeManager.Directions.Stopped;
				break;
			// Stage 11 shows the exit arrow and blocks tap advance until tutorialUpdate sees the
			// player reach (1,1).
			case 11:
				MazeManager.inputOverride = true;
				advanceEnabled = false;
				MazeMainPanel.instance.exitArrow.SetActive(true);
				break;
			// Shows the title page and logs completion; stage 13 is reached only by a tap on stage
			// 12.
			case 13:
				MazeMainPanel.instance.showTitlePage(false);
				PBInfo.LogEvent("TutorialComplete");
				break;
            // Tap stages place the tap finger at the target cell's screen position, as given by
            // the manager, and leave inputOverride false so taps still reach the maze.
            case 100 + 1:
				tapFingerSprite.gameObject.SetActive(true);
				tapFingerSprite.transform.localPosition = MazeManager.GetNGUIPositionOfMazeCell(new Vector2(1,7));
                advanceEnabled = false;
                MazeManager.inputOverride = false;
                mazeManager.currentDirection = MazeManager.Directions.Stopped;
                break;
            case 100 + 2:
				tapFingerSprite.gameObject.SetActive(false);
                MazeManager.inputOverride = false;
                advanceEnabled = false;
                break;
            case 100 + 3:
				tapFingerSprite.gameObject.SetActive(true);
				tapFingerSprite.transform.localPosition = MazeManager.GetNGUIPositionOfMazeCell(new Vector2(3,7));
                advanceEnabled = false;
                MazeManager.inputOverride = false;
                mazeManager.currentDirection = MazeManager.Directions.Stopped;
                break;
            case 100 + 4:
				tapFingerSprite.gameObject.SetActive(false);
                MazeManager.inputOverride = false;
                advanceEnabled = false;
                break;
            case 100 + 6:
                mazeManager.currentDirection = MazeManager.Directions.Stopped;
				tapFingerSprite.gameObject.SetActive(true);
				tapFingerSprite.transform.localPosition = MazeManager.GetNGUIPositionOfMazeCell(new Vector2(4,5));
                MazeManager.inputOverride = false;
                mazeManager.currentDirection = MazeManager.Directions.Stopped;
                advanceEnabled = false;
                break;
            case 100 + 7:
                MazeManager.inputOverride = false;
                advanceEnabled = false;
				tapFingerSprite.gameObject.SetActive(false);
                break;
            // Tap stage 8 shows the exit arrow but lets a tap advance; stage 9 then locks input
            // and waits for (1,1).
            case 100 + 8:
                MazeManager.inputOverride = false;
                advanceEnabled = true;
                MazeMainPanel.instance.exitArrow.SetActive(true);
                break;
            case 100 + 9:
                MazeManager.inputOverride = true;
                advanceEnabled = false;
                break;
            case 100 + 11:
                MazeMainPanel.instance.showTitlePage(false);
                PBInfo.LogEvent("TutorialComplete");
                break;
			// Every other stage hides both fingers, clears inputOverride and lets a tap advance.
			default:
				singleFingerSprite.gameObject.SetActive(false);
				tapFingerSprite.gameObject.SetActive(false);
				advanceEnabled = true;
				MazeManager.inputOverride = false;
				break;
		}
	}

	/// <summary>
	/// Restarts the finger at the centre and tweens it 100 units left or down in turn, flipping
	/// swipeDirection on each call. For example, a call with the flag false swipes left and sets it
	/// true, so the next onFinished swipes down.
	/// </summary>
	void downSwipeFinished()
	{
		if(swipeDirection == false)
		{
			singleFingerSprite.transform.localPosition = Vector3.zero;
			TweenPosition.Begin(singleFingerSprite.gameObject, 0.5f, new Vector3(-100, 0, 0));
			tp.style = UITweener.Style.Once;
			swipeDirection = true;
		}
		else
		{
			singleFingerSprite.transform.localPosition = Vector3.zero;
			TweenPosition.Begin(singleFingerSprite.gameObject, 0.5f, new Vector3(0, -100, 0));
			tp.style = UITweener.Style.Once;
			swipeDirection = false;
		}
	}

	/// <summary>
	/// The guard compares the stage's first index with the text length. With 26 built-in entries it
	/// allows 12 to 13, since 24 &lt; 26, but blocks further advances from 13, since 26 is not less
	/// than 26.
	/// </summary>
	void advanceTutorialStage()
	{
		if((tutorialStage * 2) < tutorialText.Length)
		{		
			tutorialStage++;
			setupTutorialStage();
		}
	}

	/// <summary>
	/// Entry point for a screen tap; it does nothing while the current stage is waiting for a move.
	/// </summary>
	public void AdvanceTutorialStageTapped()
	{
		if(advanceEnabled)
			advanceTutorialStage();
	}
}
