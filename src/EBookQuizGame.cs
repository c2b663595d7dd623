/*
 * Runs a multiple-choice quiz made of several questions shown at once. MStart reads each question
 * from a localized string, shuffles its answers onto the labels and remembers where the correct
 * one landed. It also adds the answer, submit, retry and prize tap components. Clicked_Answer
 * records each pick in guessed and _guessedCorrect and locks that question. Clicked_Submit scores
 * once every question has a pick and may unlock the prize, and Clicked_Retry clears everything for
 * another try. The gem prize is paid at most once, tracked by found bit 28.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
public class EBookQuizGame : EBookObject
{
	public static EBookQuizGame instance { get; private set; }
	
	[System.Serializable]
    public class Quiz
    {
        public GameObject 		quizObject;
        [RootSelector("Localization", "LocalizationChartData", false, true)]
        public string 			localizationID;
        public UILabel 			labelQuestion;
        public UILabel[] 		labelAnswers;
        /// <summary>
        /// Index into labelAnswers of the correct answer, set by SetupAnswers after shuffling.
        /// </summary>
        public int				correctAnswer;
		
        /// <summary>
        /// Filled by SpawnAnswerAnimators. Children of childCorrect and childHighlight are indexed
        /// by answer slot, while only the first child of childWrong is used.
        /// </summary>
        public Transform 		childCorrect;
        public Transform 		childWrong;
        public Transform 		childHighlight;
    }
	[Header("QUIZ")]
	public Quiz[] quiz;
	
	[Header("Answer Animators")]
	public GameObject answerAnimatorsPrefab;
	
	[Header("Buttons")]
	public GameObject submitButtonGameObject;
    public GameObject retryButtonGameObject;
	
	[Header("Labels")]
	public UILabel labelSubmit;
	public UILabel labelRetry;
	
	[Header("Prize")]
	public GameObject prizeGameObject;
	
	[Header("FX")]
	public GameObject fxPrefab;
	
	[Header("Collision")]
	public Vector3 answerColliderCenter = new Vector3(187.00f, -14.00f, 0.00f);
	public Vector3 answerColliderSize = new Vector3(575.00f, 28.00f, 0.00f);
	
	public Vector3 submitColliderCenter = Vector3.zero;
	public Vector3 submitColliderSize = new Vector3(230.00f, 75.00f, 0.00f);
	
	[Header("Vars")]
	public List<bool> guessed = new List<bool>();
	public List<bool> _guessedCorrect = new List<bool>();

    public override void MStart()
    {
        base.MStart();
		
        instance = this;
		
		for(int a = 0; a < quiz.Length; a++)
		{
	        string question = "?????";
			List<string> answers = new List<string> ();
			
	        string questionString = LocalizationChartData.GetString(quiz[a].localizationID);	
	        // The localized string holds the question and then the answers, separated by '|', with
	        // the correct answer first. E.g. "Q|A|B|C" gives the question "Q" and the answers [A,
	        // B, C].
	        string[] questionParts = questionString.Split('|');
			
	        for(int b = 0; b < questionParts.Length; b++)
	        {
	            if (b == 0)
	            {
	                question = questionParts[b];
	            }
	            else
	            {
	                answers.Add (questionParts[b]);
	            }
	        }
			
	        quiz[a].labelQuestion.text = question;
			SetupAnswers(a, answers);
			
			SpawnAnswerAnimators(a);
		}
		
        SetupSubmitButton();
        SetupRetryButton();
		
        SetupPrize();
		
		while(_guessedCorrect.Count < quiz.Length)
		{
			_guessedCorrect.Add(false);
		}
		
		while(guessed.Count < quiz.Length)
		{
			guessed.Add(false);
		}
    }
	
	private void SetupAnswers(int inID, List<string> inAnswers)
	{
		// The correct answer is read before shuffling because ShuffleList empties the list it is
		// given.
		string answer = inAnswers[0];
		List<string> shuffledAnswers = ShuffleList(inAnswers);
		
		// Loops over the labels, so the string must supply at least as many answers as there are
		// labels. The correct slot is found by text: if [A, B, C] shuffles to [C, B, A],
		// correctAnswer becomes 2. If two answers share A's text, the later slot wins.
		for(int a = 0; a < quiz[inID].labelAnswers.Length; a++)
		{
			if(shuffledAnswers[a] == answer)
			{
				quiz[inID].correctAnswer = a;
			}
			
			quiz[inID].labelAnswers[a].text = shuffledAnswers[a];
			
            EBookQuizAnswer eBookQuizAnswer = quiz[inID].labelAnswers[a].gameObject.AddComponent<EBookQuizAnswer>();
            eBookQuizAnswer.Setup(inID, a);
		}
	}
	
    private void SetupSubmitButton()
    {
        submitButtonGameObject.AddComponent<EBookQuizSubmit>();
    }
	
    private void SetupRetryButton()
    {
        retryButtonGameObject.AddComponent<EBookQuizRetry>();
    }
	
	private void SetupPrize()
	{
		// The prize component is added only while the reward is unclaimed; otherwise the prize
		// object is hidden.
		if(!EBookGAF.instance.GetFoundBit(28))
		{
        	prizeGameObject.AddComponent<EBookQuizPrize>();
		}
		else
		{
			SharedUtils.SetActive(prizeGameObject, false);
		}
	}
	
	
	// Spawn Stuff
	
	private void SpawnAnswerAnimators(int inID)
	{
		GameObject answerAnim = (GameObject)SharedUtils.Instance(answerAnimatorsPrefab);
        // Placed under the quiz object's grandparent, at the quiz object's local position moved
        // one unit lower in z.
        answerAnim.transform.parent = quiz[inID].quizObject.transform.parent.parent;
		
		Vector3 pos = quiz[inID].quizObject.transform.localPosition;
		pos.z -= 1.00f;
		
		answerAnim.transform.localPosition = pos;
		answerAnim.transform.localRotation = SharedUtils.Identity;
		answerAnim.transform.localScale = SharedUtils.One;
		
		quiz[inID].childCorrect = answerAnim.transform.FindChildByName("Correct", false);
		quiz[inID].childWrong = answerAnim.transform.FindChildByName("InCorrect", false);
		quiz[inID].childHighlight = answerAnim.transform.FindChildByName("Highlight", false);
	}
	
	// User Clicks Stuff
	
	public void Clicked_Answer(int inQuizIdx, int inIdx)
	{
		Dbg.LogWarning("Clicked Quiz: "+inQuizIdx+" Answer: "+inIdx);
		
		// The colliders are disabled below, so a quiz's first pick stands until Clicked_Retry.
		if(quiz[inQuizIdx].correctAnswer == inIdx)
		{
			_guessedCorrect[inQuizIdx] = true;
		}
		else
		{
			_guessedCorrect[inQuizIdx] = false;
		}
		
		guessed[inQuizIdx] = true;
		
		// The child at the picked slot is shown for any pick, right or wrong, and marks the
		// choice.
		Transform correct = quiz[inQuizIdx].childCorrect.GetChild(inIdx);
		SharedUtils.SetActive(correct, true);
		
		for(int a = 0; a < quiz[inQuizIdx].labelAnswers.Length; a++)
		{
			BoxCollider boxCollider = quiz[inQuizIdx].labelAnswers[a].gameObject.GetComponent<BoxCollider>();
			
			if(boxCollider != null)
			{
				boxCollider.enabled = false;
			}
		}
		
		SharedUtils.PlaySound("1979");
	}
	
	public void Clicked_Submit()
	{
		// Submit does nothing until every quiz has a pick.
		bool hasGuessed = true;
		
		for(int a = 0; a < guessed.Count; a++)
		{
			if(!guessed[a])
			{
				hasGuessed = false;
				break;
			}
		}
		
		if(!hasGuessed)
		{
			Dbg.Log("Not finished guessing");
			return;
		}
		
		int totalGuessedCorrect = 0;
		
		// Highlight
		for(int a = 0; a < _guessedCorrect.Count; a++)
		{
			Transform highlight = quiz[a].childHighlight.GetChild(quiz[a].correctAnswer);
			SharedUtils.SetActive(highlight, true);
			
			if(!_guessedCorrect[a])
			{
				Transform wrong = quiz[a].childWrong.GetChild(0);
				SharedUtils.SetActive(wrong, true);
			}
			else
			{
				totalGuessedCorrect++;
			}
		}
		
		// Percent of quizzes answered correctly, e.g. 3 of 4 gives 75. It is compared with a
		// threshold from the balance chart that defaults to 0, and with that default any result
		// passes.
		float percentCorrect = (float)totalGuessedCorrect/(float)_guessedCorrect.Count;
		percentCorrect *= 100.00f;
		
		float percent = MiniGameBalanceChartData.GetFloatWithDefID("27760", 0.00f);
		
		if(percentCorrect >= percent)
		{
			// This component exists only if SetupPrize added it, so once the reward has been
			// claimed this step does nothing.
			EBookQuizPrize eBookQuizPrize = prizeGameObject.GetComponent<EBookQuizPrize>();
			if(eBookQuizPrize != null)
			{
				eBookQuizPrize.ActivatePrize();
			}
			
			if(fxPrefab != null)
			{
				for(int a = 0; a < quiz.Length; a++)
				{
					SharedUtils.PlaySound("22042");  
					
					Transform labelTrans = quiz[a].labelAnswers[quiz[a].correctAnswer].gameObject.transform;
					
					// As in the match game, the effect is parented only to take the label's space
					// and layer, then detached and destroyed after two seconds.
					GameObject instance = (GameObject)SharedUtils.Instance(fxPrefab);
					instance.transform.parent = labelTrans;
					SharedUtils.SetLayerRecursively(instance, labelTrans.gameObject.layer);
					
					instance.transform.localPosition = SharedUtils.Zero;
					instance.transform.localRotation = SharedUtils.Identity;
					instance.transform.localScale = SharedUtils.One;
					
					// Rotate to face user
					Vector3 angle = instance.transform.localEulerAngles;
					angle.y += 180;
					instance.transform.localEulerAngles = angle;
					
					instance.transform.parent = null;									
					
					Destroy(instance, 2.0f);
				}
			}
		}
		else
		{
			SharedUtils.PlaySound("1979");    
		}
		
		// After every scored submit, pass or fail, the Retry button replaces Submit.
		SetRetryActive();
	}
	
	public void Clicked_Retry()
	{
		SharedUtils.PlaySound("1979");    
		
		SharedUtils.SetActive(retryButtonGameObject, false);
		SharedUtils.SetActive(submitButtonGameObject, true);
		
		// Hides every marker shown by Clicked_Answer and Clicked_Submit and re-enables the answer
		// colliders so each quiz can be picked again.
		for(int a = 0; a < quiz.Length; a++)
		{
			for(int b = 0; b < quiz[a].childHighlight.childCount; b++)
			{
				Transform highlight = quiz[a].childHighlight.GetChild(b);
				SharedUtils.SetActive(highlight, false);
			}
			
			for(int b = 0; b < quiz[a].childCorrect.childCount; b++)
			{
				Transform obj = quiz[a].childCorrect.GetChild(b);
				SharedUtils.SetActive(obj, false);
			}
			
			for(int b = 0; b < quiz[a].childWrong.childCount; b++)
			{
				Transform obj = quiz[a].childWrong.GetChild(b);
				SharedUtils.SetActive(obj, false);
			}
			
			for(int b = 0; b < quiz[a].labelAnswers.Length; b++)
			{
				BoxCollider boxCollider = quiz[a].labelAnswers[b].gameObject.GetComponent<BoxCollider>();
				if(boxCollider != null)
				{
					boxCollider.enabled = true;
				}
			}
		}
		
		for(int a = 0; a < _guessedCorrect.Count; a++)
		{
			_guessedCorrect[a] = false;
		}
		
		for(int a = 0; a < guessed.Count; a++)
		{
			guessed[a] = false;
		}
		
		SetSubmitActive();
	}
	
	private void SetSubmitActive()
	{
		SharedUtils.SetActive(submitButtonGameObject, true);
		SharedUtils.SetActive(labelSubmit.gameObject, true);
		
		SharedUtils.SetActive(retryButtonGameObject, false);
		SharedUtils.SetActive(labelRetry.gameObject, false);
	}
	
	private void SetRetryActive()
	{
		SharedUtils.SetActive(retryButtonGameObject, true);
		SharedUtils.SetActive(labelRetry.gameObject, true);
		
		SharedUtils.SetActive(submitButtonGameObject, false);
		SharedUtils.SetActive(labelSubmit.gameObject, false);
	}
	
	public void Clicked_Prize()
	{
		// The found bit lets the gems be granted at most once; the prize object is hidden whether
		// or not it paid out.
		if(!EBookGAF.instance.GetFoundBit(28))
		{
			StartCoroutine(EBookGAF.instance.GiveGems("27871"));
			EBookGAF.instance.SetFoundBit(28);	
			SharedUtils.PlaySound("22034");    
			Dbg.Log("Reward Prize - Quiz Completed");
		}
		else
		{
			Dbg.Log("Prize already rewarded");
		}
		
		SharedUtils.SetActive(prizeGameObject, false);
	}
	
	/// <summary>
	/// Repeatedly draws a random remaining element, appends it and removes it from inputList until
	/// none are left. The result is a random order, and the caller's list ends up empty.
	/// </summary>
	private List<E> ShuffleList<E>(List<E> inputList)
	{
		List<E> randList = new List<E> ();
	 	System.Random r = new System.Random ();
	 	int randomIndex = 0;
		
		while(inputList.Count > 0)
		{
			randomIndex = r.Next(0, inputList.Count);
			randList.Add (inputList [randomIndex]); 
			inputList.RemoveAt(randomIndex);
		}
		
		return randList; 
	}
	
	public override void MOnDestroy()
    {
        base.MOnDestroy();
		
        instance = null;
    }
}
