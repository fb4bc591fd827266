/*
 * A plain data asset holding a title, an icon, and headed text sections with optional links.
 */
using UnityEngine;

public class Readme : ScriptableObject
{
	public Texture2D icon;
	public string title;
	public Section[] sections;
	public bool loadedLayout;

	public float iconMaxWidth = 128f;

	[System.Serializable]
	public class Section
	{
		public string heading, text, linkText, url;
	}
}
