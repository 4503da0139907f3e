/*
 * Plain data pairing an ID and command type with a sprite and atlas name.
 */
using UnityEngine;

public class SkillAndResource
{
	public int id;
	public int cmdType;
	public string spriteName;
	public string atlasName;
}
