/*
 * Drives one match-3 tile: which sprite and modifier overlay it shows, its highlight state,
 * sounds, and per-frame falling and moving. Setting TileType or TileModifier redraws the tile at
 * once through UpdateTileGfx. Highlighting is set by OnChained and UnChained, or by a counter in
 * SetPowerUpActive. Fall and MoveTowards are meant to be called every frame and return true while
 * motion continues. Both share _moveSpeed, which builds up under the given acceleration and resets
 * to zero on arrival.
 */
using UnityEngine;
using System.Collections;

namespace Minigames.Match3
{
	[System.Serializable]
	public enum BoardTileType
	{
		Empty = -1,
		OrangeHeart,
		GreenHeart,
		BlueHeart,
		RedHeart,
		PinkHeart,
		Boomseed,
		Bug,
		Link,
		CornerKick,
		BurstBomb,
		RestoreBeat,
		TurtleShield,
		OrangeBlocker,
		GreenBlocker,
		BlueBlocker,
		RedBlocker,
		YellowBlocker,
		PurpleBlocker,
		Blocker,
		NUM_TILE_TYPES
	}

	[System.Serializable]
	public enum TileModifierType
	{
		None = -1,
		Locked,
		Trapped
	}

	[SelectionBase]
	public class BoardTile : MonoBehaviour
	{
		public SpriteRenderer tileSprite;

		[SerializeField]
		private BoardTileType _tileType;

		[SerializeField]
		private TileModifierType _tileModifier;

		[SerializeField]
		private Sprite[] tileSprites;

		[SerializeField]
		private Sprite[] tileSpriteHighlights;

		[SerializeField]
		private GameObject[] tileModifiers;

		[Space(8)]
		public GameObject explosionPrefab;

		/// <summary>
		/// Setting this redraws the sprite right away, using the tileSprites or
		/// tileSpriteHighlights array indexed by the enum value.
		/// </summary>
		public BoardTileType TileType
		{
			get { return _tileType; }
			set
			{
				_tileType = value;
				UpdateTileGfx();
			}
		}

		/// <summary>
		/// Setting this also resets the hit count, so a new modifier always needs its full number
		/// of hits to clear.
		/// </summary>
		public TileModifierType TileModifier
		{
			get { return _tileModifier; }
			set
			{
				_tileModifier = value;
				_hitCount = 0;
				UpdateTileGfx();
			}
		}

		private bool _highlighted;
		private BoardPos _boardPos;
		private Collider2D _collider;
		private float _moveSpeed;
		private bool _isDim;
		private int _hitCount;
		private Animator _animator;

		private SpriteMaskable _maskable;
		public SpriteMaskable Maskable
		{
			get
			{
				if (_maskable == null)
				{
					_maskable = tileSprite.gameObject.GetComponent<SpriteMaskable>();
				}
				return _maskable;
			}
		}

		public float FallDelay { get; set; }

		/// <summary>
		/// Created on first access, so callers such as GameBoardCell can write col and row without
		/// a null check.
		/// </summary>
		public BoardPos BoardPos
		{
			get
			{
				if (_boardPos == null)
				{
					_boardPos = new BoardPos();
				}
				return _boardPos;
			}
			set
			{
				if (_boardPos == null)
				{
					_boardPos = new BoardPos();
				}
				_boardPos = value;
			}
		}

		public Vector3 Center
		{
			get
			{
				// Cache the collider reference, instead of having it looked up every time.
				if (_collider == null)
				{
					_collider = GetComponent<Collider2D>();
				}

				return _collider.bounds.center;
			}
		}

		public bool Highlighted
		{
			get { return _highlighted; }
		}

		/// <summary>
		/// Only the plain Blocker type is excluded here, and a tile with any modifier cannot move.
		/// </summary>
		public bool Moveable
		{
			get { return TileModifier == TileModifierType.None && TileType != BoardTileType.Blocker; }
		}

		private void Start()
		{
			_highlighted = false;
			_moveSpeed = 0.0f;
			_animator = GetComponent<Animator>();
		}

