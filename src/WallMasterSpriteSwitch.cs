/*
 * Inherits SpriteSwitch unchanged, adding no members of its own.
 */
using UnityEngine;

public class WallMasterSpriteSwitch : SpriteSwitch
{
}
