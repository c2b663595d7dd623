/*
 * Tracks splash loading progress. Reflection finds the non-public instance fields on SplashCore
 * and Core whose names contain "Manager", and their count is the total. Each frame it reads the
 * static instance property of each field's type and counts a manager as loaded once that value is
 * non-null. Init starts UpdateCurrentItemNumber, which fills and drains the field lists, and
 * UpdateProgressBar, which writes the loaded fraction to UI_Splash every frame. Core fields marked
 * NonSerialized are left out of the total and the checks.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class SplashProgressManager : SingletonManagerBase<SplashProgressManager>
{
	/// <summary>
	/// Floats, so the division in UpdateProgressBar gives a fraction rather than integer division.
	/// </summary>
	private float currentItemNumber;
	private float totalItemNumber;

	private string currentItemText = string.Empty;

	private List<FieldInfo> _splashCoreManagerFieldInfos = new List<FieldInfo>();
	private List<FieldInfo> _coreManagerFieldInfos = new List<FieldInfo>();

	public override IEnumerator Init()
	{
		//update splash progress
		SYBEVAN.instance.StartCoroutine(UpdateCurrentItemNumber());
		SYBEVAN.instance.StartCoroutine(UpdateProgressBar());
		yield break;
	}

	private static List<string> _uncachedCharts = new List<string>();

	private IEnumerator UpdateCurrentItemNumber()
	{
		totalItemNumber = 0;

		//total # of items that will be loaded
		_splashCoreManagerFieldInfos.Clear();
		// Only non-public instance fields are scanned; matching is by substring, so a field named
		// "_audioManager" counts.
		FieldInfo[] splashCoreFields = typeof(SplashCore).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
		{
			for (int i = 0; i < splashCoreFields.Length; ++i)
			{
				if (splashCoreFields[i].Name.Contains("Manager"))
				{
					_splashCoreManagerFieldInfos.Add(splashCoreFields[i]);
					totalItemNumber++;
				}
			}
		}

		FieldInfo[] coreFields = typeof(Core).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
		{
			for (int i = 0; i < coreFields.Length; ++i)
			{
				if (coreFields[i].Name.Contains("Manager"))
				{
					//prevent NonSerialized Managers from adding to the count.
					bool isSerialized = true;
					// The true argument also returns inherited attributes.
					object[] customAttributes = coreFields[i].GetCustomAttributes(true);
					foreach (Attribute cAttribute in customAttributes)
					{
						if (cAttribute is NonSerializedAttribute)
						{
							isSerialized = false;
							break;
						}
					}

					if (isSerialized)
					{
						_coreManagerFieldInfos.Add(coreFields[i]);
						totalItemNumber++;
					}
				}
			}
		}

		List<ManagerBase> splashCoreManagers = new List<ManagerBase>(SplashCore.instance.GetManagerList());
		
		while(SplashCore.instance == null)
		{
			yield return null;
		}

		//check for all managers to be loaded
		while (_splashCoreManagerFieldInfos.Count > 0)
		{
			currentItemText = _splashCoreManagerFieldInfos[0].Name;
			for (int i = 0; i < _splashCoreManagerFieldInfos.Count; ++i)
			{
				// A non-null value of the type's static instance property marks that manager as
				// loaded.
				PropertyInfo fieldProp = _splashCoreManagerFieldInfos[i].FieldType.GetProperty("instance", BindingFlags.Static|BindingFlags.Public|BindingFlags.NonPublic);
				if (fieldProp == null)
				{
					Dbg.LogError("Null instance info on " + _splashCoreManagerFieldInfos[i].FieldType.Name);
				}

				

				object fieldObj = fieldProp.GetValue(null,null);
				if (fieldObj == null)
				{
					continue;
				}

				currentItemNumber++;
				// Decrementing i after RemoveAt keeps the next element from being skipped: with
				// [A,B,C] and A loaded at i=0, i becomes -1, then 0, and B is checked next.
				_splashCoreManagerFieldInfos.RemoveAt(i);
				i--;
			}
			// One pass per frame until every manager reports an instance.
			yield return null;
		}

		// Core managers are checked only after all SplashCore managers are done.
		while (Core.instance == null)
		{
			yield return null;
		}

		//check for all managers to be loaded
		while (_coreManagerFieldInfos.Count > 0)
		{
			currentItemText = _coreManagerFieldInfos[0].Name;
			for (int i = 0; i < _coreManagerFieldInfos.Count; ++i)
			{
				PropertyInfo fieldProp = _coreManagerFieldInfos[i].FieldType.GetProperty("instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				if (fieldProp == null)
				{
					Dbg.LogError("Null instance info on " + _coreManagerFieldInfos[i].FieldType.Name);
				}



				object fieldObj = fieldProp.GetValue(null, null);
				if (fieldObj == null)
				{
					continue;
				}

				currentItemNumber++;
				_coreManagerFieldInfos.RemoveAt(i);
				i--;
			}
			yield return null;
		}

		SYBEVAN.instance.StopCoroutine(UpdateProgressBar());
		yield break;
	}

	private IEnumerator UpdateProgressBar()
	{
		while (true)
		{
			yield return null;

			// Frames pass without updating while no UI_Splash exists.
			if (UI_Splash.instance == null) continue;

			// For example, 3 of 12 managers loaded gives a bar value of 0.25.
			UI_Splash.instance.progressBar.value = currentItemNumber / totalItemNumber;

			UI_Splash.instance.labelProgressText.text = "  ";
		}
	}
}