		public void OnChained()
		{
			_highlighted = true;
			UpdateTileGfx();
			if (_animator)
			{
				_animator.SetTrigger("Chained");
			}
			PlaySelectedSFX();
		}

		public void UnChained()
		{
			_highlighted = false;
			UpdateTileGfx();
			if (_animator)
			{
				_animator.SetTrigger("Chained");
			}
			if (IsTileOnBoard())
			{
				PlayDeselectedSFX();
			}
			else
			{
				PlayDetachedSFX();
			}
		}

		void PlaySelectedSFX()
		{
			switch (TileType)
			{
				case BoardTileType.PinkHeart:
					Match3Audio.PlayTileHeartSelected();
					break;
				case BoardTileType.Boomseed:
					Match3Audio.PlayTileBoomseedSelected();
					break;
				case BoardTileType.Link:
					Match3Audio.PlayTileLinkSelected();
					break;
				default:
					Match3Audio.PlayTileSelected();
					break;
			}
		}

		void PlayDeselectedSFX()
		{
			switch (TileType)
			{
				case BoardTileType.PinkHeart:
					Match3Audio.PlayTileHeartDeselected();
					break;
				case BoardTileType.Boomseed:
					Match3Audio.PlayTileBoomseedDeselected();
					break;
				case BoardTileType.Link:
					Match3Audio.PlayTileLinkDeselected();
					break;
				default:
					Match3Audio.PlayTileDeselected();
					break;
			}
		}

		void PlayDetachedSFX()
		{
			Match3Audio.PlayTileDetached();
		}

		// Keep track of how many power-ups are active on this tile.
		// This handles when mulitple power-ups of the same type are active at once.
		private int _activeCounter;

		/// <summary>
		/// Only unmodified PinkHeart and Boomseed tiles respond. Sounds play only when the count
		/// goes from 0 to 1 or from 1 to 0. With two overlapping activations, the tile stays
		/// highlighted until both are released. The count is clamped at zero, so extra
		/// deactivations are ignored.
		/// </summary>
		public void SetPowerUpActive(bool inActive)
		{
			if (TileType != BoardTileType.PinkHeart && TileType != BoardTileType.Boomseed)
			{
				return;
			}

			if (TileModifier != TileModifierType.None)
			{
				return;
			}

			if (inActive == true)
			{
				if (_activeCounter == 0)
				{
					PlaySelectedSFX();
				}
				_activeCounter++;
			}
			else
			{
				if (_activeCounter == 1)
				{
					PlayDeselectedSFX();
				}
				_activeCounter = Mathf.Max(0, _activeCounter - 1);
			}

			if (_activeCounter > 0)
			{
				_highlighted = true;
			}
			else
			{
				_highlighted = false;
			}

			UpdateTileGfx();
		}

		/// <summary>
		/// Relies on enum order: true for Boomseed, Bug and Link only.
		/// </summary>
		public bool IsPowerUpType()
		{
			return (TileType >= BoardTileType.Boomseed && TileType <= BoardTileType.Link);
		}

		public bool IsSpecialType()
		{
			// Relies on enum order: true for CornerKick, BurstBomb, RestoreBeat and TurtleShield.
			return (TileType >= BoardTileType.CornerKick && TileType <= BoardTileType.TurtleShield);
		}

		/// <summary>
		/// Predicts, without moving the tile, whether this frame's step would put its local y at or
		/// below its row. Positions are in board units, where y matches the row index and x matches
		/// the column index.
		/// </summary>
		public bool WillReachFallHeight(float inFallAcceleration)
		{
			var willReach = false;

			var localPos = transform.localPosition;
			var destY = BoardPos.row;

			if (FallDelay <= 0f && localPos.y > destY)
			{
				var moveDistance = inFallAcceleration * Time.deltaTime;
				localPos.y += moveDistance * Time.deltaTime;
			}

			if (localPos.y <= destY)
			{
				willReach = true;
			}

			return willReach;
		}

