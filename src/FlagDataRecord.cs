/*
 * Unity ScriptableObject asset that stores lists of sprite names and colors for background, middle
 * and foreground layers, with back and front variants.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlagDataRecord : ScriptableObject 
{
	public List<string> BgSpriteNamesBack;
	public List<string> BgSpriteNamesFront;
	public List<Color> BackgroundColors;
	public List<string> MiddleSpriteNamesBack;
	public List<string> MiddleSpriteNamesFront;
	public List<string> ForegroundSpriteNames;
	public List<Color> ForegroundColors;
}
