using UnityEngine;
using System;

#if UNITY_WEBPLAYER
using UnityEngine.SocialPlatforms;
#endif

//Achievements are all tied to a single defID only, and the progress is measured from the the defID directly
//For early phase design I've made the progress only getable via a string of the achievements defID.
public class Achievement 
{
	public enum EStatus
	{
		NONE,
		NEW,
		INPROGRESS,
		COMPLETED
	}
	
	public Achievement(string inDefID)
	{
		defID = inDefID;
	}
	
	public string defID		{ get ; private set;}
	public int progress 	{ get ; private set;}
	public int prevProgress	{ get ; private set;}
	public int progressTarget { get ; private set;}
	public string text		{ get ; private set;}
	public Achievement.EStatus status { get ; private set;}
	
	public void UpdateAchievement(int inProgress)
	{
		//Get the Achievement
		AchievementsDef achievementDef = AchievementsChartData.GetDefWithDefID(defID, true);	
		
		Dbg.LogError("Achievement Name = " + LocalizationChartData.GetString( achievementDef.localizedName ));
		
		Dbg.LogError("Achievement target value = " + achievementDef.targetValueInt);
		
		//Update Progress
		int actualProgress = AchievementManager.instance.GetAchievementProgress(defID);
		
		prevProgress = actualProgress; //set the previous progress
		
		actualProgress += inProgress;
		
		progress  = actualProgress;		
		
		AchievementManager.instance.SetAchievementProgress(defID, progress); //update the progress into the manager
		
		progressTarget = achievementDef.targetValueInt; //Get the target Value for whats needed to display the status.
		
		//Determine the Achievement Status
		if(this.progress >= this.progressTarget){ //definetly compelted
			status = Achievement.EStatus.COMPLETED;
			text = LocalizationChartData.Format( achievementDef.localizedRefCompleted , progressTarget );
			
		}
		else if(this.progress > 0 && this.progress < this.progressTarget){ //in progress
			status = Achievement.EStatus.INPROGRESS;
			text = LocalizationChartData.Format( achievementDef.localizedRefInProgress , progress, progressTarget );
		}
		else { //NEW, nothing done yet
			status = Achievement.EStatus.NEW;
			text = LocalizationChartData.Format( achievementDef.localizedRefNew, progressTarget );
		}
	}
}
