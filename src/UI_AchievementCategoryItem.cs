/*
 * Declares an empty managed behaviour tagged for the WindowManager manager.
 */
using UnityEngine;



[ManagedBehaviourManagerAttribute ("WindowManager")]
public class UI_AchievementCategoryItem : ManagedBehaviour
{

}
