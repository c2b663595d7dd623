/*
 * Report reasons are numbered 1 to 7, then 13 and 14, and none is 0.
 */
using UnityEngine;

[System.Serializable]
public enum ReportPlayerRule
{
    Bully = 1,
	Language = 2,
	PersonalInfo = 3,
	Security = 4,
	BadDen = 5,
	Scamming = 6,
	Relationship = 7,

    // Username moderation
    Username = 13,
    JamAGram = 14,
}
