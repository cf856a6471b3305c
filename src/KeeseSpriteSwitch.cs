/*
 * Inherits everything from SpriteSwitch unchanged, declaring no members of its own.
 */
using UnityEngine;

public class KeeseSpriteSwitch : SpriteSwitch
{
}