		/// <summary>
		/// While FallDelay is positive, it counts down and reports the tile as still falling
		/// without moving it. After that, speed accumulates each frame and x is pulled toward the
		/// column, clamped so it never overshoots. Once y reaches the row, the tile snaps exactly
		/// to (col, row), speed resets, and the method returns false.
		/// </summary>
		public bool Fall(float inFallAcceleration)
		{
			if (FallDelay > 0f)
			{
				FallDelay -= Time.deltaTime;

				return true;
			}
			FallDelay = 0f;

			var localPos = transform.localPosition;
			var destY = BoardPos.row;

			var falling = true;

			if (localPos.y > destY)
			{
				_moveSpeed += inFallAcceleration * Time.deltaTime;

				localPos.y += _moveSpeed * Time.deltaTime;

				var destX = BoardPos.col;

				if (localPos.x > destX)
				{
					localPos.x = Mathf.Max(localPos.x + _moveSpeed * Time.deltaTime, destX);
				}
				else if (localPos.x < destX)
				{
					localPos.x = Mathf.Min(localPos.x - _moveSpeed * Time.deltaTime, destX);
				}
			}

			if (localPos.y <= destY)
			{
				localPos.y = destY;
				localPos.x = BoardPos.col;
				falling = false;
				_moveSpeed = 0.0f;
			}

			// The fall-into-view sound plays only on the single frame in which y crosses from at
			// least 7 to below 7.
			if (transform.localPosition.y >= 7f && localPos.y < 7f)
			{
				Match3Audio.PlayTileFallIntoView();
			}

			transform.localPosition = localPos;

			return falling;
		}

		/// <summary>
		/// Moves in world space along the straight line to the target, accelerating each frame. The
		/// tile snaps to the target once a step would reach or pass it. When scaleDownDistance is
		/// positive, the tile shrinks as it nears the target and ends at scale zero. For example,
		/// with scaleDownDistance 1 and a remaining x offset of 0.5, the scale is 0.5.
		/// </summary>
		public bool MoveTowards(Vector3 inTarget, float inAcceleration, float scaleDownDistance, bool inDoSettledSFX = false)
		{
			var moving = true;

			var toTarget = inTarget - transform.position;

			// Records whether the tile already had speed before this frame, so the settled sound
			// only plays after real movement.
			var falling = _moveSpeed > 0f;

			_moveSpeed += inAcceleration * Time.deltaTime;

			var moveAmount = toTarget.normalized * _moveSpeed * Time.deltaTime;

			var scale = 1f;

			if (scaleDownDistance > 0f && toTarget.magnitude < scaleDownDistance)
			{
				scale = Mathf.Abs(toTarget.x) / scaleDownDistance;
			}

			if (moveAmount.magnitude >= toTarget.magnitude)
			{
				transform.position = inTarget;
				moving = false;
				_moveSpeed = 0.0f;

				if (falling && inDoSettledSFX)
				{
					Match3Audio.PlayTileSettled();
				}

				if (scaleDownDistance > 0f)
				{
					transform.localScale = Vector3.zero;
				}
				else
				{
					transform.localScale = Vector3.one;
				}
			}
			else
			{
				transform.position += moveAmount;
				transform.localScale = new Vector3(scale, scale, scale);
			}

			return moving;
		}

		void Bounce()
		{
			if (_animator)
			{
				_animator.SetTrigger("Bounce");
			}
		}

		public void OnStoppedFalling()
		{
			Bounce();
			Match3Audio.PlayTileSettled();
		}

		public void ShowHint()
		{
			Bounce();
			Match3Audio.PlayTileHint();
		}

		/// <summary>
		/// A modifier clears after (int)TileModifier + 1 hits: Locked (0) needs one hit, and
		/// Trapped (1) needs two.
		/// </summary>
		public void Hit()
		{
			if (TileModifier != TileModifierType.None)
			{
				_hitCount++;
				if (_hitCount > (int)TileModifier)
				{
					TileModifier = TileModifierType.None;
					_hitCount = 0;
				}
			}
		}

