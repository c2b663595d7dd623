/*
 * Asset data only: a background object, a list of animator objects and four game flags, with no
 * logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class EBookCreator : ScriptableObject
{
	public GameObject background;
	public List<GameObject> gafBakedAnimators = new List<GameObject>();
	public bool matchGame;
	public bool badgeGame;
	public bool stickerGame;
	public bool quizGame;
}
