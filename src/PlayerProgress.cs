/*
 * The player's saved profile, which DataController stores in PlayerPrefs; the music and sfx flags
 * are the strings "true" or "false".
 */
using UnityEngine;

[System.Serializable]
public class PlayerProgress
{
    public string name;
    public int gold;
    public int level;
    public int experience;
    public string isMusicEnabled;
    public string isSfxEnabled;
}
