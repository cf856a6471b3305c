/*
 * Inherits all behaviour from SpriteSwitch as its own attachable component.
 */
using UnityEngine;

public class GelSpriteChange : SpriteSwitch
{
}
