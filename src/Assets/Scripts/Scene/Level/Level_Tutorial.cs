/*
 * Walks the player through scripted steps. Each step shows text, hints on four pointers, an
 * optional enemy and an optional SP target. Two timers drive it. nextStepTime starts StartStep,
 * which spawns the enemy, sets finishStepTime from the step's duration and turns tracking on.
 * FinishStep runs when finishStepTime expires, when the player does the required action, or when
 * the enemy dies on a kill step; it clears the step and calls CheckTutorial to schedule the next
 * step or end the tutorial. Entry 3 of tutorial also serves as the hint shown while player SP is
 * below the current step's requirement.
 */
using UnityEngine;
using System.Collections;

public class Level_Tutorial : Level
{
	#region Variable

	private const string LEVELTITLE = "Tutorial";

	[SerializeField]
	[Header("Tutorial Guide")]
	protected GuidePointer leftPointer;
	[SerializeField]
	protected GuidePointer rightPointer;
	[SerializeField]
	protected GuidePointer specialPointer;
	[SerializeField]
	protected GuidePointer strikePointer;
	[SerializeField]
	protected SpPointer spPointer;

	[Header("Tutorial Step")]
	public Tutorials[] tutorial;
	public enum InputGuide
	{
		Non,
		Tap,
		Hold
	}
	[System.Serializable]
	public class Tutorials
	{
		public string title;
		[Multiline]
		public string text;
		public float duration;
		public float nextStepDelay;

		public PlayerActions requireAction;

		public float requireSp;

		public Enemy enemies;
		public bool killenemies;

		[Header("Input Guide")]
		public InputGuide inputLeft;
		public InputGuide inputRight;
		public InputGuide inputSpecial;
		public InputGuide inputStrike;
	}

	/// <summary>
	/// step 0 is left out of the displayed count, which reads step over Length - 1.
	/// </summary>
	private int step;

	private bool tracking;
	private float nextStepTime;
	/// <summary>
	/// Starts at 0, so the countdown stays idle until StartStep sets a positive duration; a
	/// duration of 0 never finishes a step on its own.
	/// </summary>
	private float finishStepTime;

	private Enemy enemy;

	#endregion

	#region Level

	protected override void InitLevel()
	{
		base.InitLevel();

		levelTitle = LEVELTITLE;

		Data.PlayerTutorial = true;
		Data.SavePlayer();

		player.Stop ();

		nextStepTime = 1f;
	}
	protected override void InitUI()
	{
		base.InitUI();

		spPointer.SetMaxSp (player.MaxSp);
	}
	protected override void UpdateLevel()
	{
		base.UpdateLevel();

		if (!isReadyNextStep ()) 
		{
			nextStepTime -= Time.fixedDeltaTime;
			if (isReadyNextStep ()) 
			{
				StartCoroutine(StartStep ());
			}
		}

		if (!isReadyFinishStep ()) 
		{
			finishStepTime -= Time.fixedDeltaTime;
			if (isReadyFinishStep ()) 
			{
				StartCoroutine(FinishStep ());
			}
		}
	}
	protected override void UpdateUI()
	{
		base.UpdateUI();

		if (!tracking)
			return;

		// While LRControlPressTime is above 0.55, the pointers keep their current text, such as
		// "Release" from playerAction.
		if (LRControlPressTime > 0.55f)
			return;

		// Entry 3 replaces this step's text and pointers until player.sp reaches the step's
		// requireSp.
		int s = isRequireSp () ? 3 : step;

		LevelUI.SetMessageText (tutorial [s].text);

		leftPointer.SetText (tutorial [s].inputLeft.ToString ());
		rightPointer.SetText (tutorial [s].inputRight.ToString ());
		specialPointer.SetText (tutorial [s].inputSpecial.ToString ());
		strikePointer.SetText (tutorial [s].inputStrike.ToString ());

		leftPointer.gameObject.SetActive (tutorial [s].inputLeft != InputGuide.Non ? true : false);
		rightPointer.gameObject.SetActive (tutorial [s].inputRight != InputGuide.Non ? true : false);
		specialPointer.gameObject.SetActive (tutorial [s].inputSpecial != InputGuide.Non ? true : false);
		strikePointer.gameObject.SetActive (tutorial [s].inputStrike != InputGuide.Non ? true : false);

		spPointer.gameObject.SetActive (isRequireSp ());
    }

	protected bool isReadyNextStep()
	{
		return nextStepTime <= 0;
	}
	protected bool isReadyFinishStep()
	{
		return finishStepTime <= 0;
	}
	protected bool isRequireSp()
	{
		return player.sp < tutorial[step].requireSp ? true : false;
	}

