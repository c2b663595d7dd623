/*
 * Five languages numbered 0 to 4, with English as the default value.
 */
using UnityEngine;

public enum LanguageId
{
    English,
    Spanish,
    Portuguese,
    French,
    German
}
