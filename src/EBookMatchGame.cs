/*
 * Runs a pairs-matching card game laid out across one or more UI grids. AddMatch, called once from
 * MStart, fills every grid with nine card objects and deals random card ids so that each id is
 * used at most twice. MUpdate calls UpdateMatch each time it runs. UpdateMatch replays the cards'
 * pop-in scale tweens whenever the cards become visible. It resolves a pair once exactly two
 * unmatched cards face up and no unmatched card is mid-flip, and grants a gem reward once, when
 * every card is matched. The flipping itself happens in each card's EBookMatch component,
 * triggered through TouchObject.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class EBookMatchGame : EBookObject
{
    /// <summary>
    /// Set in MStart and cleared in MOnDestroy, so it is null before start and after destruction.
    /// </summary>
    public static EBookMatchGame instance { get; private set; }
	
	/// <summary>
	/// Card face prefabs; a dealt card id is an index into this array.
	/// </summary>
	public GameObject[] matchCards;
	public GameObject matchCardBackground;
	public UIGrid[] matchGrids;
	
	/// <summary>
	/// Optional effect spawned on each matched card; when it is null, matching also skips the match
	/// sound.
	/// </summary>
	public GameObject fx;
	
	/// <summary>
	/// True once the pop-in tweens have played for the current period of visibility; cleared when
	/// the cards are hidden so they replay the next time they show.
	/// </summary>
	private bool _hasTweened = false;
	
	/// <summary>
	/// Flipping here does not change this; it is only reset to zero when a matching pair is found.
	/// </summary>
	public int cardsFlipped = 0;
    /// <summary>
    /// Every card id dealt so far, one entry per card, used to cap each id at two cards.
    /// </summary>
    private List<int> _matchCardIndexesSetup = new List<int>();
    /// <summary>
    /// Cards created per grid, so the total is this times the number of grids, e.g. 2 grids give 18
    /// cards.
    /// </summary>
    private int _matchCardsPerGrid = 9;
	
	/// <summary>
	/// One scale tween per card parent, in creation order; the first one's visibility stands for
	/// the whole set.
	/// </summary>
	private List<TweenScale> _cardTweens = new List<TweenScale>();
	
    public override void MStart()
    {
        base.MStart();
		
        instance = this;
		
		AddMatch();
    }
	
	public override void MOnDestroy()
    {
        base.MOnDestroy();
		
        instance = null;
    }
	
	public override void MUpdate()
    {
        base.MUpdate();
		
		UpdateMatch();
    }
	
	/// <summary>
	/// The touched object must carry an EBookMatch component, which does the flip.
	/// </summary>
	public void TouchObject(GameObject inTouchedObject, Vector3 inOffset)
	{
		EBookMatch component = inTouchedObject.GetComponent<EBookMatch>();
		component.Flip();
		Dbg.Log("Cards Flipped: "+cardsFlipped);
	}
	
	private void UpdateMatch()
	{
		// The first card's activeInHierarchy decides for all cards. When the page shows, every
		// tween plays once. When it hides, every tween is reset to its start scale so the cards
		// pop in again.
		if(_cardTweens.Count > 0 && _cardTweens[0].gameObject.activeInHierarchy)
		{
			if(!_hasTweened)
			{
				for(int i = 0; i < _cardTweens.Count; i++)
				{
					_cardTweens[i].PlayForward();
				}
				
				_hasTweened = true;
			}
		}
		else
		{
			if(_hasTweened)
			{
				for(int i = 0; i < _cardTweens.Count; i++)
				{
					_cardTweens[i].ResetToBeginning();
				}
				
				_hasTweened = false;
			}
		}
		
		
		
		// Only unmatched cards are counted, so matched cards left face up do not affect the pair
		// check.
		int facingUpCount = 0;
		int facingDownCount = 0;
		
		for(int a = 0; a < matchGrids.Length; a++)
		{
			UIGrid grid = matchGrids[a];
			
			// Loop through cards
			for(int b = 0; b < grid.transform.childCount; b++)
			{
				Transform card = grid.transform.GetChild(b);
				EBookMatch cardMatch = card.gameObject.GetComponent<EBookMatch>();
				
				if(cardMatch != null)
				{
					if(!cardMatch.isMatched)
					{
						switch(cardMatch.faceDir)
						{
							case EBookMatch.EFaceDir.BACK:
								facingDownCount++;
								break;
							case EBookMatch.EFaceDir.FRONT:
								facingUpCount++;
								break;
						}
					}
				}
			}
		}
		
		// Resolution needs exactly two unmatched cards face up. Because UpdateMatch runs on each
		// MUpdate, it keeps waiting here until the flip tweens end.
		if(facingUpCount == 2)
		{
			// faceUpIdx keeps the id of the previous face-up card, and a later face-up card with
			// the same id makes the pair match. E.g. ids 3 then 5 leave isFullMatch false, while
			// ids 3 then 3 set it true and leave faceUpIdx at 3.
			int faceUpIdx = -1;
			bool isFullMatch = false;
			
			for(int a = 0; a < matchGrids.Length; a++)
			{
				UIGrid grid = matchGrids[a];
				
				// Loop through cards
				for(int b = 0; b < grid.transform.childCount; b++)
				{
					Transform card = grid.transform.GetChild(b);
					EBookMatch cardMatch = card.gameObject.GetComponent<EBookMatch>();
					
					if(cardMatch != null)
					{
						if(!cardMatch.isMatched && cardMatch.faceDir == EBookMatch.EFaceDir.FRONT)
						{
							if(faceUpIdx == cardMatch.idx)
							{
								isFullMatch = true;
								cardsFlipped = 0;
							}
							faceUpIdx = cardMatch.idx;
						}
					}
				}
			}
			
			// Waiting until no unmatched card is tweening lets the second card finish turning over
			// before the pair is flipped back or marked matched.
			if(CanFlipMatchCard())
			{
				if(!isFullMatch)
				{
					FlipCardsToBack();
				}
				else
				{
					SetMatched(faceUpIdx);
				}
			}
		}
		
		// Check for match game completion
		bool completed = true;
		
		// The game counts as complete only when every EBookMatch card under every grid is matched.
		for(int a = 0; a < matchGrids.Length; a++)
		{
			UIGrid grid = matchGrids[a];
			
			// Loop through cards
			for(int b = 0; b < grid.transform.childCount; b++)
			{
				Transform card = grid.transform.GetChild(b);
				EBookMatch cardMatch = card.gameObject.GetComponent<EBookMatch>();
				
				if(cardMatch != null)
				{
					if(!cardMatch.isMatched)
					{
						completed = false;
					}
				}
			}
		}
		
		if(completed)
		{
			// Found bit 27 records that this reward was given, so staying complete on later
			// updates or visits does not grant the gems again.
			if(!EBookGAF.instance.GetFoundBit(27))
			{
				StartCoroutine(EBookGAF.instance.GiveGems("25815"));
				EBookGAF.instance.SetFoundBit(27);	
				SharedUtils.PlaySound("22034");
				Dbg.Log("Reward Gems - Matches Found");
			}
		}
	}
	
	/// <summary>
	/// Returns false while any unmatched card is still tweening, true otherwise.
	/// </summary>
	public bool CanFlipMatchCard()
	{
		// Check to see if any cards are already tweening
		for(int a = 0; a < matchGrids.Length; a++)
		{
			UIGrid grid = matchGrids[a];
			
			// Loop through cards
			for(int b = 0; b < grid.transform.childCount; b++)
			{
				Transform card = grid.transform.GetChild(b);
				EBookMatch cardMatch = card.gameObject.GetComponent<EBookMatch>();
				
				if(cardMatch != null)
				{
					if(!cardMatch.isMatched && cardMatch.isTweening)
					{
						return false;
					}
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Marks every unmatched card with the given id, which means both cards of the pair, and plays
	/// the effect on each.
	/// </summary>
	private void SetMatched(int inIdx)
	{
		for(int a = 0; a < matchGrids.Length; a++)
		{
			UIGrid grid = matchGrids[a];
			
			// Loop through cards
			for(int b = 0; b < grid.transform.childCount; b++)
			{
				Transform card = grid.transform.GetChild(b);
				EBookMatch cardMatch = card.gameObject.GetComponent<EBookMatch>();
				
				if(cardMatch != null)
				{
					if(!cardMatch.isMatched)
					{
						if(cardMatch.idx == inIdx)
						{
							cardMatch.SetMatched();
							
							if(fx != null)
							{
								SharedUtils.PlaySound("22042");   
								
								GameObject instance = (GameObject)SharedUtils.Instance(fx);
								// The effect is parented to the card only long enough to take the
								// card's space for its local position, scale and rotation. It is
								// then detached, so it stays in place on its own until it is
								// destroyed two seconds later.
								instance.transform.parent = cardMatch.transform;
								
								// On top of active card
								Vector3 fxPos = SharedUtils.Zero;
								// Negative z puts the effect in front of the card, as the comment
								// above notes.
								fxPos.z -= 2.00f;
								
								instance.transform.localPosition = fxPos;
								instance.transform.localScale = SharedUtils.One;
								
								// Rotate to face user
								Vector3 angle = instance.transform.localEulerAngles;
								angle.y += 180;
								instance.transform.localEulerAngles = angle;
								
								instance.transform.parent = null;									
								SharedUtils.SetLayerRecursively(instance, cardMatch.gameObject.layer);
								
								Destroy(instance, 2.0f);
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Turns back every unmatched face-up card that is not tweening; after a failed pair, these are
	/// the two mismatched cards.
	/// </summary>
	private void FlipCardsToBack()
	{
		for(int a = 0; a < matchGrids.Length; a++)
		{
			UIGrid grid = matchGrids[a];
			
			// Loop through cards
			for(int b = 0; b < grid.transform.childCount; b++)
			{
				Transform card = grid.transform.GetChild(b);
				EBookMatch cardMatch = card.gameObject.GetComponent<EBookMatch>();
				
				if(cardMatch != null)
				{
					if(!cardMatch.isMatched && !cardMatch.isTweening && cardMatch.faceDir == EBookMatch.EFaceDir.FRONT)
					{
						cardMatch.Flip();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Picks a random card id and retries by recursion if that id already appears twice, then
	/// records it. E.g. with [4, 1, 4] dealt, drawing 4 reaches a count of 2 and draws again, while
	/// drawing 1 passes. Each id fills at most two cards, so matchCards must hold at least half as
	/// many prefabs as there are cards.
	/// </summary>
	private int GetMatchCardIndex()
	{
		int id = SharedUtils.Randomize(0, matchCards.Length-1);
		
		int idCount = 0;
		for(int a = 0; a < _matchCardIndexesSetup.Count; a++)
		{
			if(_matchCardIndexesSetup[a] == id)
			{
				idCount++;
			}
			
			if(idCount >= 2)
			{
				return GetMatchCardIndex();
			}
		}
		
		_matchCardIndexesSetup.Add(id);
		return id;
	}
	
	/// <summary>
	/// For each grid, creates every card parent with its tween, EBookMatch, collider, background
	/// and face, then lays the grid out.
	/// </summary>
	private void AddMatch()
	{
		for(int a = 0; a < matchGrids.Length; a++)
		{
			UIGrid grid = matchGrids[a];
			
			for(int b = 0; b < _matchCardsPerGrid; b++)
			{
				GameObject cardParent = new GameObject("CardParent");
				cardParent.transform.parent = grid.transform;
				cardParent.transform.localPosition = SharedUtils.Zero;
				cardParent.transform.localRotation = SharedUtils.Identity;
				
				// Scales from zero to full size after a 0.25 s delay, over 0.1 s; UpdateMatch
				// replays these tweens when the page is shown again.
				TweenScale tween = cardParent.AddComponent<TweenScale>();
				tween.delay = 0.25f;
				tween.from = SharedUtils.Zero;
				tween.to = SharedUtils.One * 1.00f;
				tween.duration = 0.10f;
				tween.PlayForward();
				_cardTweens.Add(tween);
				
				EBookMatch eBookMatch = cardParent.AddComponent<EBookMatch>();
				
				// The one drawn id feeds both Setup and the face prefab choice, so the card's
				// logic and its visible face agree.
				int matchCardID = GetMatchCardIndex();
				
				BoxCollider collider = cardParent.AddComponent<BoxCollider>();
				collider.isTrigger = false;
				collider.size = new Vector3(92.00f, 100.00f, 0.00f);
				
				eBookMatch.Setup(matchCardID);
				
				GameObject bg = (GameObject)SharedUtils.Instance(matchCardBackground);
				
                bg.transform.parent = cardParent.transform;
				bg.transform.localScale = SharedUtils.One;
				// The background and the face share the same offset and differ only by one unit of
				// z.
				bg.transform.localPosition = new Vector3(-43.00f, 48.00f, -1.00f);
				bg.transform.localRotation = SharedUtils.Identity;

				GameObject instance = (GameObject)SharedUtils.Instance(matchCards[matchCardID]);
				
                instance.transform.parent = cardParent.transform;
				instance.transform.localScale = SharedUtils.One;
				instance.transform.localPosition = new Vector3(-43.00f, 48.00f, 0.00f);
				instance.transform.localRotation = SharedUtils.Identity;

				// Applied after both children are attached, so the whole card, children included,
				// takes the grid's layer.
				SharedUtils.SetLayerRecursively(cardParent, grid.gameObject.layer);
			}
			
			// Runs once per grid, after all of that grid's cards exist, so the grid positions them
			// together.
			grid.Reposition();
		}
    }
}
