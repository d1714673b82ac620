/*
 * Stores a readme asset's icon, title and list of sections, each with a heading, body text and a
 * link.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Readme", menuName = "ScriptableObjects/Readme", order = 1)]
public class Readme : ScriptableObject
{
   public Texture2D icon;
   public string title;
   public Section[] sections;
   public bool loadedLayout;
   [Serializable]
   public class Section
   {
      public string heading, text, linkText, url;
   }
}
