/*
 * Config record holding an id, platform, x and y spacing, and text content.
 */
using UnityEngine;

public class ConfigAboutData : ConfigBase
{
	public int id;
	public int platform;
	public int Xspacing;
	public int Yspacing;
	public string content;
}