		public void DoExplosionFX()
		{
			if (explosionPrefab != null)
			{
				var explosion = (GameObject)Instantiate(explosionPrefab);
				if (explosion)
				{
					explosion.transform.position = transform.position;
				}
			}
		}

		/// <summary>
		/// A type index outside the sprite array logs a message and clears the sprite rather than
		/// throwing. Every modifier overlay is hidden before the current one is shown, so at most
		/// one is active.
		/// </summary>
		void UpdateTileGfx()
		{
			if (_tileType != BoardTileType.Empty)
			{
				var sprites = tileSprites;

				if (_highlighted)
				{
					sprites = tileSpriteHighlights;
				}

				var graphicIndex = (int)_tileType;

				if (graphicIndex >= 0 && graphicIndex < sprites.Length)
				{
					tileSprite.sprite = sprites[graphicIndex];
				}
				else
				{
					Dbg.Log("Did not find tile graphic for type '" + _tileType.ToString() + "'" + (_highlighted ? " (highlighted)" : string.Empty));

					tileSprite.sprite = null;
				}
			}
			else
			{
				tileSprite.sprite = null;
			}

			if (tileModifiers != null)
			{
				HideAllModifiers();
				if (_tileModifier != TileModifierType.None)
				{
					var modifierIndex = (int)_tileModifier;

					if (modifierIndex >= 0 && modifierIndex < tileModifiers.Length)
					{
						tileModifiers[modifierIndex].SetActive(true);
					}
					else
					{
						Dbg.Log("Did not find tile modifier for type '" + _tileModifier.ToString());
					}
				}
			}
		}

		public void SetSortingOrder(int inOrder)
		{
			tileSprite.sortingOrder = inOrder;
		}

		public void SwitchToOffBoardTile()
		{
			if (Maskable != null)
			{
				Maskable.enabled = false;
			}
		}

		public void SwitchToOnBoardTile()
		{
			if (Maskable != null)
			{
				Maskable.enabled = true;
			}
		}

		public bool IsTileOnBoard()
		{
			if (Maskable != null && Maskable.enabled == true)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Repeated calls with the same state are ignored. Un-dimming plays the same fade with the
		/// start and end alphas swapped.
		/// </summary>
		public void SetDim(bool inDim, float inStartAlpha, float inEndAlpha, float inDuration)
		{
			if (_isDim == inDim)
			{
				return;
			}

			_isDim = inDim;

			if (inDim)
			{
				StartCoroutine(DimOverTime(inStartAlpha, inEndAlpha, inDuration));
			}
			else
			{
				StartCoroutine(DimOverTime(inEndAlpha, inStartAlpha, inDuration));
			}
		}

		/// <summary>
		/// With a duration of zero or less, the loop is skipped and the end alpha is applied at
		/// once. The final assignment makes sure the exact end alpha is reached despite frame
		/// steps.
		/// </summary>
		IEnumerator DimOverTime(float inStartAlpha, float inEndAlpha, float inDuration)
		{
			var timer = 0f;
			while (timer < inDuration)
			{
				var t = timer / inDuration;
				var tileAlpha = Mathf.Lerp(inStartAlpha, inEndAlpha, t);

				var tileColor = tileSprite.color;
				tileColor.a = tileAlpha;
				tileSprite.color = tileColor;

				timer += Time.deltaTime;
				yield return null;
			}

			var finalTileColor = tileSprite.color;
			finalTileColor.a = inEndAlpha;
			tileSprite.color = finalTileColor;
		}

		private void HideAllModifiers()
		{
			if (tileModifiers == null)
			{
				return;
			}

			for (int i = 0; i < tileModifiers.Length; ++i)
			{
				tileModifiers[i].SetActive(false);
			}
		}

		/// <summary>
		/// The integer Random.Range excludes its upper bound, so this returns one of the five heart
		/// types, OrangeHeart through PinkHeart.
		/// </summary>
		public static BoardTileType PickRandomStandardType()
		{
			return (BoardTileType)Random.Range(0, 5);
		}
	}
}