	protected void CheckTutorial()
	{
		int i = step + 1;
		if (i < tutorial.Length)
		{
			step = i;
			// The delay comes from the step just finished: after a step with nextStepDelay 1.5,
			// the next one starts 2.5 seconds later.
			nextStepTime = 1 + tutorial [step - 1].nextStepDelay;
		}
		else 
		{
			FinishTutorial ();
		}
	}
	protected override void enemyDie()
	{
		if (!tracking)
			return;
		
		// On kill steps the step ends when the enemy dies; playerAction does not finish those
		// steps.
		if(tutorial[step].requireAction == PlayerActions.Attack && tutorial[step].killenemies)
		{
			StartCoroutine(FinishStep ());
		}
	}
	protected override void playerAction(PlayerActions action)
	{
		if (!tracking)
			return;
		
		if (action == tutorial [step].requireAction && !tutorial [step].killenemies) 
		{
			StartCoroutine(FinishStep ());
		}
		else if(action == PlayerActions.SkillUltimateCharge)
		{
			leftPointer.SetText ("Release");
			rightPointer.SetText ("Release");
		}
	}

	protected IEnumerator StartStep()
	{
		int s = isRequireSp () ? 3 : step;

		// Shows step over Length - 1, so the first step reads "Tutorial 0 / N".
		LevelUI.SetInfo ("Tutorial "+(step)+ " / "+(tutorial.Length-1));
		LevelUI.SetMessageTitle (tutorial[step].title);
		LevelUI.SetMessageText (tutorial[s].text);

		leftPointer.SetText (tutorial [s].inputLeft.ToString ());
		rightPointer.SetText (tutorial [s].inputRight.ToString ());
		specialPointer.SetText (tutorial [s].inputSpecial.ToString ());
		strikePointer.SetText (tutorial [s].inputStrike.ToString ());

		yield return new WaitForSeconds (0.1f);
		LevelUI.ShowMessagePanel ();

		yield return new WaitForSeconds (0.5f);

		if (tutorial [step].enemies != null) 
		{
			enemy = tutorial [step].enemies.Spawn (EnemyParent, new Vector3(200,0,0), Quaternion.identity);
			// Parenting the strike pointer to the enemy makes it follow the enemy; FinishStep
			// gives it back to the player.
			strikePointer.transform.parent = enemy.transform;
			strikePointer.transform.localPosition = Vector3.zero;
		}

		if (tutorial[step].killenemies) 
		{
			// The player moves only on kill steps; on other steps it stays stopped from InitLevel
			// or the previous FinishStep.
			player.Play ();
		}

		if (tutorial[step].requireSp > 0) 
		{
			spPointer.SetPointer (tutorial [step].requireSp);
			spPointer.gameObject.SetActive (true);
		}

		leftPointer.gameObject.SetActive (tutorial [s].inputLeft != InputGuide.Non ? true : false);
		rightPointer.gameObject.SetActive (tutorial [s].inputRight != InputGuide.Non ? true : false);
		specialPointer.gameObject.SetActive (tutorial [s].inputSpecial != InputGuide.Non ? true : false);
		strikePointer.gameObject.SetActive (tutorial [s].inputStrike != InputGuide.Non ? true : false);

		finishStepTime = tutorial [step].duration;

		// tracking is turned on only after the 0.6 seconds of waits, so actions during the intro
		// are ignored.
		tracking = true;
    }
	protected IEnumerator FinishStep()
	{
		// tracking is cleared first, so actions or kills during the 2.5-second teardown cannot
		// start a second FinishStep.
		tracking = false;
		player.Stop ();
		strikePointer.gameObject.SetActive (false);
		strikePointer.transform.parent = player.transform;

		yield return new WaitForSeconds (2f);

		leftPointer.gameObject.SetActive (false);
		rightPointer.gameObject.SetActive (false);
		specialPointer.gameObject.SetActive (false);
		spPointer.gameObject.SetActive (false);

		if (enemy != null)
		{
			// The last spawned enemy, if any, is recycled before the panel hides and the next step
			// is scheduled.
			enemy.Recycle ();
		}

		yield return new WaitForSeconds (0.5f);

		LevelUI.HideMessagePanel ();

		CheckTutorial ();
	}
	protected void FinishTutorial()
	{
		player.Lock();
		player.Stop ();
        music.Stop();
		
		Invoke("CompleteLevel",2.5f);
	}

	protected override void playerDie()
	{
		player.Lock();
		player.Stop ();
        music.Stop();
		
		Invoke("FailLevel",2.5f);
	}

	#endregion
}
