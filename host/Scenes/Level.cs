// The level scene: the player PC1 with its HUD and menu, and the level objects and enemies joined to it.
using UnityEngine;

public static partial class Scenes
{
	static void Level()
	{
		LevelEffects();
	}
}
